// Stand-in for PoolManager (PathologicalGames): pools of prefabs by name that reuse despawned instances and send OnSpawned/OnDespawned.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        public delegate void OnCreatedDelegate(SpawnPool pool);
        readonly List<SpawnPool> _pools = new List<SpawnPool>();
        readonly Dictionary<string, OnCreatedDelegate> _onCreated = new Dictionary<string, OnCreatedDelegate>();

        // Called whenever a pool of that name is created; at once too if it already exists.
        public void AddOnCreatedDelegate(string poolName, OnCreatedDelegate createdDelegate)
        {
            _onCreated.TryGetValue(poolName, out var d);
            _onCreated[poolName] = d + createdDelegate;
            if (ContainsKey(poolName)) createdDelegate(this[poolName]);
        }

        // As in PoolManager: a GameObject "<name>Pool" with a SpawnPool named poolName.
        public SpawnPool Create(string poolName) => new GameObject(poolName + "Pool").AddComponent<SpawnPool>();

        public bool ContainsKey(string poolName) => Find(poolName) != null;
        public SpawnPool this[string key] => Find(key) ?? throw new KeyNotFoundException("A Pool with the name '" + key + "' not found. \nPools=" + string.Join(", ", _pools.Where(p => p).Select(p => p.poolName)));
        SpawnPool Find(string name) => _pools.LastOrDefault(p => p && p.poolName == name);

        internal void Add(SpawnPool pool)
        {
            _pools.RemoveAll(p => !p);
            if (ContainsKey(pool.poolName)) { Debug.LogError("A pool with the name " + pool.poolName + " already exists."); return; }
            _pools.Add(pool);
            if (_onCreated.TryGetValue(pool.poolName, out var d)) d(pool);
        }
        internal void Remove(SpawnPool pool) => _pools.Remove(pool);
    }

    // One prefab's options in a pool (the inspector's per-prefab list).
    [Serializable]
    public class PrefabPool
    {
        /// <summary>
        /// This stub keeps only the prefab and its preload count per prefab, while the library's
        /// PrefabPool also has options such as limitInstances and cullDespawned, which have no
        /// counterpart here.
        /// </summary>
        public Transform prefab;
        public int preloadAmount;
        [NonSerialized] internal readonly List<Transform> spawned = new List<Transform>(), despawned = new List<Transform>();
        [NonSerialized] internal bool ready;
        public PrefabPool() { }
        public PrefabPool(Transform prefab) { this.prefab = prefab; }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        readonly List<PrefabPool> _prefabPools = new List<PrefabPool>();

        public Transform group => transform;

        void Awake()
        {
            if (string.IsNullOrEmpty(poolName)) poolName = name.Replace("Pool", "").Replace("(Clone)", "");
            Sync();
            PoolManager.Pools.Add(this);
        }
        void OnDestroy() => PoolManager.Pools.Remove(this);

        // Takes in the per-prefab options added so far (the example may fill them after Awake), preloading each.
        void Sync()
        {
            foreach (var pp in _perPrefabPoolOptions.Where(p => !p.ready && p.prefab != null).ToArray())
            {
                pp.ready = true;
                _prefabPools.Add(pp);
                for (int i = 0; i < pp.preloadAmount; i++)
                {
                    var inst = New(pp, Vector3.zero, Quaternion.identity, group);
                    inst.gameObject.SetActive(false);
                    pp.despawned.Add(inst);
                }
            }
        }

        PrefabPool PoolOf(Transform prefab)
        {
            Sync();
            var pp = _prefabPools.FirstOrDefault(p => p.prefab == prefab);
            if (pp == null)
            {
                pp = new PrefabPool(prefab) { ready = true };
                _prefabPools.Add(pp);
            }
            return pp;
        }

        Transform New(PrefabPool pp, Vector3 pos, Quaternion rot, Transform parent)
        {
            var inst = Instantiate(pp.prefab, pos, rot, parent);
            inst.name = pp.prefab.name + (pp.spawned.Count + pp.despawned.Count + 1).ToString("000");
            return inst;
        }

        static void Broadcast(Transform inst, string message, SpawnPool pool)
        {
            foreach (var mb in inst.GetComponentsInChildren<MonoBehaviour>()) Engine.CallByName(mb, message, pool);
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
        {
            var pp = PoolOf(prefab);
            pp.despawned.RemoveAll(t => t == null);
            Transform inst;
            if (pp.despawned.Count > 0)
            {
                inst = pp.despawned[0];
                pp.despawned.RemoveAt(0);
                inst.SetParent(parent ?? group, false);
                inst.position = pos;
                inst.rotation = rot;
                inst.gameObject.SetActive(true);
            }
            else inst = New(pp, pos, rot, parent ?? group);
            pp.spawned.Add(inst);
            Broadcast(inst, "OnSpawned", this);
            return inst;
        }
        public Transform Spawn(Transform prefab) => Spawn(prefab, Vector3.zero, Quaternion.identity, null);
        public Transform Spawn(string prefabName)
        {
            Sync();
            var pp = _prefabPools.FirstOrDefault(p => p.prefab != null && p.prefab.name == prefabName)
                ?? throw new KeyNotFoundException("A Prefab with the name '" + prefabName + "' not found in pool '" + poolName + "'");
            return Spawn(pp.prefab);
        }

        // Spawned particle systems (playing on enable) go back to the pool once they are no longer alive.
        public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
        {
            var ps = Spawn(prefab.transform, pos, rot, null).GetComponent<ParticleSystem>();
            StartCoroutine(DespawnWhen(ps.transform, () => ps.IsAlive(true), 0.25f));
            return ps;
        }

        // Spawned audio sources play and go back to the pool when they stop.
        public AudioSource Spawn(AudioSource prefab, Vector3 pos, Quaternion rot)
        {
            var src = Spawn(prefab.transform, pos, rot, null).GetComponent<AudioSource>();
            src.Play();
            StartCoroutine(DespawnWhen(src.transform, () => src.isPlaying, 0));
            return src;
        }

        IEnumerator DespawnWhen(Transform inst, Func<bool> busy, float wait)
        {
            if (wait > 0) yield return new WaitForSeconds(wait); else yield return null;
            while (inst != null && inst.gameObject.activeInHierarchy && busy()) yield return null;
            if (IsSpawned(inst)) Despawn(inst);
        }

        public bool IsSpawned(Transform instance) => instance != null && _prefabPools.Any(p => p.spawned.Contains(instance));

        public void Despawn(Transform instance)
        {
            var pp = _prefabPools.FirstOrDefault(p => p.spawned.Contains(instance));
            if (instance == null || pp == null) { Debug.LogError("SpawnPool " + poolName + ": " + instance?.name + " not found in SpawnPool"); return; }
            pp.spawned.Remove(instance);
            Broadcast(instance, "OnDespawned", this);
            if (instance.parent != group) instance.SetParent(group, false);
            instance.gameObject.SetActive(false);
            pp.despawned.Add(instance);
        }
        public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnLater(instance, seconds));
        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (IsSpawned(instance)) Despawn(instance);
        }

        public void DespawnAll()
        {
            foreach (var p in _prefabPools) p.spawned.RemoveAll(t => t == null);
            foreach (var inst in _prefabPools.SelectMany(p => p.spawned).ToArray()) Despawn(inst);
        }
    }
}
