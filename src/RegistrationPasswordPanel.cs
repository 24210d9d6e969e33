/*
 * Builds a student's picture password as keyboard images are tapped into a row of slots. SetPass
 * fills the first free slot with the tapped image and appends that key's keyboard position to the
 * stored password. Continue opens once the last slot is filled. ClearPassword empties the slots
 * and the stored password, and runs whenever the panel is enabled.
 */
using Framework.UI;
using Framework.Utils;

using UnityEngine;
using UnityEngine.UI;

public class RegistrationPasswordPanel : PanelBase
{
	#region Serialized Fields

	[System.Serializable]
	struct Digit
	{
		public Image image;
		public string value;
		public bool available;
	}

	[SerializeField, Header("Digits Fields")]
	private Digit[] keyboard, passField;

	[SerializeField]
	private Sprite defaultSprite;

	[SerializeField, Header("Evaluate Buttons")]
	private Button continueButton;
	#endregion

	#region Private Methods

	private void OnEnable()
	{
		continueButton.interactable = false;
        ClearPassword();
	}

	private void OnDisable()
    {

    }
    public void ClearPassword()
    {
        for(int i = 0; i < passField.Length; i++)
        {
			passField[i].available = true;
			passField[i].image.sprite = defaultSprite;
            passField[i].value = "";
        }
        PlayerData.Instance.data.password = "";
        continueButton.interactable = false;
    }
	public void SaveStudent()
	{
        RequestsManager.Instance.SaveStudent();
	}

    public void SetPass(Image img)
    {
        bool slotFilled = false;
        int i = 0;
        int j = 0;
        int order = -1;
        while (i < passField.Length && slotFilled == false)
        {
            if (passField[i].available)
            {
                foreach (Digit d in keyboard)
                {
                    if (d.image == img)
                    {
                       passField[i].image.sprite = img.sprite;
                       passField[i].value = d.value;
                       passField[i].available = false;
                       slotFilled = true;

                        // j counts keyboard entries during the first free slot's scan, so tapping
                        // keyboard[3] into an empty row stores "3", not the digit's value field.
                        order = j;
                    }
                    j++;
                }
            }

            i++;
        }
        
        if(order>-1 && 
           PlayerData.Instance &&
           PlayerData.Instance.data.password.Length < 4)
        {
            PlayerData.Instance.data.password += order.ToString();

        }
       

        // i passes the end only after the last slot is filled; with four slots, the fourth tap
        // fills slot 3 and leaves i at 4.
        if(i >= passField.Length)
        {
            continueButton.interactable = true;
        }
    }
	#endregion

}
