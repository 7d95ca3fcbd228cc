/*
 * Test screen for WeChat payment through the Android activity. Start fetches the current Unity
 * activity. The pay button passes the entered amount and fixed order details to the activity's
 * LocationPayReq. The outcome comes back as a code string in _payCallback and is written to the
 * label with a timestamp.
 */
using UnityEngine;
using System;
using LitJson;
using UnityEngine.UI;

public class _test_wxPay : MonoBehaviour
{
    public Text text;
    public InputField input;

    [Serializable]
    public class ModelTest
    {
        public string prepayid { get; set; }

        public string noncestr { get; set; }

        public string timestamp { get; set; }

        public string sign { get; set; }
    }

    private AndroidJavaObject javaActive;

    private void Start()
    {
        // The current activity is read from UnityPlayer's static currentActivity field.
        var jcls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        javaActive = jcls.GetStatic<AndroidJavaObject>("currentActivity");
        _showMsg((javaActive == null).ToString());
    }

    //充值回调
    public void _payCallback(string res)
    {
        // Result codes: "0" success, "-2" cancelled, anything else is treated as an error.
        if (res == "0")
        {
            _showMsg("pay is success");
        }
        else if (res == "-2")
        {
            _showMsg("pay is cancel");
        }
        else
        {
            _showMsg("pay is error");
        }
    }

    private void _showMsg(string str)
    {
        var showMsg = string.Format("{0}-{1}", str, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        text.text = showMsg;
    }

    public void btn_pay_click()
    {
        if (!string.IsNullOrEmpty(input.text))
        {
            // Convert.ToInt32 throws FormatException for non-integer text, so such input stops the
            // click before the Java call; the raw text, not the parsed value, is what gets sent.
            var number = Convert.ToInt32(input.text);
            // The last two entries are an object name and the name of this class's _payCallback
            // method.
            var dd = new object[] {input.text, "鼓博士", "http://pay.example/wx/test.do", "Main Camera", "_payCallback"};

            javaActive.Call("LocationPayReq", dd);
        }
        else
        {
            _showMsg("支付数量不能为空！");
        }
    }

    public void btn_close_click()
    {
        x_clearScene.LoadLevel("s_login");
    }
}
