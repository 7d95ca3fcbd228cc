// J26, J12: the Bluetooth panel (scan, list, connect, disconnect, status, strikes) from s_danren_new in smart mode.
using System.IO;
using System.Linq;
using AndroidStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BluetoothTests : System.IDisposable
{
    /// <summary>
    /// This value is read once, when the class is first used. Open and one test change
    /// Settings.BluetoothDevices, so Dispose puts it back after every test, because xUnit disposes
    /// each test's own instance.
    /// </summary>
    static readonly string s_devices = Settings.BluetoothDevices;
    public void Dispose() => Settings.BluetoothDevices = s_devices;
    /// <summary>
    /// These are three name;address pairs in the form BluetoothPlugin.Devices splits: a comma
    /// between devices and a semicolon inside each, with any entry that has not exactly two parts
    /// dropped.
    /// </summary>
    const string Kits = "phone-x;00:11:22:33:44:03,DDGBS-01;00:11:22:33:44:01,DDGBS-02;00:11:22:33:44:02";

    static Play Open(string devices = Kits, int moshi = 2)
    {
        var p = RoundTests.Round("s_danren_new", moshi, 1, RoundTests.Chart("30@9000"), more: dir =>
        {
            // The plugin handle and the found list are static, so they are cleared here to keep
            // anything an earlier test left from reaching this round.
            s_bluetooth.javaClass = null;
            s_bluetooth.bluetooth_list.Clear();
            // With these steps a scan of Kits answers "1", then one device every 0.05 s, and "2"
            // at the fourth step, about 0.2 s in all. A connect answers after 0.1 s.
            BluetoothPlugin.ScanStep = 0.05; BluetoothPlugin.ConnectDelay = 0.1;
            Settings.BluetoothDevices = devices;
        });
        p.Wait(0.6f);
        p.Do("click btn_ble");
        return p;
    }
    static pref_bluetooth_item[] Rows(Play p) => p.Obj("transparent").GetComponentsInChildren<pref_bluetooth_item>();
    /// <summary>
    /// This waits up to 3 s for the loading panel to close, then one more ScanStep (0.05 s) before
    /// the rows are read.
    /// </summary>
    static void Scan(Play p) { p.Do("click btn_serch"); Assert.True(p.Until(() => !p.Active("bluetooth_loadding"), 3)); p.Wait(0.05f); }
    /// <summary>
    /// When its device is connected, the same row button disconnects, as the first test uses it.
    /// The last wait equals ConnectDelay.
    /// </summary>
    static void Connect(Play p, int row) { p.Do("call pref_bluetooth_item#" + row + " btn_connect"); p.Until(() => !p.Active("bluetooth_loadding"), 3); p.Wait(0.1f); }
    static string Status(Play p) => p.Text("btn_ble_text");

    [Fact]
    public void J26_J12_scan_lists_the_kit_connect_shows_connected_in_yellow_disconnect_clears_in_red()
    {
        var p = Open(moshi: 1); // manual mode: the status serves every mode
        Assert.Equal("未连接", Status(p));
        Scan(p);
        Assert.Equal(new[] { "DDGBS-01" }, Rows(p).Select(r => r.txt_driceName.text));
        // DDGBS-01's address is in Settings.BluetoothDevices, so after ConnectDelay the plugin
        // stores it and answers OnConnected "true".
        p.Do("call pref_bluetooth_item btn_connect");
        Assert.Equal("设备DDGBS-01连接中...", p.Text("bluetooth_loadding_text"));
        Assert.True(p.Until(() => Status(p) == "已连接", 2));
        Assert.Equal(Color.yellow, p.Obj("btn_ble_text").GetComponent<Text>().color);
        Assert.False(p.Active("bluetooth_loadding"));
        p.Wait(0.05f);
        Assert.Equal("断开连接", Rows(p).Single().btn_txt_state.text);
        Assert.Equal("00:11:22:33:44:01", BluetoothPlugin.Connected);

        // On the connected row this disconnects: disconnectDevice clears the stored address and
        // answers OnConnected "false".
        Connect(p, 0);
        Assert.Null(BluetoothPlugin.Connected);
        Assert.Empty(Rows(p));
        Assert.Equal("未连接", Status(p));
        Assert.Equal(Color.red, p.Obj("btn_ble_text").GetComponent<Text>().color);
    }

    [Fact]
    public void J26_rescan_drops_a_name_already_listed_keeps_the_connected_row_first_shades_rows_alternately_and_refuses_a_second_connect()
    {
        // The two kits share a name. Once :01 is connected, the plugin's scan skips that address,
        // so only :09 answers, and because its name is already listed it adds no row.
        var p = Open("DDGBS-01;00:11:22:33:44:01,DDGBS-01;00:11:22:33:44:09");
        Scan(p);
        Connect(p, 0);
        Scan(p);
        Assert.Single(Rows(p));
        // Devices() reads the setting on every call, so the next scan sees Kits. :01 stays
        // connected and is not scanned, which leaves DDGBS-02 as the new row.
        Settings.BluetoothDevices = Kits;
        Scan(p);
        var rows = Rows(p);
        Assert.Equal(new[] { "DDGBS-01", "DDGBS-02" }, rows.Select(r => r.txt_driceName.text));
        Assert.Equal(1, rows[0].t_driceStatu);
        Assert.NotEqual(rows[0].GetComponent<Image>().color, rows[1].GetComponent<Image>().color);
        // Had this connect reached the plugin, it would have stored DDGBS-02's address after 0.1
        // s, since that address is listed. The unchanged :01 shows the request stopped before the
        // plugin.
        Connect(p, 1);
        Assert.Equal("当前已连接设备，请先断开!", p.Text("txt").Trim());
        Assert.Equal("00:11:22:33:44:01", BluetoothPlugin.Connected);
        Assert.Equal(0, Rows(p)[1].t_driceStatu);
    }

    [Fact]
    public void J26_in_smart_mode_a_strike_hits_all_six_lanes()
    {
        var p = Open();
        Scan(p);
        Connect(p, 0);
        var s = p.Get<s_danren_new>();
        // There is one key per lane, and every pad gets a live note (state 1) in its trigger list,
        // so a single strike can be seen clearing all six.
        var keys = new[] { "30", "32", "34", "35", "37", "39" };
        var notes = keys.Select(k =>
        {
            // the round's pads when its table made them, else a pad for the key
            var pad = s._btnTackList.FirstOrDefault(t => t._key == k);
            if (pad == null)
            {
                pad = new GameObject("pad" + k).AddComponent<p_btnTack>();
                pad._key = k; pad.obj_gu = new GameObject("gu"); pad.yinguitexiao = pad.gameObject.AddComponent<p_xuliezhen>();
                pad.callback_Perfects = _ => { };
                s._btnTackList.Add(pad);
            }
            p.Wait(0.02f);
            var note = new GameObject("note" + k).AddComponent<zpref_yinfu>();
            note._key = k; note.state = 1;
            pad.listTriggerEnter.Add(note);
            return note;
        }).ToArray();
        p.Do("strike 01");
        p.Wait(0.1f);
        // A destroyed Unity object compares equal to null, so this passes only when every note was
        // destroyed by the one strike.
        Assert.All(notes, n => Assert.True(n == null));
        Assert.Equal("01", p.Text("txt").Trim());
    }
}
