/*
 * Moves the model around its parent on spherical coordinates and keeps it facing its direction of
 * travel. The radius and polar angle bounce between the low and high limits, while the azimuth
 * keeps turning at a constant rate. Inspector angles are in degrees and are converted to radians
 * as they are used.
 */
using UnityEngine;

public class FlyingAround : MonoBehaviour 
{
	[SerializeField] Transform model;
	[SerializeField] bool startRandomly;
	[SerializeField] float smooth = 1;
	[SerializeField, Header("Spherical Properties")] Spherical initialCoords;
	[SerializeField] Spherical speed;
	[SerializeField] Spherical lowLimit;
	[SerializeField] Spherical highLimit;

	Spherical coords;
	Vector3 lastPos;

	/// <summary>
	/// Radius plus two angles; theta turns around the up axis and gamma is measured from it.
	/// </summary>
	[System.Serializable] struct Spherical
	{
		public float radio;
		public float theta;
		public float gamma;
	}

	void Awake()
	{
		coords.radio = initialCoords.radio;
		// A random start spreads theta over a full turn in radians; otherwise the inspector
		// degrees are converted.
		coords.theta = (startRandomly) ? Random.Range (0.0f, Mathf.PI * 2) : initialCoords.theta * Mathf.Deg2Rad;
		coords.gamma = lowLimit.gamma * Mathf.Deg2Rad; 
	}

	void Update () 
	{
		// The radius bounces: crossing a limit clamps it and reverses its speed.
		if (coords.radio < lowLimit.radio) 
		{
			speed.radio = -speed.radio;
			coords.radio = lowLimit.radio;
		}

		if (coords.radio > highLimit.radio) 
		{
			speed.radio = -speed.radio;
			coords.radio = highLimit.radio;
		}


		// Abs makes the speed point back inside the range whatever its sign was.
		if (coords.gamma < lowLimit.gamma * Mathf.Deg2Rad) 
		{
			speed.gamma = Mathf.Abs(speed.gamma);
			coords.gamma = lowLimit.gamma * Mathf.Deg2Rad;
		}

		if (coords.gamma > highLimit.gamma * Mathf.Deg2Rad) 
		{
			speed.gamma = -Mathf.Abs(speed.gamma);
			coords.gamma = highLimit.gamma * Mathf.Deg2Rad;
		}

		coords.radio += speed.radio * Time.deltaTime;
		coords.gamma += speed.gamma * Mathf.Deg2Rad * Time.deltaTime;
		coords.theta += speed.theta * Mathf.Deg2Rad * Time.deltaTime;

		// The initial gamma is added as an offset, so the gamma limits are relative to it.
		float gamma = initialCoords.gamma * Mathf.Deg2Rad + coords.gamma;

		// y = r cos gamma, so gamma is taken from the up axis and theta runs in the x-z plane.
		Vector3 pos = new Vector3 (	
			coords.radio * Mathf.Sin (gamma) * Mathf.Cos (coords.theta), 
			coords.radio * Mathf.Cos (gamma), 
			coords.radio * Mathf.Sin (gamma) * Mathf.Sin (coords.theta));
		
		model.localPosition = pos;
		// The look point is one frame's step past the current position, i.e. along the direction
		// of travel.
		model.LookAt (lastPos + (model.position - lastPos) * 2);

		lastPos = model.position;
	}
}
