/*
 * Runs the login scene. At start it checks for a network and compares the installed app version
 * with a JSON version file on the update server. If they differ, it downloads an APK and hands it
 * to an Android installer; otherwise it shows the consent panel on first run or the WeChat login
 * button. Login goes through ShareSDK authorization, then a user-info callback, which stores the
 * profile locally and posts it to the server. After a successful login, a chain of Invoke calls
 * refreshes resource, video, teacher and exam data in turn, each step writing a local file before
 * scheduling the next, and the chain ends by loading the next scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using cn.sharesdk.unity3d;

using LitJson;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class s_login : MonoBehaviour {
    public GameObject go_loadding;
    public GameObject btn_wxLogin;
    public Text txt_msg;
    public Text txt_times;
    public Text txt_version;
    /// <summary>
    /// Set in Awake from the object tagged MainCamera, so Start can attach the auth and user-info
    /// handlers to it.
    /// </summary>
    private ShareSDK sdk = null;
    public GameObject go_pparent;
    public GameObject go_pcont;
    public Text t_title;
    public Text t_yinsi;
    public Text t_xieyi;
    public ScrollRect rect;

    /// <summary>
    /// Position in _model.resList for the _uptRes_yule loop; it starts at 0 and is only ever
    /// incremented.
    /// </summary>
    private int _dataIndex;
    /// <summary>
    /// Number of server resources, set from _model.resList.Count before the check loop starts.
    /// </summary>
    private int _dataCount;
    /// <summary>
    /// Local per-resource records loaded from p_Config.data_data; _checkData appends to it and the
    /// loop saves it back when done.
    /// </summary>
    private List<model_data> listdata;
    private String _uptURL = "https://update.example/mobile/";
    private model_sound _model = new model_sound();
    /// <summary>
    /// Static, so another scene can set it before loading this one; _gotoNewScene uses it once and
    /// then resets it to null.
    /// </summary>
    public static string _sceneName;//登陆后进入的场景（课堂选择进入时设置）

    /// <summary>
    /// Called only when a request finishes with HTTP 200, and receives that response's download
    /// handler.
    /// </summary>
    private delegate void www_compate(DownloadHandler data);

    /// <summary>
    /// Replaces whatever message was shown before, so only the latest status is visible.
    /// </summary>
    private void alert(string str) {
        txt_msg.text = "Tips：" + str;
    }

    private void Awake() {
        Screen.SetResolution(1920, 1080, true);
        sdk = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ShareSDK>();
    }

    /// <summary>
    /// Shows the agreement text inside the shared content panel and points the ScrollRect at it;
    /// _close_content hides both texts again.
    /// </summary>
    public void _showXy() {
        go_pcont.SetActive(true);
        t_xieyi.gameObject.SetActive(true);
        rect.content = t_xieyi.rectTransform;
        t_title.text = "用户使用协议";
    }

    public void _showYs() {
        go_pcont.SetActive(true);
        t_yinsi.gameObject.SetActive(true);
        rect.content = t_yinsi.rectTransform;
        t_title.text = "隐私政策";
    }

    /// <summary>
    /// Accepting the terms hides the consent panel and reveals the WeChat login button.
    /// </summary>
    public void _btn_tongyi() {
        go_pparent.SetActive(false);
        btn_wxLogin.SetActive(true);
    }

    public void _btn_butongyi() {
        Application.Quit();
    }

    public void _close_content() {
        t_yinsi.gameObject.SetActive(false);
        t_xieyi.gameObject.SetActive(false);
        t_title.text = string.Empty;
        go_pcont.SetActive(false);
    }

    /// <summary>
    /// 微信登陆检测
    /// </summary>
    private void _wxLogin_check() {
        // Reads the stored profile and posts its union ID, nickname and avatar URL to the server.
        // On "01" it merges VIP and organisation data into the profile and global state, then
        // starts the data refresh two seconds later. "02" and "00" show an error; any other result
        // leaves the screen as it is.
        btn_wxLogin.SetActive(false);
        // The braced block below runs whatever this call returns.
        pTool.tCheckPath(p_Config.data_wx_userinfo, 1); {
            string jsonStr = pTool.tReadFileContent(p_Config.data_wx_userinfo);
            List<String[]> para_login = new List<String[]>();
            model_wx_userinfo userModel = JsonMapper.ToObject<model_wx_userinfo>(jsonStr);
            para_login.Add(new string[] { "UNIONID", userModel.wx_unionID });
            para_login.Add(new string[] { "WX_NICKNAME", userModel.wx_nickName });
            para_login.Add(new string[] { "WX_HEADIMG", userModel.wx_nickHead });
            alert("登陆中...请稍后...");

            StartCoroutine(wwwHttp("mobiles/getWXLogin.do", para_login, delegate (DownloadHandler www) {
                callback_model_wx_userinfo wxInfo = JsonMapper.ToObject<callback_model_wx_userinfo>(www.text);
                if (wxInfo.result.Equals("01")) { //success!
                    userModel.wx_isVip = wxInfo.ISVIP;
                    userModel.wx_userClassName = wxInfo.CLASS_NAME;
                    userModel.wx_userOrgName = wxInfo.ORG_NAME;
                    userModel.wx_userJoinTime = wxInfo.JOIN_TIME;
                    p_GlobalVariable.GV_jigouID = wxInfo.ORG_ID;
                    p_GlobalVariable.GV_jigouName = wxInfo.ORG_NAME;
                    // ISVIP is parsed as an integer: "1" shows the VIP date range formatted as
                    // yyyy-MM-dd, and any other number clears both dates.
                    if (Convert.ToInt32(wxInfo.ISVIP) == 1) { //Vip用户

                        userModel.wx_vipStartTime = wxInfo.STARTTIME;
                        userModel.wx_vipEndTime = wxInfo.ENDTIME;

                        txt_times.text = string.Format("vip 日期：{0}至{1}", Convert.ToDateTime(wxInfo.STARTTIME).ToString("yyyy-MM-dd"), Convert.ToDateTime(wxInfo.ENDTIME).ToString("yyyy-MM-dd"));
                        p_GlobalVariable.isVip = true;
                    } else { //非VIP用户
                        txt_times.text = "非VIP用户";
                        userModel.wx_vipStartTime = string.Empty;
                        userModel.wx_vipEndTime = string.Empty;
                        p_GlobalVariable.isVip = false;
                    }
                    // Rewrites the profile file so later scenes read the updated VIP and
                    // organisation fields.
                    jsonStr = JsonMapper.ToJson(userModel);
                    pTool.tWriteFileContent(p_Config.data_wx_userinfo, jsonStr);
                    go_loadding.SetActive(true);
                    alert("登陆成功...资源检测中...");
                    // Invoked by method name, so renaming _getData_res would silently break the
                    // chain.
                    Invoke("_getData_res", 2.0f);
                }
                else if (wxInfo.result.Equals("02")) {
                    this.alert("请求异常！");
                } else if (wxInfo.result.Equals("00")) {
                    this.alert("服务异常！");
                }
                return;
            }, null));
        }
    }

    /// <summary>
    /// 检测数据
    /// </summary>
    /// <param name="res"></param>
    private void _checkData(model_res res) {
        // Makes sure listdata holds a record for this RES_ID. A missing one is added with ISSTORE
        // "N" and all three scores at 0; an existing record is left untouched, so stored scores
        // survive a refresh.
        model_data mod = null;
        int initScore = 0;
        if(listdata.Count == 0) { //检查数据
            // 不存在
            mod = new model_data();
            mod.RES_ID = res.RES_ID;
            mod.ISSTORE = "N";
            mod.HIGHEST_SCORE_K = mod.HIGHEST_SCORE_P = mod.HIGHEST_SCORE_J = initScore;
            listdata.Add(mod);
        } else {
            bool isHas = false;
            foreach (var data in listdata) {
                if (data.RES_ID.Equals(res.RES_ID)) {
                    isHas = true;
                    break;
                }
            }
            if (!isHas) {
                // 不存在
                mod = new model_data();
                mod.RES_ID = res.RES_ID;
                mod.ISSTORE = "N";
                mod.HIGHEST_SCORE_K = mod.HIGHEST_SCORE_P = mod.HIGHEST_SCORE_J = initScore;
                listdata.Add(mod);
            }
        }
    }

    /// <summary>
    /// 微信登陆设置信息
    /// </summary>
    /// <param name="wxUnionID"></param>
    /// <param name="wxOpenID"></param>
    /// <param name="wxNickName"></param>
    /// <param name="wxHead"></param>
    private void _wxLogin_setInfo(string wxUnionID, string wxOpenID, string wxNickName, string wxHead) {
        // Writes a fresh profile with isVip 0, overwriting any earlier one, then _wxLogin_check
        // reads it back and sends it to the server.
        model_wx_userinfo mod = new model_wx_userinfo();
        mod.wx_unionID = wxUnionID;
        mod.wx_openID = wxOpenID;
        mod.wx_nickName = wxNickName;
        mod.wx_nickHead = wxHead;
        mod.wx_isVip = 0;
        mod.wx_vipEndTime = string.Empty;
        pTool.tWriteFileContent(p_Config.data_wx_userinfo, JsonMapper.ToJson(mod));
        btn_wxLogin.SetActive(false);
        go_loadding.SetActive(true);
        _wxLogin_check();
    }

    /// <summary>
    /// 退出
    /// </summary>
    public void btn_close() {
        if (Application.platform == RuntimePlatform.Android) {
            Application.Quit();
        }
    }

    /// <summary>
    /// 微信登陆
    /// </summary>
    public void btn_wxUserLogin() {
        // The outcome arrives later through AuthResultHandler, which Start registered.
        sdk.Authorize(PlatformType.WeChat);
    }

    /// <summary>
    /// 获取用户信息的回调函数
    /// </summary>
    /// <param name="reqID">请求ID</param>
    /// <param name="state">返回状态。关于返回状态值</param>
    /// <param name="type">用户信息的平台类型</param>
    /// <param name="result">成功时为用户信息的哈希表，其中键为用户信息的字段名，使用，我们的服务器端SDK，失败时
    /// 为一个Throwable对象，其中包含了出错信息</param>
    private void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result) {
        // Second step of the login. It reads unionid, openid, nickname and headimgurl from the
        // result table and passes them to _wxLogin_setInfo.
        if (state == ResponseState.Success) {
            btn_wxLogin.SetActive(false);
            go_loadding.SetActive(true);
            this._wxLogin_setInfo(result["unionid"].ToString(), result["openid"].ToString()
                , result["nickname"].ToString(), result["headimgurl"].ToString());
        } else if (state == ResponseState.Fail) {
            alert("授权登陆异常，请稍后再试！");
            // On failure the app quits after two seconds, giving the message time to show.
            Invoke("_quite", 2.0f);
        } else if (state == ResponseState.Cancel) {
            alert("授权登陆被取消！");
        }
    }

    /// <summary>
    /// 授权的回调函数
    /// </summary>
    /// <param name="reqID">请求ID</param>
    /// <param name="state">返回状态。关于返回状态值</param>
    /// <param name="type">授权的目标平台</param>
    /// <param name="result">成功时为授权信息的哈希表，其中键为授权信息的字段名，失败时
    /// 为一个Throwable对象，其中包含了出错信息</param>
    private void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result) {
        // Authorization alone is not enough; the user info is requested next and handled by
        // OnGetUserInfoResultHandler.
        if (state == ResponseState.Success) {
            sdk.GetUserInfo(PlatformType.WeChat);
        } else if (state == ResponseState.Fail) {
            alert("微信授权登陆失败！");
        } else if (state == ResponseState.Cancel) {
            this.alert("微信授权登陆被取消！");
        }
    }

    /// <summary>
    /// A missing stored profile file is treated as a first install and shows the consent panel;
    /// otherwise the login button appears directly. Also invoked by name from _refreshSecen.
    /// </summary>
    public void checkIsFirstInstall() {
        if (!pTool.tCheckPath(p_Config.data_wx_userinfo, 1)) { // 不存在目录，第一次安装
            go_pparent.SetActive(true);
        } else {
            btn_wxLogin.SetActive(true);
        }
    }


    /// <summary>
    /// Handlers are attached before the version check so ShareSDK callbacks always have a target;
    /// any exception is shown as a message.
    /// </summary>
    void Start() {
         //初始化到登陆界面
        try {
            txt_version.text = string.Format("v {0}", Application.version);
            //微信授权事件委托
            sdk.authHandler = new ShareSDK.EventHandler(this.AuthResultHandler);
            sdk.showUserHandler = new ShareSDK.EventHandler(this.OnGetUserInfoResultHandler);
            // Without a network the version check is skipped and the first-install check runs
            // directly.
            if (_isHasNet()) {
                _checkVersion();
            } else {
               this.checkIsFirstInstall();
            }
        } catch (Exception ex) {
            alert(ex.Message);
        }
    }

    /// <summary>
    /// 检测是版本
    /// </summary>
    private void _checkVersion() {
        // Any string difference triggers a download, not only a newer version: local "1.2" against
        // server "1.2.0" counts as different.
        alert("版本检测中...");
        string _localVersion = Application.version;
        StartCoroutine(wwwHttp_upt(fileName: "_version.json", _onComplate: delegate (DownloadHandler data) {
            _version model = JsonMapper.ToObject<_version>(data.text);
            //比较安装包的版本号与服务器版本号
            if (!model.version.Equals(_localVersion)) {
                this.alert("检测到新的版本,即将下载...");
                String fileName = "guboshi_Mobile.apk";
                // FileMode.Create below overwrites an APK left from an earlier download.
                string _apkNameLocal = Application.persistentDataPath + "/" + fileName;
                StartCoroutine(wwwHttp_upt(fileName: fileName, _onComplate: delegate (DownloadHandler apkData) {
                    byte[] bt = apkData.data;
                    using (FileStream fileStream = new FileStream(_apkNameLocal, FileMode.Create, FileAccess.Write)) {
                        fileStream.Write(bt, 0, bt.Length);
                    }
                    _install(_apkNameLocal);
                    return;
               },_onLoadding:null));
            } else {
                alert("版本检测完毕，即将进入系统...");
                this.checkIsFirstInstall();
            }
            return;
        }, _onLoadding: null));
    }


    private delegate void www_loadding(float progress);
    /// <summary>
    /// 版本更新文件下载
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="_onComplate"></param>
    /// <param name="_onLoadding"></param>
    /// <returns></returns>
    IEnumerator wwwHttp_upt(string fileName, www_compate _onComplate, www_loadding _onLoadding) {
        // Fetches _uptURL plus fileName with GET and polls once per frame. Progress text shows
        // only for names without ".json": a downloadProgress of 0.473 displays 47%.
        string url = _uptURL + fileName;
        UnityWebRequest w = UnityWebRequest.Get(url);
        w.SendWebRequest();
        while (!w.isDone) {
            if (fileName.IndexOf(".json") == -1) {
                alert("新版本下载中..." + Math.Round(w.downloadProgress * 100, 0).ToString() + "%");
            }
            yield return 1;
        }
        // The completion callback runs only on HTTP 200. A network error or any other status shows
        // a message and ends there, so the calling chain stops. -1 reports progress if a progress
        // callback was given.
        if (!w.isNetworkError) {
            if (w.responseCode == 200L) {
                _onComplate(w.downloadHandler);
            } else if (w.responseCode == -1L) {
                if (_onLoadding != null) {
                    _onLoadding(w.downloadProgress);
                }
            } else {
                alert("您的网络不给力...请检查您的网络状况[" + w.responseCode + "]");
            }
        } else {
            alert("您的网络很不给力...请检查您的网络状况");
        }
        w.Dispose();
    }

    //apk的安装
    private void _install(string _path) {
        // Passes the APK path to a static Java method through AndroidJavaClass. A false return
        // shows a message, and exceptions from the Java bridge are shown instead of thrown.
        string filePath = _path;
        if (File.Exists(filePath)) {
            try {
                alert("新版本安装中，请稍等...");
                AndroidJavaClass jc = new AndroidJavaClass("com.prinera.installapk.MainActivity");
                bool isIns = jc.CallStatic<bool>("invokeAndroidInstallPage", new object[] { filePath });
                if (!isIns) {
                    alert("资源不存在！");
                }
            }
            catch (Exception _e) {
                alert(_e.Message);
            }
        } else {
            alert("路径有误...");
        }
    }

    private void _quite() {
        Application.Quit();
    }

    /// <summary>
    /// 获取登陆节目库列表数据
    /// </summary>
    private void _getData_res() {
        // Posts with no parameters. On "01" it stores the response in _model, loads the local
        // records and starts the per-resource check coroutine by name.
        alert("正在更新资源信息...");
        List<String[]> para_login = new List<String[]>();
        // 获取数据
        StartCoroutine(wwwHttp("pc/findResInfo.do", para_login, delegate (DownloadHandler www) {
            _model = JsonMapper.ToObject<model_sound>(www.text);
            if (_model.result == "01") {
                _dataCount = _model.resList.Count;
                // 第一次安装资源data
                if (!pTool.tCheckPath(p_Config.data_data, 1)) {
                    listdata = new List<model_data>();
                    pTool.tWriteFileContent(p_Config.data_data, JsonMapper.ToJson(listdata));
                }
                listdata = JsonMapper.ToObject<List<model_data>>(
                    pTool.tReadFileContent(p_Config.data_data));
                // 资源文件是否更新
                StartCoroutine("_uptRes_yule");
            } else
                Debug.Log("请求异常");
            return;
        }, null));
    }

    /// <summary>
    /// 更新资源文件
    /// </summary>
    /// <returns></returns>
    IEnumerator _uptRes_yule() {
        //资源列表为空时不检测，直接写入本地
        if (_dataIndex < _dataCount) {
            // Checks one resource per call. If its music file and three config files all exist and
            // FILE_SIZE has four comma-separated sizes, each local size is compared with the
            // server's. With "1024,200,300,400" and a 1000-byte music file, isChanged is set and
            // all four files are deleted.
            model_res _res = _model.resList[_dataIndex];
            try {
                this._checkData(_res);
                // The sizes are in the order music, J, P, K, matching the comparisons below.
                string[] fileSizes = _res.FILE_SIZE.Split(',');
                bool isMusic = pTool.tCheckPath(_res.RES_MUSIC, 2);
                bool isJson = pTool.tCheckPath(_res.RES_CONFIG_FILE_J, 2);
                bool isPencil = pTool.tCheckPath(_res.RES_CONFIG_FILE_P, 2);
                bool isKeybord = pTool.tCheckPath(_res.RES_CONFIG_FILE_K, 2);
                alert(string.Format("正在检测本地资源（{0}/{1}）...", _dataIndex + 1, _dataCount));
                if (isMusic && // 音乐
                    isJson && // json文件
                    isPencil &&
                    isKeybord && fileSizes.Length == 4) {

                    bool isChanged = false;

                    if (this.getFileSize(_res.RES_MUSIC) != long.Parse(fileSizes[0])) {
                        isChanged = true;
                    } else if (this.getFileSize(_res.RES_CONFIG_FILE_J) != long.Parse(fileSizes[1])) {
                        isChanged = true;
                    } else if (this.getFileSize(_res.RES_CONFIG_FILE_P) != long.Parse(fileSizes[2])) {
                        isChanged = true;
                    } else if (this.getFileSize(_res.RES_CONFIG_FILE_K) != long.Parse(fileSizes[3])) {
                        isChanged = true;
                    }
                    if (isChanged) {
                        File.Delete(pTool.tGetpath(_res.RES_MUSIC, 2));
                        File.Delete(pTool.tGetpath(_res.RES_CONFIG_FILE_J, 2));
                        File.Delete(pTool.tGetpath(_res.RES_CONFIG_FILE_P, 2));
                        File.Delete(pTool.tGetpath(_res.RES_CONFIG_FILE_K, 2));
                    } 
                }
            } catch (Exception e) {
                Debug.Log(e.Message);
                // Rethrowing ends this coroutine, so no later resource is checked and nothing is
                // saved.
                throw e;
            }
        }
        // Each resource costs at least 0.05 s, and the loop continues by starting a new coroutine
        // for the next index; 40 resources take about 2 s.
        yield return new WaitForSeconds(0.05f);
        _dataIndex++;
        if (_dataIndex < _dataCount) {
            StartCoroutine("_uptRes_yule");
        } else {
            // After the last resource, both the server list and the updated local records are
            // saved before the video step.
            pTool.tWriteFileContent(p_Config.data_res, JsonMapper.ToJson(_model.resList));
            pTool.tWriteFileContent(p_Config.data_data, JsonMapper.ToJson(listdata));
            Invoke("_getData_res_video", 0.5f);
        }
    }

    /// <summary>
    /// 获取教学视频数据
    /// </summary>
    private void _getData_res_video() {
        // Sends the organisation ID set during login, saves the teaching-video list, then
        // schedules the program-library video step.
        alert("正在更新教学视频资源...");
        List<String[]> para_login = new List<String[]>();
        para_login.Add(new String[] { "ORG_ID", p_GlobalVariable.GV_jigouID });
        StartCoroutine(wwwHttp("findMediaInfo.do", para_login, delegate (DownloadHandler www) {
            model_video_list mv = JsonMapper.ToObject<model_video_list>(www.text);
            if (mv.result == "01") {
                pTool.tWriteFileContent(p_Config.data_res_video, JsonMapper.ToJson(mv.resList));
                Invoke("_getData_res_video_jiemu", 0.1f);
            } else {
                alert("请求异常");
                Debug.Log("请求异常");
            }
            return;
        }, null));
    }
    /// <summary>
    /// 获取节目库视频数据
    /// </summary>
    private void _getData_res_video_jiemu() {
        alert("正在更新节目库视频资源...");
        List<String[]> para_login = new List<String[]>();
        para_login.Add(new String[] { "ORG_ID", p_GlobalVariable.GV_jigouID });
        StartCoroutine(wwwHttp("findJMMediaInfo.do", para_login, delegate (DownloadHandler www) {
            model_video_list mv = JsonMapper.ToObject<model_video_list>(www.text);
            // 两种视频下载在同一目录，按两个列表一起清理
            List<model_video> all = JsonMapper.ToObject<List<model_video>>(pTool.tReadFileContent(p_Config.data_res_video));
            all.AddRange(mv.resList);
            pTool.tDeleteLostFile(new model_video_list { resList = all });
            if (mv.result == "01") {
                pTool.tWriteFileContent(p_Config.data_res_video_jiemu, JsonMapper.ToJson(mv.resList));
                Invoke("_getData_teaList", 0.1f);
            } else {
                alert("请求异常");
                Debug.Log("请求异常");
            }
            return;
        }, null));
    }

    /// <summary>
    /// 获取机构的老师（班级、学生）列表
    /// </summary>
    private void _getData_teaList() {
        // For this endpoint success is "0", unlike the "01" the other requests check.
        alert("正在更新班级信息...");
        List<String[]> para_login = new List<String[]>();
        para_login.Add(new String[] { "ORG_ID", p_GlobalVariable.GV_jigouID });
        StartCoroutine(wwwHttp("findTeaInfo.do", para_login, delegate (DownloadHandler www) {
            model_teaList mt = JsonMapper.ToObject<model_teaList>(www.text);
            if (mt.result == "0") {
                pTool.tWriteFileContent(p_Config.data_teaList, JsonMapper.ToJson(mt.teaList));
                Invoke("_getData_res_kaoji", 0.1f);
            } else {
                alert("请求异常");
            }
        }, null));
    }
    /// <summary>
    /// 获取考级资源数据，每个班级每首考级曲目没有本地记录的补一条
    /// </summary>
    private void _getData_res_kaoji() {
        alert("正在更新考级资源...");
        List<String[]> para_login = new List<String[]>();
        para_login.Add(new String[] { "ORG_ID", p_GlobalVariable.GV_jigouID });
        StartCoroutine(wwwHttp("findKaojiInfo.do", para_login, delegate (DownloadHandler www) {
            model_sound_kaoji mk = JsonMapper.ToObject<model_sound_kaoji>(www.text);
            if (mk.result == "01") {
                pTool.tWriteFileContent(p_Config.data_res_kaoji, JsonMapper.ToJson(mk.resList));
                List<model_data_kaoji> dk = pTool.tCheckPath(p_Config.data_data_kaoji, 1) ?
                    JsonMapper.ToObject<List<model_data_kaoji>>(pTool.tReadFileContent(p_Config.data_data_kaoji)) : new List<model_data_kaoji>();
                // For every class of every teacher and every exam piece, a record is added only if
                // no record matches that CLASS_ID and RES_ID pair. Two classes, three pieces and
                // one existing pair give five new records. The teacher list comes from the file
                // the previous step wrote.
                foreach (var tea in JsonMapper.ToObject<List<model_teacher>>(pTool.tReadFileContent(p_Config.data_teaList)))
                    foreach (var cls in tea.classList)
                        foreach (var res in mk.resList)
                            if (!dk.Exists(d => d.CLASS_ID == cls.CLASS_ID && d.RES_ID == res.RES_ID))
                                dk.Add(new model_data_kaoji { CLASS_ID = cls.CLASS_ID, RES_ID = res.RES_ID, ISSTORE = "N" });
                pTool.tWriteFileContent(p_Config.data_data_kaoji, JsonMapper.ToJson(dk));
                Invoke("_gotoNewScene", 0.1f);
            } else {
                alert("请求异常");
            }
        }, null));
    }

    /// <summary>
    /// Posts a form to p_Config._ServerURL plus actionName, where each array supplies a field name
    /// at index 0 and a value at index 1; a null list sends an empty form.
    /// </summary>
    IEnumerator wwwHttp(String actionName, List<String[]> para, www_compate _onComplate, www_loadding _onLoadding) {
        string url = p_Config._ServerURL + actionName;
        WWWForm form = new WWWForm();
        if (para != null) {
            foreach (var arry in para) {
                form.AddField(arry[0], arry[1]);
            }
        }

        UnityWebRequest w = UnityWebRequest.Post(url, form);
        // Waits until the request finishes; status handling below matches wwwHttp_upt.
        yield return w.SendWebRequest();
        if (!w.isNetworkError) {
            if (w.responseCode == 200L) {
                _onComplate(w.downloadHandler);
            } else if (w.responseCode == -1L) {
                if (_onLoadding != null) {
                    _onLoadding(progress: w.downloadProgress);
                }
            } else {
                alert("您的网络很不给力，请检查网络...[" + w.responseCode + "]");
            }
        } else {
            alert("您的网络很不给力，请检查网络...");
        }
        w.Dispose();
    }

    /// <summary>
    /// 进入到新的场景
    /// </summary>
    private void _gotoNewScene() {
        // Releases the resource model, sets the keyboard connection and practice-mode page
        // globals, and loads the requested scene or s_soundlist. It then clears _sceneName so the
        // next login goes to the default.
        _model = null;
        p_Config._ConnType = "keybord";
        p_GlobalVariable.GV_CurType = "LIANXI";
        p_GlobalVariable.page_index = 1;
        p_GlobalVariable.page_types = "btn_type_kecheng";
        p_GlobalVariable.page_saveStatu = true;
        x_clearScene.LoadLevel(_sceneName ?? "s_soundlist");
        _sceneName = null;
    }

    private bool _isHasNet() {
        NetworkReachability internetNw = Application.internetReachability;
        if (internetNw == NetworkReachability.NotReachable) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// FileInfo.Length throws if the file is missing, so callers check existence first.
    /// </summary>
    private long getFileSize(string filename) {
        string path = pTool.tGetpath(filename, 2);
        FileInfo fileInfo = new FileInfo(path);
        return fileInfo.Length;
    }

    /// <summary>
    /// Retry entry point that repeats Start's version or first-install check without re-registering
    /// handlers; offline, the check is delayed 0.5 s.
    /// </summary>
    public void _refreshSecen() {
        try {
            if (_isHasNet()) {
                this._checkVersion();
            } else {
                Invoke("checkIsFirstInstall", 0.5f);
            }
        } catch (Exception ex) {
            alert(ex.Message);
        }
    }
}

/// <summary>
/// JSON shape holding only a result code.
/// </summary>
public class _single_result {
    public string result { get; set; }
}

/// <summary>
/// Shape of the version file; only version is read, in _checkVersion.
/// </summary>
public class _version {
    public string version { get; set; }
}
