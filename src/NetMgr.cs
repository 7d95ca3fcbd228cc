/*
 * Asks the order server for a payment order and passes the signed reply to the mobile payment
 * step. SendToServer posts the title and the amount and starts SendHttpRequest. That coroutine
 * waits for the reply, checks it for errors and parses it with JsonToObject. On code "200" it
 * copies the order fields into this object's public fields and then calls SendWechatPay on the
 * WxPayMgr on the same GameObject. Every outcome is reported through an Android toast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine.Networking;

public class NetMgr : MonoBehaviour
{
    public static NetMgr instance;

    #region Member Instance

    /// <summary>
    /// On a "200" reply, SendHttpRequest fills prepayid, noncestr, timestamp and sign just before
    /// SendWechatPay runs.
    /// </summary>
    public string appid = null;
    public string mch_id = null;
    public string prepayid = null;
    public string noncestr = null;
    public string timestamp = null;
    public string packageValue = null;
    public string sign = null;

    #endregion

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }

    public void SendToServer(int moneycount,string title)
    {
        //服务器的URL
        string SERVICE_URL = "https://orders.example/wxpay/wxPayOrder.do";
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("body", title);
        wwwForm.AddField("AMOUNT", moneycount.ToString());
        // The request runs as a coroutine, so this returns before any reply arrives.
        StartCoroutine(SendHttpRequest(SERVICE_URL, wwwForm));
    }


    /// <summary>
    /// 发送唯一订单请求
    /// </summary>
    /// <returns></returns>
    public IEnumerator SendHttpRequest(string SERVICE_URL, WWWForm wwwForm)
    {
        UnityWebRequest webRequest = UnityWebRequest.Post(SERVICE_URL, wwwForm);

        yield return webRequest.SendWebRequest();

        // The try starts only after the yield, because C# does not allow yield return inside a try
        // that has a catch. Parse errors and missing keys end up in the catch, and they are only
        // logged, with no toast.
        try
        {
            string responseXML = string.Empty;
            if (webRequest.isHttpError || webRequest.isNetworkError)
            {
                Debug.LogError(webRequest.error);
                ShowAndroidToastMessage("请求异常!：" + webRequest.error);
            }
            else
            {
                responseXML = webRequest.downloadHandler.text;
                // A body of exactly "-1" is treated the same as an empty one and reported as a
                // timeout.
                if (string.IsNullOrEmpty(responseXML) || responseXML == "-1")
                {
                    ShowAndroidToastMessage("请求服务器超时!");
                }
                else
                {
                    TResult tResult = JsonToObject(responseXML);
                    if (tResult != null)
                    {
                        string code = tResult.code;
                        // The raw code is toasted for every parsed reply, success included.
                        ShowAndroidToastMessage(code);
                        // JsonToObject casts code to string, so a numeric code in the JSON throws
                        // there instead of reaching this comparison.
                        if (code == "200") //成功
                        {
                            TResultData tResultData = tResult.datas;
                            prepayid = tResultData.prepayid;
                            noncestr = tResultData.noncestr;
                            timestamp = tResultData.timestamp;
                            sign = tResultData.sign;
                            // WxPayMgr must be on the same GameObject; the order fields are
                            // already set when it runs.
                            GetComponent<WxPayMgr>().SendWechatPay();
                        }
                    }

                }
            }

        }
        catch (Exception ex)
        {
            Debug.Log("请求异常..." + ex.Message);
        }
        finally
        {

        }
    }

    /// <summary>
    /// Josn解析JSON对象
    /// </summary>
    /// <param name="jsonStr"></param>
    /// <returns></returns>
    public TResult JsonToObject(String jsonStr)
    {
        // Always returns an object with a non-null datas. When "datas" is absent or null, every
        // field of datas stays null.
        TResult tResult = new TResult();
        JsonData jsonData = JsonMapper.ToObject(jsonStr);
        string code = (string)jsonData["code"];
        string msg = (string)jsonData["msg"];
        tResult.code = code;
        tResult.msg = msg;
        TResultData tResultDatas = new TResultData();
        if (jsonData.ContainsKey("datas") && jsonData["datas"] != null)
        {
            // ToString turns numbers into their decimal text, so a numeric timestamp becomes a
            // string. A missing key makes LitJson throw.
            tResultDatas.appid = (jsonData["datas"]["appid"]).ToString();
            tResultDatas.partnerid = (jsonData["datas"]["partnerid"]).ToString();
            tResultDatas.prepayid = (jsonData["datas"]["prepayid"]).ToString();
            tResultDatas.package = (jsonData["datas"]["package"]).ToString();
            tResultDatas.noncestr = (jsonData["datas"]["noncestr"]).ToString();
            tResultDatas.timestamp = (jsonData["datas"]["timestamp"]).ToString();
            tResultDatas.sign = (jsonData["datas"]["sign"]).ToString();
        }
      
        tResult.datas = tResultDatas;
        return tResult;
    }
    /// <summary>
    /// 提示信息
    /// </summary>
    /// <param name="message"></param>
    public static void ShowAndroidToastMessage(string message)
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Calls Android through JNI, so it works only on an Android device.
        AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        if (unityActivity != null)
        {
            AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast");
            // Android only allows a Toast to be created and shown on the UI thread, which
            // runOnUiThread provides.
            unityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                // The duration 1 is Android's Toast.LENGTH_LONG.
                AndroidJavaObject toastObject = toastClass.CallStatic<AndroidJavaObject>("makeText", unityActivity, message, 1);
                toastObject.Call("show");
            }));
        }
    }



}
