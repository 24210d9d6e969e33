/*
 * Scrolls the _FoamMask texture offset of this renderer's material horizontally, changing it by
 * aceleration each frame and jumping back to the start value when it passes the far limit.
 */
using UnityEngine;

public class FrontalWave : MonoBehaviour 
{
	[SerializeField] Renderer rend;
	[SerializeField] float aceleration;
	[SerializeField] float minSpeed;
	[SerializeField] float maxSpeed;

	float speed;

	void Start ()
	{
		speed = (aceleration < 0) ? maxSpeed : minSpeed;
	}
	
	void Update ()
	{
		// Added once per frame and not scaled by deltaTime.
		speed += aceleration;

		if (aceleration > 0 && speed > maxSpeed)
		{
			speed = minSpeed;
		}

		if (aceleration < 0 && speed < minSpeed)
		{
			speed = maxSpeed;
		}

		rend.material.SetTextureOffset ("_FoamMask", new Vector2(speed, 0));
	}
}
