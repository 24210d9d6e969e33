using UnityEngine.Networking;

namespace Dorreria
{
    /// <summary>
    /// The game's network manager. Its presence in a scene makes the game run online rather than
    /// as a simulation.
    /// </summary>
    public class PlayerNetwork : NetworkManager
    {
        public static PlayerNetwork Instance
        {
            get { return singleton as PlayerNetwork; }
        }
    }
}
