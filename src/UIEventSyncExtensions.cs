/*
 * Sets a Slider, Toggle or InputField value without firing its onValueChanged listeners. It swaps
 * in a shared empty event for the assignment and restores the original event afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIEventSyncExtensions {

    /// <summary>
    /// These are private and never get listeners, so swapping them in silences every change.
    /// </summary>
    static Slider.SliderEvent emptySliderEvent = new Slider.SliderEvent();
  	static Toggle.ToggleEvent emptyToggleEvent = new Toggle.ToggleEvent();
	static InputField.OnChangeEvent emptyInputFieldEvent = new InputField.OnChangeEvent();

    public static void SetValue(this Slider instance, float value, float min, float max)
    {

        Slider.SliderEvent listner = instance.onValueChanged;

        instance.onValueChanged = emptySliderEvent;

        // The range is also set while muted, because changing min or max can clamp the value and
        // raise the event.
        instance.minValue = min;
        instance.maxValue = max;

        instance.value = value;

        instance.onValueChanged = listner;
    }

    public static void SetValue(this Toggle instance, bool value)
    {
        Toggle.ToggleEvent listner = instance.onValueChanged;
        instance.onValueChanged = emptyToggleEvent;
        instance.isOn = value;
        instance.onValueChanged = listner;
    }

	public static void SetValue(this InputField instance, string value)
	{
		InputField.OnChangeEvent listner = instance.onValueChanged;
		instance.onValueChanged = emptyInputFieldEvent;
		instance.text = value;
		instance.onValueChanged = listner;
	}

}
