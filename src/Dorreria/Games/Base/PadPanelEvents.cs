using UnityEngine;

namespace Dorreria.Games.Base
{
  /// <summary>
  /// Base for the pad's panels: GameManager events, plus the team colour that the panels apply
  /// when they show.
  /// </summary>
  public class PadPanelEvents
    : PanelGameEvents
  {
    protected virtual void ColorChanged(Color color)
    {

    }
  }
}
