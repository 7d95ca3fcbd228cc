/*
 * Lists the drums in p_GlobalVariable._listConnectDurm as toggle items created from a template
 * under a parent transform. Clicking an item flips that drum's durmState between 0 and 1, swaps
 * the item's sprite and passes the drum to _sendCommand. _back returns to the scene named in the
 * static _preSceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class s_durmManager : MonoBehaviour {
    public GameObject _model;
    public Transform _transParent;
    public Sprite _select1;
    public Sprite _select0;
    public static string _preSceneName;
    // Start is called before the first frame update
    void Start()
    {
        // Delays building the list by 0.1 seconds; Invoke finds _initData by its name string, so
        // renaming the method breaks this call.
        Invoke("_initData", 0.1f);
    }
    private void _initData()
    {
        if (p_GlobalVariable._listConnectDurm.Count > 0)
        {
            for (int i = 0; i < p_GlobalVariable._listConnectDurm.Count; i++)
            {
                _connectDurm durm = p_GlobalVariable._listConnectDurm[i];
                GameObject go = Instantiate(_model);

                // Only state 0 gets the unselected sprite here; other states keep the template's
                // own sprite.
                if (durm.durmState==0)
                {
                    go.GetComponentInChildren<Image>().sprite = _select0;
                }
                go.GetComponentInChildren<Text>().text = durm.durmID;

                // durm and go are declared inside the loop, so each listener acts on its own item;
                // any state other than 1 becomes 1.
                go.GetComponentInChildren<Button>().onClick.AddListener(delegate
                    {
                        if (durm.durmState == 1)
                        {
                            durm.durmState = 0;
                            go.GetComponentInChildren<Image>().sprite = _select0;
                        }
                        else
                        {
                            durm.durmState = 1;
                            go.GetComponentInChildren<Image>().sprite = _select1;
                        }
                        _sendCommand(durm);
                    });
                go.transform.SetParent(_transParent);
            }
        }
    }
    private void _sendCommand(_connectDurm durm)
    {
    }
    public void _back()
    {
        // _preSceneName is static, so it keeps whatever scene name was set before this scene
        // opened.
        SceneManager.LoadSceneAsync(_preSceneName);
    }
}
