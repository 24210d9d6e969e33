/*
 * Holds one scene's findable items and relays FindObjectMechanic's commands to them: blocking,
 * clearing the selection, hinting and showing the correct item. A player pick arrives through
 * SelectItem, which keeps one item selected, reports the chosen ID or an empty string to the
 * mechanic set by SetUp, and raises the select action. Hint and Feedback raise the hint and
 * feedback actions, which components such as CoordFeedback subscribe to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FindObjectTemplate : MonoBehaviour
{
    [SerializeField]
    private string _ID;
    public string ID
    {
        get
        {
            return _ID;
        }
    }
    [SerializeField]
    public bool useImageHint;
    [SerializeField]
    private bool hintAllTime;
    [SerializeField]
    public bool hintAllItems;
    [SerializeField]
    private List<FindObjectItem> itemList;

    private FindObjectMechanic manager;
    private FindObjectItem itemSelected;

    /// <summary>
    /// Listeners attach with += and each action is invoked only when it is not null, so having no
    /// subscriber is allowed.
    /// </summary>
    public Action<FindObjectItem> hint;
    public Action<FindObjectItem> select;
    public Action<FindObjectItem> feedback;

    public void SetUp(FindObjectMechanic manager)
    {
        this.manager = manager;
    }
    public void SelectItem(FindObjectItem itemSelected)
    {
        this.itemSelected = itemSelected;
        if (itemSelected == null || !itemList.Contains(itemSelected))
        {
            Debug.LogWarning("The item " + itemSelected + "doesn't belong to "
                + gameObject.name);
            itemSelected = null;
            if (manager)
            {
                manager.SetAnswer(string.Empty);
            }
            return;
        }
        // Other items are cleared by ID, so items that share the chosen ID are left as they are.
        itemList.ForEach(delegate (FindObjectItem item) {
            if (item != null && item.ID != itemSelected.ID)
            {
                item.IsSelected = false;
            }
        });
        itemSelected.Select();
        if (manager)
        {
            // The answer follows the item's state after Select, so a pick that leaves the item
            // unselected reports an empty string.
            manager.SetAnswer(itemSelected.IsSelected ? itemSelected.ID : string.Empty);
        }
        if(select != null)
        {
            select(itemSelected);
        }
    }
    /// <summary>
    /// Marks every item with this ID as selected, without clearing other items, notifying the
    /// mechanic or raising select.
    /// </summary>
    public void SelectItem(string ID) {
        if (itemList.Exists(item => item.ID == ID)) {
            itemList.ForEach(delegate (FindObjectItem item) {
                if (item != null && item.ID == ID)
                {
                    item.IsSelected = true;
                }
            });
        }
    }
    public void UnselectAllItems()
    {
        itemList.ForEach(delegate (FindObjectItem item) {
            if(item != null)
            {
                item.IsSelected = false;
            }
        });
    }
    public void Hint(params string[] itemIDs)
    {
        foreach (string itemID in itemIDs)
        {
            FindObjectItem item = Find(itemID);
            if (item != null)
            {
                // hintAllTime is passed to each item, and the hint action fires once per found ID,
                // so a repeated ID fires it twice.
                item.Hint(hintAllTime);
                if (hint != null)
                {
                    hint(item);
                }
            }
        }
    }
    public void Feedback(string itemID)
    {
        StopAllHints();
        FindObjectItem item = Find(itemID);
        if (item == null) { 
            return;
        }
        // The correct item is shown as selected, with its hint stopped, before the feedback
        // listeners run.
        item.IsSelected = true;
        item.Hint(false);
        if (feedback != null) {
            feedback(item);
        }
    }
    public FindObjectItem Find(string itemID)
    {
        // Returns the first item with this ID, or null if there is none.
        return itemList.Find(item => item.ID == itemID);
    }
    public void BlockItems()
    {
        itemList.ForEach(delegate (FindObjectItem item) {
            if (item != null)
            {
                item.SetInteractable(false);
            }
        });
    }
    public void UnblockItems()
    {
        itemList.ForEach(delegate (FindObjectItem item) {
            if (item != null)
            {
                item.SetInteractable(true);
            }
        });
    }
    public bool Contains(string itemID)
    {
        return itemList.Exists(item => item.ID == itemID);
    }
    public void StopAllHints() {
        itemList.ForEach(delegate (FindObjectItem item) {
            item.StopHint();
        });
    }
    public void PushableSignal()
    {
        itemList.ForEach(delegate (FindObjectItem item) {
            item.PushableSignal();
        });
    }
}
