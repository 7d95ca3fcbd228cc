/*
 * Judges hits for one drum pad lane. A note whose collider enters the pad trigger moves from state
 * 0 to 1 and is held in listTriggerEnter. A strike through OnClickAni consumes the first held note
 * with the pad's key and reports it through callback_Perfects. A note that leaves the trigger
 * still in state 1 is destroyed and reported through callback_Misss. Both callbacks are invoked
 * without a null check, so they must be assigned before notes arrive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq.Expressions;

public class p_btnTack : MonoBehaviour
{
    public delegate void callback_Perfect(Transform btn_trans);
    public delegate void callback_Miss();
    public delegate void callback_Perfect_more(string stuid, string key, GameObject btn, GameObject yinfu);

    /*停留此处的音符列表*/
    public List<zpref_yinfu> listTriggerEnter;
    /*停留此处的音符列表,有用户ID*/
    public List<string> listTriggerUid;        
    /*定位按键*/
    public string _key;     
    /*音符类型 双人对战 1  不是1*/
    public int type = 1;
    public callback_Perfect callback_Perfects;
    public callback_Miss callback_Misss;
    public callback_Perfect_more callback_Perfetcts_more;
    public string _curDrumID = "-1";
    public GameObject obj_gu;
    public p_xuliezhen yinguitexiao;
    void Start () {
		listTriggerEnter = new List<zpref_yinfu>();
    }
    public void OnClickAni()
    {
        // Drops destroyed entries and notes already consumed, so one note cannot be hit twice.
        clearEmpty();
        bool resout = false;
        for(int i = 0; i < listTriggerEnter.Count; i++)
        {
            if(listTriggerEnter[i] != null)
            {
                 zpref_yinfu yf = listTriggerEnter[i];
                if (yf._key.ToLower().Equals(_key.ToLower()))
                {
                    // Only a note still inside the pad (state 1) counts. Setting -1 first means
                    // OnTriggerExit2D will not also count it as a miss.
                    if (yf.state == 1)
                    {
                        yf.state = -1;
                        resout = true;
                        Destroy(yf.gameObject);
                        listTriggerEnter.Remove(yf);
                        yf = null;

                        // Breaking right after the removal avoids reading a shifted index and
                        // limits one strike to one note.
                        break;
                    }
                }
            }
        }
        // Without a hit, the pad animates only in p_Config._moshi 1; in other modes an empty
        // strike does nothing.
        if (!resout && p_Config._moshi != 1) return;
        // obj_gu dips to local y -70 after a 0.025 s delay over 0.035 s, then returns to -41.
        obj_gu.transform.DOLocalMoveY(-70, 0.035f).SetDelay(0.025f).onComplete = () =>
        {
            obj_gu.transform.DOLocalMoveY(-41, 0.035f);
        };
        yinguitexiao.Play();
        if (resout)
        {
            callback_Perfects(this.gameObject.transform);
        }
    }
    void OnTriggerEnter2D(Collider2D collidedObject)
    {
        zpref_yinfu yf = collidedObject.GetComponent<zpref_yinfu>();
        // The collider must carry zpref_yinfu; a note already hit or missed (state not 0) is
        // ignored. In p_Config._moshi 0 the note is struck at once.
        if(yf.state == 0)
        {
            yf.state = 1;
            listTriggerEnter.Add(yf);
            if (p_Config._moshi==0) OnClickAni();
        }
    }
    void OnTriggerExit2D(Collider2D collidedObject)
    {
        zpref_yinfu yf = collidedObject.GetComponent<zpref_yinfu>();
        // Only a note that was never hit counts as a miss.
        if(yf.state == 1)
        {
            yf.state = -1;
            Destroy(yf.gameObject);
            listTriggerEnter.Remove(yf);
            
            callback_Misss();
        }        

    }
    /// <summary>
    /// Removes null and consumed entries, walking backward so RemoveAt does not skip any item.
    /// </summary>
    private void clearEmpty()
    {
        for (int i = listTriggerEnter.Count - 1; i >= 0; i--)
        {
            if (listTriggerEnter[i] == null || listTriggerEnter[i].state == -1)
            {
                listTriggerEnter.RemoveAt(i);
            }
        }
        bool hasEmpty = false;
        for (int i = listTriggerEnter.Count - 1; i >= 0; i--)
        {
            if (listTriggerEnter[i] == null || listTriggerEnter[i].state == -1)
            {
                hasEmpty = true;
                break;
            }
        }
        if (hasEmpty)
        {
            clearEmpty();
        }
    }
}
