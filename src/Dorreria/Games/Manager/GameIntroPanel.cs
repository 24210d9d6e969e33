/*
 * Shows its panel with no delay each time the object is enabled, and leaves it as it is on every
 * game state change.
 */
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;
using Framework.UI;
using Framework.Localization;

namespace Dorreria.Games.Manager
{
    public class GameIntroPanel : PanelGameEvents
    {
        [SerializeField]
        [Header("UI Panels")]
        private PanelBase panel;

        [Header("UI Elements")]
        #region UI Elements
        [SerializeField]
        private Text roundsNumber;
        #endregion

        protected override void OnEnable()
        {
            base.OnEnable();
            panel.Show(0);
        }

        protected override void StateChanged(GameState state)
        {

        }
    }
}
