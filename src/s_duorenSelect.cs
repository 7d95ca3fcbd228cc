/*
 * Shows the setup screen for the selected sound before play: its name, speed and mode label, the
 * user's nickname, VIP marker and avatar, the difficulty buttons, the control-mode buttons and the
 * Bluetooth connection label. Start fills the labels from p_GlobalVariable and reads the saved
 * user-info file. It then starts the avatar download coroutine and applies default choices.
 * Difficulty and control mode are not kept on this component: they go into the shared statics
 * p_GlobalVariable.GV_CurDifficulty and p_Config._moshi before the start button loads the play
 * scene chosen by GV_CurType.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public class s_duorenSelect : MonoBehaviour
{

    public List<Image> btnLevlist;
    public Text txt_mode;
    public Text txt_name;
    public Text txt_speed;
    public Image user_img;
    public GameObject user_vip;
    public Text user_name;
    /// <summary>
    /// Cache folder for downloaded avatars; loadHead names each file by the URL's hash code.
    /// </summary>
    public string path
    {
        get
        {
            return Application.persistentDataPath + "/ImageCache/";
        }
    }


    public GameObject _panelUserinfo;

    /// <summary>
    /// Downloads the image, saves it to the cache as PNG and shows it as the avatar; on a download
    /// error the avatar sprite is left unchanged.
    /// </summary>
    IEnumerator loadHead(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        //如果下载到图片，保存到缓存
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            Texture2D texHttp = www.texture;

            byte[] stringByte = ImageConversion.EncodeToPNG(texHttp);

            // The folder has to exist first, because File.WriteAllBytes does not create missing
            // directories.
            if (!Directory.Exists(Application.persistentDataPath + "/ImageCache/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/ImageCache/");
            }
            File.WriteAllBytes((path + url.GetHashCode()), stringByte);
            // Uses the whole texture with a centred pivot.
            Sprite sp = Sprite.Create(texHttp, new Rect(0, 0, texHttp.width, texHttp.height), new Vector2(0.5f, 0.5f));
            user_img.sprite = sp;
        }
        www.Dispose();
    }
    void _getUserInfo()
    {
        // The file may hold no user info, in which case JsonMapper gives null and the nickname and
        // avatar are left as they are.
        string json = pTool.tReadFileContent(p_Config.data_wx_userinfo);
        model_wx_userinfo userInfo = JsonMapper.ToObject<model_wx_userinfo>(json);
        //节目库登录没有微信用户文件
        if (userInfo == null) { return; }
        user_name.text = userInfo.wx_nickName;
        // The VIP marker is only ever switched on here, never off.
        if (p_GlobalVariable.isVip)
            user_vip.SetActive(true);
        StartCoroutine(loadHead(userInfo.wx_nickHead));

    }
    public void _showUserInfo()
    {
        _panelUserinfo.SetActive(true);
        _panelUserinfo.GetComponent<_userInfo>()._init();
    }
    // Start is called before the first frame update
    void Start()
    {
        Screen.SetResolution(1920, 1080, true);
        txt_name.text = p_GlobalVariable.GV_CurSound.RES_NAME;
        txt_speed.text = p_GlobalVariable.GV_CurSound.RES_SPEED + "";
        _getUserInfo();
        switch (p_GlobalVariable.GV_CurType)
        {
            case "LIANXI":
                txt_mode.text = "练习模式";
                break;
            case "JIEMU":
                txt_mode.text = "节目模式";
                break;
            case "PK":
                txt_mode.text = "PK模式";
                break;
            default:
                break;
        }
        _changeLev(1);
        _changeMode(2);
        // Lets the Bluetooth panel refresh this screen's label whenever a connection changes; the
        // direct call below sets the initial state.
        panel_ble.GetComponent<pref_bluetooth>().bleconnstatucallback =
            () =>
            {
                refresh_ble_statu();
            };
        refresh_ble_statu();
    }
    /// <summary>
    /// _lev is 1-based: the button at index _lev-1 gets every "0" in its sprite name turned into
    /// "1", and all others get "1" turned into "0". For example, _lev 2 turns a second button named
    /// "lev_0" into "lev_1". An out-of-range _lev leaves no button selected, but GV_CurDifficulty
    /// is still stored.
    /// </summary>
    void _changeLev(int _lev)
    {
        p_GlobalVariable.GV_CurDifficulty = _lev;
        for (int i = 0; i < btnLevlist.Count; i++)
        {
            Image im = btnLevlist[i];
            string name = im.sprite.name;
            string _temp;
            if (i == (_lev - 1))
            {
                _temp = name.Replace("0", "1");
            }
            else
            {
                _temp = name.Replace("1", "0");
            }
            im.sprite = Resources.Load<Sprite>("_Ui/_yule/" + _temp);
        }
    }
    public Sprite sp_noselect;
    public Sprite sp_yesselct;
    /// <summary>
    /// 1 selects btn_shoudong, 0 selects btn_zidong and 2 selects btn_zhineng; any other value
    /// changes neither the sprites nor p_Config._moshi. GameObject.Find only finds active objects
    /// with these exact names.
    /// </summary>
    public void _changeMode(int _mod)
    {
        if (_mod == 1)
        {
            p_Config._moshi = _mod;
            GameObject.Find("btn_shoudong").GetComponent<Image>().sprite = sp_yesselct;
            GameObject.Find("btn_zidong").GetComponent<Image>().sprite = sp_noselect;
            GameObject.Find("btn_zhineng").GetComponent<Image>().sprite = sp_noselect;
        }
        else if (_mod == 2)
        {
            p_Config._moshi = _mod;
            GameObject.Find("btn_shoudong").GetComponent<Image>().sprite = sp_noselect;
            GameObject.Find("btn_zidong").GetComponent<Image>().sprite = sp_noselect;
            GameObject.Find("btn_zhineng").GetComponent<Image>().sprite = sp_yesselct;
        }
        else if (_mod == 0)
        {
            p_Config._moshi = _mod;
            GameObject.Find("btn_shoudong").GetComponent<Image>().sprite = sp_noselect;
            GameObject.Find("btn_zidong").GetComponent<Image>().sprite = sp_yesselct;
            GameObject.Find("btn_zhineng").GetComponent<Image>().sprite = sp_noselect;
        }
    }
    public void _btnLev_click(int _lev)
    {
        _changeLev(_lev);
    }
    public void _btnReturn_click()
    {
        x_clearScene.LoadLevel("s_soundlist");
    }
    public Text btn_ble_text;
    /// <summary>
    /// LIANXI and JIEMU get their own scenes; every other type, PK included, falls back to
    /// s_danren. A thrown exception is only logged, and the scene stays.
    /// </summary>
    public void _btnStart_click()
    {
        try
        {
            string sceneName = "s_danren";
            switch (p_GlobalVariable.GV_CurType)
            {
                case "LIANXI":
                    sceneName = "s_danren_new";
                    break;
                case "JIEMU":
                    sceneName = "s_jiemu_new";
                    break;
                default:
                    break;
            }
            string mode = p_GlobalVariable.GV_CurType + "";
            x_clearScene.LoadLevel(sceneName);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.Log(ex.Message);
        }

    }

    public GameObject panel_ble;
    public void btn_showBle()
    {
        // The panel is shown by restoring its scale rather than by activating it.
        panel_ble.transform.localScale = new Vector3(1, 1, 1);
        panel_ble.GetComponent<pref_bluetooth>().load_data_all();
    }

    /// <summary>
    /// Shows "connected" if any entry in s_bluetooth.bluetooth_list has status 1; an empty list
    /// shows "not connected".
    /// </summary>
    private void refresh_ble_statu()
    {
        bool exit_link = false;
        foreach (s_bluetooth.bluetooth_item ble_item in s_bluetooth.bluetooth_list)
        {
            if (ble_item.ble_statu == 1)
            {
                btn_ble_text.text = "已连接";
                btn_ble_text.color = Color.yellow;
                exit_link = true;
                break;
            }
        }
        if (!exit_link)
        {
            btn_ble_text.text = "未连接";
            btn_ble_text.color = Color.red;
        }
    }
}
