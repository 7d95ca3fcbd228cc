// Stand-in for the Java side of the Android app: UnityPlayer and its activity (UI thread, WeChat pay), Toast, the APK
// installer plugin and the Bluetooth drum plugin. AndroidJavaObject/AndroidJavaClass reach these by their Java class name.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace AndroidStandIn
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string Name;
        public JavaClassAttribute(string name) { Name = name; }
    }

    [JavaClass("com.unity3d.player.UnityPlayer")]
    public static class UnityPlayer
    {
        public static readonly GameActivity currentActivity = new GameActivity();

        // Java's UnitySendMessage: delivered on the main thread as GameObject.Find(obj).SendMessage(method, arg).
        public static void UnitySendMessage(string obj, string method, string arg) => Send(() => GameObject.Find(obj), obj, method, arg);

        internal static void Send(Func<GameObject> target, string obj, string method, string arg) => Engine.Post(() =>
        {
            var go = target();
            if (go == null) Debug.LogWarning("UnitySendMessage: object " + obj + " not found");
            else go.SendMessage(method, arg);
        });

        // Runs a on the main thread after the given real seconds.
        internal static void Later(double seconds, Action a) => Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(_ => Engine.Post(a));
    }

    [JavaClass("com.unity3d.player.UnityPlayerActivity")]
    public sealed class GameActivity
    {
        // Tests only: the WeChat answer code to give instead of the unpaid one ("0" is paid).
        public static Func<string> PayAnswerOverride;
        // WeChat's errCode for a payment that failed: the app and the order server cannot be reached from here.
        const string Unpaid = "-1";

        public void runOnUiThread(AndroidJavaRunnable r) => Engine.Post(() => r());

        public void WeiChatPayReq(string prepayid, string noncestr, string timestamp, string sign, string obj, string method) =>
            Pay("WeChat order " + prepayid, obj, method);

        public void LocationPayReq(string amount, string body, string notifyUrl, string obj, string method) =>
            Pay("WeChat pay " + amount + " for " + body + " (" + notifyUrl + ")", obj, method);

        static void Pay(string what, string obj, string method)
        {
            var answer = PayAnswerOverride?.Invoke() ?? Unpaid;
            Engine.Output("[pay] " + what + " -> " + answer);
            UnityPlayer.UnitySendMessage(obj, method, answer);
        }
    }

    [JavaClass("android.widget.Toast")]
    public sealed class Toast
    {
        readonly string _text;
        Toast(string text) { _text = text; }
        public static Toast makeText(object context, string text, int duration) => new Toast(text);
        public void show() => Engine.Output("[toast] " + _text);
    }

    [JavaClass("com.prinera.installapk.MainActivity")]
    public static class ApkInstaller
    {
        // Opens the system installer on the APK: false when the file is not there.
        public static bool invokeAndroidInstallPage(string path)
        {
            bool ok = File.Exists(path);
            Engine.Output("[install] " + path + (ok ? "" : " (no such file)"));
            return ok;
        }
    }

    // The Bluetooth drum plugin. It finds the devices of Settings.BluetoothDevices and answers through UnitySendMessage to
    // the object "BluetoothController" (or else the one that holds the BluetoothController script).
    [JavaClass("com.org.ddpiano.MainActivity")]
    public sealed class BluetoothPlugin
    {
        public static bool AdapterOn = true;
        public static double ScanStep = 0.3, ConnectDelay = 0.5; // real seconds
        static BluetoothPlugin s_current;
        int _scan;
        bool _scanning;
        string _connected;

        public BluetoothPlugin() { s_current = this; }

        public static string[][] Devices() => Settings.BluetoothDevices.Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(d => d.Trim().Split(';')).Where(d => d.Length == 2).ToArray();
        /// <summary>The address of the connected drum kit, or null.</summary>
        public static string Connected => s_current?._connected;

        static void Answer(string method, string arg) => UnityPlayer.Send(
            () => GameObject.Find("BluetoothController") ?? UnityEngine.Object.FindObjectOfType<BluetoothController>()?.gameObject, "BluetoothController", method, arg);

        public void Init() { }
        public bool IsOpenBlue() => AdapterOn;
        public void OpenBlue() => AdapterOn = true;

        // OnFindDevice: "0" Bluetooth is off, "1" the scan started, "2" it ended; each device found is "name;address".
        public void findBlueDevice()
        {
            if (!AdapterOn) { Answer("OnFindDevice", "0"); return; }
            int scan = ++_scan;
            _scanning = true;
            Answer("OnFindDevice", "1");
            // A connected drum kit no longer advertises, so a scan does not find it.
            var devices = Devices().Where(d => !string.Equals(d[1], _connected, StringComparison.OrdinalIgnoreCase)).ToArray();
            Found(scan, devices, 0);
        }

        // One device every ScanStep, each step scheduled by the one before, so the end ("2") never overtakes a device.
        void Found(int scan, string[][] devices, int i) => UnityPlayer.Later(ScanStep, () =>
        {
            if (scan != _scan || !_scanning) return;
            if (i == devices.Length) { _scanning = false; Answer("OnFindDevice", "2"); return; }
            Answer("GetBluetoothDevice", devices[i][0] + ";" + devices[i][1]);
            Found(scan, devices, i + 1);
        });

        public void CancelFindDevice()
        {
            if (!_scanning) return;
            _scanning = false; _scan++;
            Answer("OnFindDevice", "2");
        }

        public void connectDevice(string address)
        {
            UnityPlayer.Later(ConnectDelay, () =>
            {
                bool ok = AdapterOn && Devices().Any(d => string.Equals(d[1], address, StringComparison.OrdinalIgnoreCase));
                if (ok) _connected = address;
                Answer("OnConnected", ok ? "true" : "false");
            });
        }

        public void disconnectDevice()
        {
            if (_connected == null) return;
            _connected = null;
            Answer("OnConnected", "false");
        }

        /// <summary>A strike on the connected drum kit: its data arrives as OnDisPlayData. False when none is connected.</summary>
        public static bool Strike(string data)
        {
            if (Connected == null) { Engine.Output("[ble] no drum kit connected"); return false; }
            Answer("OnDisPlayData", data);
            return true;
        }
    }
}
