/*
 * Plays a VideoPlayer into a RawImage inside a panel, with a fade-in, a progress slider and
 * controls that hide themselves. The shared field current marks an active session: Stop sets it to
 * null, which ends a pending start and lets AutoHide close the panel. A slider coroutine tracks
 * playback every frame and calls Stop near the end, and while it runs SetTime ignores seeks.
 * Controls shown by ToggleButtons hide again once the pointer has been idle for
 * autoHideButtonsDuration.
 */
using UnityEngine.UI;
using UnityEngine.Video;
using Framework.UI;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PanelBase))]
public class VideoDisplay : MonoBehaviour
{
	[SerializeField] private RawImage rawImage;

	[Range(0, 1)]
	[SerializeField] private float fadeDuration;

	[SerializeField] private AspectRatioFitter aspectRatioFitter;

	[SerializeField] private Slider slider;

	[SerializeField] private PanelBase panelBase;

	[SerializeField] private PanelBase buttonsPanel;

	[Range(0, 5)]
	[SerializeField] private float autoHideButtonsDuration;

	VideoPlayer current;
	Coroutine autoMoveSliderCoroutine;

	void Reset()
	{
		// Fills the panel reference from this GameObject when the component is reset in the
		// editor.
		if (panelBase == null)
		{
			panelBase = GetComponent<PanelBase>();
		}
	}

	public void PlayVideo(VideoPlayer videoPlayer)
	{
		current = videoPlayer;

		Cursor.visible = false;

		panelBase.Show();

		StartCoroutine(PlayVideoCoroutine(panelBase.duration));

		StartCoroutine(AutoHide());
	}

	/// <summary>
	/// Waits for the panel's show animation plus one extra second, then polls readiness once a
	/// second so playback starts behind a fully shown panel. A Stop meanwhile ends it.
	/// </summary>
	IEnumerator PlayVideoCoroutine(float delay)
	{
		current.Prepare();

		yield return new WaitForSeconds(delay + 1);

		WaitForSeconds wait = new WaitForSeconds(1f);
		while (current != null && !current.isPrepared)
		{
			yield return wait;
		}

		if (current == null) yield break;

		// Multiplying by 1f forces float division, so a 1920 by 1080 clip gives about 1.78 instead
		// of the integer 1.
		aspectRatioFitter.aspectRatio = current.clip.width * 1f / current.clip.height;

		rawImage.texture = current.texture;
		current.Play();

		if (autoMoveSliderCoroutine != null) StopCoroutine(autoMoveSliderCoroutine);
		autoMoveSliderCoroutine = null;
		AutoMoveSlider(true);
		slider.normalizedValue = 0f;

		// Alpha climbs from 0 toward 1 over fadeDuration seconds; with a duration of 0 the loop is
		// skipped and the image turns white at once.
		for (float fade = 0; fade < fadeDuration; fade += Time.deltaTime)
		{
			rawImage.color = new Color(1, 1, 1, fade / fadeDuration);
			yield return null;
		}

		rawImage.color = Color.white;
	}

	IEnumerator AutoHide()
	{
		while (current != null)
		{
			yield return new WaitForSeconds(1);
		}

		panelBase.Hide();
	}

	public void Pause(bool pause)
	{
		if (pause)
		{
			current.Pause();
		}
		else
		{
			current.Play();
		}
	}

	public void Stop()
	{
		current.Stop();
		current = null;

		buttonsPanel.Hide();
		rawImage.color = Color.black;

		AutoMoveSlider(false);

		Cursor.visible = true;
	}

	public void ToggleButtons()
	{
		if (buttonsPanel.isActiveAndEnabled)
		{
			buttonsPanel.Hide();
		}
		else
		{
			buttonsPanel.Show();

			StartCoroutine(AutoHideButtonsPanel());

			Cursor.visible = true;
		}
	}

	IEnumerator AutoHideButtonsPanel()
	{
		Vector3 lastMousePosition = Input.mousePosition;

		yield return new WaitForSeconds(autoHideButtonsDuration);

		if (Input.touchCount > 0 ||
			Input.GetMouseButton(0) ||
			Input.mousePosition != lastMousePosition)
		{
			// The new timer starts again from the current pointer position, so any activity puts
			// off hiding by another full period.
			StartCoroutine(AutoHideButtonsPanel());
		}
		else
		{
			buttonsPanel.Hide();

			Cursor.visible = false;
		}
	}

	public void Rewind()
	{
		current.Stop();
		current.time = 0;

		StartCoroutine(PlayVideoCoroutine(panelBase.duration));
	}

	public void SetTime(float percent)
	{
		if (autoMoveSliderCoroutine != null) return;

		if (current == null) return;

		// With a 120 s clip, a percent of 0.25 seeks to 30 s.
		current.time = current.length * percent;
	}

	public void AutoMoveSlider(bool autoMove)
	{
		if (autoMove)
		{
			if (autoMoveSliderCoroutine == null)
			{
				autoMoveSliderCoroutine = StartCoroutine(AutoMoveSlider());
			}
		}
		else
		{
			if (autoMoveSliderCoroutine != null)
			{
				StopCoroutine(autoMoveSliderCoroutine);
				autoMoveSliderCoroutine = null;
			}
		}
	}

	IEnumerator AutoMoveSlider()
	{
		while (true)
		{
			yield return null;

			if (slider != null && current != null)
			{
				slider.normalizedValue = (float)(current.time / current.length);

				// Stops once less than half a second remains; for a 60 s clip that is when the
				// time passes 59.5 s. Stop then ends this coroutine through AutoMoveSlider(false).
				if ((slider.normalizedValue * current.length) > (current.length - 0.5))
				{
					Stop();
				}
			}
		}
	}

}
