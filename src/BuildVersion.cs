/*
 * Shows the app version on the attached Text, filled into the localized VERSION_NUMBER_LABEL
 * format once in Awake.
 */
using Framework.Localization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BuildVersion : MonoBehaviour
{
    private Text label;

    void Awake()
    {
        label = GetComponent<Text>();
        label.text = string.Format(Localization.GetLocalizedString("VERSION_NUMBER_LABEL", "MAIN_SCREEN"), Application.version);
    }
}
