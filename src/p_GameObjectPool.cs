/*
 * Keeps pools of inactive note objects so they can be reused instead of created again. One pool is
 * keyed by "yf" + note key. Two more pools are keyed by "yf" + note key + stuid and chosen by
 * _isFirstOrSecond 1 or 2. A get takes the oldest pooled object and activates it, or, when that
 * list is empty, instantiates the listmodel template whose pref_yinfu.v_key matches. A set resets
 * the object through pref_yinfu._restart, deactivates it and files it under its key.
 */
using UnityEngine;
using System.Collections.Generic;

public class p_GameObjectPool : MonoBehaviour
{
    public static p_GameObjectPool Instance;
    private Dictionary<string, List<GameObject>> pool;
    private Dictionary<string, List<GameObject>> pool1;
    private Dictionary<string, List<GameObject>> pool2;
    public List<GameObject> listmodel;

    private void Awake()
    {
        // The last instance to wake becomes the shared one.
        Instance = this;
    }

    void Start()
    {
        // The pools are built in Start. The get methods rebuild a null dictionary lazily, but the
        // set methods do not, so a set before Start throws.
        pool = new Dictionary<string, List<GameObject>>();
        pool1 = new Dictionary<string, List<GameObject>>();
        pool2 = new Dictionary<string, List<GameObject>>();
    }
    public GameObject _pool_get(string key)
    {
        string tmpKey = "yf" + key;
        if (pool == null)
        {
            pool = new Dictionary<string, List<GameObject>>();
        }
        GameObject tmpgo = null;
        if (pool.ContainsKey(tmpKey) && pool[tmpKey].Count > 0)
        {
            // Index 0 with RemoveAt takes the object that has waited longest.
            tmpgo = pool[tmpKey][0];
            tmpgo.SetActive(true);
            pool[tmpKey].RemoveAt(0);
        }
        else
        {
            GameObject tmpObj = _yinfu_model_get(key);
            if (tmpObj != null)
            {
                // Returns null when no template in listmodel has the requested v_key.
                tmpgo = GameObject.Instantiate(tmpObj) as GameObject;
            }
        }

        return tmpgo;
    }
    public void _pool_set(string key, GameObject go)
    {
        key = "yf" + key;
        go.SetActive(false);
        go.GetComponent<pref_yinfu>()._restart();
        if (!pool.ContainsKey(key))
        {
            pool.Add(key, new List<GameObject>());
        }
        pool[key].Add(go);
    }
    public GameObject _pool_get(string key, string stuid, int _isFirstOrSecond)
    {
        // Example: key "30" and stuid "A" give the pool key "yf30A".
        string tmpKey = "yf" + key + stuid;
        GameObject tmpgo = null;
        if (_isFirstOrSecond == 1)
        {
            if (pool1 == null)
            {
                pool1 = new Dictionary<string, List<GameObject>>();
            }
            if (pool1.ContainsKey(tmpKey) && pool1[tmpKey].Count > 0)
            {
                tmpgo = pool1[tmpKey][0];
                tmpgo.SetActive(true);
                pool1[tmpKey].RemoveAt(0);
            }
        }
        else if (_isFirstOrSecond == 2)
        {
            if (pool2 == null)
            {
                pool2 = new Dictionary<string, List<GameObject>>();
            }
            if (pool2.ContainsKey(tmpKey) && pool2[tmpKey].Count > 0)
            {
                tmpgo = pool2[tmpKey][0];
                tmpgo.SetActive(true);
                pool2[tmpKey].RemoveAt(0);
            }
        }
        // Falling back to a new instance also covers any _isFirstOrSecond value other than 1 or 2,
        // which never reads a pool.
        if (tmpgo == null)
        {
            GameObject tmpObj = _yinfu_model_get(key);
            if (tmpObj != null)
            {
                tmpgo = GameObject.Instantiate(tmpObj) as GameObject;
            }
        }
        return tmpgo;
    }
    public void _pool_set(GameObject go, string stuid, int _isFirstOrSecond)
    {
        go.GetComponent<pref_yinfu>()._restart();
        go.SetActive(false);
        // The key comes from the object's own v_key, not from a caller's argument. Reuse through
        // _pool_get therefore needs a key equal to that v_key and the same stuid.
        string tmpKey = "yf" + go.GetComponent<pref_yinfu>().v_key + stuid;
        // For any _isFirstOrSecond value other than 1 or 2, the object is reset and deactivated
        // but not stored.
        if (_isFirstOrSecond == 1)
        {
            if (!pool1.ContainsKey(tmpKey))
            {
                pool1.Add(tmpKey, new List<GameObject>());
            }
            pool1[tmpKey].Add(go);
        }
        else if (_isFirstOrSecond == 2)
        {
            if (!pool2.ContainsKey(tmpKey))
            {
                pool2.Add(tmpKey, new List<GameObject>());
            }
            pool2[tmpKey].Add(go);
        }
    }

    public GameObject _yinfu_model_get(string _key)
    {
        // Returns the first template whose v_key matches exactly. Every listmodel entry must have
        // a pref_yinfu component.
        foreach (GameObject item in listmodel)
        {
            if (item.GetComponent<pref_yinfu>().v_key.Equals(_key))
            {
                return item;
            }
        }
        return null;
    }
}
