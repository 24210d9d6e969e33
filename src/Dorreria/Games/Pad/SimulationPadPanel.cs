/*
 * Pad panel holding a dropdown and a last-state field. FindSubscribers collects the active
 * MonoGameEvents components in the loaded scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;

namespace Dorreria.Games.Pad
{
  public class SimulationPadPanel 
    : PadPanelEvents
  {
    [SerializeField]
    [Header("Simulation Variables")]
    private Dropdown dropdown;

    private MonoGameEvents[] subscribersList;

    private GameState lastState;



    public void FindSubscribers()
    {
      subscribersList = FindObjectsOfType<MonoGameEvents>();
    }

  }
}
