/*
 * Animates a scan-line shader by writing a position and an alpha to this renderer's material each
 * frame. A small state machine in Update drives it: it starts in end, and a coroutine switches it
 * to down after IntervalTime. In down, the line sweeps from 0 to 1 and back again. In miss, the
 * alpha fades, and then the line returns to end and schedules the next down. StopTheLine and
 * StartTheLine only pause and resume Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LineScan : MonoBehaviour
{
    public static LineScan instance;
    public LineState LineState;
    public MeshRenderer _render;
    [Range(.001f, 1f)]
    public float _showSpeed = .02f;
    [Range(.001f, .2f)]
    public float _missSpeed = .042f;
    [Range(.1f, 5f)]
    public float IntervalTime = .1f;
    public float _AlphaRange = 1f;
    bool stopLine;
    public float deltaX;
    public bool up;
    private void Awake()
    {
        instance = this;
        _render = GetComponent<MeshRenderer>();
        // Starting in end with the coroutine below delays the first sweep by IntervalTime seconds.
        LineState = LineState.end;
        SetX(0);
        StartCoroutine(ChangeLineStateDown());
    }
    /// <summary>
    /// deltaX is not reset here, so after StartTheLine the sweep continues from its old position.
    /// </summary>
    public void StopTheLine()
    {
        SetX(0);
        stopLine = true;
    }
    public void StartTheLine()
    {
        stopLine = false;
    }
    public void SetX(float val)
    {
        this._render.material.SetFloat("_SacnLinePosition", val);
    }
    public void Set_AlphaRange(float val)
    {
        this._render.material.SetFloat("_SacnLineAlpha", val);
    }
    void Update()
    {
        if (stopLine)
        {
            return;
        }
        switch (LineState)
        {
            case LineState.down://下
                           
                // up picks the sweep direction; it flips at each end, so the line keeps bouncing
                // for as long as the state stays down.
                if (!up)
                {
                    if (deltaX >= 1)
                    {
                        up = true;
                    }
                    else//正常
                    {
                        _AlphaRange = 1;
                        Set_AlphaRange(_AlphaRange);
                        // The step is per frame. Clamp01 makes deltaX land exactly on 1, so the >=
                        // 1 test fires. With _showSpeed .02, one pass takes 50 frames.
                        deltaX = Mathf.Clamp01(deltaX + _showSpeed);
                        SetX(deltaX);
                    }
                }
                else
                {
                    deltaX = Mathf.Clamp01(deltaX - _showSpeed);
                    SetX(deltaX);
                    if (deltaX <= 0)
                    {
                        up = false;
                    }
                }
               
                break;
            case LineState.miss://miss
                // Lerp toward 0 multiplies alpha by (1 - _missSpeed) each frame. With .042,
                // starting from 1, alpha first drops to 0.5 or below after 17 frames.
                if (_AlphaRange > 0.5f)
                {
                    _AlphaRange = Mathf.Lerp(_AlphaRange, 0, _missSpeed);
                    Debug.Log(_AlphaRange);
                    Set_AlphaRange(_AlphaRange);
                }
                else
                {
                    
                    deltaX = 0;
                    LineState = LineState.end;
                    StartCoroutine(ChangeLineStateDown());
                }
                break;
            case LineState.end:
                break;
            default:
                break;
        }
    }
    IEnumerator ChangeLineStateDown()
    {
        yield return new WaitForSeconds(IntervalTime);
        LineState = LineState.down;
    }
}
