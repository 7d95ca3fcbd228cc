/*
 * A message popup that hides itself on Start; _alert shows it with the given text, and clicking
 * its own Button hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class pref_PanelTip : MonoBehaviour
{
    public Text txtMsg;

    private void Start()
    {
        gameObject.SetActive(false);
        gameObject.GetComponent<Button>().onClick.AddListener(delegate
        {
            gameObject.SetActive(false);
        });
    }

    public void _alert(string msg)
    {
        gameObject.SetActive(true);
        txtMsg.text = msg;
    }

}
