// Stand-in for Unity's UnityEngine.Canvas: a root canvas's RectTransform spans the screen (screen space overlay).
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
}
