/*
 * Drives one video entry in a list. _initData asks pTool whether the media file is already stored
 * and shows either the ready state or the download state. _downning downloads the cover picture
 * and then the media file one after the other through wwwHttp. Each file is written to disk with
 * pTool before the entry switches to the ready state. Update reads the shared www field so the tip
 * text can show progress. _downYes loads the stored cover into _imgBg and wires its Button to
 * callback_plays with the media name, and a failed request returns the entry to the download
 * state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;

public class model_pref_video : MonoBehaviour
{

    public model_video _this;
    public GameObject tname;
    public Text _ttip;
    public Text _ttime;
    public Image _imgBg, _imgBtn;
    public Sprite _spDown, _spLoad, _btnPlay, _btnPause;
    delegate void www_compate();
    public delegate void callback_play(string str);
    /// <summary>
    /// Guards _downning against a second start and tells Update to show progress; _downNo, _downYes
    /// and a failed request clear it.
    /// </summary>
    bool _isDownning = false;
    public Slider _slider;
    public callback_play callback_plays;

    public void _initData()
    {
        if (pTool.tCheckPath(_this.MEDIA_NAME, 2))
        {
            _downYes();
        }
        else
        {
            _downNo();
        }
    }

    UnityEngine.WWW www;
    void Update()
    {
        if (_isDownning)
        {
            if (www != null)
            {
                // A progress of 0.456 gives Floor(45.6) = 45, shown as "45.0%", so the decimal
                // digit is always zero.
                _ttip.text = Mathf.Floor(www.progress * 100).ToString("0.0") + "%";
            }
        }
    }

    public void _downNo()
    {
        _isDownning = false;
        tname.SetActive(false);
        _ttip.gameObject.SetActive(true);
        _ttip.text = _this.TXT_DES;
        // Stops the spin started in _downning and resets the rotation so the download icon is
        // upright again.
        _imgBtn.transform.DOKill();
        _imgBtn.transform.localRotation = Quaternion.identity;
        _imgBtn.gameObject.SetActive(true);
        _imgBtn.sprite = _spDown;
    }

    public void _downning()
    {
        if (_isDownning)
        {
            return;
        }
        _isDownning = true;
        _imgBtn.sprite = _spLoad;
        _imgBtn.SetNativeSize();
        // Turns the loading icon by -180 degrees every 0.45 s and repeats without end until DOKill
        // is called.
        _imgBtn.transform.DOLocalRotate(new Vector3(0, 0, -180), 0.45f).SetDelay(0).SetLoops(-1).SetEase(Ease.Linear);
        StartCoroutine(wwwHttp(_this.PIC_NAME, () =>
        {
            // The cover bytes are copied out and the request released before the media request
            // replaces the shared www field.
            byte[] picBytes = www.bytes;
            www.Dispose();
            www = null;
            pTool.tWriteFileBytes(_this.PIC_NAME, picBytes);
            StartCoroutine(wwwHttp(_this.MEDIA_NAME, () =>
            {
                _imgBtn.transform.DOKill();
                byte[] bytes = www.bytes;
                www.Dispose();
                www = null;
                pTool.tWriteFileBytes(_this.MEDIA_NAME, bytes);
                // Invoke finds _downYes by its name after 0.1 s, so renaming that method breaks
                // this call.
                this.Invoke("_downYes", 0.1f);
            }));
        }));
    }

    public void _downYes()
    {
        _isDownning = false;
        _imgBtn.sprite = _spDown;
        _imgBtn.SetNativeSize();
        _imgBtn.gameObject.SetActive(false);
        _ttip.gameObject.SetActive(false);
        tname.SetActive(true);
        tname.GetComponentInChildren<Text>().text = _this.TXT_DES;
        byte[] ssdt = pTool.tReadFileBytes(_this.PIC_NAME);
        if (ssdt != null)
        {
            // LoadImage resizes the texture to the stored image, so 200x200 is only a starting
            // size.
            Texture2D tex = new Texture2D(200, 200);
            tex.LoadImage(ssdt);
            Sprite spt = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            _imgBg.sprite = spt;
            _imgBg.color = Color.white;
        }
        // Each call adds one more listener, so after two calls to _downYes a single click invokes
        // callback_plays twice.
        _imgBg.gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            callback_plays(_this.MEDIA_NAME);
        });
    }

    IEnumerator wwwHttp(string fileName, www_compate _onComplate)
    {
        // Files for any video type other than JIAOXUEMOSHI come from the jmmedia folder instead of
        // media; the file name is appended to either base.
        string url = p_Config._ServerURL + "uploadFiles/res/media/";
        if(!p_Config._videoType.Equals("JIAOXUEMOSHI"))
        {
            url = p_Config._ServerURL + "uploadFiles/res/jmmedia/";
        }
        url += fileName;
        yield return new WaitForSeconds(0.5f);
        www = new UnityEngine.WWW(url);
        yield return www;
        // The callback takes no arguments and reads the shared www field itself, so www must still
        // hold this request when it runs.
        if (string.IsNullOrEmpty(www.error))
        {
            if (www.isDone)
            {
                _onComplate();
            }
        }
        else
        {
            Debug.LogError(www.error);
            // On error the request is released and the item returns to the downloadable state;
            // the callback never runs.
            www.Dispose();
            www = null;
            _isDownning = false;
            _downNo();
        }
    }


}
