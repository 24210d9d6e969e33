using Framework.UI;
using Framework.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dorreria.Games.Base;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Panel: Muestra la cuenta regresiva antes de que inicie el juego.
  /// Suena un audio y cambiamos el look del personaje.
  /// </summary>
  public class LootPanel : PanelGameEvents
  {
    #region UI Methods
    [SerializeField]
    [Header("Countdown Variables")]
    private PanelBase letsGo;
    [SerializeField]
    private PanelBase[] numbers;
    [SerializeField]
    private PanelBase loot;
    [SerializeField]
    private Image fillImage;
    [SerializeField]
    private GameObject button;
    [SerializeField]
    private GameObject timer;
    #endregion

    #region MonoEvents
    /// <summary>
    /// Resets the buttons, timer and every countdown panel at once before the sequence runs, so a
    /// re-enabled panel starts clean.
    /// </summary>
    protected override void OnEnable()
    {
      base.OnEnable();
      button.SetActive(false);
      timer.SetActive(false);

      // Nos aseguramos de apagar/prender los UI
      letsGo.Hide(0);
      foreach (var number in numbers)
      {
        number.Hide(0);
      }
      loot.Hide(0);

      // Función: Activa el call back en secuencia
      StartCoroutine("StartCount");
    }

    /// <summary>
    /// Stopping by name only works because the coroutine was started by the same string name.
    /// </summary>
    protected override void OnDisable()
    {
      StopCoroutine("StartCount");
      base.OnDisable();
    }
    #endregion

    /// <summary>
    /// Waits 0.5 s, shows 3, 2, 1 for 1 s each, shows "let's go" for 1 s, and then shows the loot
    /// panel.
    /// </summary>
    IEnumerator StartCount()
    {
      yield return new WaitForSeconds(0.5f);

      // Hace la cuenta 3,2,1 ¡Ya!
      // Como son sólo 4: tres son sólo paneles que se prenden apagan en 1 sec.
      for (int count = 3; count > 0; count--)
      {
        // numbers[0] shows "1", so the array needs at least three entries ordered 1, 2, 3.
        numbers[count - 1].Show();
        yield return new WaitForSeconds(1f);
        numbers[count-1].Hide();
      }

      // cuando comience la cuenta (por 1 segundo) y luego debe invocar el evento para
      // que oculte los paneles.
      letsGo.Show();
      if (GameManager.Instance)
      {
        // The Loot state is set as soon as "let's go" appears, a second before the loot panel
        // shows.
        GameManager.Instance.ChangeState(GameState.Loot);
      }
      yield return new WaitForSeconds(1f);
      letsGo.Hide();
      loot.Show();

      if (GameManager.Instance)
      {
        // Prende el reloj que marca el fin del loot o saca botón
        if (!GameManager.Instance.isSimulation)
        {
          // Después de 15 segundos: termina el tiempo y da botón.
          timer.SetActive(true);

          // Uses scaled Time.time, so the 15 s timer stops while timeScale is 0. For example, at 6
          // s the fill is 1 - 6/15 = 0.6.
          float initialTime = Time.time;
          float elapsed = Time.time - initialTime;
          while (elapsed < 15f)
          {
            yield return null;
            elapsed = Time.time - initialTime;
            fillImage.fillAmount = 1f - elapsed / 15f;
          }
          timer.SetActive(false);
          button.SetActive(true);

        }
        # region SIMULATION
        else
        {
          // Si es simulación, activa las intrucciones: más rápido.
          timer.SetActive(false);
          // A simulation skips the 15 s wait and shows the button at once.
          button.SetActive(true);
        }
        #endregion
      }
    }
  }
}
