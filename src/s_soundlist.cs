/*
 * Drives the categorized sound list screen. It reads the local resource catalog and like/favorite
 * records from files, filters the catalog by the chosen category button, and shows the result
 * _curPageSize (5) items per page in pooled slot objects, with page dots and counters. Start
 * restores the saved category and page, then hooks the category buttons, the payment callback and
 * the BLE status label. VIP can be bought or unlocked with an activation code: both post the
 * stored wx_unionID to the server, write the returned VIP state back into the user info file and
 * reload this scene.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

using DG.Tweening;

public class s_soundlist : MonoBehaviour
{
    [Serializable]
    public class ModelTest
    {
        public string prepayid { get; set; }
        public string noncestr { get; set; }
        public string timestamp { get; set; }
        public string sign { get; set; }
    }

    List<model_res> _soundList;//所有资源的引用
    List<model_res> _soundListA;//当前正在使用的资源列表
    int _curPageSize = 5;//每页多少条记录
    int _CurPageCount = 1;//当前总页数
    /// <summary>
    /// Item count of the current filtered list; _changeType sets it and uses it to compute
    /// _CurPageCount.
    /// </summary>
    int _curDataCount;
    public List<GameObject> _listModel;//prfeb引用
    public List<GameObject> _listBtn;//第一行分类菜单引用
    public List<model_data> _curClassData;//本地保存的赞、踩、收藏数据

    public Text txt_PageInfo;//第几页
    public Text txt_PageCount;//总数
    public List<GameObject> _listDian;//分页点集合
    public Sprite _dianNo;
    public Sprite _dianYes;

    public GameObject panel_msg;//提示框
    public Text txt_msg;
    public Image user_img;
    public GameObject user_vip;
    public Text user_name;

    public GameObject _panelUserinfo;

    public GameObject _panelVip;
    public Sprite sp_vip0;
    public Sprite sp_vip1;
    /// <summary>
    /// Price and plan code set by _btnVipSelect. They stay 0 until a plan is picked, which stops
    /// _btnPayMoney from sending, and _payCallback later reports these same values to the server.
    /// </summary>
    decimal money;
    int vipType;
    AndroidJavaObject javaActive;

    public Text txtMsg_pay;
    public GameObject panel_jihuo;
    public Text ipt_text_jihuoma;


    public GameObject panel_select;

    public GameObject gob_jihuo;
    public GameObject gob_pay;

    public Text txt_tip;

    public WxPayMgr wxpaycallback;

    /// <summary>
    /// "0" means success, "-2" cancellation and anything else an error. On success it posts the
    /// user id, amount and plan code; only a "01" reply updates the VIP data, "02" and "00" show
    /// messages, and other replies do nothing.
    /// </summary>
    public void _payCallback(string res)
    {
        if (res != "0")
        {
            if (res == "-2")
            {
                _showMsg("支付被取消！");
            }
            else
            {
                _showMsg("支付异常，请稍后再试！");
            }
        }
        else
        {
            // The stored user record supplies the wx_unionID sent with the recharge and is updated
            // and rewritten below.
            string str = pTool.tReadFileContent(p_Config.data_wx_userinfo);
            var heads = new List<string[]>();
            var userModel = JsonMapper.ToObject<model_wx_userinfo>(str);
            //唯一条，用户的openID
            var a0 = new string[] { "UNIONID", userModel.wx_unionID};
            //金额
            var a1 = new string[] { "AMOUNT", money.ToString() };
            //充值的类别- 年还是月
            var a2 = new string[] { "CZ_TYPE", vipType.ToString() };
            heads.Add(a0);
            heads.Add(a1);
            heads.Add(a2);

            StartCoroutine(wwwHttp("mobiles/getWXRecharge.do", heads, (DownloadHandler www) =>
            {
                var back = JsonMapper.ToObject<callback_model_wx_userinfo>(www.text);
                if (back.result.Equals("01"))//连接服务器成功
                {
                    userModel.wx_isVip = back.ISVIP;
                    if (Convert.ToInt32(back.ISVIP) == 1)
                    {
                        userModel.wx_vipEndTime = back.STARTTIME;//服务器时间是反的，我是UI给反了，所以这里结束时间使用开始的时间
                        userModel.wx_vipStartTime = back.ENDTIME;
                        p_GlobalVariable.isVip = true;
                    }
                    else
                    {
                        p_GlobalVariable.isVip = false;
                    }

                    // Saves the updated record and reloads this scene, so Start and _getUserInfo
                    // rebuild the UI from the new VIP state.
                    str = JsonMapper.ToJson(userModel);
                    pTool.tWriteFileContent(p_Config.data_wx_userinfo, str);

                    x_clearScene.LoadLevel("s_soundlist");

                }
                else if (back.result.Equals("02"))
                {
                    _showMsg("请求异常！");
                }
                else if (back.result.Equals("00"))
                {
                    _showMsg("服务异常！");
                }
                
            }, null));
        }
    }


    /// <summary>
    /// Shared message panel; _closeMsg clears the text and hides it again.
    /// </summary>
    public void _showMsg(string str)
    {
        panel_msg.SetActive(true);
        txt_msg.text = str;
    }
    public void _closeMsg()
    {
        txt_msg.text = string.Empty;
        panel_msg.SetActive(false);
    }



    public GameObject panel_ble;
    public void btn_showBle()
    {
        // The panel is shown by restoring its scale rather than by activating it; then it reloads
        // its device data.
        panel_ble.transform.localScale = new Vector3(1,1,1);
        panel_ble.GetComponent<pref_bluetooth>().load_data_all();
    }

    /// <summary>
    /// Cache folder under the persistent data path; loadHead writes downloaded avatars here.
    /// </summary>
    public string path
    {
        get
        {
            return Application.persistentDataPath + "/ImageCache/";
        }
    }

    /// <summary>
    /// Downloads the avatar, saves it as PNG in the cache under the url's hash code and shows it as
    /// the user image; on a download error the image is left unchanged.
    /// </summary>
    IEnumerator loadHead(string url)
    {
        WWW wwww = new WWW(url);

        yield return wwww;

        if (wwww != null && string.IsNullOrEmpty(wwww.error))
        {
            Texture2D tt = wwww.texture;

            byte[] b =  ImageConversion.EncodeToPNG(tt);
            // Creates the folder on first use, since WriteAllBytes needs an existing directory.
            if (!Directory.Exists(Application.persistentDataPath + "/ImageCache/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/ImageCache/");
            }
            File.WriteAllBytes(path + url.GetHashCode(), b);

            // The sprite covers the whole texture with a centered pivot.
            Sprite _sp = Sprite.Create(tt, new Rect(0, 0, tt.width, tt.height), new Vector2(0.5f, 0.5f));

            user_img.sprite = _sp;
        }
        wwww.Dispose();
    }

    /// <summary>
    /// 获取用户基本信息
    /// </summary>
    private void _getUserInfo()
    {

        // The VIP badge is only switched on here, never off, so without VIP it keeps its state
        // from the scene.
        string str = pTool.tReadFileContent(p_Config.data_wx_userinfo);
        var tmodel = JsonMapper.ToObject<model_wx_userinfo>(str);
        //节目库登录没有微信用户文件
        if (tmodel == null) { return; }
        user_name.text = tmodel.wx_nickName;
        if (p_GlobalVariable.isVip)
        {
            user_vip.SetActive(true);
        }
       
        StartCoroutine(loadHead(tmodel.wx_nickHead));
    }

    public void _showUserinfo()
    {
        _panelUserinfo.SetActive(true);
        _panelUserinfo.GetComponent<_userInfo>()._init();
    }


    /// <summary>
    /// vip面板
    /// </summary>
    public void _btnCloseVip()
    {
        _panelVip.SetActive(false);
    }
    /// <summary>
    /// vip购买
    /// </summary>
    public void _btnOpenVip()
    {
        // Existing VIP users only get a message; others get the panel to choose between activation
        // code and payment.
        if (p_GlobalVariable.isVip)
        {
            _showMsg("您已经是vip了..");
        }
        else
        {
            panel_select.SetActive(true);
        }
    }
    /// <summary>
    /// 购买vip,切换按钮:1=月，2=年
    /// </summary>
    /// <param name="_type"></param>
    public void _btnVipSelect(int _type)
    {
        // Type 1 sets 99 with plan code 0, type 2 sets 198 with plan code 1, and the chosen option
        // image gets sp_vip1. Any other type keeps the previous choice.
        if (_type == 1)
        {
            money = 99;
            vipType = 0;
            GameObject.Find("img_nian").GetComponent<Image>().sprite = sp_vip0;
            GameObject.Find("img_yue").GetComponent<Image>().sprite = sp_vip1;
        }
        else if (_type == 2)
        {
            money = 198;
            vipType = 1;
            GameObject.Find("img_nian").GetComponent<Image>().sprite = sp_vip1;
            GameObject.Find("img_yue").GetComponent<Image>().sprite = sp_vip0;
        }
    }
    public void _btnPayMoney()
    {
        // Nothing is sent until _btnVipSelect has set a price; the decimal is sent as an int, and
        // vipType picks the product name.
        if (money > 0)
        {
            string productName = "叮铛鼓博士-季会员";
            if (vipType == 1)
            {
                productName = "叮铛鼓博士-年会员";
            }
            NetMgr.instance.SendToServer(System.Convert.ToInt32(money), productName);

        }
    }

    public void btn_jihuo_click()
    {
        // An empty code stops with a prompt before the user file is read or any request is made.
        string str = ipt_text_jihuoma.text;

        if (string.IsNullOrEmpty(str))
        {
            _showMsg("请输入激活码！");
            return;
        }

        string _str = pTool.tReadFileContent(p_Config.data_wx_userinfo);
        var heads = new List<string[]>();
        var userModel = JsonMapper.ToObject<model_wx_userinfo>(_str);
        //唯一条，用户的openID
        var a0 = new string[] { "UNIONID",  userModel.wx_unionID};
        //激活码
        var a1 = new string[] { "CODE", str};

        heads.Add(a0);
        heads.Add(a1);

        // Replies: "01" stores the returned VIP state and reloads the scene, "02" is a request
        // error, "03" an unusable code, "00" a service error, and any other result is shown as a
        // missing user.
        StartCoroutine(wwwHttp("mobiles/activeAccount.do", heads, (DownloadHandler www) =>
        {
            Debug.Log(www.text);

            var back = JsonMapper.ToObject<callback_model_wx_userinfo>(www.text);
            if (back.result.Equals("01"))
            {
                userModel.wx_isVip = back.ISVIP;
                if (Convert.ToInt32(back.ISVIP) == 1)
                {
                    userModel.wx_vipEndTime = back.STARTTIME;//服务器时间是反的，我是UI给反了，所以这里结束时间使用开始的时间
                    userModel.wx_vipStartTime = back.ENDTIME;
                    p_GlobalVariable.isVip = true;
                }
                else
                {
                    p_GlobalVariable.isVip = false;
                }

                _str = JsonMapper.ToJson(userModel);
                pTool.tWriteFileContent(p_Config.data_wx_userinfo, _str);

                x_clearScene.LoadLevel("s_soundlist");

            }
            else if (back.result.Equals("02"))
            {
                _showMsg("请求异常！");
            }
            else if(back.result.Equals("03"))
            {
                _showMsg("激活码不可用！");
            }
            else if (back.result.Equals("00"))
            {
                _showMsg("服务异常！");
            }
            else
            {
                _showMsg("用户不存在！");
            }
        }, null));

    }
    public void btn_jihuo_close_click()
    {
        panel_jihuo.SetActive(false);
    }

    /// <summary>
    /// -1 means nothing is chosen in the select panel; btn_icon_select sets 1 for activation code
    /// and other values for payment.
    /// </summary>
    private int vipSelectType = -1;
    public void btn_icon_select(int types)
    {
        vipSelectType = types;

        if (vipSelectType == 1)
        {
            gob_pay.SetActive(false);
            gob_jihuo.SetActive(true);
        }
        else
        {
            gob_jihuo.SetActive(false);
            gob_pay.SetActive(true);
        }
    }
    /// <summary>
    /// Confirms the choice in the select panel. With nothing chosen, the tip text turns red over
    /// 0.3 s, then tweens to a fixed color over 0.1 s. Otherwise it opens the code panel, or the
    /// payment panel with plan 1 preselected, then resets the choice and both highlights so the
    /// panel reopens with nothing chosen.
    /// </summary>
    public void btn_select_jihuo_pay()
    {
        if (vipSelectType == -1)
        {
            
            Sequence sequence = DOTween.Sequence();
            Tween t1=txt_tip.DOColor(Color.red, 0.3f);
            Tween t2=txt_tip.DOColor(new Color(0x03 / 255.0f, 0x97 / 255.0f, 0xEC / 255.0f, 1.0f), 0.1f);
            sequence.Append(t1).Append(t2);
        }
        else
        {
            panel_select.SetActive(false);
            if (vipSelectType == 1)
            {
                panel_jihuo.SetActive(true);
            }
            else
            {
                _panelVip.SetActive(true);
                _btnVipSelect(1);
            }
            vipSelectType = -1;
            gob_jihuo.SetActive(false);
            gob_pay.SetActive(false);
        }
    }

    public void btn_close_vip_select()
    {
        // Clears the choice and both highlights, as confirmation does, before hiding the panel.
        vipSelectType = -1;
        gob_jihuo.SetActive(false);
        gob_pay.SetActive(false);

        panel_select.SetActive(false);
    }


    /// <summary>
    /// Posts each pair in para as a form field (pq[0] name, pq[1] value) to the server URL plus
    /// actionName. Status 200 passes the handler to _onComplate; -1 reports progress to _onLoadding
    /// if one is given; other codes and network errors show a message, with the code when it is
    /// known.
    /// </summary>
    private IEnumerator wwwHttp(string actionName, List<string[]> para, www_compate _onComplate, www_loadding _onLoadding)
    {
        string url = p_Config._ServerURL + actionName;
        WWWForm form = new WWWForm();

        if (para != null)
        {
            foreach (string[] pq in para)
            {
                form.AddField(pq[0], pq[1]);
            }
        }

        UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();
        if (!www.isNetworkError)
        {
            if (www.responseCode == 200)
            {
                _onComplate(www.downloadHandler);
            }
            else if (www.responseCode == -1)
            {
                if (_onLoadding != null)
                    _onLoadding(www.downloadProgress);
            }
            else
            {
                _showMsg("您的网络很不给力，请检查网络...[" + www.responseCode + "]");
            }
        }
        else
        {
            _showMsg("您的网络很不给力，请检查网络...");
        }
        www.Dispose();
    }

    private delegate void www_compate(DownloadHandler data);
    private delegate void www_loadding(float progress);

    /// <summary>
    /// The lists and _curClassData must exist before _changeType renders the saved category, so
    /// they are created first.
    /// </summary>
    void Start()
    {
        AndroidJavaClass _jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        javaActive = _jc.GetStatic<AndroidJavaObject>("currentActivity");

        Screen.SetResolution(1920, 1080, true);

        _getUserInfo();

        // Routes payment result strings from wxpaycallback into _payCallback.
        wxpaycallback.zhifu_callback = (msg =>
        {
            _payCallback(msg);
        });

        //设置默认值（3个）
        p_Config._isDownLoad = false;
        _soundList = new List<model_res>();
        _soundListA = new List<model_res>();
        _listPageData = new List<model_res>(); _curClassData = JsonMapper.ToObject<List<model_data>>(pTool.tReadFileContent(p_Config.data_data));
        //初始化顶部按钮事件
        for (int i = 0; i < _listBtn.Count; i++)
        {
            // The button is copied into a local so each listener captures its own button; the
            // shared loop variable i would end at _listBtn.Count for every listener.
            GameObject _sender = _listBtn[i];
            _listBtn[i].GetComponent<Button>().onClick.AddListener(
                delegate ()
                {
                    // A category click always starts at page 1.
                    p_GlobalVariable.page_index = 1;
                    _changeType(_sender.name);
                });
        }
        //读取已选择的分类id
        _changeType(p_GlobalVariable.page_types);

        // Updates the connection label whenever the BLE panel reports a status change, and once
        // now for the current state.
        panel_ble.GetComponent<pref_bluetooth>().bleconnstatucallback = new pref_bluetooth.ble_conn_statu_callback(() => {
            refresh_ble_statu();
        });

        refresh_ble_statu();
    }
    /// <summary>
    /// 首页筛选类型
    /// A->最新上架，B->课堂红歌，C->京剧民族，D->轻音乐，F->收藏
    /// </summary>
    /// <param name="Tag"></param>
    private void _initData(string Tag)
    {
        // The whole catalog is reread on every call. _soundListA is refilled with the entries
        // whose TYPE_FLAG equals Tag; for "F" it gets the entries marked as favorites in
        // _curClassData instead. The full list is then cleared so only the filtered one is kept.
        // For example, Tag "B" keeps the "B" items in catalog order.
        string _strData = pTool.tReadFileContent(p_Config.data_res);
        _soundList = JsonMapper.ToObject<List<model_res>>(_strData);
        _soundListA.Clear();
        if (Tag.Equals("F"))
        {
            for (int i = 0; i < _soundList.Count; i++)
            {
                model_res _one = _soundList[i];
                if (_initData_store(_one.RES_ID))
                {
                    _soundListA.Add(_one);
                }
            }
        }
        else
        {
            for (int i = 0; i < _soundList.Count; i++)
            {
                model_res _one = _soundList[i];
                if (_one.TYPE_FLAG.Equals(Tag))
                {
                    _soundListA.Add(_one);
                }
            }
        }
        _soundList.Clear();
    }
    /// <summary>
    /// 首页筛选类型_章喜欢
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private bool _initData_store(string id)
    {
        // Returns true at the first local record with this RES_ID and ISSTORE "Y".
        bool _Iscon = false;
        for (int i = 0; i < _curClassData.Count; i++)
        {
            if (_curClassData[i].RES_ID.Equals(id) && _curClassData[i].ISSTORE.Equals("Y"))
            {
                _Iscon = true;
                break;
            }
        }
        return _Iscon;
    }

    /// <summary>
    /// Items of the current page, at most _curPageSize; _setData rebuilds it.
    /// </summary>
    List<model_res> _listPageData;
    private void _setData()
    {
        // Renders page p_GlobalVariable.page_index: it lights the dot, updates the counters and
        // copies the slice [(page-1)*5, min(page*5, count)) into the slots. For example, 12 items
        // on page 3 give start 10 and end 12, so two slots show. If start is past the list, the
        // slots are left as they were.
        for (int i = 0; i < _listDian.Count; i++)
        {
            _listDian[i].GetComponent<Image>().sprite = _dianNo;
        }
        // Dots wrap when pages outnumber them: with 3 dots, page 5 lights dot (5-1)%3 = 1, the
        // second. page_index must be at least 1.
        if (p_GlobalVariable.page_index <= _listDian.Count)
        {
            _listDian[p_GlobalVariable.page_index - 1].GetComponent<Image>().sprite = _dianYes;
        }
        else
        {
            int k = (p_GlobalVariable.page_index - 1) % _listDian.Count;
            _listDian[k].GetComponent<Image>().sprite = _dianYes;
        }
        txt_PageCount.text = string.Format("总数：{0}", _soundListA.Count);
        txt_PageInfo.text = string.Format("第{0}/{1}页", p_GlobalVariable.page_index, _CurPageCount);
        _listPageData.Clear();
        int _curIndex = (p_GlobalVariable.page_index - 1) * _curPageSize;
        int _curIndexA = _curIndex + _curPageSize;
        if (_soundListA.Count > _curIndex)
        {
            // All slots are hidden first so that unused slots stay hidden on a short last page.
            _resetData();
            int _endIndex = _curIndex;
            if (_soundListA.Count > _curIndexA)
            {
                _endIndex = _curIndexA;
            }
            else
            {
                _endIndex = _soundListA.Count;
            }
            for (int i = _curIndex; i < _endIndex; i++)
            {
                _listPageData.Add(_soundListA[i]);
            }
            _setPageData();
        }
    }
    /// <summary>
    /// 给每个页面的model赋值
    /// </summary>
    private void _setPageData()
    {
        // Slot i gets item i with its order, its catalog entry and its local record. The slot's
        // VIP prompt opens the select panel. _listModel must hold at least a page's worth of
        // slots.
        if (_listPageData.Count > 0)
        {
            for (int i = 0; i < _listPageData.Count; i++)
            {
                model_res _one = _listPageData[i];
                GameObject _obj = _listModel[i];
                _obj.GetComponent<pref_sound>()._resOrder = i;
                _obj.GetComponent<pref_sound>()._resInfo = _one;
                _obj.GetComponent<pref_sound>()._resData = _getSoundData(_one.RES_ID);
                _obj.GetComponent<pref_sound>()._initData();
                _obj.GetComponent<pref_sound>()._showopenvip = (() =>
                {
                    panel_select.SetActive(true);
                });
                _listModel[i].SetActive(true);
            }
        }
    }
    private model_data _getSoundData(string resID)
    {
        // In isJiemuku mode slots get no local record. Otherwise this returns the first record
        // with a matching RES_ID, or null.
        if (p_GlobalVariable.isJiemuku)
        {
            return null;
        }
        else
        {
            return _curClassData.Find(delegate (model_data m)
            {
                return m.RES_ID == resID;
            });
        }
    }
    /// <summary>
    /// 刷新页面
    /// </summary>
    private void _resetData()
    {
        for (int i = 0; i < _listModel.Count; i++)
        {
            _listModel[i].SetActive(false);
        }
    }
    /// <summary>
    /// 点击上一页
    /// </summary>
    public void _btnPre_click()
    {
        //开始下载不允许换页
        if (p_Config._isDownLoad) { return; }

        // The local record file is reread before rendering so changes saved from the slots appear
        // on the new page.
        if (p_GlobalVariable.page_index > 1)
        {
            _curClassData = JsonMapper.ToObject<List<model_data>>(pTool.tReadFileContent(p_Config.data_data));
            p_GlobalVariable.page_index--;
            _setData();
        }
    }
    /// <summary>
    /// 点击下一页
    /// </summary>
    public void _btnNext_click()
    {
        //开始下载不允许换页
        if (p_Config._isDownLoad) { return; }

        // The upper bound is the _CurPageCount last computed by _changeType.
        if (p_GlobalVariable.page_index < _CurPageCount)
        {
            _curClassData = JsonMapper.ToObject<List<model_data>>(pTool.tReadFileContent(p_Config.data_data));
            p_GlobalVariable.page_index++;
            _setData();
        }
    }
    /// <summary>
    /// 切换分类内容显示和分页点
    /// </summary>
    /// <param name="name">btn_type_hot...</param>
    public void _changeType(string name)
    {
        //开始下载不允许换页
        if (p_Config._isDownLoad) { return; }

        // Rereads the local records, restyles the buttons, filters the catalog for this button,
        // recomputes the page count and renders.
        _curClassData = JsonMapper.ToObject<List<model_data>>(pTool.tReadFileContent(p_Config.data_data));

        for (int i = 0; i < _listBtn.Count; i++)
        {
            if (!_listBtn[i].name.Equals(name))
            {
                // Every "1" in the sprite name becomes "0" for unselected buttons, and the reverse
                // for the selected one; Replace changes all occurrences. When the favorites button
                // is selected it keeps its current sprite.
                Sprite _sp = Resources.Load<Sprite>("_Ui/_selectMus/" + _listBtn[i].GetComponent<Image>().sprite.name.Replace("1", "0"));
                _listBtn[i].GetComponent<Image>().sprite = _sp;
            }
            else
            {
                if (!name.Equals("btn_shoucang"))
                {
                    Sprite _sp = Resources.Load<Sprite>("_Ui/_selectMus/" + _listBtn[i].GetComponent<Image>().sprite.name.Replace("0", "1"));
                    _listBtn[i].GetComponent<Image>().sprite = _sp;
                }
            }
        }
        _resetData();
        // Button names map to catalog tags A to F; an unmatched name skips filtering, so
        // _soundListA keeps its previous contents.
        switch (name)
        {
            case "btn_type_hot":
                _initData("A");
                break;
            case "btn_type_kecheng":
                _initData("B");
                break;
            case "btn_type_jingdian":
                _initData("C");
                break;
            case "btn_type_chaoliu":
                _initData("D");
                break;
            case "btn_type_erge":
                _initData("E");
                break;
            case "btn_shoucang":
                _initData("F");
                break;
        }
        _curDataCount = _soundListA.Count;

        // When page_saveStatu is true, the global page_index is kept, so the restored page is
        // shown.
        if (p_GlobalVariable.page_saveStatu == false)
        {
            p_GlobalVariable.page_index = 1;
        }
       
        p_GlobalVariable.page_types = name;
        // Ceiling division: 12 items at 5 per page give (12+4)/5 = 3 pages, and up to 5 items give
        // one page.
        if (_curDataCount <= _curPageSize)
        {
            _CurPageCount = 1;
        }
        else if (_curPageSize == 1)
        {
            _CurPageCount = _curDataCount / _curPageSize;
        }
        else
        {
            _CurPageCount = (_curDataCount + _curPageSize - 1) / _curPageSize;
        }
        _setData();
    }


    public Text btn_ble_text;
    private void refresh_ble_statu()
    {
        // The label shows connected in yellow if any listed device has ble_statu 1, otherwise not
        // connected in red.
        bool _cond_ble = false;
        foreach (var item in s_bluetooth.bluetooth_list)
        {
            if (item.ble_statu == 1)
            {
                btn_ble_text.text = "已连接";
                btn_ble_text.color = Color.yellow;
                _cond_ble = true;
                break;
            }
        }

        if (!_cond_ble)
        {
            btn_ble_text.text = "未连接";
            btn_ble_text.color = Color.red;
        }
    }

    public void go_back()
    {
        // Back on this screen quits the application.
        Application.Quit();
    }
}
