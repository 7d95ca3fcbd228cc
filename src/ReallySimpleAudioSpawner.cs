/*
 * Spawns the AudioSource prefab from the SpawnPool on this GameObject at its position every
 * interval, each with a random pitch; nothing here despawns them.
 */
using UnityEngine;
using System.Collections;

using PathologicalGames;

public class ReallySimpleAudioSpawner : MonoBehaviour {
	
	public AudioSource prefab;
	
	SpawnPool pool;
	
	// Spawn every 2 seconds
	public float spawnInterval = 2;
	
	void Start()
	{
		// This object must also carry a SpawnPool.
		pool = this.GetComponent<SpawnPool>();
		StartCoroutine(Spawner());
	}
	
	IEnumerator Spawner()
	{
		while( true )
		{	
			var inst = pool.Spawn(prefab, this.transform.position, this.transform.rotation);
			// randomize the pitch
			inst.pitch = Random.Range(0.7f,1.4f);
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
