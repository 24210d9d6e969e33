/*
 * Base network component that looks up its Transform, an FSM on itself or a child, and a
 * CharacterController on first access, then reuses the stored reference. Its overrides do no
 * network work: OnSerialize writes nothing and returns false, while OnDeserialize and
 * PreStartClient return at once.
 */
using UnityEngine;
using UnityEngine.Networking;
using Framework.AIModels;

public class OptimizedNetworkBehaviour : NetworkBehaviour
{
    protected Transform _CachedTransform;
    protected FSM _cahcedFSM;
    protected CharacterController _cachedCharacterController;
    public virtual Transform CachedTransform
    {
        get
        {
            // Unity's overloaded == treats a destroyed component as null, so a reference lost this
            // way is looked up again on the next read.
            if (_CachedTransform == null)
            {
                _CachedTransform = GetComponent<Transform>();
            }
            return _CachedTransform;
        }
    }
    public virtual FSM cachedFSM
    {
        get
        {
            if (_cahcedFSM == null)
            {
                // GetComponentInChildren checks this object first, then its children; the first
                // FSM found is kept.
                _cahcedFSM = GetComponentInChildren<FSM>();
            }
            return _cahcedFSM;
        }
    }
    public virtual CharacterController CachedCharacterController
    {
        get
        {
            if (_cachedCharacterController == null)
            {
                _cachedCharacterController = GetComponent<CharacterController>();
            }
            return _cachedCharacterController;
        }
    }

    private void UNetVersion() { }

    /// <summary>
    /// Returning false reports that nothing was written, so this class sends no state of its own.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        return;
    }
    public override void PreStartClient()
    {
        return;
    }
}
