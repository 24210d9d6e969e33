/*
 * Switches between environment presets by index: skybox, ocean horizon color, wind particle color
 * and whether the suns show. Preset 0 is set on Start, and keys 1 to 3 select presets 0 to 2.
 */
using Framework.Utils;
using UnityEngine;

public class EnvironmentManager : MonoSingleton<EnvironmentManager>
{
	public Material[] skyBoxMaterials;
	public Color[] horizonColors;
	public Color[] windColors;
	public Material oceanMaterial;
	public GameObject[] suns;
	public ParticleSystem wind;

	private void Start()
	{
		SetEnvironment( 0 );
	}

	private void Update()
	{
		if ( Input.GetKeyDown( KeyCode.Alpha1 ) )
			SetEnvironment( 0 );

		if ( Input.GetKeyDown( KeyCode.Alpha2 ) )
			SetEnvironment( 1 );

		if ( Input.GetKeyDown( KeyCode.Alpha3 ) )
			SetEnvironment( 2 );
	}

	public void SetEnvironment( int index )
	{
		RenderSettings.skybox = skyBoxMaterials[ index ];

		oceanMaterial.SetColor( "_HorizonColor", horizonColors[ index ] );

		wind.startColor = windColors[ index ];

		for( int i = 0; i < suns.Length; i++ )
		{
			suns[ i ].SetActive( true );

			// No sun in the night
			if ( index == 2 )
				suns[ i ].SetActive( false );
		}
	}

	public void SetRandomEnvironment()
	{
		// The range comes from the skybox count, so the color arrays need at least as many
		// entries.
		int i = Random.Range( 0, skyBoxMaterials.Length );

		SetEnvironment( i );
	}

	public void SetWindEnabled( bool enabled )
	{
		wind.gameObject.SetActive( enabled );
	}
}
