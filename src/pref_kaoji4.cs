/*
 * Draws a four-slot card of notes from paizi._yinfulist, showing a hand and a sound sprite per key
 * and recording which slots need a hit. _checkError compares the player's pressed keys with those
 * notes in order. Each mismatch, missing press or surplus goes to _setError, which reports the
 * card's order and key to the s_kaoji component on the Canvas and turns the slot red. Tmodel holds
 * one slot's three images, and Tmodel_notEmp holds one expected hit with its slot index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
//双行道练习
public class pref_kaoji4 : MonoBehaviour
{
    public _mpaizi paizi = new _mpaizi();

    public Image t1;
    public Image t2;
    public Image t3;
    public Image t4;

    public Image b1;
    public Image b2;
    public Image b3;
    public Image b4;

    public Image e1;
    public Image e2;
    public Image e3;
    public Image e4;

    public Text k1;
    public Text k2;
    public Text k3;
    public Text k4;

    public float _minTime;

    public Sprite hand_left;
    public Sprite hand_right;
    public Sprite sound_S;
    public Sprite sound_T;
    public Sprite sound_B;
    public Sprite sound_Null;

    public Sprite hand_left_err;
    public Sprite hand_right_err;
    public Sprite sound_S_err;
    public Sprite sound_T_err;
    public Sprite sound_B_err;
    public Sprite sound_Null_err;

    /// <summary>
    /// Slot trios in t/b/e order 1 to 4. Both the _yinfulist index and Tmodel_notEmp._order index
    /// into this list.
    /// </summary>
    private List<Tmodel> _listM = new List<Tmodel>();
    private List<Tmodel_notEmp> _notEmptyKeyList = new List<Tmodel_notEmp>();
    private int _notEmptyKeyCount;
    public void _init()
    {
        _notEmptyKeyCount = 0;
        _notEmptyKeyList.Clear();
        _listM.Add(_createTmodel(t1, b1, e1));
        _listM.Add(_createTmodel(t2, b2, e2));
        _listM.Add(_createTmodel(t3, b3, e3));
        _listM.Add(_createTmodel(t4, b4, e4));
        // Only a card with exactly four notes is drawn; any other count hides all hand and sound
        // images and records no notes.
        if (paizi._yinfulist.Count == 4)
        {
            for (int i = 0; i < paizi._yinfulist.Count; i++)
            {
                string tempKey = paizi._yinfulist[i]._yfKey;
                // Any other key is an empty slot: it is drawn, but it is only marked when the
                // presses outnumber the notes.
                if (tempKey.Equals("30") || tempKey.Equals("32") || tempKey.Equals("34") || tempKey.Equals("35") || tempKey.Equals("37") || tempKey.Equals("39"))
                {
                    _notEmptyKeyCount++;
                    Tmodel_notEmp _tmodelNoSpace = new Tmodel_notEmp();
                    _tmodelNoSpace._key = paizi._yinfulist[i]._yfKey;
                    _tmodelNoSpace._order = i;
                    _notEmptyKeyList.Add(_tmodelNoSpace);
                }
                _setYinfu(paizi._yinfulist[i]._yfKey, _listM[i]);
            }
        }
        else
        {
            foreach (var item in _listM)
            {
                item.img_hand.gameObject.SetActive(false);
                item.img_sound.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 左右手的按键不一样 再判断
    /// </summary>
    public void _checkError(List<string> _listkey)
    {
        // More presses than notes needing a hit marks all four slots and stops.
        if (_listkey.Count > _notEmptyKeyCount)
        {//--------总按键数大于音符数
            for (int i = 0; i < paizi._yinfulist.Count; i++)
            {
                _setError(i, paizi._yinfulist[i]._yfKey);
            }
            return;
        }

        if (_listkey.Count == _notEmptyKeyCount)
        {
            for (int i = 0; i < _listkey.Count; i++)
            {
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
                if (i < _listkey.Count)
                {
                    if (!_listkey[i].Equals(_notEmptyKeyList[i]._key))
                    {
                        _setError(_notEmptyKeyList[i]._order, _notEmptyKeyList[i]._key);
                    }
                }
                else
                {
                    _setError(_notEmptyKeyList[i]._order, _notEmptyKeyList[i]._key);
                }
            }
        }
    }

    /// <summary>
    /// Reports the miss first, then tints the error image opaque red and swaps in error sprites
    /// chosen by testing the current sprite names for L, and for S, T or B.
    /// </summary>
    private void _setError(int i, string key)
    {
        GameObject.Find("Canvas").GetComponent<s_kaoji>()._setErrorInfo(paizi._order, key);

        Tmodel _m = _listM[i];
        _m.img_err.color = new Color(1, 0, 0, 1);
        if (_m.img_hand.sprite.name.Contains("L"))
        {
            _m.img_hand.sprite = hand_left_err;
        }
        else
        {
            _m.img_hand.sprite = hand_right_err;
        }
        if (_m.img_sound.sprite.name.Contains("S"))
        {
            _m.img_sound.sprite = sound_S_err;
        }
        else if (_m.img_sound.sprite.name.Contains("T"))
        {
            _m.img_sound.sprite = sound_T_err;
        }
        else if (_m.img_sound.sprite.name.Contains("B"))
        {
            _m.img_sound.sprite = sound_B_err;
        }
        else
        {
            _m.img_sound.sprite = sound_Null_err;
        }
        _m.img_sound.SetNativeSize();
    }

    /// <summary>
    /// Turns a key into sprites: below 35 is the left hand and 35 or above the right; 30/39 map to
    /// S, 32/37 to T and 34/35 to B. Any other key, such as 31, shows the null sound and hides the
    /// hand.
    /// </summary>
    private void _setYinfu(string key, Tmodel tm)
    {
        int _key = Convert.ToInt32(key);

        if (_key < 35)
        {
            tm.img_hand.sprite = hand_left;
        }
        else
        {
            tm.img_hand.sprite = hand_right;
        }
        // Scales relative to the current scale, so repeated calls on the same slot keep shrinking
        // it.
        tm.img_hand.transform.localScale = tm.img_hand.transform.localScale * 0.8f;

        if (_key == 30 || _key == 39)
        {
            tm.img_sound.sprite = sound_S;
        }
        else if (_key == 32 || _key == 37)
        {
            tm.img_sound.sprite = sound_T;
        }
        else if (_key == 34 || _key == 35)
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
        return new Tmodel
        {
            img_hand = t,
            img_sound = s,
            img_err = e
        };
    }
}

/// <summary>
/// The hand, sound and error images of one card slot.
/// </summary>
public class Tmodel
{
    public Image img_hand;

    public Image img_sound;

    public Image img_err;
}

/// <summary>
/// A note that needs a hit: _order is its slot index in the card, and _key is its note key as text.
/// </summary>
public class Tmodel_notEmp
{
    public int _order;
    public string _key;
}
