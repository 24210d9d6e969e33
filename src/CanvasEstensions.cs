using UnityEngine;
using UnityEngine.UI;

public static class CanvasEstensions
{
	/// <summary>
	/// Fits the image inside its parent while keeping the texture's aspect ratio. A padding of 0.1
	/// uses 90% of the space. Example: parent 800x600 and texture 1920x1080: h = 600, w = 1066.7
	/// &gt; 800, so w = 800 and h = 450. With no texture the size becomes 0x0.
	/// </summary>
	public static Vector2 SizeToParent(this RawImage image,  float padding = 0f)
	{
		float w = 0, h = 0;

		RectTransform parent = image.transform.parent as RectTransform;
		RectTransform rectTransform = image.GetComponent<RectTransform> ();

		// If there is no valid texture, do not perform resizing	
		if (image.texture != null) {
			
			// If there's no parent - resize to native texture size
			if (parent == null)
			{
				return rectTransform.sizeDelta;
			}

			// Padding coefficient
			padding = 1 - padding;

			// Determine aspect ratio
			float ratio = (float)image.texture.width/(float)image.texture.height;

			// Resize rectangle
			Rect r = new Rect(0, 0, parent.rect.width, parent.rect.height);

			// At 90 or 270 degrees, the image's width lies along the parent's height.
			if(Mathf.RoundToInt(rectTransform.eulerAngles.z) % 180 == 90)
			{
				//Invert the bounds if the image is rotated
				r.size = new Vector2(r.height, r.width);
			}

			h = r.height * padding;
			w = h * ratio;

			// Check if the image is too wide and fit it to the parent's width instead
			if(w > r.width * padding)
			{
				w = r.width * padding;
				h = w / ratio;
			}
		}

		// Assign proper width and height dimensions
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, w);
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, h);

		return rectTransform.sizeDelta;
	}
}
