using UnityEngine;

/// <summary>
/// Applies the avatar skin string sent on login to the DorreriaAvatar on this object.
/// </summary>
public class LoadAvatarSkin : MonoBehaviour
{
    void Awake () 
    {
        ConnectionDelegate.onLoginSuccededHandler += LoadAvatar;
	}

    /// <summary>
    /// Unsubscribes because the event is static and would otherwise keep calling a destroyed
    /// object.
    /// </summary>
    void OnDestroy()
    {
        ConnectionDelegate.onLoginSuccededHandler -= LoadAvatar;
    }

    void LoadAvatar(string avatarString)
    {
        GetComponent<DorreriaAvatar>().SetSerializedSkin(avatarString);
    }
}
