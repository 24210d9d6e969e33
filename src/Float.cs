/*
 * Gives the target transform a gentle wobble and bob. About every half second a new small random
 * tilt is picked, and the rotation eases toward it in two smoothed stages while the local height
 * follows a sine of game time.
 */
using UnityEngine;

public class Float : MonoBehaviour
{
	public float rotationAmplitude = 0.1f;
	public float rotationSpeed = 1.0f;
	public float positionAmplitude = 0.125f;
	public Transform targetTransform;

	Vector3 startPosition;
	Quaternion randomRotation;
	Quaternion newRandomRotation;
	float internalTime;

	void Awake ()
	{
		// A random start in 0..1 staggers when each instance picks its first tilt; above 0.5 it
		// picks on the first frame.
		internalTime = Random.value;
	}

	void Update ()
	{
		if(internalTime > 0.5f) 
		{
			// Slerping from identity by rotationAmplitude keeps the tilt to that fraction of a
			// random rotation, e.g. a tenth at 0.1.
			newRandomRotation = Quaternion.Slerp(Quaternion.identity,
				Random.rotation, rotationAmplitude);
			internalTime = 0.0f;
		}

		randomRotation = Quaternion.Slerp(randomRotation, newRandomRotation,
			Time.deltaTime * rotationSpeed);

		targetTransform.localRotation = Quaternion.Slerp(
			targetTransform.localRotation,
			randomRotation, 
			Time.deltaTime * rotationSpeed * 0.5f);

		// Uses Time.time rather than internalTime, so every instance bobs in the same phase; x and
		// z are left as they are.
		targetTransform.localPosition = new Vector3(
			targetTransform.localPosition.x,
			Mathf.Sin(Time.time) * positionAmplitude,
			targetTransform.localPosition.z);

		internalTime += Time.deltaTime;
	}
}
