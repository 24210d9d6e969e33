using UnityEngine;
using Framework.Avatar;
using Framework.Delegates;

/// <summary>
/// The viking avatar: its skin (feature colours and variations painted on its renderers), its
/// animations (lobby, rowing, reactions) and a portrait snapshot for the lists, renewed whenever the
/// skin changes.
/// </summary>
public class DorreriaAvatar : BrinodorAvatar
{
    public AvatarSkin skin = new AvatarSkin();
    public Transform labelPivot;
    public Transform shadowTransform;

    [SerializeField] private Renderer[] featureRenderers = new Renderer[0];
    [SerializeField] private AnimationClip[] dances = new AnimationClip[0];

    public SimpleDelegate OnSnapshotUpdate;

    private RenderTexture snapshot;
    private Animation _CachedAnimation;

    public Animation CachedAnimation
    {
        get
        {
            if (_CachedAnimation == null)
                _CachedAnimation = GetComponentInChildren<Animation>();
            return _CachedAnimation;
        }
    }

    public Texture Snapshot
    {
        get
        {
            if (snapshot == null)
                snapshot = new RenderTexture(128, 128, 16) { name = name + " snapshot" };
            return snapshot;
        }
    }

    public void SetSerializedSkin(string serializedSkin)
    {
        skin.SetSerializedFeatures(serializedSkin);
        UpdateSkin();
    }

    /// <summary>
    /// Paints each feature's colour on its renderer and renews the snapshot.
    /// </summary>
    public void UpdateSkin()
    {
        for (int i = 0; i < featureRenderers.Length && i < skin.features.Count; i++)
            if (featureRenderers[i] != null)
                featureRenderers[i].material.SetColor("_Color", skin.features[i].Color);
        if (OnSnapshotUpdate != null)
            OnSnapshotUpdate();
    }

    public void PlayAnimation(string animationName)
    {
        if (CachedAnimation != null)
            CachedAnimation.CrossFade(animationName, 0.25f);
    }

    public void Idle() { PlayAnimation("Idle"); }

    public void Victory() { PlayAnimation("Win"); }

    public void Defeat() { PlayAnimation("Fail"); }

    public void RowingIdle() { PlayAnimation("Rowing Idle"); }

    public void RowingForward() { PlayAnimation("Rowing Forward"); }

    public void RowingSuccess() { PlayAnimation("Rowing Success"); }

    /// <summary>
    /// Plays one of the dances, which becomes the animation's default clip.
    /// </summary>
    public void Dance()
    {
        if (CachedAnimation == null || dances.Length == 0)
            return;
        CachedAnimation.clip = dances[Random.Range(0, dances.Length)];
        CachedAnimation.Play();
    }
}
