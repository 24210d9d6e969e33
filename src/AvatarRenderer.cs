/*
 * Renders one avatar into a UI RawImage through a render texture. Awake builds the avatar with the
 * saved skin and registers a close-up shot. SetTargetRawImage turns the camera on, sizes a
 * temporary texture to the image and frames the "Full" target. CloseUpTotarget moves that same
 * shot to other named targets under targetsRoot.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.Gameplay;
using Framework.Utils;

public class AvatarRenderer : MonoSingleton<AvatarRenderer>
{
	[SerializeField] private GameObject avatarPrefab;
	[SerializeField] private CineCam cineCam;
	[SerializeField] private Transform targetsRoot;

	/// <summary>
	/// Static, so the current texture is shared by every instance and outlives any one of them.
	/// </summary>
	private static RenderTexture renderTexture;
	private static RenderTexture oldRenderTexture;

	private DorreriaAvatar _avatar;

	public DorreriaAvatar Avatar => _avatar;

	public CineCam CineCam => cineCam;


	protected override void Awake()
	{
		base.Awake();

		// Instantiate avatar prefab
		var avatarInstance = Instantiate( avatarPrefab );
		avatarInstance.transform.SetParent( transform, false );
		avatarInstance.SetRootLayer( transform.gameObject.layer );
		_avatar = avatarInstance.GetComponent<DorreriaAvatar>();
		_avatar.SetSerializedSkin( MonoSingleton<PlayerData>.Instance.data.avatarSkin );

		// Add the close up shot to the list of shots
		cineCam.AddShot( "Close Up", Vector3.zero, new PolarCoords( 0, 0, 0 ), 60 );
		cineCam.CachedCamera.enabled = false;
	}

	public void SetTargetRawImage( RawImage targetRawImage )
	{
		gameObject.SetActive( true );
		cineCam.CachedCamera.enabled = true;

		oldRenderTexture = renderTexture;

		// Forces layout first so the rect has its final size. A zero size returns here and leaves
		// the camera on its previous texture.
		Canvas.ForceUpdateCanvases();
		var rect = targetRawImage.rectTransform.rect;

		// Avoid warning popup
		if ( rect.width <= 0 || rect.height <= 0 )
			return;

		renderTexture = RenderTexture.GetTemporary( (int)rect.width, (int)rect.height, 24 );

		targetRawImage.texture = renderTexture;
		cineCam.CachedCamera.targetTexture = renderTexture;

		cineCam.CachedCamera.aspect = (float)renderTexture.width / (float)renderTexture.height;

		ResetCamera();

		// The old texture is released only after the camera and the image point at the new one.
		if ( oldRenderTexture )
			RenderTexture.ReleaseTemporary( oldRenderTexture );
	}

	public void CloseUpTotarget( string targetName, float smoothSpeed )
	{
		var target = targetsRoot.Find( targetName );

		if ( target != null )
		{
			// Adjust the close up shot distance to fit the target screen space size
			var closeUpShot = cineCam[ "Close Up" ];
			// The target's local z scale sets the orbit radius, so a bigger marker gives a wider
			// shot.
			closeUpShot.position.radius = target.localScale.z;
			cineCam[ "Close Up" ] = closeUpShot;

			cineCam.SetShot( "Close Up", target.gameObject, smoothSpeed );
		}
	}

	public void ResetCamera()
	{
		CloseUpTotarget( "Full", 0 );
	}
}
