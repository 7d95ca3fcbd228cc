/*
 * Spawns the particle prefab from the pool named poolName at this object's position every
 * interval, looking the pool up by name on every spawn.
 */
using UnityEngine;
using System.Collections;

using PathologicalGames;

public class ReallySimpleParticleSpawner : MonoBehaviour {
	
	public string poolName;
	public ParticleSystem prefab;
	
	// Spawn every second
	public float spawnInterval = 1;
	
	void Start()
	{
		StartCoroutine(ParticleSpawner());
	}
	
	IEnumerator ParticleSpawner()
	{
		while( true )
		{	
			PoolManager.Pools[poolName].Spawn(this.prefab, this.transform.position, this.transform.rotation);
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
