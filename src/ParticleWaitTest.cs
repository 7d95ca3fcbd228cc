/*
 * Spawns pooled copies of a particle prefab forever, one round per interval: the first copy is
 * waited on until it and its children stop being alive, a second despawns after 2 seconds, and a
 * third is left spawned.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections;

public class ParticleWaitTest : MonoBehaviour {
	
	public string particlesPoolName;
	public UnityEngine.ParticleSystem particleSystemPrefab;
	public float spawnInterval = 0.25f;
	
	private IEnumerator Start() {
		
		SpawnPool particlesPool	= PoolManager.Pools[this.particlesPoolName];
		var prefab = this.particleSystemPrefab;
		// Every spawn reuses the prefab's own world position and rotation, not this object's.
		Vector3 prefabXform	= this.particleSystemPrefab.transform.position;
		Quaternion prefabRot= this.particleSystemPrefab.transform.rotation;
		
		
		while( true )	{	
			yield return new WaitForSeconds( this.spawnInterval );
			ParticleSystem groupEmitter = particlesPool.Spawn( prefab, prefabXform, prefabRot );
			// Spawn a regular delayed-despawn particle system and delete it
			while( groupEmitter.IsAlive( true ) )	{
				yield return new WaitForSeconds( 3 );
			}		
			
			var particles = particlesPool.Spawn(prefab, prefabXform, prefabRot);
			particlesPool.Despawn(particles.transform, 2);
			yield return new WaitForSeconds(2f);
			particlesPool.Spawn(prefab, prefabXform, prefabRot);
			
		}
		
	}
	
}
