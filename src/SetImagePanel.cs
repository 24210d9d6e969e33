using UnityEngine;
using UnityEngine.UI;

public class SetImagePanel : MonoBehaviour 
{		
	[SerializeField] InputField input_name;
	[SerializeField] InputField input_count;
	[SerializeField] SpriteMultiplier multiplier;

	public void SetSprite ()
	{
		// float.Parse uses the current culture and throws on empty or non-numeric text.
		SpritesManager.Instance.SetSprite (multiplier, input_name.text, float.Parse (input_count.text));
	}
}
