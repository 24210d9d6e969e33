/*
 * An energy bar that follows a world object on screen. Each LateUpdate fills the bar to the
 * interpolator's smoothed value and moves it to the main camera's screen point of the object's
 * position plus the offset. Setting energy feeds the interpolator's target. interactable and color
 * pass through to the canvas group and the bar image.
 */
using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Dorreria.Race
{
    public class EnergyBar : OptimizedGameObject
    {

        [SerializeField]
        private Transform bar;

        [SerializeField]
        private RectTransform barRect;

        // Position of the bar in the screen.
        [SerializeField]
        private Vector3 offset;

        [SerializeField]
        private Image barImg;

        private FloatSDInterpolator energyInterpolator;
        private float target;
        [SerializeField]
        private CanvasGroup canvas;
        [SerializeField]
        private float smooth;

        public float energy
        {
            get
            {
                return target;
            }
            set
            {
                // Clamped to 0..1, and reaching 1 schedules a reset to 0 after 1.5 s, in place of
                // a reset still pending.
                target = Mathf.Clamp01(value);
                energyInterpolator.targetValue = target;
                if (target >= 1f)
                {
                    CancelInvoke("InvokeOnEnergyFilled");
                    Invoke("InvokeOnEnergyFilled", 1.5f);
                }
            }
        }

        public bool interactable
        {
            set
            {
                canvas.interactable = value;
            }
            get
            {
                return canvas.interactable;
            }
        }

        public Color color
        {
            set
            {
                barImg.color = value;
            }
            get
            {
                return barImg.color;
            }
        }


        void Awake()
        {
            // smooth is read here, so the interpolator exists before the first energy write or
            // LateUpdate.
            energyInterpolator = new FloatSDInterpolator(smooth);
        }

        void LateUpdate()
        {
            UpdateFill(energyInterpolator.Value);
            bar.position = Camera.main.WorldToScreenPoint(transform.position + offset);
        }

        public void UpdateFill(float t)
        {
            // Only the right anchor moves, so t 0.5 puts the bar's right edge at half the parent's
            // width.
            barRect.anchorMax = new Vector2(t, 1);
        }

        void OnSpawn()
        {
            energy = 0;
        }

        /// <summary>
        /// Called by the Invoke in the energy setter, and writing 0 schedules no further reset.
        /// </summary>
        public void InvokeOnEnergyFilled()
        {
            energy = 0;
        }

        public void SetActive(bool active)
        {
            bar.gameObject.SetActive(active);
        }
    }
}
