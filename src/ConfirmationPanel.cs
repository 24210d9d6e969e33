/*
 * Popup that writes the given text into its title label, then calls Show(0f).
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.UI;

public class ConfirmationPanel : PopupPanel 
{
	public Text title;
	public void Show(string title)
	{
		this.title.text = title;
		Show(0f);
	}
}
