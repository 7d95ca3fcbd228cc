/*
 * Teacher-selection scene: it reads the teacher list saved by the login data refresh and adds a
 * button per teacher. Choosing one stores it in GV_curTeacher and opens class selection. If no
 * organisation name is set yet, it sends the user to login with s_login._sceneName pointing back
 * here, so login returns to this scene when done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using LitJson;

public class s_login_sTeacher : MonoBehaviour {

    public GameObject _model;
    public Transform _parentPanel;
    public Text _txtName;
    public Text _txtTip;
    void Start() {
        Screen.SetResolution(1280, 720, true);
        if (!string.IsNullOrEmpty( p_GlobalVariable.GV_jigouName)) {

            _txtName.text = p_GlobalVariable.GV_jigouName;
            Invoke("_initData", 0.2f);
        } else {
            s_login._sceneName = "s_login_sTeacher";
            SceneManager.LoadSceneAsync("s_login");
        }
    }
    
    private void _initData() {
        // The file is written by s_login._getData_teaList, so login must have run at least once.
        string d_str = pTool.tReadFileContent(p_Config.data_teaList);
        List<model_teacher> teacherDatas = JsonMapper.ToObject<List<model_teacher>>(d_str);
        if (teacherDatas.Count > 0) {
            for (int i = 0; i < teacherDatas.Count; i++) {
                model_teacher teacher = teacherDatas[i];
                GameObject obj = Instantiate(_model, _parentPanel);
                obj.GetComponentInChildren<Text>().text = teacher.TEA_NAME;
                // Each button captures its own teacher from the loop-local variable.
                obj.GetComponent<Button>().onClick.AddListener(delegate () {
                    p_GlobalVariable.GV_curTeacher = teacher;
                    _btn_Tea_select_click();
                });
            }
        } else {
            _txtTip.text = "请在小程序里面邀请教师注册完成后并创建班级。";
        }
    }

    private void _btn_Tea_select_click() {
        Invoke("_gotoNewScene", 0.2f);
    }

    private void _gotoNewScene() {
        x_clearScene.LoadLevel("s_login_sClass");
    }
    /// <summary>
    /// 退出应用
    /// </summary>
    public void _quit() {
        // Quitting applies only on Android; other platforms ignore the button.
        if (Application.platform == RuntimePlatform.Android) {
            Application.Quit();
        }
    }

    public void _btn_Video() {
        // Records this scene as the video scene's return target.
        s_teaVideo._sceneName = "s_login_sTeacher";
        x_clearScene.LoadLevel("s_teaVideo");
    }
}
