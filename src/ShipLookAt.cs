/*
 * Turns a UI ship, and optionally a shadow, toward the item reported by the FindObjectTemplate
 * hint, select and feedback events. The first item after a hint snaps the ship into place and sets
 * the origin angle; later items only move the target, and the ship eases toward it. Angles snap to
 * multiples of minResolution, and a radial image shows how far the ship has turned from the
 * origin.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (FindObjectTemplate))]
public class ShipLookAt : MonoBehaviour 
{
	[SerializeField] private RectTransform ship;
	[SerializeField] private RectTransform shadow;
	[SerializeField] private float smooth;
	[SerializeField] private float minResolution = 45.0f;

	[SerializeField] Image angleImage;

	FindObjectTemplate template;
	FindObjectItem item;
	FindObjectItem lastItem;

	float target;
	float currentAngle;
	float velocity;
	float origin;

	bool newExercise;

	public void Awake ()
	{
		template = GetComponent<FindObjectTemplate> ();
	}

	void OnEnable()
	{
		// Handlers are attached only while enabled; Awake has already set template.
		template.hint += Hint;
		template.select += Select;
		template.feedback += Feedback;
	}

	void OnDisable ()
	{
		template.hint -= Hint;
		template.select -= Select;
		template.feedback -= Feedback;
	}

	void Update () 
	{
		if (item != null)
		{
			if (item != lastItem) 
			{
				// A fresh hint snaps at once and resets the fill origin, while select and feedback
				// items are only eased toward.
				if (newExercise)
				{
					currentAngle = GetAngle (item.transform.position);
					target = currentAngle;
					origin = currentAngle; 

					if (shadow != null)
						shadow.eulerAngles = Vector3.forward * currentAngle;

					newExercise = false;


				} else {
					
					target = GetAngle (item.transform.position);
				} 
				lastItem = item;
			}
			currentAngle = Mathf.SmoothDampAngle (currentAngle, target, ref velocity, smooth);
			ship.eulerAngles = Vector3.forward * currentAngle;


			HintAngleImage ();
		}
	}

	void Hint (FindObjectItem incomingItem)
	{
		// Clearing lastItem makes Update treat a repeated hint of the same item as a change and
		// snap again.
		if (incomingItem == item)
			lastItem = null;
		
		item = incomingItem;
		newExercise = true;

		// With no item Update stops steering, so the fill is refreshed here, where the zero
		// difference empties it.
		if (incomingItem == null) 
		{
			target = currentAngle;
			origin = currentAngle;

			HintAngleImage ();
		}	
	}

	void Select (FindObjectItem incomingItem)
	{
		item = incomingItem;
	}

	void Feedback (FindObjectItem incomingItem)
	{
		item = incomingItem;
	}

	float GetAngle (Vector3 position)
	{
		Vector2 v		= (Vector2) position - (Vector2) transform.position;
		float angle  	= 0.0f;


		// Measured from up and negative to the right to match z rotation: (1,0) gives -90,
		// straight below gives 180; at 45, 100 rounds to 90.
		if (v.x > 0 || v.x < 0) 
		{
			angle = - (v.x / Mathf.Abs (v.x))  * Vector2.Angle (Vector2.up, v);
		} else {
			angle = Vector2.Angle (Vector2.up, v);
		}

		return Mathf.Round (angle / minResolution) * minResolution;

	}


	void HintAngleImage ()
	{
		if (angleImage == null)
			return;
		
		float diff = origin - currentAngle;
		float absDiff = Mathf.Abs (diff);

		// More than a full turn apart resets to the origin. Past 180 the shorter way is shown:
		// origin 0 and angle 270 give diff 90, a counter-clockwise quarter fill.
		if (absDiff > 360)
		{
			currentAngle = origin;
			absDiff = 0;
		}
		if (absDiff > 180) 
		{
			diff = -(360 - absDiff) * (diff / absDiff);
			absDiff = Mathf.Abs (diff);
		}		

		angleImage.fillClockwise = diff < 0;
		angleImage.fillAmount = absDiff / 360;
	}
}
