/*
 * Plays a countdown each time the object is enabled. The go panel is hidden and scaled to zero,
 * and the shield appears after 0.6 s. After 0.4 s more, the number panels show for one second each
 * from 3 down to 1, then the go panel shows for one second. Any state but Countdown hides the
 * shield.
 */
using UnityEngine;
using Dorreria.Games.Base;
using Framework.UI;
using System.Collections;

namespace Dorreria.Games.Manager
{
    public class CountdownPanel : PanelGameEvents
    {
        [Header("Countdown Variables")]
        [SerializeField]
        private PanelBase letsGo;
        [SerializeField]
        private PanelBase[] numbers;

        [Header("UI Panels")]
        [SerializeField]
        private PanelBase shield;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Started by name, so the StopCoroutine call with the same name in OnDisable can stop
            // it.
            StartCoroutine("StartCount");
        }

        protected override void OnDisable()
        {
            StopCoroutine("StartCount");
            base.OnDisable();
        }

        protected override void StateChanged(GameState state)
        {
            if (state != GameState.Countdown)
                shield.Hide(0);
            
        }


        IEnumerator StartCount()
        {
            letsGo.Hide(0);
            letsGo.transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(0.6f);
            shield.Show(0);
            yield return new WaitForSeconds(0.4f);
            for (int count = 3; count > 0; count--)
            {
                // A count of 3, 2, 1 shows numbers[2], numbers[1] and numbers[0], so the array
                // needs at least three entries.
                numbers[count - 1].Show(0);
                yield return new WaitForSeconds(1);
                numbers[count - 1].Hide(0);
            }
            letsGo.Show(0);
            yield return new WaitForSeconds(1);
            letsGo.Hide(0);
        }
    }
}
