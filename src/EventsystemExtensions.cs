/*
 * Reports whether the mouse is over any UI element by raycasting a pointer event at
 * Input.mousePosition through EventSystem.current.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public static class EventSystemExtensions
{	

    public static bool IsPointerOverUIObject(this EventSystem eventSystem)
    {

        PointerEventData eventData = new PointerEventData(eventSystem);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        // Any hit at all counts.
        return results.Count > 0;
    }

}
