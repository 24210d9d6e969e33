using UnityEngine;
using Framework.Pooling;

/// <summary>
/// A gem of the loot mini-game: picked up, it goes back to its pool.
/// </summary>
public class Gem : MonoBehaviour
{
    public void GetPickedUp()
    {
        PoolManaged managed = GetComponent<PoolManaged>();
        if (managed != null)
            managed.Despawn();
        else
            gameObject.SetActive(false);
    }
}
