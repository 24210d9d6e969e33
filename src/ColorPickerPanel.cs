/*
 * Builds grids of color swatch buttons for one avatar skin feature and reports picks through
 * onColorPicked. SetFeature stores the feature and its color as HSV, then builds a hue row and a
 * saturation/value row. Clicking a swatch updates the shared hsvColor and may rebuild the lower
 * row, and FindSelectedColorButton then outlines the matching swatch. LateUpdate shifts the avatar
 * camera view as the panel slides sideways.
 */
using UnityEngine;
using Framework.Utils;
using Framework.UI;
using Framework.Avatar;
using Framework.Delegates;
using UnityEngine.UI;
using UnityEngine.Events;

public class ColorPickerPanel : PanelBase
{
	[SerializeField] private GameObject colorButtonPrefab;
	public Sprite buttonSprite;
	public Transform hueButtonsRoot;
	public Transform satLightButtonsRoot;

	public SimpleDelegate< Color > onColorPicked;

	private HSVColor hsvColor;

	private AvatarSkinFeature currentFeature;

	private void LateUpdate()
	{
		// Move character view to the center when panel is still
		float t = 1 - Mathf.Abs( CachedRectTransform.anchoredPosition.x ) / 200f;
		// t is 1 with the panel at x 0 and falls to 0 at 200 units off-center. Lerp clamps t, so
		// beyond 200 the offset stays 0, and at x 100 it is half of -1.25/19.2.
		MonoSingleton<AvatarRenderer>.Instance.CineCam.viewOffset = new Vector2( Mathf.Lerp( 0, -1.25f / 19.2f, t ), 0 );
	}

	public override void UpdateInfo()
	{
		CreateHueButtons( currentFeature );
		CreateSatValButtons( currentFeature );

		FindSelectedColorButton();
	}

	public void SetFeature( AvatarSkinFeature feature )
	{
		currentFeature = feature;

		// Converted before the rebuild, because the saturation and value swatches take their hue
		// from hsvColor.
		hsvColor = HSVColor.FromColor( feature.Color );

		cachedCanvasGroup.interactable = feature.allowSetColor;

		if ( feature.allowSetColor )
		{
			if ( !visible )
				Show();
		}
		else
			Hide( 0 );

		UpdateInfo();
	}

	public void CreateHueButtons( AvatarSkinFeature feature )
	{
		hueButtonsRoot.DestroyChildren();

		for ( int i = 0; i < feature.hueSteps; i++ )
		{
			// t stops one step short of 1, so hueMax itself is never used: hueMin 0, hueMax 360
			// and 6 steps give 0, 60, …, 300.
			float h = Mathf.Lerp( feature.hueMin, feature.hueMax, i / ( float )feature.hueSteps );

			// Apply any hue adjustments defined in the feature
			if ( currentFeature.hueAdjustmemts != null && i < currentFeature.hueAdjustmemts.Length )
				h += currentFeature.hueAdjustmemts[ i ];

			// Wraps adjusted hues back into 0 to 360, e.g. 370 becomes 10.
			h = Mathf.Repeat(h, 360);

			if ( feature.hasGrayscale && i == ( feature.hueSteps - 1 ) )
			{
				// Add a white the last button
				Color white = Color.white;
				var whiteButton = GetButton( $"Button ({"White"})", white, () => SetWhite() );

				whiteButton.transform.SetParent( hueButtonsRoot, false );
			}
			else
			{
				Color color = new HSVColor( h, feature.saturationMax, feature.valueMax ).ToColor();
				var colorButton = GetButton( $"Button ({h})", color, () => SetHue( h ) );

				colorButton.transform.SetParent( hueButtonsRoot, false );
			}
		}

		// Disable the parent for those features that don't have hue component, i.e. eyedrops and accessories
		hueButtonsRoot.gameObject.SetActive( feature.hueSteps > 0 );
	}

	public void CreateSatValButtons( AvatarSkinFeature feature )
	{
		satLightButtonsRoot.DestroyChildren();

		// rowValue holds valueMax, the brightness shared by every button in the saturation row.
		float rowValue = feature.valueMax;
		// Both rows go under the same root, giving twice the step count in swatches. With
		// saturation 0–1, value 0.2–1 and 4 steps, saturations are 0, 0.1875, 0.375, 0.5625 at
		// value 1, then values 0.8, 0.65, 0.5, 0.35 at full saturation.
		float saturationStep = ( feature.saturationMax - feature.saturationMin ) / feature.saturationValueSteps;
		float valueStep = ( feature.valueMax - feature.valueMin ) / feature.saturationValueSteps;

		// Saturation row
		for ( int i = 0; i < feature.saturationValueSteps; i++ )
		{
			float sat = Mathf.Lerp( feature.saturationMin, feature.saturationMax - saturationStep, i / ( float )feature.saturationValueSteps );
			sat = Mathf.Clamp01( sat );

			Color color = new HSVColor( hsvColor.h, sat, rowValue ).ToColor();
			var colorButton = GetButton( $"Button ({sat})", color, () => SetSaturation( sat ) );

			colorButton.transform.SetParent( satLightButtonsRoot, false );
		}

		// Value column
		for ( int i = 0; i < feature.saturationValueSteps; i++ )
		{
			float val = Mathf.Lerp(feature.valueMax - valueStep, feature.valueMin, i / ( float )feature.saturationValueSteps );
			float sat = feature.saturationMax;

			val = Mathf.Clamp01( val );
			sat = Mathf.Clamp01( sat );

			Color color = new HSVColor( hsvColor.h, sat, val ).ToColor();
			var colorButton = GetButton( $"Button ({val})", color, () => SetValue( val ) );

			colorButton.transform.SetParent( satLightButtonsRoot, false );
		}
	}

	public void CreateGrayscaleButtons( AvatarSkinFeature feature )
	{
		satLightButtonsRoot.DestroyChildren();

		// Create greyscale row
		int steps = feature.saturationValueSteps * 2;
		for ( int i = 0; i < steps; i++ )
		{
			float gray = Mathf.Lerp( feature.grayMax, feature.grayMin, i / ( float )steps );

			Color color = new HSVColor( hsvColor.h, 0, gray ).ToColor();

			var colorButton = GetButton( $"Button ({gray})", color, () => SetGray( gray ) );

			colorButton.transform.SetParent( satLightButtonsRoot, false );
		}
	}

	private void SetHue( float h )
	{
		hsvColor.h = h;
		// Saturation and value go back to the maxima the hue swatches were drawn with, so the
		// picked color equals the clicked swatch and gets outlined.
		hsvColor.v = currentFeature.valueMax;
		hsvColor.s = currentFeature.saturationMax;
		CreateSatValButtons( currentFeature );

		onColorPicked?.Invoke( hsvColor.ToColor() );

		FindSelectedColorButton();
	}

	private void SetSaturation( float s )
	{
		hsvColor.s = s;
		hsvColor.v = currentFeature.valueMax;

		onColorPicked?.Invoke( hsvColor.ToColor() );

		FindSelectedColorButton();
	}

	private void SetValue( float v )
	{
		hsvColor.v = v;
		hsvColor.s = currentFeature.saturationMax;

		onColorPicked?.Invoke( hsvColor.ToColor() );

		FindSelectedColorButton();
	}

	private void SetGray( float v )
	{
		hsvColor.v = v;
		hsvColor.s = 0;

		onColorPicked?.Invoke( hsvColor.ToColor() );

		FindSelectedColorButton();
	}

	private void SetWhite()
	{
		// Sets saturation 0 and value 1, then replaces the lower row with grays for further picks.
		hsvColor = new HSVColor( 0, 0, 1f );
		CreateGrayscaleButtons( currentFeature );

		FindSelectedColorButton();
	}

	private Button GetButton( string buttonName, Color color, UnityAction action )
	{
		var buttonObj = Instantiate( colorButtonPrefab );

		// Child 0 shows the swatch color; the button's own Image is the outline, cleared until
		// selected.
		buttonObj.transform.GetChild( 0 ).GetComponent< Image >().color = color;
		buttonObj.transform.GetComponent< Image >().color = Color.clear;

		var button = buttonObj.GetComponent< Button >();
		button.onClick.AddListener( action );

		return button;
	}

	private bool AreColorsSimilar( Color color1, Color color2, float tolerance )
	{
		return Mathf.Abs( color1.r - color2.r ) < tolerance &&
				Mathf.Abs( color1.g - color2.g ) < tolerance &&
				Mathf.Abs( color1.b - color2.b ) < tolerance;
	}

	private void FindSelectedColorButton()
	{
		Color color = hsvColor.ToColor();

		// Searches the whole panel; buttons under an inactive root are not returned by default, so
		// a hidden hue row takes no part.
		var buttons = GetComponentsInChildren< Button >();

		int selectedIndex = -1;

		for ( int i = 0; i < buttons.Length; i++ )
		{
			var inner = buttons[ i ].transform.GetChild( 0 ).GetComponent< Image >();

			var colorCur = inner.color;
			if ( AreColorsSimilar( color, colorCur, 0.01f  ))
			{
				// The loop does not stop, so the last swatch within 0.01 on every channel wins.
				selectedIndex = i;
			}

			// Clear any selected color
			buttons[ i ].GetComponent< Image >().color = Color.clear;
		}

		if ( selectedIndex > -1 )
		{
			// A greenish swatch gets a white outline, because a green one would not stand out.
			var inner = buttons[ selectedIndex ].transform.GetChild( 0 ).GetComponent< Image >();
			// Greenish color picker button -> use white background
			if ( AreColorsSimilar( inner.color, Color.green, 0.5f ) )
				buttons[ selectedIndex ].GetComponent< Image >().color = Color.white;
			else
				buttons[ selectedIndex ].GetComponent< Image >().color = Color.green;
		}
	}
}
