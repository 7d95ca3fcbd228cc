// 蓝牙面板（s_soundlist、s_duorenSelect、s_danren_new、s_danren_test）：场景脚本有 panel_ble 字段或用到
// BluetoothController 时，Build 在场景表之前加上 BluetoothController 物体（插件按这个名字回调）和
// pref_bluetooth 面板（x 缩放为 0 即隐藏，行模板 pref_bluetooth_item，扫描、关闭按钮），再接上脚本的
// panel_ble、ble_control、btn_ble_text 和按钮 btn_ble（btn_showBle）。设备行的按钮：call pref_bluetooth_item#i btn_connect。
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public partial class SceneBuilder
{
    static bool NeedsBluetooth(Type t) => FieldOf(t, "panel_ble") != null ||
        t.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .Any(f => f.FieldType == typeof(BluetoothController) || f.FieldType == typeof(pref_bluetooth));

    void Bluetooth()
    {
        var ctl = Root("BluetoothController").AddComponent<BluetoothController>();
        ctl.txt = Text("txt", "", ctl.transform);
        _shared[typeof(BluetoothController)] = ctl;

        var panel = Panel("panel_ble");
        panel.transform.localScale = new Vector3(0, 1, 1);
        var p = panel.AddComponent<pref_bluetooth>();
        _shared[typeof(pref_bluetooth)] = p;
        p.blecontrol = ctl;
        p.transparent = Obj("transparent", panel.transform).transform;
        p.bluetooth_loadding = Hidden(Panel("bluetooth_loadding", panel.transform));
        p.bluetooth_loadding_text = Text("bluetooth_loadding_text", "", p.bluetooth_loadding.transform);
        p.bluetooth_item = Prefab("bluetooth_item", typeof(pref_bluetooth_item), typeof(Button));
        ButtonObj("btn_serch", panel.transform).GetComponent<Button>().onClick.AddListener(p.btn_serch);
        ButtonObj("btn_close_ble", panel.transform).GetComponent<Button>().onClick.AddListener(p.btn_close);

        var type = Script.GetType();
        if (FieldOf(type, "panel_ble") != null) Set("panel_ble", panel);
        if (FieldOf(type, "ble_control") != null) Set("ble_control", ctl);
        if (type.GetMethod("btn_showBle") == null) return;
        var btn = Wire("btn_ble", "btn_showBle");
        if (FieldOf(type, "btn_ble_text") != null) Set("btn_ble_text", Text("btn_ble_text", "", btn.transform));
    }
}
