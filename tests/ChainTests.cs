// Joins across scenes as the game leads: a song card's Go, the setup, the round and back to the list,
// with the drum kit connected on the list; and the library sign-in through to a program round.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using AndroidStandIn;
using UnityEngine;
using Xunit;

public class ChainTests
{
    // One downloaded song (a short chart) in js_res.json, as the sign-in and a download leave it.
    static void Song(string dir, string flag, bool user)
    {
        // The same chart text fills all three chart files that js_res.json names below.
        foreach (var f in new[] { "c_j.json", "c_p.json", "c_k.json" }) File.WriteAllText(Play.Res(dir, f), RoundTests.Chart("30@900"));
        File.WriteAllBytes(Play.Res(dir, "c.mp3"), RoundTests.Wav(2.5));
        string users = Directory.CreateDirectory(Path.Combine(dir, "_datas/_users")).FullName;
        // TYPE_FLAG is "B" for the list test and "A" for the library test. The file names here
        // must match those written above.
        File.WriteAllText(Path.Combine(users, "js_res.json"), "[{\"TYPE_FLAG\":\"" + flag + "\",\"RES_ID\":\"c1\",\"RES_NAME\":\"Chain\",\"RES_SPEED\":120,\"RES_MUSIC\":\"c.mp3\",\"RES_CONFIG_FILE_J\":\"c_j.json\",\"RES_CONFIG_FILE_P\":\"c_p.json\",\"RES_CONFIG_FILE_K\":\"c_k.json\"}]");
        // Without a user, neither a WeChat profile nor js_data.json is written, which is the state
        // the library sign-in test starts from.
        if (!user) return;
        File.WriteAllText(Path.Combine(users, "js_wx_userinfo.json"), "{\"wx_nickName\":\"drummer\",\"wx_nickHead\":\"http://x/none.png\"}");
        File.WriteAllText(Path.Combine(users, "js_data.json"), "[{\"RES_ID\":\"c1\",\"ISSTORE\":\"N\",\"HIGHEST_SCORE_J\":0,\"HIGHEST_SCORE_P\":0,\"HIGHEST_SCORE_K\":0}]");
    }
    static void Globals(bool library)
    {
        // These are statics that earlier tests may have changed, so each test sets them from its
        // before callback, ahead of its first scene.
        p_GlobalVariable.isVip = false; p_GlobalVariable.isJiemuku = library; p_Config._isDownLoad = false; p_mp3Play.pause = false;
        p_GlobalVariable.GV_CurType = "LIANXI"; p_GlobalVariable.page_types = "btn_type_kecheng"; p_GlobalVariable.page_index = 1;
        p_GlobalVariable._listConnectDurm = null;
    }
    /// <summary>
    /// This is true only when the named scene is active and its Canvas is on within s seconds, 4 by
    /// default.
    /// </summary>
    static bool Scene(Play p, string name, float s = 4) => p.Until(() => Engine.ActiveScene == name && p.Active("Canvas"), s);

    [Fact]
    public void Kit_connected_on_the_list_stays_through_go_and_setup_a_strike_scores_and_quit_shows_the_best_on_the_card()
    {
        // The setting is saved here and restored in finally, because this class has no Dispose to
        // do it.
        string devices = Settings.BluetoothDevices;
        try
        {
            var p = new Play("s_soundlist", before: dir =>
            {
                Globals(false); Song(dir, "B", true);
                s_bluetooth.javaClass = null; s_bluetooth.bluetooth_list.Clear();
                // With a single device, a scan takes two ScanSteps (0.1 s), and the connect answer
                // comes 0.1 s later.
                BluetoothPlugin.ScanStep = 0.05; BluetoothPlugin.ConnectDelay = 0.1;
                Settings.BluetoothDevices = "DDGBS-01;00:11:22:33:44:01";
            });
            p.Wait(0.2f);
            p.Do("click btn_ble", "click btn_serch");
            Assert.True(p.Until(() => p.Active("bluetooth_item(Clone)"), 3));
            p.Do("call pref_bluetooth_item btn_connect");
            Assert.True(p.Until(() => p.Text("btn_ble_text") == "已连接", 3));
            // Closing the panel leaves the kit connected, and s_duorenSelect must still show 已连接.
            p.Do("click btn_close_ble", "click btn_go");
            Assert.True(Scene(p, "s_duorenSelect"));
            p.Wait(0.1f);
            Assert.Equal(("Chain", "练习模式", "已连接"), (p.Text("txt_name"), p.Text("txt_mode"), p.Text("btn_ble_text")));
            p.Do("click btn_start");
            Assert.True(Scene(p, "s_danren_new"));
            // This waits until a lane-30 pad holds a note in state 1. The n && test skips notes
            // that are already destroyed, because a destroyed Unity object converts to false.
            Assert.True(p.Until(() => Object.FindObjectsOfType<p_btnTack>().Any(t => t._key == "30" && t.listTriggerEnter.Any(n => n && n.state == 1)), 8));
            p.Do("strike 01");
            Assert.True(p.Until(() => p.Active("_jiesuanPanel"), 8));
            // The one struck note is worth 10 on the result, and quitting must carry that best
            // score to the song card.
            Assert.Equal("10", p.Text("txtScore1"));
            p.Do("click btn_quit");
            Assert.True(Scene(p, "s_soundlist") && p.Until(() => p.Active("pref_sound"), 2));
            Assert.Equal("10", p.Text("txt_jiandanScore"));
        }
        finally { Settings.BluetoothDevices = devices; }
    }

    [Fact]
    public void Library_sign_in_shows_the_list_without_a_wechat_user_and_a_program_round_reaches_its_result()
    {
        // The server keeps accounts in memory for its lifetime, and Register refuses a name it
        // already has, so each run needs a new one.
        string account = "chain" + System.Guid.NewGuid().ToString("N");
        var p = new Play("s_login_jiemuku", before: dir =>
        {
            Globals(false); Song(dir, "A", false);
            using var http = new HttpClient();
            // The form body is parsed like a query string into ACCOUNT and PASSWD.
            // EnsureSuccessStatusCode only proves HTTP 200: a refused registration also answers
            // 200, with executeResult "1".
            http.PostAsync(Play.Server.Prefix + "jmusers/jmreg.do", new FormUrlEncodedContent(new Dictionary<string, string> { ["ACCOUNT"] = account, ["PASSWD"] = "pw" })).Result.EnsureSuccessStatusCode();
            // The account and its password "pw" are written one per line, matching the
            // registration just made, which jmlogin.do checks against.
            File.WriteAllText(Path.Combine(dir, "fck.txt"), account + "\npw\n");
        });
        p.Wait(0.1f);
        p.Do("click btn_login");
        Assert.True(Scene(p, "s_soundlist") && p.Until(() => p.Active("btn_go"), 2));
        Assert.Equal("Chain", p.Text("txt_name"));
        p.Do("click btn_go");
        Assert.True(Scene(p, "s_duorenSelect"));
        p.Wait(0.1f);
        Assert.Equal("节目模式", p.Text("txt_mode"));
        p.Do("click btn_zidong", "click btn_start");
        Assert.True(Scene(p, "s_jiemu_new"));
        Assert.True(p.Until(() => p.Active("_jiesuanPanel"), 8));
        Assert.Equal("10", p.Text("txtScore1"));
    }
}
