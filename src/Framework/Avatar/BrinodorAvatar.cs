using Framework.Utils;

namespace Framework.Avatar
{
    /// <summary>
    /// The avatar component of a player object; the game's own avatar builds on it.
    /// </summary>
    public class BrinodorAvatar : OptimizedGameObject
    {
    }
}
