/*
 * Race state that sets the avatar to ten times unit scale on entry.
 */
using UnityEngine;
using Framework.AIModels;
using Dorreria;

public class PlayerStateRace : StateBaseGeneric<PlayerController>
{
    public PlayerStateRace(PlayerController inOwner)
        : base(inOwner)
    {
    }

    public override void OnEnter()
    {
        owner.GetAvatar().CachedTransform.localScale = Vector3.one * 10;
    }
}
