/*
 * Moves targetTransform to the local position "to" while the pointer is down or over the object,
 * and back to "from" on release or exit. The move happens only while a Selectable on this object
 * is interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PressedEffect : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public RectTransform targetTransform;

    public Vector3 from;
    public Vector3 to = Vector3.one;

    /// <summary>
    /// "from" is captured each time the object is enabled, so it holds the rest position.
    /// </summary>
    private void OnEnable()
    {
        if (targetTransform != null)
        {
            from = targetTransform.localPosition;
        }
    }

    #region IPointerDownHandler implementation    
    public void OnPointerDown (PointerEventData eventData)
    {
        To();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        From();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        To();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        From();
    }
    #endregion

    private void To ()
    {
        // Without a Selectable on this GameObject, or while it is not interactable, nothing moves.
        Selectable selectable = GetComponent<Selectable>();
        if (selectable != null && selectable.interactable)
        {
            targetTransform.localPosition = to;
        }
    }

    private void From()
    {
        Selectable selectable = GetComponent<Selectable>();
        if (selectable != null && selectable.interactable)
        {
            targetTransform.localPosition = from;
        }
    }
}
