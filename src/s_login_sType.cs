/*
 * Shows the chosen class's students, active ones first, and lets the user pick a mode or open
 * videos. Start builds the header from organisation, teacher and class; if the teacher or class is
 * missing, the exception is caught and the scene returns to class selection. Mode buttons set the
 * paging globals and load the matching list scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using LitJson;

public class s_login_sType : MonoBehaviour {

    public Text _txtName;
    public Text _txtStuCount;
    public Text _txtDrumCout;
    public Text _txtClassName;
    public Text _txtStuCount1;
    public Transform _ListPane;

    public Transform _parentPanel;
    public GameObject _model;
    public GameObject _panelMask;

    private void Start() {
        Screen.SetResolution(1280,720,true);
        try {
            _txtName.text = string.Format("{0}/{1}/{2}", p_GlobalVariable.GV_jigouName,
                p_GlobalVariable.GV_curTeacher.TEA_NAME, p_GlobalVariable.GV_curClass.CLASS_NAME);
            base.Invoke("_initData", 0.1f);
        } catch (System.Exception ex) {
            Debug.Log(ex.Message);
            base.Invoke("_goBackScene", 0.2f);
        }
    }

    private void _initData() {
        if (p_GlobalVariable.GV_curClass.stuList.Count > 0) {
            //  对数据进行排序
            p_GlobalVariable.GV_curClass.stuList.Sort(delegate (model_student m1, model_student m2) {
                return m2.STU_ACTIVE.CompareTo(m1.STU_ACTIVE);
            });

            for (int i = 0; i < p_GlobalVariable.GV_curClass.stuList.Count; i++) {
                model_student stu = p_GlobalVariable.GV_curClass.stuList[i];
                GameObject obj = Instantiate(_model);
                obj.GetComponentInChildren<Text>().text = stu.STU_NAME;
                // For inactive students, the first Image found in the row's children is hidden.
                if (stu.STU_ACTIVE == 0) {
                    obj.GetComponentInChildren<Image>().gameObject.SetActive(false);
                }
                obj.transform.SetParent(_parentPanel);
            }
        }
    }

    /// <summary>
    /// 返回到上场景
    /// </summary>
    public void _goBackScene() {
        SceneManager.LoadSceneAsync("s_login_sClass");
    }

    /// <summary>
    /// "KAOJI" opens the exam list and every other type opens the general list; page_saveStatu is
    /// false here, while login sets it true.
    /// </summary>
    public void _goNewScene(string type) {
        p_GlobalVariable.GV_CurType = type;
        p_GlobalVariable.page_index = 1;
        p_GlobalVariable.page_types = "btn_type_kecheng";
        p_GlobalVariable.page_saveStatu = false;
        if (type.Equals("KAOJI")) {
            x_clearScene.LoadLevel("s_soundlist_kaoji");
        } else {
            x_clearScene.LoadLevel("s_soundlist");
        }
    }

    public void _btn_Video(string videoType) {
        // Stores the video type globally for the video scene before loading it.
        p_Config._videoType = videoType;
        s_teaVideo._sceneName = "s_login_sType";
        x_clearScene.LoadLevel("s_teaVideo");
    }
}
