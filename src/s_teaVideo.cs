/*
 * Lists teaching or finished-program videos as instantiated item prefabs and plays the one tapped.
 * Start picks the title and config file from p_Config._videoType and builds the list 0.1 s later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using LitJson;

public class s_teaVideo : MonoBehaviour
{

    public string videoCnf = p_Config.data_res_video;

    public GameObject _model;//prfeb引用
    public RectTransform _parentModel;//prfeb父节点
    public Text _txtTitle;//标题

    public s_teaVideo_play _playControl;

    public static string _sceneName;
    void Start()
    {

        if (p_Config._videoType.Equals("JIAOXUEMOSHI"))
        {
            _txtTitle.text = "教学模式";
        }
        else
        {
            _txtTitle.text = "成品节目";
            videoCnf = p_Config.data_res_video_jiemu;
        }
        
        // Invoke finds _getDataList by name, so renaming the method breaks this call.
        Invoke("_getDataList", 0.1f);
    }
    private void _getDataList()
    {
        string _strData = pTool.tReadFileContent(videoCnf);
        List<model_video> _list = JsonMapper.ToObject<List<model_video>>(_strData);
       

        for (int i = 0; i < _list.Count; i++)
        {
            GameObject _obj = Instantiate(_model, _parentModel);
            _obj.GetComponent<model_pref_video>()._this = _list[i];
            _obj.GetComponent<model_pref_video>()._initData();
            // A tapped item passes its path, which tGetpath converts with mode 2 before playback.
            _obj.GetComponent<model_pref_video>().callback_plays = new model_pref_video.callback_play((path) =>
            {
                string url = pTool.tGetpath(path, 2);
                _playControl.play(url);
            });
        }
    }

    public void _quit()
    {
        // Loads the scene named by the static _sceneName.
        x_clearScene.LoadLevel(s_teaVideo._sceneName);
    }
}
