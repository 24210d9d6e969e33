using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework.Tweening;
using Framework.Utils;
using Framework.Delegates;

public class PanelAnimations : OptimizedGameObject
{
	public Vector3 outScale = Vector3.zero;
	[HideInInspector]
	public float outFade = 1;
	public Vector3 inScale = new Vector3( 1.5f, 1.5f, 1 );
	[HideInInspector]
	public float inFade = 1;
	public float duration = 0.2f;
	public bool stretchAndSquash = false;
	/// <summary>
	/// Current stretch-and-squash stage. Each stage's tween end calls StretchAndSquash, which
	/// advances it and re-enters ShowCoroutine.
	/// </summary>
	private int sequence = 0;
	public bool startsHidden = false;
	public bool freezeTime = false;

	// Recorded timescale when the panel is first shown
	private static Stack<float> timeScaleStack = new Stack<float>();
	// Set while this panel's push waits for its pop
	private bool frozen = false;

	public SimpleDelegate onBeginShow;
	public SimpleDelegate onEndShow;
	public SimpleDelegate onBeginHide;
	public SimpleDelegate onEndHide;

	protected bool visible = false;
	private IEnumerator showHideCoroutine;

	private CanvasGroup _cachedCanvasGroup = null;
	public CanvasGroup cachedCanvasGroup
	{
		get
		{
			if ( _cachedCanvasGroup == null )
				_cachedCanvasGroup = GetComponent< CanvasGroup >();
			return _cachedCanvasGroup;
		}
	}

	// Use this for initialization
	protected virtual void Awake()
	{
		// These overwrite the inspector values for inScale and duration.
		inScale = new Vector3( 1.5f, 1.5f, 1f );
		duration = 0.25f;

		visible = !startsHidden;

		// Set to initial state
		if ( !visible )
			TweenUpdate( 0 );

		// Hidden panels start at the tween's 0 state and inactive.
		gameObject.SetActive( visible );
	}

	public void Show( float delay = 0.0f )
	{
		visible = true;
		gameObject.SetActive( true );
		sequence = 0;
		// Runs before the animation so subclasses fill content while the panel is still small.
		UpdateInfo();
		StartCoroutine( ShowCoroutine( delay ) );
	}

	private IEnumerator ShowCoroutine( float delay )
	{
		// By default we use unscaled time, because it is more reliable
		yield return new WaitForSecondsRealtime( delay );

		// Freeze game time
		if ( freezeTime && sequence == 0 && !frozen )
		{
			// Only stage 0 of a panel not yet frozen pushes, because ShowCoroutine runs again for
			// each later stage and for a Show on a shown or hiding panel. Each push is popped once
			// when that panel finishes hiding, so nested panels restore time in reverse order.
			frozen = true;
			timeScaleStack.Push( Time.timeScale );
			Time.timeScale = 0;
		}

		// Block interactions while showing or hiding the panel
		cachedCanvasGroup.interactable = false;

		if ( onBeginShow != null && sequence == 0 )
			onBeginShow();

		// Stops any running tween so show and hide don't both drive the scale.
		if ( showHideCoroutine != null )
			StopCoroutine( showHideCoroutine );

		if ( !stretchAndSquash )
		{
			showHideCoroutine = TweenUtils.TweenFloat( 0, 1, duration, 0, ETweenType.EaseOut, TweenUpdate, EndShowTweenDelegate );
			StartCoroutine( showHideCoroutine );
		}
		else
		{
			// Sequence e.g. https://assetstore.unity.com/packages/tools/particles-effects/stretch-and-squash-65511

			// 0-0.25
			if ( sequence == 0 )
			{
				// With outScale 0 and inScale 1.5, tween values 0.75, 0.4 and 0.66 give scales of
				// 1.125, 0.6 and 0.99, i.e. overshoot, undershoot, then settle.
				showHideCoroutine = TweenUtils.TweenFloat( 0, 0.75f, 0.16f, 0, ETweenType.EaseInOut, TweenUpdate, StretchAndSquash );
				StartCoroutine( showHideCoroutine );
			}

			// 0.25-0.5
			if ( sequence == 1 )
			{
				showHideCoroutine = TweenUtils.TweenFloat( 0.75f, 0.4f, 0.16f, 0, ETweenType.EaseInOut, TweenUpdate, StretchAndSquash );
				StartCoroutine( showHideCoroutine );
			}

			// 0.5-0.75
			if ( sequence == 2 )
			{
				showHideCoroutine = TweenUtils.TweenFloat( 0.4f, 0.66f, 0.16f, 0, ETweenType.EaseIn, TweenUpdate, EndShowTweenDelegate );
				StartCoroutine( showHideCoroutine );
			}
		}
	}

	private void StretchAndSquash()
	{
		sequence++;

		// 0-0.25
		if ( sequence == 1 )
			StartCoroutine( ShowCoroutine( 0 ) );
		// 0.25-0.5
		if ( sequence == 2 )
			StartCoroutine( ShowCoroutine( 0 ) );
		// 0.5-0.75
		if ( sequence == 3 )
			StartCoroutine( ShowCoroutine( 0 ) );
		// 0.75-1
		if ( sequence == 4 )
			StartCoroutine( ShowCoroutine( 0 ) );
	}

	public void Hide( float delay = 0.0f )
	{
		// Calls on an already hidden panel do nothing.
		if ( visible )
			StartCoroutine( HideCoroutine( delay ) );
	}

	private IEnumerator HideCoroutine( float delay )
	{
		// By default we use unscaled time, because it is more reliable
		yield return new WaitForSecondsRealtime( delay );

		visible = false;
		cachedCanvasGroup.interactable = false;

		if ( onBeginHide != null )
			onBeginHide();

		if ( showHideCoroutine != null )
			StopCoroutine( showHideCoroutine );

		// Starts where the show tween ends: 0.66, about unit scale, after a stretch and squash, else 1.
		showHideCoroutine = TweenUtils.TweenFloat( stretchAndSquash ? 0.66f : 1, 0, duration, 0, ETweenType.EaseOut, TweenUpdate, EndHideTweenDelegate );
		StartCoroutine( showHideCoroutine );
	}

	protected virtual void TweenUpdate( float value )
	{
		CachedRectTransform.localScale = Vector3.Lerp( outScale, inScale, value );
		cachedCanvasGroup.alpha = Mathf.Lerp( outFade, inFade, value );
	}

	protected virtual void EndShowTweenDelegate()
	{
		cachedCanvasGroup.interactable = true;

		if ( onEndShow != null )
			onEndShow();
	}

	protected virtual void EndHideTweenDelegate()
	{
		cachedCanvasGroup.interactable = true;

		if ( onEndHide != null )
			onEndHide();

		// Restore game time
		if ( frozen )
		{
			frozen = false;
			Time.timeScale = timeScaleStack.Pop();
		}

		gameObject.SetActive( false );
	}

	// Override this and fill it with the initialization of the vars you want to use to update the info

	public virtual void UpdateInfo() { }
}
