/*
 * Grows a line image while it moves down the screen and removes it once it passes below the
 * bottom.
 */
using UnityEngine;
using UnityEngine.UI;
public class zpref_line : MonoBehaviour
{
    public Transform _wordTrans;
    private Vector3 _curPos;
    public Vector3 _scaleSpeed { get; set; }
    private bool _show = false;

    void Update()
    {
        _curPos = _wordTrans.TransformPoint(this.gameObject.transform.position);
        // Scaling runs only below y 1050 and while p_mp3Play.pause is false. Growth per frame is
        // _scaleSpeed times frame time times p_Config._speedCreate, so the rate does not depend on
        // frame rate.
        if (_curPos.y < 1050 && !p_mp3Play.pause) this.gameObject.transform.localScale += _scaleSpeed * Time.deltaTime * p_Config._speedCreate;

        if (_curPos.y < 1050 && !_show)
        {
            _show = false;
            if (!this.gameObject.GetComponent<Image>().isActiveAndEnabled) this.gameObject.GetComponent<Image>().enabled = true;
        }
        // Below y -50 the line is hidden at once and destroyed 0.2 seconds later.
        if (_curPos.y < -50)
        {
            gameObject.SetActive(false);
            Destroy(gameObject, 0.2f);
        }
    }
}
