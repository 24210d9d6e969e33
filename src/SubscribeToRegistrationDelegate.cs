using UnityEngine;
using Framework.UI;

public class SubscribeToRegistrationDelegate : MonoBehaviour
{
    public ModifiablePanelBounced panel;
    [SerializeField]
    PanelBase gelPanel;

    /// <summary>
    /// Subscribing in Awake and removing in OnDestroy keeps the error modal listening while the
    /// object is inactive.
    /// </summary>
    void Awake()
    {
        ConnectionDelegate.onLoginFailedHandler += ShowModal;
        ConnectionDelegate.onRegistrationFailedHandler += ShowModal;
    }

    void OnDestroy()
    {
        ConnectionDelegate.onLoginFailedHandler -= ShowModal;
        ConnectionDelegate.onRegistrationFailedHandler -= ShowModal;
    }

    /// <summary>
    /// Login and registration failures both show the same modal, together with the gel panel behind
    /// it. The modal is shown before its text is set, as SetText finds only an active Text.
    /// </summary>
    void ShowModal(string message)
    {
        panel.Show();
        panel.SetText(message);
        gelPanel.Show();
    }
}
