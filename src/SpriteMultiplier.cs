using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An image drawn several times, at given offsets from its centre: a count shown as copies of a
/// picture.
/// </summary>
public class SpriteMultiplier : Image
{
	private int _multiplier = 1;
	private Vector2[] positions = new Vector2[0];

	public int multiplier
	{
		get { return _multiplier; }
		set { _multiplier = Mathf.Max(0, value); }
	}

	public void SetPositions(int multiplier, Vector2[] positions)
	{
		this.multiplier = multiplier;
		this.positions = positions;
	}
}
