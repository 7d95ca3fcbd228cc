/*
 * Judges hits for one lane of the head-to-head layout, where several drums can strike the same
 * note. Trigger enter and exit mark each pref_yinfu as inside or outside the perfect zone and keep
 * it in _listTrigger. OnClickAni receives the striking drum's ID, animates the pad and track, and
 * credits the first matching in-zone note that this drum has not yet hit. It then passes _stuID
 * (set to the striking drum's ID), _key, this pad and the note to callback_Perfetcts_more. The drum ID is stored on the note, so
 * each drum counts once per note while other drums can still score on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class p_btnTack_pk : MonoBehaviour
{
    public delegate void callback_Perfect_more(string stuID, string key, GameObject btn, GameObject yinfu);

    /*定位按键*/
    public string _key;               
    /*这步定位按键的用户ID */
    public string _stuID = "-1";        
    public callback_Perfect_more callback_Perfetcts_more;     
    public Image img_track_bg;         

    private List<GameObject> _listTrigger;          
        
    void Start () {
		_listTrigger = new List<GameObject>();
    }
    /// <summary>
    /// The bounce and track flash run on every strike, hit or not.
    /// </summary>
    public void OnClickAni(string _drumID)
    {
        _stuID = _drumID;
        //设置跳动动画
        Sequence sq1 = DOTween.Sequence();
        // The pad moves to local y -30 in 0.1 s and back to 0 in the next 0.1 s. Over the same 0.2
        // s the track background fades to full alpha and back.
        sq1.Insert(0, transform.DOLocalMoveY(-30, 0.1f))
            .Insert(0.1f, transform.DOLocalMoveY(0, 0.1f));
        Sequence sq2 = DOTween.Sequence();
        sq2.Insert(0, img_track_bg.DOFade(1, 0.1f))
            .Insert(0.1f, img_track_bg.DOFade(0, 0.1f));

        _clear();
        if (_listTrigger.Count == 0) return;
       
        string tk = string.Empty;
        bool _isok = false;

        // The scan stops, rather than skips, at the first entry that is null, outside the perfect
        // zone, or already hit by this drum. Only a key mismatch moves on to the next entry.
        for(int i = 0; i < _listTrigger.Count; i++)
        {
            GameObject tobjs = _listTrigger[i];
            if (tobjs == null) break;
            pref_yinfu _t_yf = tobjs.GetComponent<pref_yinfu>();
            //按键动画显示阶段，动画隐藏音符都返回
            if (!_t_yf._isPerfectPos) break;
            if (_t_yf._durmIDList.Contains(_drumID)) break;           
            tk = _t_yf.v_key.ToLower();
            if (tk.Equals(_key.ToLower()))
            {
                // Recording the drum ID before the callback stops a second strike from the same
                // drum from counting this note again.
                _t_yf._durmIDList.Add(_drumID);
                callback_Perfetcts_more(_stuID, _key, this.gameObject, _listTrigger[i]);
                _isok = true;
                break;
            }
        }

        if (_isok)
        {
            // The hit effect prefab is loaded from Resources and parented to this pad at twice its
            // size, 90 units above the pad center.
            GameObject _ani = Instantiate(Resources.Load<GameObject>("_Pref/Ani_btn"), this.gameObject.GetComponent<RectTransform>());
            _ani.GetComponent<RectTransform>().localScale = new Vector3(2f, 2f, 2f);
             _ani.GetComponent<RectTransform>().localPosition = new Vector3(0, 90, 0);     
        }
    }
    void OnTriggerEnter2D(Collider2D collidedObject)
    {
        // Any collider that enters must carry pref_yinfu.
        collidedObject.GetComponent<pref_yinfu>()._isPerfectPos = true;
        _listTrigger.Add(collidedObject.gameObject);
    }
    void OnTriggerExit2D(Collider2D collidedObject)
    {
        collidedObject.gameObject.GetComponent<pref_yinfu>()._isPerfectPos = false;
        _listTrigger.Remove(collidedObject.gameObject);
    }
    //清理Info
    private void _clear()
    {
        // RemoveAt in a forward loop shifts the next item into index i, and the loop then passes
        // over it. The second loop finds any such leftover and recurses until none remain.
        for (int i = 0; i < _listTrigger.Count; i++)
        {
            if (_listTrigger[i] == null || !_listTrigger[i].GetComponent<pref_yinfu>()._isPerfectPos)
            {
                _listTrigger.RemoveAt(i);
            }
        }
        for (int i = 0; i < _listTrigger.Count; i++)
        {
            if (_listTrigger[i] == null || !_listTrigger[i].GetComponent<pref_yinfu>()._isPerfectPos)
            {
                _clear();
            }
        }
    }

}
