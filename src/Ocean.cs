/*
 * Gives the ocean shader its plane size once, then in each late update passes the followed
 * target's x-z position. It also keeps the shared mesh bounds centred ahead of the main camera.
 */
using Framework.Gameplay;
using UnityEngine;

public class Ocean : MonoBehaviour
{
	[SerializeField] private CineCam cineCam;
	Material material;
	Mesh sharedMesh;

	PlanePrimitive planePrimitive;

	void Awake()
	{
		planePrimitive = GetComponent<PlanePrimitive> ();
		material = GetComponent<Renderer> ().sharedMaterial;
		// This sets the value on the shared material, so every renderer that uses it gets the same
		// value.
		material.SetVector ("_PlaneSize", new Vector3 (planePrimitive.width, 0, planePrimitive.height));
	}

	void Start ()
	{		
		// We need to keep the reference so the Bounds are not destroyed when we access the shared mesh.
		sharedMesh = GetComponent<MeshFilter> ().sharedMesh;
	}

	void LateUpdate ()
	{
		if (cineCam == null)
			return;

		// Only x and z of the CineCam target are passed; y and w stay zero.
		material.SetVector ("_CenterOffset", new Vector4 (cineCam.Target.transform.position.x, 0, cineCam.Target.transform.position.z, 0));

		Transform cameraTransform = Camera.main.transform;
		// Centres a 500-unit cube half the clip range ahead of the camera, so culling finds the
		// mesh where the camera looks.
		float farClipOffset = (Camera.main.farClipPlane - Camera.main.nearClipPlane) / 2;

		Vector3 bounds = cameraTransform.position + cameraTransform.forward * farClipOffset;
		float scale = 500;
	
		sharedMesh.bounds = new Bounds (bounds, Vector3.one * scale);
	}
}
