/*
 * Moves a falling note from v_posS to v_posE over p_Config._TripTime milliseconds while scaling it
 * from v_scaleS toward v_scaleE. Start computes per-second velocities, _init places the note at
 * the start and sets it moving, and _restart parks it there again.
 */
using UnityEngine;
using System.Collections.Generic;

public class pref_yinfu : MonoBehaviour
{
    public Vector3 v_posS;
    public Vector3 v_posE;
    private Vector3 _speedPos;

    public Vector3 v_scaleS;
    public Vector3 v_scaleE;
    private Vector3 _speedScale;

    /// <summary>
    /// Stays true until _init, so a new note does not move at first.
    /// </summary>
    bool isOver = true;
    public string v_key;
    public int v_time;
    public int _isFirstOrderSecond = -1;//---------是不是第一个索套的音符

    public bool _isAutoKill=true;//自动销毁
    public bool _isXinshouyindao=false;

    public delegate void _callback_Miss();
    public _callback_Miss callback_Miss;

    public List<string> _durmIDList;//鼓的队列，干掉重复的

    public bool _isPerfectPos;//是否到达判定点

    void Start()
    {
        _speedPos = (v_posE - v_posS) / (float)(p_Config._TripTime / 1000);
        _speedScale = (v_scaleE - v_scaleS) / (float)(p_Config._TripTime / 1000);
    }

    public void _init()
    {
        _isPerfectPos = false;
        isOver = false;
        if (_durmIDList != null)
        {
            _durmIDList.Clear();
        }
        else
        {
            _durmIDList = new List<string>();
        }
        transform.localPosition = v_posS;
        transform.localScale = v_scaleS;
    }

    void Update()
    {
        if (!isOver)
        {
            //如果还没到屏幕底部
            if (this.gameObject.transform.localPosition.y > v_posE.y)
            {
                this.gameObject.transform.localPosition += _speedPos * Time.deltaTime;
                this.gameObject.transform.localScale += _speedScale * Time.deltaTime;
            }
            else
            {
                // isOver stays false here, so callback_Miss runs every frame until something calls
                // _restart. The callback must be assigned before the note reaches the bottom.
                callback_Miss();
            }
        }

    }

    public void _restart()
    {
        _isPerfectPos = false;
        isOver = true;
        transform.localPosition = v_posS;
        transform.localScale = v_scaleS;
    }

}
