using UnityEngine;

/// <summary>
/// The loot chest: it opens after a number of taps, shaking on each, and its gems fly out from the
/// spawn point.
/// </summary>
public class Chest : MonoBehaviour
{
    public Transform lootSpawnPoint;
    [SerializeField] private int hitsToOpen = 3;
    [SerializeField] private Animator animator;

    private int hits;

    public void Reset()
    {
        hits = 0;
    }

    public bool IsOpened()
    {
        return hits >= hitsToOpen;
    }

    public void GetHit(Ray ray, Vector3 point)
    {
        if (IsOpened())
            return;
        hits++;
        if (animator != null)
            animator.SetTrigger(IsOpened() ? "Open" : "Hit");
    }
}
