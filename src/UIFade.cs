/*
 * Full-screen transition overlay that plays a show tween and a close tween, and loads a scene when
 * a close finishes. ShowNotification and CloseNotification go through ShowView and CloseView,
 * which stop earlier coroutines and start a wrapper around the chosen animation coroutine. Each
 * animation sets the channel flags and their Out/In endpoints for the selected Transition, then
 * starts a float tween that calls TweenUpdate on every step. The show tween runs from 1 to 0 and
 * deactivates the object at the end; the close tween runs from 0 to 1 and then calls changeScene.
 */
using Framework.Delegates;
using Framework.Tweening;
using Framework.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Framework.UI.Chat;

[RequireComponent(typeof (Animator))]
public class UIFade : MonoBehaviour
{
	[Serializable]
	public enum Transition
	{
		Swipe_Fade = 0,
		Scale = 1,
		NegativeMaskScale = 2,
	}

	[HideInInspector] public RectTransform CacheTransform;
    [HideInInspector] public GameObject CacheGameObject;
	/// <summary>
	/// TweenUpdate writes alpha on every step, so a CanvasGroup must be on this object.
	/// </summary>
	[HideInInspector] public CanvasGroup cachedCanvasGroup;

    //Properties
    public bool withRotation = false;
    public bool withMovement = false;
    public bool withScale = false;
    public bool FlipHorizontally = false;
    public bool withShader = false;
    public bool isSimulation = false;
    //out
    [HideInInspector] public Vector3 rotationOut;
    [HideInInspector] public Vector3 tranformOut;
    [HideInInspector] public Vector3 scaleOut;
    [HideInInspector] public Vector3 moveOut;
    [HideInInspector] public float ShaderFadeOut;
    [HideInInspector] public float AlphaOut;
    //in
    [HideInInspector] public Vector3 rotationIn;
    [HideInInspector] public Vector3 tranformIn;
    [HideInInspector] public Vector3 scaleIn;
    [HideInInspector] public Vector3 moveIn;
    [HideInInspector] public float ShaderFadeIn;
    [HideInInspector] public float AlphaIn;
    
    /// <summary>
    /// Awake also reads this to choose which child object is active, so changing it after Awake
    /// affects only the tweens.
    /// </summary>
    public Transition TransitionToUse;

    public GameObject SwipeFadeObject;

    public GameObject ScaleObject;
    
    public GameObject NegativeMaskObject;

	protected Animator ViewAnimator;
    protected Coroutine ActiveRoutine = null;

    protected Coroutine ActiveAnimation = null;
	
    //Animations
	public delegate IEnumerator AnimationCoroutine(UIFade target);
	IEnumerator showHideCoroutine;
    public Image img;
    string Scene;
    /// <summary>
    /// Each animation sets this, and changeScene loads only when it is false, which means only
    /// after a close.
    /// </summary>
    bool FadeIn;

    public GameObject loader;

    protected virtual void Awake()
	{
        CacheTransform = transform as RectTransform;
        CacheGameObject = gameObject;
        cachedCanvasGroup = CacheGameObject.GetComponent<CanvasGroup>();
        ViewAnimator = GetComponent<Animator>();
		// RequireComponent normally supplies the Animator; this adds one if it is still missing.
		if(ViewAnimator == null){
			
			ViewAnimator = CacheGameObject.AddComponent<Animator>();
		}

        switch (TransitionToUse)
        {
            case Transition.Swipe_Fade:

                if (SwipeFadeObject != null)
                {

                    SwipeFadeObject.SetActive(true);
                }

                if (ScaleObject != null)
                {

                    ScaleObject.SetActive(false);
                }
                break;

            case Transition.Scale:
                if (ScaleObject != null)
                {

                    ScaleObject.SetActive(true);
                }

                if (SwipeFadeObject != null)
                {

                    SwipeFadeObject.SetActive(false);
                }
                break;
            // NegativeMaskScale hides both objects; NegativeMaskObject is not toggled here.
            case Transition.NegativeMaskScale:

                if (SwipeFadeObject != null)
                {

                    SwipeFadeObject.SetActive(false);
                }

                if (ScaleObject != null)
                {

                    ScaleObject.SetActive(false);
                }

                break;

            default: break;
        }

        // The loader is created only if nothing with its tag exists yet, and it survives scene
        // loads, so UIFades share one instance. loader must be assigned.
        if (GameObject.FindGameObjectsWithTag(loader.tag).Length < 1)
        {
            loaderInstance = GameObject.Instantiate(loader);
            DontDestroyOnLoad(loaderInstance);
        }
	}


	protected virtual void Initialize()
	{
		gameObject.SetActive(true);
	}

	protected virtual void DeInitialize()
	{
		gameObject.SetActive(false);
	}

    public float rotationSpeed = 1f;
    public float Duration = 1.5f;
    protected virtual IEnumerator ShowNotificationAnim(UIFade target)
    {
        // For NegativeMaskScale neither inner branch runs, so the flags and endpoints keep their
        // current values.
        if (TransitionToUse == Transition.Scale || TransitionToUse == Transition.NegativeMaskScale)
        {
            if (TransitionToUse == Transition.Scale)
            {
                withScale = true;
                withRotation = true;
                withMovement = false;
                withShader = false;

                //We position the transform according to our needs
                GetComponent<RectTransform>().transform.eulerAngles= new Vector3(0, 0, 0);
                // Because show runs from 1 to 0, it starts at the In values and shrinks to 0. For
                // example, at 0.5 the scale is (5,5,0.5) and the roll is 135.
                CacheTransform.localScale = new Vector3(10, 10, 1);
                //We offset the out scale so the Loader disappear progressively
                scaleOut = new Vector3(0, 0, 0);
                scaleIn = new Vector3(10, 10, 1);
                rotationOut = new Vector3(0, 0, 0);
                rotationIn = new Vector3(0, 0, 270);
            }

        }
        else if (TransitionToUse == Transition.Swipe_Fade)
        {

            // The swipe show only fades: alpha goes from 1 to 0, while position and scale stay as
            // set below.
            withMovement = false;
            withScale = false;
            withRotation = false;
            withShader = false;

            AlphaOut = 0;
            AlphaIn = 1;

            cachedCanvasGroup.alpha = 1;

            CacheTransform.localPosition = new Vector3(-6200, 0, 0);
            CacheTransform.localScale = new Vector3(-1, 1, 0);
        }

        // Overrides the position and scale set above; moveIn matters only when withMovement is on.
        if (FlipHorizontally)
        {

            CacheTransform.localScale = new Vector3(-1, 1, 0);
            CacheTransform.localPosition = new Vector3(-5500, 0, 0);
            moveIn = new Vector3(-5500, 0, 0);
        }

        FadeIn = true;

        // Ease-out tween from 1 to 0 over Duration; when it completes, endIntro deactivates the
        // object.
        showHideCoroutine = TweenUtils.TweenFloat(1, 0, Duration, 0, ETweenType.EaseOut, TweenUpdate, () => endIntro());
        StartCoroutine(showHideCoroutine);

        // Yields once and ends while the tween keeps running in its own coroutine, so
        // ActiveAnimation finishes early.
        yield return 2;
	}


	protected virtual IEnumerator CloseNotificationAnim(UIFade target)
	{
        if (TransitionToUse == Transition.Scale || TransitionToUse == Transition.NegativeMaskScale)
        {
            if (TransitionToUse == Transition.Scale)
            {
                withScale = true;
                withRotation = true;
                withMovement = false;
                withShader = false;

                //We position the transform according to our needs
                GetComponent<RectTransform>().transform.eulerAngles = new Vector3(0, 0, 0);
                // Close starts at the Out values (scale 0, roll 0) and grows to scale 10, roll 270
                // as the tween goes from 0 to 1.
                CacheTransform.localScale = new Vector3(0, 0, 0);
                scaleOut = new Vector3(0, 0, 0);
                scaleIn = new Vector3(10, 10, 1);
                rotationOut = new Vector3(0, 0, 0);
                rotationIn = new Vector3(0,0, 270);
            }
        }
        else if (TransitionToUse == Transition.Swipe_Fade)
        {
            withMovement = true;
            withScale = false;
            withRotation = false;
            withShader = false;

            // The swipe close keeps alpha at 1 and slides x from -900 to 6200; for example, at 0.5
            // x is 2650.
            CacheTransform.localScale = new Vector3(1, 1, 0);

            cachedCanvasGroup.alpha = 1;
            AlphaOut = 1;
            AlphaIn = 1;

            moveOut = new Vector3(-900, 0, 0);
            moveIn = new Vector3(6200, 0, 0);

        }
        FadeIn = false;

        // Ease-in tween from 0 to 1; its completion calls changeScene.
        showHideCoroutine = TweenUtils.TweenFloat(0, 1, Duration, 0, ETweenType.EaseIn, TweenUpdate, () => changeScene());
        StartCoroutine(showHideCoroutine);
        yield return 2;
	}


    /// <summary>
    /// Each enabled channel lerps from Out to In, and alpha is always lerped; Mathf.Lerp and
    /// Vector3.Lerp clamp the value to the range 0–1.
    /// </summary>
    protected virtual void TweenUpdate(float value)
    {
        if (withShader)
        {
            img.material.SetFloat("_Fade", Mathf.Lerp(ShaderFadeOut, ShaderFadeIn, value));
        }
        
        if (withRotation)
        {
            transform.localEulerAngles = Vector3.Lerp(rotationOut, rotationIn, value);
        }

        if (withMovement)
        {
            transform.localPosition = Vector3.Lerp(moveOut, moveIn, value);
        }

        if (withScale)
        {
            transform.localScale = Vector3.Lerp(scaleOut, scaleIn, value);
        }

        cachedCanvasGroup.alpha = Mathf.Lerp(AlphaOut, AlphaIn, value);
    }
    #region utility

    public void ShowNotification(UIFade sender)
	{
		ShowView(ShowNotificationAnim);
	}

	public void CloseNotification(string scene)
	{
		CloseView(CloseNotificationAnim);
        // Scene is assigned after CloseView starts the coroutines, and it is read only when the
        // tween completes.
        Scene = scene;
	}

	
    protected IEnumerator ShowCoroutine(AnimationCoroutine anim)
    {
		if(anim != null){

			ActiveAnimation = StartCoroutine(anim(this));
			yield return ActiveAnimation;
		}
	}

    public void changeScene()
    {
        // isSimulation plays the transition without loading, and FadeIn blocks loading after a
        // show.
        if (!isSimulation && !FadeIn)
        {
            Loader.LoadLevel(Scene);
        }
    }

    public void endIntro()
    {
        DeInitialize();
    }
    protected IEnumerator CloseCoroutine(AnimationCoroutine anim)
	{
		if(anim != null){

			ActiveAnimation = StartCoroutine(anim(this));
			yield return ActiveAnimation;
		}
	}

	public void ShowView(AnimationCoroutine anim = null)
	{
		// Activating first lets the activeSelf check below pass, so a hidden overlay can be shown.
		Initialize();

        if (gameObject.activeSelf)
        {
			if (ActiveRoutine != null)
                StopCoroutine(ActiveRoutine);
			if (ActiveAnimation != null)
                StopCoroutine(ActiveAnimation);
			ActiveRoutine = StartCoroutine(ShowCoroutine(anim));
        }
	}

	public void CloseView(AnimationCoroutine anim = null)
	{
        // Nothing starts on an inactive object, since StartCoroutine cannot run there.
        if (gameObject.activeSelf)
        {
			if (ActiveRoutine != null)
            	StopCoroutine(ActiveRoutine);
			if (ActiveAnimation != null)
				StopCoroutine(ActiveAnimation);
			// Close also stops a running show tween, so that tween's endIntro cannot deactivate
			// the object mid-close.
			if (showHideCoroutine != null)
				StopCoroutine(showHideCoroutine);
			ActiveRoutine = StartCoroutine(CloseCoroutine(anim));
        }

    }
	#endregion

    /// <summary>
    /// Static, so it is shared by every UIFade and set only by an Awake that finds no tagged
    /// loader.
    /// </summary>
    private static UnityEngine.Object loaderInstance;

    public bool hasLoader = false;
}
