// Stand-in for Unity's UnityEngine.EventSystems: the current EventSystem, a raycast over the active UI graphics whose rect
// holds a screen point (topmost first, as drawn: later in the hierarchy is on top; a CanvasGroup that does not block raycasts
// hides its children), pointer event data, the pointer handler interfaces and ExecuteEvents to call them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public abstract class AbstractEventData
    {
        public bool used { get; private set; }
        public void Use() { used = true; }
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }
        internal EventSystem currentInputModule { get; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        public int index;
        public Vector2 screenPosition;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        static EventSystem _current;

        public static EventSystem current
        {
            get { return _current ? _current : (_current = FindObjectOfType<EventSystem>()); }
            set { _current = value; }
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<GameObject>();
            // Every scene root is walked, and the hit test ignores canvases and raycaster modules.
            // Unity casts only through active raycasters, such as a GraphicRaycaster on the
            // canvas, and orders hits by canvas sorting and depth, not by hierarchy order alone.
            foreach (GameObject root in Engine.SceneObjects().Where(go => go.transform.parent == null).ToList())
                Collect(root.transform, eventData.position, hits);
            hits.Reverse();
            for (int i = 0; i < hits.Count; i++)
                raycastResults.Add(new RaycastResult { gameObject = hits[i], index = i, screenPosition = eventData.position });
        }

        static void Collect(Transform t, Vector2 point, List<GameObject> hits)
        {
            GameObject go = t.gameObject;
            if (!go.activeInHierarchy) return;
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && !group.blocksRaycasts) return;
            Graphic graphic = go.GetComponent<Graphic>();
            if (graphic != null && graphic.enabled && graphic.raycastTarget && t is RectTransform rect && Contains(rect, point)) hits.Add(go);
            foreach (Transform child in t.children.ToList()) Collect(child, point, hits);
        }

        /// <summary>True when the screen point falls inside the rect of this RectTransform.</summary>
        public static bool Contains(RectTransform rect, Vector2 point)
        {
            Vector3 local = rect.InverseTransformPoint(new Vector3(point.x, point.y, rect.position.z));
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);

        /// <summary>Calls the handler on every active, enabled component of target that implements T.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            var handlers = target.components.Where(c => !c.destroyed && c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToList();
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>Executes on the first object, from target up its parents, that handles T; returns that object.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }
    }
}
