/*
 * Moves a note object from the top of a lane to its bottom while it grows. setAttr picks the lane
 * from the note key, places the object and starts movement. Update then steps position and scale
 * each frame until the bottom is reached, and then calls callback_Miss once.
 */
using UnityEngine;
using System.Collections.Generic;

public class p_move : MonoBehaviour {
    /// <summary>
    /// 消息节点对应开始位置
    /// </summary>
    Vector3 posStart;
    /// <summary>
    /// 消息节点对应结束位置
    /// </summary>
    Vector3 posEnd;
    /// <summary>
    /// 消息节点对应起始大小
    /// </summary>
    Vector3 scalStart;
    /// <summary>
    /// 消息节点对应终止大小
    /// </summary>
    Vector3 scalEnd;

    /// <summary>
    /// <para>是否开始播放移动</para>
    /// <para>true：开始播放移动控制 false：停止控制</para>
    /// </summary>
    bool play;
    /// <summary>
    /// Per-second position step: half of the start-to-end distance, so the full path takes about
    /// two seconds.
    /// </summary>
    Vector3 _spPos;
    Vector3 _spScal;
    /// <summary>
    /// “1”轨道线开始位置数组
    /// </summary>
    List<Vector3> _poslist1 = new List<Vector3>() {
        new Vector3(-122,1063,0f),
        new Vector3(-72,1063,0f),
        new Vector3(-24,1063,0f),
        new Vector3(24,1063,0f),
        new Vector3(72,1063,0f),
        new Vector3(122,1063,0f)
    };
    /// <summary>
    /// “2”轨道线开始位置数组
    /// </summary>
    List<Vector3> _poslist2 = new List<Vector3>() {
        new Vector3(-722,87,0f),
        new Vector3(-433,87,0f),
        new Vector3(-146,87,0f),
        new Vector3(146,87,0f),
        new Vector3(433,87,0f),
        new Vector3(722,87,0f)
    };
    /// <summary>
    /// 位置坐标补偿值
    /// </summary>
    Vector3 vv = new Vector3(0, 540, 0);
    /// <summary>
    /// Sets the scale range used by setAttr: objects start at 0.2 and reach 0.7 over the same two
    /// seconds.
    /// </summary>
    public p_move() {
        scalStart = new Vector3(0.2f, 0.2f, 0.2f);
        scalEnd = new Vector3(0.7f, 0.7f, 0.7f);
    }
    public void setAttr(string key) {
        // Keys "30", "32", "34", "35", "37" and "39" map to lanes 0 to 5. Any other key keeps the
        // previous positions, which are zero vectors on a fresh object.
        switch (key) {
            case "30":
                posStart = _poslist1[0];
                posEnd = _poslist2[0];
                break;
            case "32":
                posStart = _poslist1[1];
                posEnd = _poslist2[1];
                break;
            case "34":
                posStart = _poslist1[2];
                posEnd = _poslist2[2];
                break;
            case "35":
                posStart = _poslist1[3];
                posEnd = _poslist2[3];
                break;
            case "37":
                posStart = _poslist1[4];
                posEnd = _poslist2[4];
                break;
            case "39":
                posStart = _poslist1[5];
                posEnd = _poslist2[5];
                break;
            default:
                break;
        }
        //计算播放 常量
        _spPos = (posEnd - posStart) / 2;
        _spScal = (scalEnd - scalStart) / 2;

        // Subtracting vv puts the object at local (-122,523) for lane 0.
        gameObject.transform.localPosition = posStart - vv;
        gameObject.transform.localScale = scalStart;
        play = true;
    }
    // Update is called once per frame
    void Update() {
        if (play) {
            // The stop test reads world-space transform.position, while movement changes
            // localPosition.
            if (transform.position.y > posEnd.y) {
                transform.localPosition += _spPos * Time.deltaTime;

                transform.localScale += _spScal * Time.deltaTime;
            }
            else {
                play = false;
                // callback_Miss must be assigned before setAttr, or this call throws. Setting play
                // to false first makes the callback fire only once per setAttr.
                callback_Miss();
            }
        }
    }

    public delegate void _callback_Miss();
    public _callback_Miss callback_Miss;
}
