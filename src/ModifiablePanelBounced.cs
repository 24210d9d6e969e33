/*
 * Adds SetText, which replaces the text of a Text component on the panel or its children.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModifiablePanelBounced : PanelBounced
{

    public void SetText(string textToEnter)
    {
        GetComponentInChildren<Text>().text = textToEnter;
    }

}
