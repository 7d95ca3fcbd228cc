/*
 * Test screen for WeChat login through ShareSDK. Start finds the ShareSDK component on the object
 * tagged MainCamera and registers two result handlers on it. The login and user-info buttons start
 * requests, and the results arrive later in those handlers. The handlers write them to the text
 * label with a timestamp. Start must have run before either button is pressed, and _close returns
 * to the s_login scene.
 */
using System.Collections;
using UnityEngine;
using System;

public class _test_wxLogin : MonoBehaviour {

    private cn.sharesdk.unity3d.ShareSDK sdk;
    public UnityEngine.UI.Text text;

    private void _showMsg(string str)
    {
        // Each message replaces the previous one and is suffixed with the local time in
        // "yyyy-MM-dd HH:mm:ss" form.
        text.text = string.Format("{0}---{1}", str, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
    }

    private void OnAuthResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            // On success, the result table is shown as JSON only when it has entries; otherwise
            // just the platform is shown.
            if (result != null && result.Count > 0)
            {
                _showMsg("authorize success !" + "Platform :" + type + "result:" + MiniJSON.jsonEncode(result));
            }
            else
            {
                _showMsg("authorize success !" + "Platform :" + type);
            }
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            // On failure the handler reads the "stack" and "msg" entries from the result table.
            _showMsg("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);

        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            _showMsg("cancel !");
        }
    }

    private void OnGetUserInfoResultHandler(int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
    {
        if (state == cn.sharesdk.unity3d.ResponseState.Success)
        {
            _showMsg("get user info result :" + MiniJSON.jsonEncode(result));
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
        {
            _showMsg("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
        {
            _showMsg("cancel !");
        }
    }

    // Use this for initialization
    void Start()
    {
        sdk = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<cn.sharesdk.unity3d.ShareSDK>();

        // Shows "True" when no ShareSDK component was found on the tagged camera.
        _showMsg((sdk == null).ToString());
        // Handlers are attached here, so requests sent before Start have no handler to report to.
        sdk.authHandler = OnAuthResultHandler;
        sdk.showUserHandler = OnGetUserInfoResultHandler;
    }

    //登陆
    public void _btnLogin()
    {
        _showMsg("click login");
        sdk.Authorize(cn.sharesdk.unity3d.PlatformType.WeChat);
    }

    //登陆数据
    public void _btnUserinfo()
    {
        _showMsg("click userinfo");
        sdk.GetUserInfo(cn.sharesdk.unity3d.PlatformType.WeChat);
    }

    public void _close()
    {
        x_clearScene.LoadLevel("s_login");
    }
}
