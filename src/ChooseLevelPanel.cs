/*
 * Records the chosen level in PlayerPrefs and on the GameManager. Enabling the panel resets the
 * choice to level 0. When the GameManager is a server with no local player, every connected player
 * is told to set its lesson again after each change.
 */
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

public class ChooseLevelPanel : PanelBase
{
	[SerializeField]
	private Slider levelSlider;
	[SerializeField]
	private Button[] levelButtons;
	public virtual void OnEnable()
	{
		PlayerPrefs.SetInt("Level Selected", 0);
        levelSlider.value = 0;
        ChangeLevelButtons(0);
	}

	public void ChangeValue()
	{
        // The slider value is truncated to an int, and this path leaves the button states as they
        // are.
        PlayerPrefs.SetInt("Level Selected", (int)levelSlider.value);
        if (GameManager.Instance) {
			GameManager.Instance.levelSelected = (int)levelSlider.value;
			if (GameManager.Instance.isServer && GameManager.Instance.localPlayer == null){
				foreach (Dorreria.PlayerController player in GameManager.Instance.playersList){
					player.SetLesson();
				}
			}

        }    
	}

    public void ChangeValue(int lvl)
    {
        PlayerPrefs.SetInt("Level Selected", lvl);

        ChangeLevelButtons(lvl);


        if (GameManager.Instance)
        {
            GameManager.Instance.levelSelected = lvl;
            if (GameManager.Instance.isServer && GameManager.Instance.localPlayer == null)
            {
                foreach (Dorreria.PlayerController player in GameManager.Instance.playersList)
                {
                    player.SetLesson();
                }
            }

        }
    }

    void ChangeLevelButtons(int index)
    {
        foreach (Button b in levelButtons)
        {
            b.interactable = true;
        }
        // The index must fall within levelButtons; for index 2 every button except the third stays
        // clickable, which marks the current level.
        levelButtons[index].interactable = false;
    }

}
