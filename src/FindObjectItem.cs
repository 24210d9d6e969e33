/*
 * Animates and tracks one selectable item button. Toggling selection also shows or hides an
 * optional highlight object. Two coroutine animations run on the item: a hint that pulses its
 * scale, and a "pushable" signal that pulses both scale and rotation. The shared makingSignal flag
 * makes a hint wait for a running signal to end first. StopHint clears that flag and halts every
 * coroutine started on this component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Button))]
public class FindObjectItem : MonoBehaviour
{
    [Header("Item Parameters")]
    [SerializeField] string _ID;
    [SerializeField] Image image;
    [SerializeField] GameObject aurea;

    public string ID { get { return _ID; } }
    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            // The highlight object is optional, and the flag is stored even when no highlight
            // object is assigned.
            if (aurea)
                aurea.SetActive(value);

            isSelected = value;
        }
    }

    [Header("Hint Parameters")]
    [SerializeField] float hintDuration;

    [SerializeField] AnimationCurve hintAnimation;

    [SerializeField] float pushableSignalDuration;
    [SerializeField] AnimationCurve signalScale;
    [SerializeField] AnimationCurve signalRotation;

    bool makingSignal = false;

    Button button;
    bool isSelected;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    public void Select()
    {
        // Each call flips the current state, so two calls in a row leave the item unselected.
        IsSelected = !IsSelected;
    }

    public void SetInteractable(bool interactable)
    {
        button.interactable = interactable;
    }

    public Sprite GetSprite()
    {
        if (image != null)
            return image.sprite;
        return null;
    }

    public void Hint(bool repeat = false)
    {
        StartCoroutine(HintCoroutine(repeat));
    }

    IEnumerator HintCoroutine(bool repeat)
    {
        float currentTime = 0;

        // A hint started during a signal waits until the signal clears makingSignal or
        // pushableSignalDuration has passed, so the two animations don't fight over the transform.
        if (makingSignal)
            while (currentTime < pushableSignalDuration && makingSignal)
            {
                yield return null;
                currentTime += Time.deltaTime;
            }

        currentTime = 0;

        transform.localScale = Vector3.one;
        while (currentTime < hintDuration)
        {
            yield return null;
            // The curve value is added to unit scale, so a value of 0.2 at some point gives a
            // uniform scale of 1.2.
            float scale = hintAnimation.Evaluate(currentTime / hintDuration);
            transform.localScale = Vector3.one + Vector3.one * scale;
            currentTime += Time.deltaTime;
        }
        
        transform.localScale = Vector3.one;

        if (repeat)
        {
            yield return new WaitForSeconds(1);
            // Repeating hints chain a new coroutine after a one-second pause, so they continue
            // until StopHint stops all coroutines.
            StartCoroutine(HintCoroutine(repeat));
        }
    }

    public void PushableSignal()
    {
        StartCoroutine(PushableSignalCoroutine());
    }

    IEnumerator PushableSignalCoroutine()
    {
        float currentTime = 0;

        transform.localScale = Vector3.one;
        transform.eulerAngles = Vector3.zero;

        makingSignal = true;
        
        while (currentTime < pushableSignalDuration)
        {
            yield return null;

            float rate = currentTime / pushableSignalDuration;

            float scale = signalScale.Evaluate(rate);
            transform.localScale = Vector3.one + Vector3.one * scale;

            float angle = signalRotation.Evaluate(rate);
            // Only the z angle is animated, and this assignment overwrites any other rotation each
            // frame.
            transform.eulerAngles = Vector3.forward * angle;
            currentTime += Time.deltaTime;
        }

        makingSignal = false;

        transform.localScale = Vector3.one;
        transform.eulerAngles = Vector3.zero;
    }

    public void StopHint()
    {
        makingSignal = false;
        StopAllCoroutines();
    }
}
