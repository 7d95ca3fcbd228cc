/*
 * Drives one song entry. _initData fills its texts, favourite icon and buttons from _resInfo and
 * _resData. It shows Go when the song's four files are on disk, Download when any is missing, and
 * a VIP badge when the song is locked. _downLoadMana fetches the music and three config files one
 * after another through _downFile and the wwwHttp coroutine, which share the field w, while Update
 * shows w's progress. _storeMana toggles the favourite flag in the saved data file, and _go hands
 * the song on through p_GlobalVariable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
/// <summary>
///音乐预制体
/// </summary>
public class pref_sound : MonoBehaviour
{
    public Text txt_jiandanScore;
    public Text txt_putongScore;
    public Text txt_kunnanScore;
    public Text txt_name;
    public Text txt_author;
    public Text txt_speed;
    public Image _spriteStor;
    public Sprite _storYES;
    public Sprite _storNO;

    public GameObject _btnGo;
    public GameObject _btnDown;
    public GameObject _txtProgress;
    public GameObject _btnImgVip;

    public model_res _resInfo;
    public model_data _resData;

    public int _resOrder;


    bool _isStore;
    bool _isDownning;

    /// <summary>
    /// The single in-flight request. Downloads run one at a time, so Update and each completion
    /// callback read the current file from here.
    /// </summary>
    private WWW w;
    delegate void www_compate();

    public delegate void deleShowvip();
    public deleShowvip _showopenvip;

    public void _initData()
    {
        _btnDown.SetActive(false);
        _btnGo.SetActive(false);
        _txtProgress.SetActive(false);

        txt_name.text = string.Format("{0}", _resInfo.RES_NAME);
        txt_author.text = string.Format("{0}", _resInfo.RES_TITLE);
        txt_speed.text = string.Format("速度={0}", _resInfo.RES_SPEED);

        // With no saved record, the score texts and favourite icon keep their prefab values.
        if (_resData != null)
        {
            txt_jiandanScore.text = _resData.HIGHEST_SCORE_J.ToString();
            txt_putongScore.text = _resData.HIGHEST_SCORE_P.ToString();
            txt_kunnanScore.text = _resData.HIGHEST_SCORE_K.ToString();
            if (_resData.ISSTORE.Equals("Y"))
            {//已收藏
                _spriteStor.sprite = _storYES;                
                _isStore = true;
            }
            else
            {
                _spriteStor.sprite = _storNO;                
                _isStore = false;
            }
        }


        bool _music = pTool.tCheckPath(_resInfo.RES_MUSIC, 2);
        bool _j = pTool.tCheckPath(_resInfo.RES_CONFIG_FILE_J, 2);
        bool _p = pTool.tCheckPath(_resInfo.RES_CONFIG_FILE_P, 2);
        bool _k = pTool.tCheckPath(_resInfo.RES_CONFIG_FILE_K, 2);
        // A song is unlocked for VIP users, and for everyone when it is the first entry (_resOrder
        // 0) on page_index 1; locked entries show only the VIP badge.
        if (p_GlobalVariable.isVip || (p_GlobalVariable.page_index == 1 && _resOrder == 0))
        {
            _btnImgVip.SetActive(false);
            if (_music && _j && _p && _k)
            {
                _btnGo.SetActive(true);
            }
            else
            {
                _btnDown.SetActive(true);
            }
        }
        else
        {
            _btnImgVip.SetActive(true);
        }

    }

    /// <summary>
    /// 收藏管理
    /// </summary>
    public void _storeMana()
    {
        if (p_GlobalVariable.isVip)
        {
            string isS = "Y";
            if (_isStore)
            {
                isS = "N";
                _isStore = false;
                _spriteStor.sprite = _storNO;
            }
            else
            {
                _isStore = true;
                _spriteStor.sprite = _storYES;
            }
            string _json = pTool.tReadFileContent(p_Config.data_data);
            List<model_data> _list = JsonMapper.ToObject<List<model_data>>(_json);
            foreach (model_data item in _list)
            {
                if (item.RES_ID.Equals(_resInfo.RES_ID))
                {
                    item.ISSTORE = isS;
                    break;
                }
            }
            pTool.tWriteFileContent(p_Config.data_data, JsonMapper.ToJson(_list));

        }
        else
        {
            // _showopenvip must be assigned before a non-VIP user clicks, since invoking a null
            // delegate throws.
            _showVip();
        }
    }


    /// <summary>
    /// 下載音樂
    /// </summary>
    public void _downLoadMana()
    {
        // With no network, the Download button is replaced by a message and Go stays hidden.
        if (!_isHasNet())
        {
            _btnDown.SetActive(false);
            _txtProgress.SetActive(true);
            _txtProgress.GetComponent<Text>().fontSize = 28;
            _txtProgress.GetComponent<Text>().color = Color.cyan;
            _txtProgress.GetComponent<Text>().text = "网络不可用..";
            return;
        }


        _txtProgress.SetActive(true);
        _btnDown.SetActive(false);
        _btnGo.SetActive(false);

        // The guard sits after the UI changes, so a second click during a download only hides the
        // buttons again.
        if (_isDownning) { return; }
        _isDownning = true;
        p_Config._isDownLoad = true;
        // Nested callbacks run the four downloads strictly in order: music, then the J, P and K
        // files. Go is shown only after the last one is written.
        _downFile(_resInfo.RES_MUSIC, delegate
        {
            _downFile(_resInfo.RES_CONFIG_FILE_J, delegate
            {
                _downFile(_resInfo.RES_CONFIG_FILE_P, delegate
                {
                    _downFile(_resInfo.RES_CONFIG_FILE_K, delegate
                    {

                        p_Config._isDownLoad = false;
                        _isDownning = false;
                        _btnGo.SetActive(true);
                        _btnDown.SetActive(false);
                        _txtProgress.SetActive(false);
                    });
                });
            });
        });
    }

    /// <summary>
    /// 下载音频文件
    /// </summary>
    /// <param name="fileName">音频文件名</param>
    private void _downFile(string fileName, System.Action _callback)
    {
        StartCoroutine(wwwHttp(fileName, delegate
        {
            byte[] _byte = w.bytes;
            w.Dispose();
            w = null;
            string _path = pTool.tGetpath(fileName, 2);
            FileStream _file = new FileStream(_path, FileMode.Create, FileAccess.Write);
            _file.Write(_byte, 0, _byte.Length);
            _file.Flush();
            _file.Close();
            _callback();
        }));
    }

    /// <summary>
    /// 开通会员
    /// </summary>
    public void _showVip()
    {
        _showopenvip();
    }

    /// <summary>
    /// 去游戏关卡
    /// </summary>
    public void _go()
    {
        p_GlobalVariable.GV_CurSound = _resInfo;
        p_GlobalVariable.GV_CurData = _resData;
        p_GlobalVariable.page_saveStatu = true;
        x_clearScene.LoadLevel("s_duorenSelect");
    }
    void Update()
    {
        if (_isDownning && w != null)
        {
            // Floors before formatting, so progress 0.456 becomes 45.6, is floored to 45 and is
            // shown as 45.0%; the decimal is always 0.
            _txtProgress.GetComponent<Text>().text = Mathf.Floor(w.progress * 100).ToString("0.0") + "%";
        }
    }

    /// <summary>
    /// 下载文件
    /// </summary>
    /// <param name="fileName">下载文件文件名</param>
    /// <param name="_onComplate">回调函数</param>
    IEnumerator wwwHttp(string fileName, www_compate _onComplate)
    {
        string url = p_Config._ServerURL + "uploadFiles/res/yule/";
        url += fileName;
        // Waits half a second before each request.
        yield return new WaitForSeconds(0.5f);
        w = new WWW(url);
        yield return w;
        // On failure the chain stops; _isDownning and p_Config._isDownLoad are reset so the
        // button and the list work again.
        if (string.IsNullOrEmpty(w.error))
        {
            // After yield return w the request has finished, so a request with no error reaches
            // _onComplate.
            if (w.isDone)
            {
                _onComplate();
            }
        }
        else
        {
            Debug.Log(w.error);
            _isDownning = false;
            p_Config._isDownLoad = false;
            _txtProgress.GetComponent<Text>().text = string.Empty;
            _btnDown.SetActive(true);
            _btnGo.SetActive(false);

        }

    }
    /// <summary>
    /// 判断网络是否可用
    /// </summary>
    bool _isHasNet()
    {
        // Only NotReachable counts as offline; any carrier or local network counts as online even
        // if the server cannot be reached.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }
}
