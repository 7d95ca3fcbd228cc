/*
 * Drives one test-song entry. _initData fills its texts and shows Go when both the music and
 * config files are on disk, otherwise Download. _downLoadMana fetches the two files in order
 * through _downFile and the wwwHttp coroutine, which share the field www, and Update shows its
 * progress. _go passes the song to the s_kaoji scene through p_GlobalVariable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
///测试音乐预制体
/// </summary>
public class pref_sound_kaoji : MonoBehaviour
{
    public Text txt_Count;
    public Text txt_CountOK;
    public Text txt_name;
    public Text txt_author;
    public Text txt_speed;
    public GameObject _goKaojiOk;
    public GameObject _btnGo;
    public GameObject _btnDown;
    public GameObject _txtProgress;

    public model_res_kaoji _resInfo;
    public model_data_kaoji _resData;

    bool _isDownning;

    private WWW www;
    delegate void www_compate();

    public void _initData()
    {
        _btnDown.SetActive(false);
        _btnGo.SetActive(false);
        _txtProgress.SetActive(false);

        txt_name.text = string.Format("{0}", _resInfo.RES_NAME);
        txt_author.text = string.Format("{0}", _resInfo.RES_TITLE);
        txt_speed.text = string.Format("速度={0}", _resInfo.RES_SPEED);
        // _resData must be set before this call. The pass mark shows once ADOPT is above 0.
        txt_Count.text = _resData.TOTAL.ToString();
        txt_CountOK.text = _resData.ADOPT.ToString();
        _goKaojiOk.SetActive(_resData.ADOPT > 0);

        bool _music = pTool.tCheckPath(_resInfo.RES_MUSIC, 2);
        bool _config = pTool.tCheckPath(_resInfo.RES_CONFIG_FILE, 2);

        if (_music && _config)
        {
            _btnGo.SetActive(true);
        }
        else
        {
            _btnDown.SetActive(true);
        }
    }

    /// <summary>
    /// 下载管理
    /// </summary>
    public void _downLoadMana()
    {
        _downFile(_resInfo.RES_MUSIC, delegate
        {
            _downFile(_resInfo.RES_CONFIG_FILE, delegate
            {
                _btnGo.SetActive(true);
                _btnDown.SetActive(false);
                _txtProgress.SetActive(false);
            });
        });
    }

    /// <summary>
    /// 下载音频文件
    /// </summary>
    /// <param name="fileName">音频文件名</param>
    private void _downFile(string fileName, System.Action _callback)
    {
        // Each call hides both buttons and shows progress, so between the two files the UI returns
        // to its downloading state.
        _btnDown.SetActive(false);
        _btnGo.SetActive(false);
        _txtProgress.SetActive(true);

        _isDownning = true;
        StartCoroutine(wwwHttp(fileName, delegate
        {
            byte[] _byte = www.bytes;
            www.Dispose();
            www = null;
            string _path = pTool.tGetpath(fileName, 2);
            FileStream _file = new FileStream(_path, FileMode.Create, FileAccess.Write);
            _file.Write(_byte, 0, _byte.Length);
            _file.Flush();
            _file.Close();
            _callback();
        }));
    }


    /// <summary>
    /// 去游戏关卡
    /// </summary>
    public void _go()
    {
        p_GlobalVariable.GV_CurSound_kaoji = _resInfo;
        p_GlobalVariable.GV_CurData_kaoji = _resData;

        // Frees unreferenced assets and forces a collection before the scene starts loading
        // asynchronously.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("s_kaoji");
    }

    void Update()
    {
        if (_isDownning && www != null)
        {
            // Two decimals, with no flooring: progress 0.4567 shows as 45.67%.
            _txtProgress.GetComponent<Text>().text = string.Format("{0}%", (www.progress * 100).ToString("0.00"));
        }
    }

    /// <summary>
    /// 下载文件
    /// </summary>
    /// <param name="fileName">下载文件文件名</param>
    /// <param name="_onComplate">回调函数</param>
    IEnumerator wwwHttp(string fileName, www_compate _onComplate)
    {
        // Waits half a second, then requests the file from the kaoji folder under
        // p_Config._ServerURL.
        string url = p_Config._ServerURL + "/uploadFiles/res/kaoji/";
        url += fileName;
        
        yield return new WaitForSeconds(0.5f);
        www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            if (www.isDone)
            {
                // The UI is reset before _onComplate runs, so the callback's next _downFile call
                // can show progress again.
                _isDownning = false;
                _btnGo.SetActive(true);
                _btnDown.SetActive(false);
                _txtProgress.SetActive(false);
                _txtProgress.GetComponent<Text>().text = string.Empty;
                _onComplate();
            }
        }
        else
        {
            Debug.Log(www.error);
            _isDownning = false;
            _btnDown.SetActive(true);
            _txtProgress.SetActive(false);
            _txtProgress.GetComponent<Text>().text = string.Empty;

        }
    }
}
