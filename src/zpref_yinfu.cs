/*
 * Holds a falling note's key, hit state and list of drums that struck it, and grows and reveals
 * the note's image as it comes down the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class zpref_yinfu : MonoBehaviour {

    public delegate void _callback_Miss();

    public string _key;
    public string _keyTime;
    public bool _isClick;
    public List<string> _durmIDList;
    public int _userID = -1;
    public Transform _wordTrans;
    /// <summary>
    /// Holds 0 until the note enters a hit pad, 1 while it sits in a pad, and -1 once it is hit or
    /// missed; p_btnTack reads and sets these values.
    /// </summary>
    public int state;
    public Vector3 _scaleSpeed { get; set; }
    private Vector3 _curPos;
    private bool _show = false;
    public _callback_Miss callback_Miss;
    /// <summary>
    /// When false, the note stops growing in Update but keeps its other behaviour.
    /// </summary>
    public bool _isHasCallbackMiss=true;
    /// <summary>
    /// Resets a note for reuse: clears the hit state and empties _durmIDList, or creates it if it
    /// is null.
    /// </summary>
    private void _init()
    {
        state = 0;
        _isClick = false;
        if (_durmIDList != null)
        {
            _durmIDList.Clear();
        }
        else
        {
            _durmIDList = new List<string>();
        }
    }

    void Update()
    {
        _curPos = _wordTrans.TransformPoint(this.gameObject.transform.position);

        // Follows the same growth rule as zpref_line, but starts at the lower height of y 984 and
        // also requires _isHasCallbackMiss.
        if (_curPos.y < 984 && !p_mp3Play.pause && _isHasCallbackMiss) this.gameObject.transform.localScale += _scaleSpeed * Time.deltaTime * p_Config._speedCreate;

        if (_curPos.y < 984 && !_show)
        {
            _show = false;
            // The image is switched on only once the note is below y 984, so a note whose Image
            // starts disabled stays hidden above that height.
            if (!this.gameObject.GetComponent<Image>().isActiveAndEnabled)
            {
                this.gameObject.GetComponent<Image>().enabled = true;
            }
          

        }
        // 和 zpref_line 一样，过了屏幕底部（y -50）就算过去了：没进过按键（state 0）的音符报一次 callback_Miss；
        // 按键已经判过的（-1）不再报，所以每个 miss 只算一次
        if (_curPos.y < -50 && state == 0)
        {
            state = -1;
            if (callback_Miss != null) callback_Miss();
            Destroy(gameObject, 0.2f);
        }
    }
}
