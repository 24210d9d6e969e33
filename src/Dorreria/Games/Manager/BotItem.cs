using UnityEngine;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// A row of the simulation panel for one simulated player.
  /// </summary>
  public class BotItem : MonoBehaviour
  {
  }
}
