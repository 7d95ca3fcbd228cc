/*
 * Class-selection scene: it lists the current teacher's classes as buttons cloned from _model, and
 * choosing one stores it in GV_curClass and loads the type scene 0.2 s later. If no teacher has
 * been chosen, it returns to teacher selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using LitJson;

public class s_login_sClass : MonoBehaviour {
    public Transform _parentPanel;
    public GameObject _model;
    public Text _txtName;
    public Text _txtTip;
    private void Start() {
        Screen.SetResolution(1280, 720, true);
        if (p_GlobalVariable.GV_curTeacher != null) {
            _txtName.text = string.Format("{0}/{1}", p_GlobalVariable.GV_jigouName, 
                p_GlobalVariable.GV_curTeacher.TEA_NAME);
            Invoke("_initData",0.1f);
        } else {
            Invoke("_gotoBackScene", 0.1f);
        }
    }

    private void _initData() {
        // An empty class list shows a hint instead of buttons.
        if (p_GlobalVariable.GV_curTeacher.classList.Count > 0) {
            for (int i = 0; i < p_GlobalVariable.GV_curTeacher.classList.Count; i++) {
                model_class _class = p_GlobalVariable.GV_curTeacher.classList[i];
                GameObject obj = Instantiate(_model, _parentPanel);
                obj.GetComponentInChildren<Text>().text = _class.CLASS_NAME;
                // The closure captures the loop-local _class, so each button stores its own class.
                obj.GetComponent<Button>().onClick.AddListener(delegate () {
                    p_GlobalVariable.GV_curClass = _class;
                    _btnClass_select_click();
                });
            }
        } else {
            _txtTip.text = "请让教师创建对应的班级后进行上课。";
        }
    }

    private void _btnClass_select_click() {
        Invoke("_gotoNewScene", 0.2f);
    }

    private void _gotoNewScene() {
        x_clearScene.LoadLevel("s_login_sType");
    }

    public void _gotoBackScene() {
        x_clearScene.LoadLevel("s_login_sTeacher");
    }

    public void _btn_Video() {
        // Records this scene so the video scene can return to it.
        s_teaVideo._sceneName = "s_login_sClass";
        x_clearScene.LoadLevel("s_teaVideo");
    }
}
