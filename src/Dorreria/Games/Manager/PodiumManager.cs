/*
 * Drives a podium scene shown in the UI: the podium camera renders into one render texture that a
 * RawImage displays. Each numbered slot pairs an avatar with the loot label at the same index of
 * both arrays. Callers fill or hide slots, then call Play to start the animations of the avatars
 * that are shown.
 */
using Framework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// The podium: five avatar places, seen by its own camera in a raw image. The first place
  /// celebrates, the others stand.
  /// </summary>
  public class PodiumManager : MonoSingleton<PodiumManager>
  {
    [SerializeField]
    private DorreriaAvatar[] avatars = new DorreriaAvatar[0];
    [SerializeField]
    private Text[] lootLabels = new Text[0];
    [SerializeField]
    private Camera podiumCamera;

    private RenderTexture renderTexture;

    public DorreriaAvatar[] GetAvatars()
    {
      return avatars;
    }

    public void SetTargetRawImage(RawImage target)
    {
      Rect rect = target.rectTransform.rect;
      // The texture is made only once, sized from the first target with a positive size, and later
      // targets reuse it.
      if (renderTexture == null && rect.width > 0 && rect.height > 0)
        renderTexture = RenderTexture.GetTemporary((int)rect.width, (int)rect.height, 24);
      podiumCamera.targetTexture = renderTexture;
      target.texture = renderTexture;
    }

    public void SetAvatarInfo(int slot, string serializedSkin, string userName, string loot)
    {
      avatars[slot].gameObject.SetActive(true);
      avatars[slot].name = userName;
      avatars[slot].SetSerializedSkin(serializedSkin);
      lootLabels[slot].text = loot;
    }

    public void DisableAvatar(int slot)
    {
      avatars[slot].gameObject.SetActive(false);
      lootLabels[slot].text = "";
    }

    public void Play()
    {
      for (int i = 0; i < avatars.Length; i++)
        if (avatars[i].gameObject.activeSelf)
        {
          // Slot 0 is first place.
          if (i == 0)
            avatars[i].Victory();
          else
            avatars[i].Idle();
        }
    }
  }
}
