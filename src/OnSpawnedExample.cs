/*
 * Logs this object's name together with its pool's name when a SpawnPool spawns or despawns it,
 * through these message methods.
 */
using UnityEngine;
using PathologicalGames;

public class OnSpawnedExample : MonoBehaviour
{
    void OnSpawned(SpawnPool pool)
    {
        Debug.Log(string.Format("OnSpawnedExample | OnSpawned running for '{0}' in pool '{1}'.", name, pool.poolName));
    }

    void OnDespawned(SpawnPool pool)
    {
        Debug.Log(string.Format("OnSpawnedExample | OnDespawned unning for '{0}' in pool '{1}'.", name, pool.poolName));
    }
}
