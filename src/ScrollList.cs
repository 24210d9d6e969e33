using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of rows made from a template under its content, one per data index. SetUp again rebuilds
/// the rows for the new count, reusing the ones it has.
/// </summary>
public class ScrollList : MonoBehaviour
{
	[SerializeField] private ListItem itemTemplate;
	[SerializeField] private Transform content;

	private List<ListItem> items = new List<ListItem>();

	public void SetUp(int itemCount)
	{
		while (items.Count < itemCount)
			items.Add(Instantiate(itemTemplate, content, false));
		for (int i = 0; i < items.Count; i++)
		{
			items[i].gameObject.SetActive(i < itemCount);
			if (i < itemCount)
				items[i].UpdateContent(i);
		}
	}
}
