////WxPayMgr.cs
using UnityEngine;

public class WxPayMgr : MonoBehaviour {
	
	AndroidJavaObject _androidObj;//用于调用Java函数

	public delegate void zhifuhuidiao (string msg);//声明委托
	public zhifuhuidiao zhifu_callback;//当支付成功或失败的回调

	// Use this for initialization
	void Start () {
		//Unity中调用Java
		//调用去到Uniyt代码运行的Activity，用于与原生的通信（通过他调用成员函数）
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// This is the current Unity player Activity, set in Start; SendWechatPay calls Java
		// through it, so Start must run first.
		_androidObj = jc.GetStatic<AndroidJavaObject>("currentActivity");

		NetMgr.ShowAndroidToastMessage (_androidObj + "");//测试看有没有连到Java方法
	}

	/// 调用微信支付
	public void SendWechatPay () {
		try {
			// The four prepay values come from NetMgr.instance, followed by "Canvas" and
			// "PayCallBack", the latter naming this class's callback method.
			object[] args = new object[]{NetMgr.instance.prepayid, NetMgr.instance.noncestr, NetMgr.instance.timestamp, NetMgr.instance.sign,
			"Canvas", "PayCallBack"};

			// If the call throws, the empty catch discards the exception and nothing else happens.
			_androidObj.Call("WeiChatPayReq",args);//参数可以是字符串也可以是数值

		} catch (System.Exception) {
		}
	}

	///微信支付回调
	public void PayCallBack (string msg) {

		// zhifu_callback must be assigned before a result arrives, or this call throws.
		zhifu_callback(msg);//调用回调
	}

	public void ShowText (string msg) {

		NetMgr.ShowAndroidToastMessage (msg);

	}

}
