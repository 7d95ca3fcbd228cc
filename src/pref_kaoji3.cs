/*
 * Draws a three-slot card of notes and marks the ones the player got wrong. _init pairs each
 * slot's hand, sound and error images, sets their sprites from the keys in paizi._yinfulist and
 * records which slots expect a hit. _checkError matches the pressed keys, by position, against
 * those recorded notes and passes each miss to _setError, which reports it to the Canvas's s_kaoji
 * component and switches that slot to red error sprites. _init must run first, because _checkError
 * reads the note list and count that it fills.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
//单行道试练习
public class pref_kaoji3 : MonoBehaviour
{
    public _mpaizi paizi = new _mpaizi();

    public Image t1;
    public Image t2;
    public Image t3;

    public Image b1;
    public Image b2;
    public Image b3;

    public Image e1;
    public Image e2;
    public Image e3;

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

    private List<Tmodel> _listM = new List<Tmodel>();
    /// <summary>
    /// Notes that expect a hit, in card order, each with its slot index so that errors land on the
    /// right images.
    /// </summary>
    private List<Tmodel_notEmp> _notEmptyKeyList = new List<Tmodel_notEmp>();
    private int _notEmptyKeyCount;
    public void _init()
    {
        _notEmptyKeyCount = 0;
        _notEmptyKeyList.Clear();
        _listM.Add(_createTmodel(t1, b1, e1));
        _listM.Add(_createTmodel(t2, b2, e2));
        _listM.Add(_createTmodel(t3, b3, e3));
        // A card without exactly three notes hides every hand and sound image and records no
        // notes, so its note count stays 0.
        if (paizi._yinfulist.Count == 3)
        {
            for (int i = 0; i < paizi._yinfulist.Count; i++)
            {
                string tempKey = paizi._yinfulist[i]._yfKey;
                // Keys 30, 32, 34, 35, 37 and 39 need a hit, as on the four-slot card.
                if (tempKey.Equals("30") || tempKey.Equals("32") || tempKey.Equals("34") || tempKey.Equals("35") || tempKey.Equals("37") || tempKey.Equals("39"))
                {
                    _notEmptyKeyCount++;
                    Tmodel_notEmp _tmodelNoSpace = new Tmodel_notEmp();
                    _tmodelNoSpace._key = paizi._yinfulist[i]._yfKey;
                    _tmodelNoSpace._order = i;
                    _notEmptyKeyList.Add(_tmodelNoSpace);
                }
                // Every slot gets sprites, empty ones too. Keys 30, 31, 37 record the notes (30,
                // slot 0) and (37, slot 2), a count of 2.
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
    /// 错误只管长度，左右手的不用管
    /// </summary>
    public void _checkError(List<string> _listkey)
    {
        if (_listkey.Count > _notEmptyKeyCount)
        {//--------总按键数大于音符数
            for (int i = 0; i < paizi._yinfulist.Count; i++)
            {
                // Too many presses marks every slot, empty ones included, and each is reported
                // with its own key.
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
            // Fewer hits than notes also marks every note with no hit at its position.
            for (int i = 0; i < _notEmptyKeyList.Count; i++)
            {
                if (i >= _listkey.Count || !_listkey[i].Equals(_notEmptyKeyList[i]._key))
                {
                    _setError(_notEmptyKeyList[i]._order, _notEmptyKeyList[i]._key);
                }
            }
        }

    }

    /// <summary>
    /// Each error sprite is chosen from the name of the sprite now shown. A hand name containing L
    /// becomes the left error hand, otherwise the right. Sound names are tested for S, then T, then
    /// B, and anything else gets the null error sprite.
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
    /// Keys below 35 show the left hand and the rest the right; 30 and 39 show S, 32 and 37 show T,
    /// 34 and 35 show B. For example, 37 gives the right hand with T. Convert.ToInt32 throws on a
    /// key that is not a whole number.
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
        // Multiplies the current scale, so each call on the same image shrinks it by another
        // factor of 0.8.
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
