using UnityEngine;

/// <summary>
/// A row of a ScrollList; UpdateContent fills it for a data index.
/// </summary>
public class ListItem : MonoBehaviour
{
	protected virtual void Awake() { }

	public virtual void UpdateContent(int index) { }
}
