/*
 * Runs a login and registration screen. On start it fills three linked province/city/county
 * dropdowns from an XML file in streaming assets, fills in the saved account from a local text
 * file, and checks for local resource data, downloading it if it is missing. Login and
 * registration both post form fields through the wwwHttp coroutine and parse the JSON reply into
 * msgmsg, where an executeResult of 0 means success. The _allowLogin and _allowReg flags block
 * repeat clicks while a request is pending; callbacks or a non-200 response reset them. Login does
 * nothing until isResExit is true, and a successful login sets global state before loading the
 * s_soundlist scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Networking;
using LitJson;
using UnityEngine.SceneManagement;
using System.Text;
using System;
using System.IO;
using System.Xml;

public class s_login_jiemuku : MonoBehaviour       //节目库的登录界面
{
    /// <summary>
    /// Called with the response handler, only when the server answers with status 200.
    /// </summary>
    private delegate void www_compate(DownloadHandler data);
    /// <summary>
    /// Progress callback; wwwHttp calls it only when the response code is -1 and a callback was
    /// passed.
    /// </summary>
    private delegate void www_loadding(float progress);
    /// <summary>
    /// Becomes true once the resource data is found locally or finishes downloading; until then
    /// btn_login_ok returns at once.
    /// </summary>
    private bool isResExit;
    public Text txt_msg;                //账号或密码错误时显示的提示语
    public Text txt_msg_login;              //登录界面上用，用来提示...

    //login
    public InputField ipt_login_zhanghao;   //登录界面的str_zhanghao
    public InputField ipt_log_pwd;           //登录界面的密码

    //reg
    public GameObject obj_reg;              //注册信息界面
    public InputField ipt_reg_zhanghao;     //注册信息的努Q账号
    public InputField ipt_reg_pwd1;                 //登录界面的密码
    public InputField ipt_reg_pwd2;               //登录界面的密码2
    public InputField ipt_reg_shoujihaoma;          //登录界面的手机号码

    public Dropdown ddr_sheng;
    public Dropdown ddr_shi;
    public Dropdown ddr_xian;
    /// <summary>
    /// Root element of the city XML, kept so ddr_sheng_changed can look up the chosen province.
    /// </summary>
    XmlNode node_all;
    /// <summary>
    /// Province element chosen last; ddr_shi_changed searches its children, so ddr_sheng_changed
    /// must run before it.
    /// </summary>
    XmlNode node_sheng;


    /// <summary>
    /// Set false when a request starts; set true again by a failed reply or by wwwHttp on any
    /// non-200 response.
    /// </summary>
    private bool _allowReg = true;   //是否允许点击
    private bool _allowLogin = true;   //是否允许点击

    void Awake()
    {
        p_GlobalVariable._init_listConnectDurm();
    }

    // Use this for initialization
    void Start()
    {
        isResExit = false;

        // Removes any options set in the editor before bindData_address appends the XML entries.
        ddr_sheng.ClearOptions();
        ddr_shi.ClearOptions();
        ddr_xian.ClearOptions();

        bindData_address();

        read_info();

        _checkRes();
    }

    private void _showMsg(string str)
    {
        txt_msg.text = "* " + str;
    }

    private void read_info()    //file info
    {
        List<string> _list = r_info();
        // w_info writes two lines, the account and then an empty line, so Count > 1 needs both;
        // the password box gets that empty second line.
        if (_list != null && _list.Count > 1)
        {
            ipt_login_zhanghao.text = _list[0];
            ipt_log_pwd.text = _list[1];
        }
    }

    /// <summary>
    /// 申请会员
    /// </summary>
    public void btn_shenqing()
    {
        obj_reg.SetActive(true);
    }
    /// <summary>
    /// 关闭申请界面
    /// </summary>
    public void btn_closeShenqing()
    {
        obj_reg.SetActive(false);
    }

    /// <summary>
    /// 登录
    /// </summary>
    public void btn_login_ok()
    {
        // Ignores clicks while an earlier login request is pending or while resource data is still
        // missing.
        if (!_allowLogin) { return; }

        if (!isResExit) { return; }

        string zh = ipt_login_zhanghao.text;
        string pwd = ipt_log_pwd.text;

        // Empty account or password returns with no message shown.
        if (string.IsNullOrEmpty(zh))
        {
            return;
        }
        if (string.IsNullOrEmpty(pwd))
        {
            return;
        }

        _allowLogin = false;

        List<string[]> param = new List<string[]>();
        param.Add(new string[] { "ACCOUNT", zh });
        param.Add(new string[] { "PASSWD", pwd });

        // isRes is false, so this posts to the fixed base URL as "jmlogin.do", with no progress
        // callback.
        StartCoroutine(wwwHttp("jmlogin", param,
            delegate (DownloadHandler handler)
            {
                msgmsg _msg = JsonMapper.ToObject<msgmsg>(handler.text);
                txt_msg_login.text = _msg.message;
                if (System.Convert.ToInt32(_msg.executeResult) == 0)
                {
                    // Only the account is kept on disk. On success _allowLogin stays false while
                    // the next scene loads.
                    w_info(zh, pwd);
                    //enter
                    gotoScene();
                }
                else
                {
                    _allowLogin = true;
                }
                // Clears the login message 0.8 seconds later, for success and failure alike.
                Invoke("clearText",0.8f);
            }
        ,
        null, false
        ));
    }

    private void clearText()
    {
        txt_msg_login.text = string.Empty;
    }

    /// <summary>
    /// 关闭程序
    /// </summary>
    public void btn_close_click()
    {
        Application.Quit();
    }

    /// <summary>
    /// 努Q提交报名信息
    /// </summary>
    public void btn_reg_ok()
    {
        if (!_allowReg)
        {
            return;
        }

        string zhanghao = ipt_reg_zhanghao.text;
        string pwd1 = ipt_reg_pwd1.text;
        string pwd2 = ipt_reg_pwd2.text;
        string shoujihm = ipt_reg_shoujihaoma.text;
        string sheng = ddr_sheng.captionText.text;
        string shi = ddr_shi.captionText.text;
        string xian = ddr_xian.captionText.text;

        // Checks run in this order and show only the first problem found; the two passwords are
        // compared only after every field is filled.
        if (string.IsNullOrEmpty(zhanghao))
        {
            _showMsg("请输入账号！");
        }
        else if (string.IsNullOrEmpty(pwd1))
        {
            _showMsg("请输入密码！");
        }
        else if (string.IsNullOrEmpty(pwd2))
        {
            _showMsg("请输入密码！");
        }
        else if (string.IsNullOrEmpty(shoujihm))
        {
            _showMsg("请输入手机号码！");
        }
        else if (string.IsNullOrEmpty(sheng))
        {
            _showMsg("请选择所在省！");
        }
        else if (string.IsNullOrEmpty(shi))
        {
            _showMsg("请选择所在市！");
        }
        else if (string.IsNullOrEmpty(xian))
        {
            _showMsg("请选择所在县区！");
        }
        else if (pwd1 != pwd2)
        {
            _showMsg("两次密码输入不一样！");
        }
        else
        {
            _allowReg = false;

            List<string[]> param = new List<string[]>();
            param.Add(new string[] { "ACCOUNT", zhanghao });
            param.Add(new string[] { "PASSWD", pwd1 });
            param.Add(new string[] { "LINKPHONE", shoujihm });
            // Province, city and county captions are joined with no separator.
            param.Add(new string[] { "LINKADDRESS", sheng + shi + xian });

            StartCoroutine(wwwHttp("jmreg", param,
                delegate (DownloadHandler handler)
                {
                    msgmsg _msg = JsonMapper.ToObject<msgmsg>(handler.text);

                    if (System.Convert.ToInt32(_msg.executeResult) == 0)
                    {
                        _showMsg(_msg.message);
                        w_info(zhanghao, pwd1);
                        // read_info reloads the file, which empties the password box because the
                        // second line is blank; the next line then puts pwd1 back for this session
                        // only.
                        read_info();
                        ipt_log_pwd.text = pwd1;//密码只留在本次登录框里
                        obj_reg.SetActive(false);
                    }
                    else
                    {
                        _showMsg(_msg.message);
                        _allowReg = true;
                    }
                }
            ,
            null, false
            ));
        }
    }

    private void gotoScene()
    {
        // Sets a fixed class id and name with no student list, marks the mode and library flag,
        // and resets paging to page 1 of "btn_type_hot" before the scene loads asynchronously.
        p_GlobalVariable.GV_curClass = new model_class() { CLASS_ID = "123456", CLASS_NAME = "test_jiemuku", stuList = null };

        p_GlobalVariable.GV_CurType = "JIEMU";

        p_GlobalVariable.page_index = 1;

        p_GlobalVariable.page_types = "btn_type_hot";

        p_GlobalVariable.page_saveStatu = false;

        p_GlobalVariable.isJiemuku = true;

        SceneManager.LoadSceneAsync("s_soundlist");
    }

    public void bindData_address()
    {
        string xmlPath = Application.streamingAssetsPath + "/citys.xml";
        if (File.Exists(xmlPath))
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(xmlPath);

            //root
            node_all = doc.SelectSingleNode("root");

            Dropdown.OptionData _d = null;
            // Each child of the root is one province, and its name attribute becomes one option.
            foreach (var item in node_all.ChildNodes)
            {
                XmlNode _node = (XmlNode)item;
                _d = new Dropdown.OptionData();
                _d.text = _node.Attributes["name"].Value;
                ddr_sheng.options.Add(_d);
            }
            // Sets the caption to the first province so ddr_sheng_changed reads it; the dropdown's
            // value index is left as it is.
            ddr_sheng.captionText.text = node_all.ChildNodes[0].Attributes["name"].Value;

            // ddr_sheng_changed already ends by calling ddr_shi_changed, so the next call builds
            // the county list a second time from the same city.
            ddr_sheng_changed();
            ddr_shi_changed();

        }
        else
        {
            Debug.Log("file not exit...");
        }
    }

    public void ddr_sheng_changed()
    {
        ddr_shi.ClearOptions();
        ddr_xian.ClearOptions();

        string s = ddr_sheng.captionText.text;
        // Finds the province by an XPath match on its name attribute, using the caption text.
        node_sheng = node_all.SelectSingleNode("province[@name='" + s + "']");
        Dropdown.OptionData _d = null;
        foreach (var item in node_sheng.ChildNodes)
        {
            XmlNode _node = (XmlNode)item;
            _d = new Dropdown.OptionData();
            _d.text = _node.Attributes["name"].Value;
            ddr_shi.options.Add(_d);
        }

        // Sets the caption to the first city, so ddr_shi_changed below reads that city.
        ddr_shi.captionText.text = node_sheng.ChildNodes[0].Attributes["name"].Value;

        ddr_shi_changed();
    }

    public void ddr_shi_changed()
    {
        ddr_xian.ClearOptions();

        string s = ddr_shi.captionText.text;
        XmlNode _s = node_sheng.SelectSingleNode("city[@name='" + s + "']");
        Dropdown.OptionData _d = null;
        foreach (var item in _s.ChildNodes)
        {
            XmlNode _node = (XmlNode)item;
            _d = new Dropdown.OptionData();
            _d.text = _node.Attributes["name"].Value;
            ddr_xian.options.Add(_d);
        }

        // The county caption defaults to the first county of the chosen city.
        ddr_xian.captionText.text = _s.ChildNodes[0].Attributes["name"].Value;
    }

    /// <summary>
    /// file path
    /// </summary>
    /// <returns></returns>
    private string wr_path()
    {
        string path = Application.persistentDataPath + "/fck.txt";
        return path;
    }

    private void w_info(string loginname, string pwd)
    {
        string path = wr_path();

        // FileMode.Create truncates any existing file, so the file always holds just the newest
        // account and one blank line.
        FileStream _fs = new FileStream(path, FileMode.Create, FileAccess.Write);

        StreamWriter sw = new StreamWriter(_fs, System.Text.Encoding.UTF8);

        sw.WriteLine(loginname);
        sw.WriteLine(string.Empty);//只记住账号，密码不保存

        sw.Close();
        _fs.Close();
    }

    /// <summary>
    /// 读取保存的信息
    /// </summary>
    /// <returns></returns>
    private List<string> r_info()
    {
        string path = wr_path();

        // With no saved file, null is returned and read_info leaves the inputs unchanged.
        if (!System.IO.File.Exists(path)) { return null; }

        FileStream _fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        StreamReader sr = new StreamReader(_fs, System.Text.Encoding.UTF8);
        List<string> _list = new List<string>();
        string _str;
        // Reads every line, including the blank second line, which comes back as an empty string.
        while ((_str = sr.ReadLine()) != null)//判断是否到行尾
        {
            _list.Add(_str);
        }
        sr.Close();
        _fs.Close();
        return _list;
    }

    //-----------------------------network---------------------
    /// <summary>
    /// http post
    /// </summary>
    /// <param name="actionName"></param>
    /// <param name="para"></param>
    /// <param name="_onComplate"></param>
    /// <param name="_onLoadding"></param>
    /// <returns></returns>
    IEnumerator wwwHttp(string actionName, List<string[]> para, www_compate _onComplate, www_loadding _onLoadding, bool isRes=false)
    {
        // For example, "jmlogin" becomes ".../jmusers/jmlogin.do". With isRes the config server
        // URL is used instead: _checkRes passes "findResInfo.do", which gives p_Config._ServerURL
        // + "pc/findResInfo.do".
        string url = "https://www.musicapp.example/jmusers/" + actionName + ".do";

        if (isRes)
        {
            url = p_Config._ServerURL + "pc/" + actionName;
        }

        WWWForm form = new WWWForm();
        if (para != null)
        {
            foreach (var item in para)
            {
                // Each array is a name/value pair, so it needs at least two elements.
                form.AddField(item[0], item[1]);
            }
        }

        UnityWebRequest www = UnityWebRequest.Post(url, form);

        // Suspends the coroutine until the request completes.
        yield return www.Send();

        if (www.isNetworkError == false)
        {
            if (www.responseCode == 200)
            {
                _onComplate(www.downloadHandler);
            }
            else if (www.responseCode == -1)
            {
                if (_onLoadding != null)
                {
                    _onLoadding(www.downloadProgress);
                }
                Debug.Log(www.downloadProgress);
            }
        }
        //网络异常或服务器出错：提示并恢复按钮
        if (www.responseCode != 200)
        {
            // Any code other than 200, network errors included, turns both buttons back on, and
            // _onComplate is not called. The message goes to the registration panel if it is open,
            // otherwise to the login text.
            _allowLogin = true;
            _allowReg = true;
            if (obj_reg.activeSelf) { _showMsg("请求异常"); } else { txt_msg_login.text = "请求异常"; }
        }
        www.Dispose();
    }

    /// <summary>
    /// check res
    /// </summary>
    private void _checkRes()
    {
        // The result decides whether the resource list must be downloaded before login is allowed.
        isResExit = pTool.tCheckPath(p_Config.data_res, 1);

        if (!isResExit)
        {
            txt_msg_login.text = "数据下载中...";

            List<string[]> param = new List<string[]>();
            param.Add(new string[] { "ORG_ID", "123456789" });

            StartCoroutine(wwwHttp("findResInfo.do", param,
                delegate (DownloadHandler handler)
                {
                    model_sound _msg = JsonMapper.ToObject<model_sound>(handler.text);
                    // This endpoint signals success with result "01", unlike the executeResult 0
                    // used by login and registration. On success resList is saved as JSON at
                    // p_Config.data_res.
                    if (_msg.result == "01")
                    {
                        //write to local
                        pTool.tWriteFileContent(p_Config.data_res, JsonMapper.ToJson(_msg.resList));
                        txt_msg_login.text = "下载成功！请登录！";
                        isResExit = true;
                    }
                    else
                    {
                        Debug.Log("请求异常");
                        // isResExit stays false here, so login stays blocked until the screen
                        // starts again.
                        txt_msg_login.text = "请求异常";
                    }
                }
            ,
            null, true
            ));
        }
        else
        {
            txt_msg_login.text = "数据下载完成！";
            isResExit = true;
        }
    }
}

/// <summary>
/// Shape of the JSON reply for login and registration. LitJson fills the fields by name;
/// executeResult is parsed as an integer, and message is shown to the user.
/// </summary>
public class msgmsg
{
    public string executeResult = string.Empty;
    public string message = string.Empty;
}
