using UnityEngine;
using UnityEngine.UI;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Panel: contenedor de la información del juego principal.
  /// </summary>
  public class InstructionsPanel : MonoBehaviour
  {
    #region UI Methods
    /// <summary>
    /// Estos Widgets tienen que coincidir en el Canvas Padre.
    /// </summary>
    [SerializeField]
    private Text title;
    #endregion

    #region MonoEvents
    void OnEnable()
    {
      // Skips the update when no GameManager exists, so the title keeps its last text.
      if(GameManager.Instance)
        title.text = GameManager.Instance.title;
    }
    #endregion
  }
}
