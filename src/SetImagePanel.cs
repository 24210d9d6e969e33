using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class SetImagePanel : MonoBehaviour 
{		
	[SerializeField] InputField input_name;
	[SerializeField] InputField input_count;
	[SerializeField] SpriteMultiplier multiplier;

	public void SetSprite ()
	{
		// Read in the current culture with no thousands separator, so a wrong separator is not misread;
		// empty or non-numeric text leaves the picture as it is.
		float count;
		if (float.TryParse (input_count.text, NumberStyles.Float, CultureInfo.CurrentCulture, out count))
			SpritesManager.Instance.SetSprite (multiplier, input_name.text, count);
	}
}
