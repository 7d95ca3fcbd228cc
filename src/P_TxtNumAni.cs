/*
 * Counts a Text up from 0 to _max, one step per fixed-update tick, with the text enlarged to 1.2
 * while counting and set back to 1 at the end.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class P_TxtNumAni : MonoBehaviour
{
    int _start;
    public int _max;
    public Text _txt;
    public void _init()
    {
        _start = 0;
        _txt.text = _start.ToString();

        // When _max is 0 the text stays at "0" with no animation. A negative _max stops after
        // showing 1.
        if (_max == 0)
        {
            return;
        }
        _txt.gameObject.GetComponent<RectTransform>().DOScale(1.2f, 0.02f);
        StartCoroutine("_Ani_num_start");

    }

    IEnumerator _Ani_num_start()
    {
        _start++;
        _txt.text = _start.ToString();
        yield return new WaitForFixedUpdate();
        if (_start >= _max)
        {
            _txt.gameObject.GetComponent<RectTransform>().DOScale(1, 0.02f);
            StopCoroutine("_Ani_num_start");
        }
        else
            StartCoroutine("_Ani_num_start");
    }
}
