/*
 * Connects the Unity scene to an Android Java plugin object that drives Bluetooth scanning and
 * connection. Start creates that object once and keeps it in the static s_bluetooth.javaClass, so
 * every controller shares it, then checks the adapter state half a second later. Outgoing actions
 * (scan, cancel, connect, disconnect) are forwarded to that object. Results come back as public
 * methods that each take one string. They turn these into calls on the public delegate fields,
 * which scene code assigns, and into status text in txt. Each delegate field must be assigned
 * before its event arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BluetoothController : MonoBehaviour {

    /// <summary>
    /// Status label written by showToast; each call replaces the whole text, so only the latest
    /// message is visible.
    /// </summary>
    public Text txt;

	/// <summary>
	/// Delegate contract for subscribers: the find callback fires once per newly listed device,
	/// find-over fires when the plugin reports code "2", and connect or disconnect fire from
	/// OnConnected.
	/// </summary>
	public delegate void _onFind_callback(s_bluetooth.bluetooth_item item);
	public delegate void _onFindOver_callback();
    public delegate void _onConn_callback();
    public delegate void _onRecive_callback (string data);
    public delegate void _onDisConn_callback();

    public _onFind_callback _onfindcallback;
	public _onFindOver_callback _onfindovercallback;
    public _onConn_callback _onconncallback;
    public _onRecive_callback _onrecivecallback;
    public _onDisConn_callback _ondisconncallback;

    private int rows = 1;

    void Awake() {}

    //初始化蓝牙插件
    void Start () {
		// The Java object lives in a static field, so a controller created after a scene reload
		// reuses it and Init is not called again; on other platforms it stays null.
		if(s_bluetooth.javaClass == null && Application.platform == RuntimePlatform.Android){
			s_bluetooth.javaClass = new AndroidJavaObject ("com.org.ddpiano.MainActivity");
			s_bluetooth.javaClass.Call("Init");
		}
		// The state check is delayed 0.5 s so it runs after Init has been called on the Java side.
		Invoke("IsOpenBlue", 0.5f);
	}

    /// <summary>
    /// The text is cleared before appending, so the label holds just this message followed by a
    /// line break.
    /// </summary>
    public void showToast(string str) {
		rows ++;
		txt.text = "";
		rows = 1;
		txt.text += str + "\n\r"; 
    }

    public void clearToast() {
        txt.text = "";
    }

	//调用java层代码，获取蓝牙状态
	public void IsOpenBlue() {
		//非安卓平台没有蓝牙插件
		if (s_bluetooth.javaClass == null) { return; }
		// When the adapter is off, the state is shown and the plugin is asked to turn it on; the
		// success line and the current list count are shown either way.
		bool isopon = s_bluetooth.javaClass.Call<bool>("IsOpenBlue");
		if (!isopon) {
			showToast("当前蓝牙状态：" + isopon);
			s_bluetooth.javaClass.Call("OpenBlue");
		}
		showToast("蓝牙初始化成功！" + s_bluetooth.bluetooth_list.Count.ToString());
	}

	//回调区域　　==============================================================================
	
	//开始扫描的判断状态
	public void findBlueDevice() {
		showToast("开始扫描");
		s_bluetooth.javaClass.Call("findBlueDevice");
	}
	
	//取消扫描的判断状态
	private void CancelScanDevice() {
		s_bluetooth.javaClass.Call("CancelFindDevice");
	}

	//扫描到设备的回调
	public void GetBluetoothDevice(string deviceInfo)
	{
		// Device info arrives as "name;address". Only names containing "ddgbs" in any case are
		// kept, and the first such match cancels the scan.
		if (!string.IsNullOrEmpty(deviceInfo) && deviceInfo.Contains(";"))
		{
			string[] data = deviceInfo.Split(';');
            if (data[0].ToLower().Contains("ddgbs"))
            {
                CancelScanDevice();
                var item = new s_bluetooth.bluetooth_item();
                item.ble_name = data[0];
                item.ble_address = data[1];
                item.ble_statu = 0;
                // Duplicates are found by exact name, so a device reported twice is added and
                // announced only once.
                var exists = false;
                foreach (var listed in s_bluetooth.bluetooth_list)
                {
                    if (listed.ble_name.Equals(data[0]))
                    {
                        exists = true;
                        break;
                    }
                }
                if (!exists)
                {
                    s_bluetooth.bluetooth_list.Add(item);
                    _onfindcallback(item);
                }
            }
		}
	}
	
	//访问结束
	public void OnFindDevice(string msg) {
            //如果蓝牙为关闭状态的话，
			if (msg.Equals ("0")) {
			} 
            else if (msg.Equals("1")) { 
                
			}
            else if (msg.Equals("2")) {
                // Only code "2" (scan finished) triggers a callback; "0" and "1" are ignored and
                // any other message is shown as text.
                _onfindovercallback ();
			}
            else {
				showToast(msg);
			}
	}
	
	//调用java层代码，连接设备
	public void connectDevice(string deviceName, string macAddress)
	{
        // Only the MAC address is sent to the plugin.
        s_bluetooth.javaClass.Call("connectDevice", macAddress);
	}
	
	//逻辑处理
	public void OnConnected(string flag) {
        // Only the exact string "true" means connected; any other flag is treated as a disconnect.
        if (flag == "true") {
            showToast("已连接...");
            _onconncallback ();
        } else {
            showToast("已断开设备");
            _ondisconncallback ();
        }
	}

	//逻辑处理
	public void OnDisPlayData(string msg) {
        // Empty or null data is shown as "no data" and never reaches the receive callback.
        if (!string.IsNullOrEmpty(msg)){
            showToast(msg);
            _onrecivecallback (msg);
        }
        else {
            showToast("no data");
        }
	}
	
	//调用java层代码，断开当前设备连接
	public void disconnectDevice()
	{
        s_bluetooth.javaClass.Call("disconnectDevice");
	}

    //退出应用
    public void btn_tuichu() {
        Application.Quit();
    }

    void Update () {
	}
}
