/*
 * An IntroPanel is a panel with only the behaviour of its base class.
 */
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games;
using Dorreria.Games.Base;
using Framework.UI;

namespace Dorreria.Games.Manager
{
    public class IntroPanel : PanelGameEvents
    {
    }
}
