/*
 * Draws one two-note beat for the grading exam and marks mistakes on it. _init pairs the t, b and
 * e images into two Tmodel slots. When paizi holds exactly two notes, it sets each slot's hand and
 * sound sprites from the note key and records the non-empty keys with their positions. _checkError
 * compares the player's keys with those recorded keys and calls _setError for each wrong slot.
 * _setError reports to the s_kaoji on the Canvas and swaps in error sprites chosen from the
 * current sprite names, so _setYinfu must have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class pref_kaoji2 : MonoBehaviour
{
    public _mpaizi paizi = new _mpaizi();
    public Image t1, t2, b1, b2, e1, e2;
    public float _minTime;
    public Sprite hand_left, hand_right, sound_S, sound_T, sound_B, sound_Null;
    public Sprite hand_left_err, hand_right_err, sound_S_err, sound_T_err, sound_B_err, sound_Null_err;
    List<Tmodel> _listM = new List<Tmodel>();

    /// <summary>
    /// After _init this always equals _notEmptyKeyList.Count, since both are reset and grown
    /// together.
    /// </summary>
    int _notEmptyKeyCount = 0;
    List<Tmodel_notEmp> _notEmptyKeyList = new List<Tmodel_notEmp>();

    public void _init()
    {
        _notEmptyKeyCount = 0;
        _notEmptyKeyList.Clear();
        // Slot 0 holds the first image set and slot 1 the second; _listM is only added to, never
        // cleared.
        _listM.Add(_createTmodel(t1, b1, e1));
        _listM.Add(_createTmodel(t2, b2, e2));
        // With any other note count both slots are hidden and nothing is recorded, so _checkError
        // then expects zero keys.
        if (paizi._yinfulist.Count == 2)
        {
            for (int i = 0; i < paizi._yinfulist.Count; i++)
            {
                string key = paizi._yinfulist[i]._yfKey;
                // 不为空的排序拍子 X0
                if (key.Equals("30") || key.Equals("32") || key.Equals("34") || key.Equals("35") || key.Equals("37") || key.Equals("39"))
                {
                    _notEmptyKeyCount++;
                    Tmodel_notEmp tm = new Tmodel_notEmp();
                    tm._key = paizi._yinfulist[i]._yfKey;
                    tm._order = i;
                    _notEmptyKeyList.Add(tm);
                }

                // Note i drives slot i, so the recorded _order is also the slot index that
                // _setError uses.
                _setYinfu(paizi._yinfulist[i]._yfKey, _listM[i]);
            }
        }
        else
        {
            foreach (var v in _listM)
            {
                v.img_hand.gameObject.SetActive(false);
                v.img_sound.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Compares played keys against the expected non-empty keys. More plays than expected marks
    /// every slot wrong. An equal count compares pairwise. Fewer plays also marks every expected
    /// key with no play at its position, so with 2 expected and 1 played, the second is marked.
    /// </summary>
    public void _checkError(List<string> _listkey)
    {
        if (_listkey.Count > _notEmptyKeyCount)
        {
            // Every note in paizi is marked here, empty ones included.
            for (int i = 0; i < paizi._yinfulist.Count; i++)
            {
                _setError(i, paizi._yinfulist[i]._yfKey);
            }
        }
        else if (_listkey.Count == _notEmptyKeyCount)
        {
            for (int i = 0; i < _listkey.Count; i++)
            {
                // Keys are compared by position: with 32 and 37 expected and 37 and 32 played,
                // both slots are marked.
                if (!_listkey[i].Equals(_notEmptyKeyList[i]._key))
                {
                    _setError(_notEmptyKeyList[i]._order, _notEmptyKeyList[i]._key);
                }
            }
        }
        else
        {
            for (int i = 0; i < _notEmptyKeyList.Count; i++)
            {
                if (i >= _listkey.Count || !_listkey[i].Equals(_notEmptyKeyList[i]._key))
                {
                    _setError(_notEmptyKeyList[i]._order, _notEmptyKeyList[i]._key);
                }
            }
        }
    }

    private void _setError(int i, string key)
    {
        // Each wrong slot sends its own report with paizi._order and its key, so one beat can
        // report twice.
        GameObject.Find("Canvas").GetComponent<s_kaoji>()._setErrorInfo(paizi._order, key);
        Tmodel tm = _listM[i];
        tm.img_err.color = new Color(1, 0, 0, 1);
        // Hand and sound are told apart by letters in the current sprite names (L, then S, T or
        // B); a name with none of these falls to the right hand or to the empty sound.
        if (tm.img_hand.sprite.name.Contains("L"))
        {
            tm.img_hand.sprite = hand_left_err;
        }
        else
        {
            tm.img_hand.sprite = hand_right_err;
        }
        if (tm.img_sound.sprite.name.Contains("S"))
        {
            tm.img_sound.sprite = sound_S_err;
        }
        else if (tm.img_sound.sprite.name.Contains("T"))
        {
            tm.img_sound.sprite = sound_T_err;
        }
        else if (tm.img_sound.sprite.name.Contains("B"))
        {
            tm.img_sound.sprite = sound_B_err;
        }
        else
        {
            tm.img_sound.sprite = sound_Null_err;
        }
        tm.img_sound.SetNativeSize();
    }

    private void _setYinfu(string key, Tmodel tm)
    {
        // Keys below 35 use the left hand and the rest the right; for example, key 32 gives the
        // left hand and the T sound.
        int k = Convert.ToInt32(key);
        if (k < 35)
        {
            tm.img_hand.sprite = hand_left;
        }
        else
        {
            tm.img_hand.sprite = hand_right;
        }
        // The hand shrinks by a factor of 0.8 on each call, so repeated _init calls make it
        // smaller each time.
        tm.img_hand.transform.localScale *= 0.8f;
        // Only keys 30, 32, 34, 35, 37 and 39 get a sound, the same set that _init counts as
        // non-empty; any other key shows the empty sound and hides the hand.
        if (k == 30 || k == 39)
        {
            tm.img_sound.sprite = sound_S;
        }
        else if (k == 32 || k == 37)
        {
            tm.img_sound.sprite = sound_T;
        }
        else if (k == 34 || k == 35)
        {
            tm.img_sound.sprite = sound_B;
        }
        else
        {
            tm.img_sound.sprite = sound_Null;
            tm.img_sound.SetNativeSize();
            tm.img_hand.gameObject.SetActive(false);
        }
    }

    private Tmodel _createTmodel(Image t, Image s, Image e)
    {
        Tmodel tm = new Tmodel();
        tm.img_hand = t;
        tm.img_sound = s;
        tm.img_err = e;
        return tm;
    }
}
