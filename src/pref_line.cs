/*
 * Moves and grows a line from vTop to vBot over p_Config._TripTime milliseconds, then snaps it
 * back. _init places it at the top and computes per-second velocities, _play starts the movement
 * in Update, and _stop, called once the line passes vBot, resets it.
 */
using UnityEngine;
public class pref_line : MonoBehaviour
{
    public Vector3 vTop = new Vector3(0, 493, 0);
    public Vector3 vBot = new Vector3(0, -498, 0);

    public Vector3 vScalTop = new Vector3(0.09825683f, 0.09825683f, 0.09825683f);
    public Vector3 vScalBot = new Vector3(0.7112504f, 0.7112504f, 0.7112504f);

    private Vector3 _speedPos;
    private Vector3 _speedScale;
    bool _isPlay=false;
    public void _init(decimal _speed)
    {
        this.gameObject.transform.localScale = vScalTop;
        this.gameObject.transform.localPosition = vTop;
        // Distance divided by trip seconds: a 2000 ms trip gives (0, -991, 0) / 2 = (0, -495.5, 0)
        // per second. Without _init, both speeds stay zero and the line never moves.
        _speedPos = (vBot - vTop) / (float)(p_Config._TripTime / 1000);
        _speedScale = (vScalBot - vScalTop) / (float)(p_Config._TripTime / 1000);
    }

    void Update()
    {
        if (_isPlay)
        {
            if(this.gameObject.transform.localPosition.y>vBot.y)
            {
                this.gameObject.transform.localPosition += _speedPos * Time.deltaTime;
                this.gameObject.transform.localScale += _speedScale * Time.deltaTime; 
            }
            else
            {
                _stop();
            }
        }
    }

    public void _play()
    {
        _isPlay = true;
    }

    public void _stop()
    {
        _isPlay = false;
        this.gameObject.transform.localScale = vScalTop;
        this.gameObject.transform.localPosition = vTop;
    }
}
