/*
 * Drives a player in the lobby hangout: on entry it shows the player off, adds a name label and
 * picks a lobby path. It places the player at a random point on the path and grows the avatar from
 * zero scale. A dance plays first, then idle and walk phases alternate, each coroutine starting
 * the next one. Each phase sets the acceleration target, and every OnUpdate moves the player along
 * the path by that eased value, snaps it to the ground and turns it toward a point ahead. OnExit
 * removes the label and stops whichever coroutines are stored.
 */
using UnityEngine;

using Framework.AIModels;
using Framework.Utils;
using System.Collections;
using Framework.Tweening;
using Framework.Pooling;
using Dorreria;

public class PlayerStateHangout : StateBaseGeneric<PlayerController>
{
    private MegaShape path;
    /// <summary>
    /// Length of curve 0, used by GetPathPoint to turn a distance into a fraction of the path.
    /// </summary>
    private float pathLegth;

    /// <summary>
    /// Distance per second at full acceleration, so at 60 fps with Value 1 each frame adds about
    /// 0.0029.
    /// </summary>
    private const float WALK_SPEED = 0.175f;

    private Vector3 groundNormal = Vector3.up;
    private float noCollision = 1f;

    /// <summary>
    /// The coroutines set its target to 0 (stopped) or 1 (walking); its eased Value scales both
    /// movement and Walk animation speed.
    /// </summary>
    private FloatSDInterpolator acceleration;

    private IEnumerator danceCoroutine;
    private IEnumerator walkCoroutine;
    private IEnumerator idleCoroutine;

    float patrolDistance;

    private TrackerLabel trackerLabel;

    public PlayerStateHangout(PlayerController inOwner) : base(inOwner)
    {
        acceleration = new FloatSDInterpolator(0.5f);
    }

    public override void OnEnter()
    {
        if (Lobby.Instance.gameObject.activeInHierarchy)
        {
            Lobby.Instance.PlayerShowOff(owner);
        }

        owner.GetAvatar().CachedTransform.localScale = Vector3.one;
        owner.GetAvatar().Idle();

        // Falls back to an empty label text when the player has no data.
        string playerName = owner.data != null ? owner.data.user_name : "";

        trackerLabel = LabelsPanel.AddLabel(owner, owner.GetAvatar().labelPivot, playerName, Vector3.zero);

        path = Lobby.Instance.GetNextPath();
        pathLegth = path.CalcLength(0);

        patrolDistance = Random.value;
        danceCoroutine = DanceCoroutine();
        // Stored as walkCoroutine but runs an idle phase; DanceCoroutine starts it when the dance
        // ends, so the loop continues idle, then walk.
        walkCoroutine = IdleCoroutine(Random.Range(1, 5));

        // Unparented so the world positions set here and in OnUpdate are not offset by a parent.
        owner.CachedTransform.SetParent(null);
        owner.StartCoroutine(danceCoroutine);
        owner.CachedTransform.position = GetPathPoint(patrolDistance);

        owner.GetAvatar().CachedTransform.localScale = Vector3.zero;

        TweenUtils.TweenVector3(owner, Vector3.zero, Vector3.one, 0.5f, 0.25f,
            ETweenType.EaseOut,
            value =>
            {
                owner.GetAvatar().CachedTransform.localScale = value;
            });

        PoolManager.SpawnAt("PlayerSpawnFX", Vector3.zero, Quaternion.identity, owner.CachedTransform, owner.gameObject);

    }

    public override void OnUpdate()
    {
        owner.GetAvatar().CachedAnimation["Walk"].speed = acceleration.Value * 1.15f;
        patrolDistance += Time.deltaTime * WALK_SPEED * acceleration.Value;
        var finalPos = GetPathPoint(patrolDistance);
        var nextPoint = GetPathPoint(patrolDistance + 0.25f);
        // Casts down from 100 units above the path point; the first Ground-tagged hit in the
        // returned array is used, and with none the path height and last normal stay.
        var rayHits = Physics.RaycastAll(finalPos + new Vector3(0, 100, 0), Vector3.down);
        foreach (var rayHit in rayHits)
        {
            if (rayHit.collider.CompareTag("Ground"))
            {
                finalPos = rayHit.point;
                groundNormal = rayHit.normal;
                break;
            }
        }

        // Levelling the look-ahead point keeps the player upright on slopes; only the shadow
        // follows the ground normal.
        nextPoint.y = finalPos.y;
        owner.CachedTransform.position = finalPos;
        owner.GetAvatar().shadowTransform.rotation = Quaternion.FromToRotation(Vector3.up, groundNormal);
        var dir = nextPoint - finalPos;
        owner.CachedTransform.rotation = Quaternion.LookRotation(dir, Vector3.up);
        Debug.DrawLine(owner.CachedTransform.position, owner.CachedTransform.TransformPoint(new Vector3(0, 0.1f, 0.1f)), Color.red);

    }

    public override void OnExit()
    {
        if (trackerLabel)
        {
            LabelsPanel.RemoveLabel(trackerLabel);
        }
        // The phases restart one another on the owner, so each stored coroutine must be stopped or
        // the cycle keeps running after the state ends.
        if (danceCoroutine != null)
        {
            owner.StopCoroutine(danceCoroutine);
        }
        if (idleCoroutine != null)
        {
            owner.StopCoroutine(idleCoroutine);
        }
        if (walkCoroutine != null)
        {
            owner.StopCoroutine(walkCoroutine);
        }
        danceCoroutine = null;
        idleCoroutine = null;
        walkCoroutine = null;
    }

    public Vector3 GetPathPoint(float dist)
    {
        // Wraps the distance with % 1, e.g. dist 12 on length 10 gives 0.2, so patrolling loops
        // around the path.
        float normalDistance = dist / pathLegth;
        return path.transform.TransformPoint(path.InterpCurve3D(0, normalDistance % 1, path.normalizedInterp));
    }

    private IEnumerator DanceCoroutine()
    {
        acceleration.targetValue = 0;
        // The integer Random.Range excludes its upper bound, giving poses 01 to 07.
        string danceAnim = "Animated Pose 0" + Random.Range(1, 8);
        owner.GetAvatar().CachedAnimation.CrossFade(danceAnim, 0.125f);
        yield return new WaitForSeconds(owner.GetAvatar().CachedAnimation[danceAnim].length);
        owner.GetAvatar().Dance();
        yield return new WaitForSeconds(0.125f);
        string danceName = owner.GetAvatar().CachedAnimation.clip.name;
        yield return new WaitForSeconds(owner.GetAvatar().CachedAnimation[danceName].length);
        owner.StartCoroutine(walkCoroutine);
    }
    private IEnumerator WalkCoroutine(float duration)
    {
        owner.GetAvatar().CachedAnimation.CrossFade("Walk", 0.5f);
        acceleration.targetValue = 1;
        yield return new WaitForSeconds(duration);
        // Idle lasts 1 to 4 seconds, since the integer Range excludes 5; the next phase is stored
        // so OnExit can stop it.
        idleCoroutine = IdleCoroutine(UnityEngine.Random.Range(1, 5));
        owner.StartCoroutine(idleCoroutine);
    }
    private IEnumerator IdleCoroutine(float duration)
    {
        owner.GetAvatar().CachedAnimation.CrossFade("Idle", 0.5f);
        acceleration.targetValue = 0;
        yield return new WaitForSeconds(duration);
        // Walk lasts 5 to 9 whole seconds.
        walkCoroutine = WalkCoroutine(UnityEngine.Random.Range(5, 10));
        owner.StartCoroutine(walkCoroutine);
    }
}
