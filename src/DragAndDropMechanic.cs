/*
 * Base panel for drag-and-drop exercises. It holds the cards, the target containers and the
 * spawners, finds which container a screen point falls in, and offers a list shuffle. Each card
 * calls SetAnswer after a release; the method is virtual and empty here, so an override decides
 * what a release means.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DragAndDropMechanic : AnswerPanel
{
    [Header("UI References")]
    [SerializeField]
    protected Text sentenceLabel;
    [SerializeField]
    protected Button selectButton;

    [Header("Drag And Drop Elements")]
    [SerializeField]
    protected List<DragAndDropDraggable> draggables;
    [SerializeField]
    protected List<DragAndDropContainer> containers;
    [SerializeField]
    protected List<DragAndDropContainer> spawners;

    public virtual void SetAnswer() {
    }
    /// <summary>
    /// Containers are checked before spawners, and within each list the first match in order wins
    /// when rectangles overlap.
    /// </summary>
    public DragAndDropContainer IsOnContainer(Vector2 position)
    {
        DragAndDropContainer result = null;
        result = containers.Find(c => Contains(c, position));
        if (result != null)
        {
            return result;
        }
        result = spawners.Find(c => Contains(c, position));
        if (result != null)
        {
            return result;
        }
        return null;
    }
    private bool Contains(DragAndDropContainer c, Vector2 position) {
        // The container's Rect is scaled by this panel's lossyScale. For a container at x 100 with
        // width 50 and scale 2, x must lie strictly between 50 and 150.
        Vector2 size = Vector2.Scale(c.Rect.size, transform.lossyScale);
        float width = size.x;
        float height = size.y;

        return
            position.x < c.transform.position.x + 0.5f * width &&
            position.x > c.transform.position.x - 0.5f * width &&
            position.y < c.transform.position.y + 0.5f * height &&
            position.y > c.transform.position.y - 0.5f * height;
    }
    protected void Shuffle<T>(IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // This is a Fisher–Yates shuffle. Random.Range with ints excludes the upper bound, so
            // k runs from 0 to n inclusive and an element may stay in place.
            int k = Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
