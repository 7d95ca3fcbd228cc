/*
 * Registers RunMe with PoolManager, so the pool named "Audio" passes itself in once it is created
 * and initialised.
 */
using UnityEngine;
using PathologicalGames;

using OnCreated = PathologicalGames.SpawnPoolsDict.OnCreatedDelegate;

public class OnCreatedDelegateExample : MonoBehaviour
{
    void Awake()
    {
        // Once the Audio pool is created and initialization is done, call the RunMe() function.
        PoolManager.Pools.AddOnCreatedDelegate("Audio", (OnCreated)RunMe);
    }

    public void RunMe(SpawnPool pool)
    {
        Debug.Log("Delegate ran for pool " + pool.poolName);
    }
}
