// J5-J11: the song list, its cards, downloads, favourites, the user panel, VIP purchase and the activation code,
// from s_soundlist through the example, for a new user and for one whose VIP state the test changed.
using System;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundListTests
{
    // What s_login leaves behind: the user, the server's songs in js_res.json, a record per song in js_data.json (r02 a favourite).
    static Play Open(bool vip, Action<string> more = null)
    {
        // Builds the state a completed sign-in leaves. It is written before the scene loads so the
        // list starts from it.
        var p = new Play("s_soundlist", before: dir =>
        {
            // These globals are static and carry over between tests. Each test resets them to the
            // course tab, page 1, with the page kept.
            p_GlobalVariable.isVip = vip;
            p_GlobalVariable.isJiemuku = false;
            p_Config._isDownLoad = false;
            p_GlobalVariable.page_types = "btn_type_kecheng";
            p_GlobalVariable.page_index = 1;
            p_GlobalVariable.page_saveStatu = true;
            string users = Directory.CreateDirectory(Users(dir)).FullName;
            File.WriteAllText(Path.Combine(users, "js_wx_userinfo.json"), "{\"wx_unionID\":\"oU1\",\"wx_nickName\":\"drummer\",\"wx_nickHead\":\"http://a.example/uploadFiles/avatar/head.png\",\"wx_isVip\":"
                + (vip ? 1 : 0) + ",\"wx_vipStartTime\":\"2025-01-02\",\"wx_vipEndTime\":\"2026-01-02\",\"wx_userOrgName\":\"Test School\",\"wx_userClassName\":\"Class 1\",\"wx_userJoinTime\":\"2024-09-01\"}");
            // Copies the server's song list, so the cards match what the server serves for
            // downloads.
            var songs = JsonMapper.ToObject(File.ReadAllText(Path.Combine(Play.Server.DataDir, "lists", "songs.json")));
            File.WriteAllText(Path.Combine(users, "js_res.json"), songs.ToJson());
            // Song index 1 is the only favourite. Each record's HIGHEST_SCORE_J equals its index,
            // so card 1 shows a score of 1.
            File.WriteAllText(Path.Combine(users, "js_data.json"), "[" + string.Join(",", Enumerable.Range(0, songs.Count).Select(i =>
                "{\"RES_ID\":\"" + songs[i]["RES_ID"] + "\",\"ISSTORE\":\"" + (i == 1 ? "Y" : "N") + "\",\"HIGHEST_SCORE_J\":" + i + ",\"HIGHEST_SCORE_P\":0,\"HIGHEST_SCORE_K\":0}")) + "]");
            more?.Invoke(dir);
        });
        // This short run lets the scene build its cards before any checks.
        p.Wait(0.1f);
        return p;
    }

    static string Users(string dir) => Path.Combine(dir, "_datas", "_users");
    static string Sprite(Play p, string name) => p.Obj(name).GetComponent<Image>().sprite.name;
    static pref_sound Card(Play p, int i) => p.Get<s_soundlist>()._listModel[i].GetComponent<pref_sound>();
    /// <summary>
    /// The list has reloaded when the scene log line has appeared twice (first load plus reload)
    /// and a card exists again, within 5 s.
    /// </summary>
    static bool Reloaded(Play p) => p.Until(() => { lock (p.Log) return p.Log.Count(l => l == "[scene] s_soundlist") == 2 && p.Active("pref_sound"); }, 5);
    /// <summary>
    /// activeInHierarchy also treats an object as hidden when one of its parents is hidden.
    /// </summary>
    static bool On(GameObject go) => go.activeInHierarchy;

    [Fact]
    public void J5_tabs_filter_and_buttons_and_long_drags_page_five_at_a_time()
    {
        var p = Open(false);
        // Seven songs at five per page make two pages. The second page uses only two cards, so
        // card index 2 is hidden.
        Assert.Equal("第1/2页", p.Text("txt_PageInfo"));
        Assert.Equal("总数：7", p.Text("txt_PageCount"));
        p.Do("click btn_next");
        Assert.Equal("第2/2页", p.Text("txt_PageInfo"));
        Assert.Equal("_dianYes", Sprite(p, "dian#1"));
        Assert.Equal("Drill 06", Card(p, 0).txt_name.text);
        Assert.False(On(Card(p, 2).gameObject));
        // A drag of 100 moves one page in either direction. The 50 drag below is too short and
        // leaves the page unchanged.
        p.Do("drag list 0 -100");
        Assert.Equal("第1/2页", p.Text("txt_PageInfo"));
        p.Do("drag list 0 50");
        Assert.Equal("第1/2页", p.Text("txt_PageInfo"));
        p.Do("drag list 0 100");
        Assert.Equal("第2/2页", p.Text("txt_PageInfo"));
        // The hot tab holds two songs. The favourite tab after it shows only r02, Drill 02.
        p.Do("click btn_type_hot");
        Assert.Equal(("btn_type_hot1", "btn_type_kecheng0"), (Sprite(p, "btn_type_hot"), Sprite(p, "btn_type_kecheng")));
        Assert.Equal(("第1/1页", "总数：2", "Drill 08"), (p.Text("txt_PageInfo"), p.Text("txt_PageCount"), Card(p, 0).txt_name.text));
        p.Do("click btn_shoucang");
        Assert.Equal("总数：1", p.Text("txt_PageCount"));
        Assert.Equal("Drill 02", Card(p, 0).txt_name.text);
    }

    [Fact]
    public void J6_cards_show_the_song_and_only_a_vip_gets_every_song()
    {
        // Puts the first song's files into the resource folder, so card 0 offers Go rather than
        // Download.
        var p = Open(false, dir => { foreach (var f in new[] { "beat1.mp3", "beat1_j.json", "beat1_p.json", "beat1_k.json" }) File.WriteAllText(Play.Res(dir, f), "x"); });
        var c = Card(p, 1);
        // The score 1 comes from this song's HIGHEST_SCORE_J. The favourite sprite comes from its
        // ISSTORE Y.
        Assert.Equal(("Drill 02", "Test Band", "速度=100", "1", "_storYES"), (c.txt_name.text, c.txt_author.text, c.txt_speed.text, c.txt_jiandanScore.text, c._spriteStor.sprite.name));
        Assert.True(On(Card(p, 0)._btnGo) && !On(Card(p, 0)._btnImgVip));
        // A non-VIP user gets the VIP button on this card in place of Go or Download.
        Assert.True(On(c._btnImgVip) && !On(c._btnGo) && !On(c._btnDown));
        p.Do("click btn_next");
        Assert.True(On(Card(p, 0)._btnImgVip));
        p_GlobalVariable.isVip = true;
        // The reload rereads the VIP flag. The list stays on the page it was showing.
        x_clearScene.LoadLevel("s_soundlist");
        Assert.True(Reloaded(p));
        Assert.Equal("第2/2页", p.Text("txt_PageInfo"));
        Assert.True(On(Card(p, 0)._btnDown) && !On(Card(p, 0)._btnImgVip));
        p.Do("click btn_pre");
        Assert.True(On(Card(p, 0)._btnGo) && On(Card(p, 1)._btnDown) && On(Card(p, 2)._btnGo));
    }

    [Fact]
    public void J7_download_fetches_music_and_charts_with_a_percentage_then_go_shows()
    {
        var p = Open(false);
        p.Do("click btn_down");
        // While downloading, the progress text must show a percentage within 3 s.
        Assert.True(p.Until(() => p.Text("txt_progress").EndsWith("%"), 3));
        Assert.True(p.Until(() => On(Card(p, 0)._btnGo), 10));
        Assert.False(p.Active("txt_progress"));
        foreach (var f in new[] { "beat1.mp3", "beat1_j.json", "beat1_p.json", "beat1_k.json" })
            Assert.Equal(new FileInfo(Path.Combine(Play.Server.DataDir, "uploadFiles/res/yule", f)).Length, new FileInfo(Play.Res(p.Persistent, f)).Length);
    }

    [Fact]
    public void J7_a_failed_download_brings_download_back_and_no_network_shows_its_message()
    {
        var p = Open(false, dir =>
        {
            string res = Path.Combine(Users(dir), "js_res.json");
            // One chart name is changed to a file the server lacks, so that download fails with a
            // 404.
            File.WriteAllText(res, File.ReadAllText(res).Replace("beat1_k.json", "gone_k.json"));
        });
        p.Do("click btn_down");
        Assert.True(p.Until(() => p.Logged("404"), 10));
        Assert.True(On(Card(p, 0)._btnDown) && !On(Card(p, 0)._btnGo));
        // The chart file downloaded before the failure stays on disk.
        Assert.True(File.Exists(Play.Res(p.Persistent, "beat1_p.json")));
        p.Do("click btn_next");
        Assert.Equal("第2/2页", p.Text("txt_PageInfo"));
        p.Do("click btn_pre");
        p.Do("network off");
        p.Do("click btn_down");
        // With the network off, the download button hides and the progress text shows the network
        // message.
        Assert.Equal("网络不可用..", p.Text("txt_progress"));
        Assert.False(On(Card(p, 0)._btnDown));
    }

    [Fact]
    public void J8_a_vip_toggles_the_favourite_in_js_data_and_others_get_the_vip_prompt()
    {
        var p = Open(false);
        // A non-VIP click opens the selection panel and leaves the favourite flag unchanged.
        p.Do("click btn_store#1");
        Assert.True(p.Active("panel_select"));
        Assert.Contains("\"RES_ID\":\"r02\",\"ISSTORE\":\"Y\"", p.File("js_data.json"));
        p = Open(true);
        // A VIP toggles song 1 off and song 2 on. That leaves only Drill 03 in the favourite tab.
        p.Do("click btn_store#1", "click btn_store#2");
        var data = JsonMapper.ToObject(p.File("js_data.json"));
        Assert.Equal(("N", "Y"), ((string)data[1]["ISSTORE"], (string)data[2]["ISSTORE"]));
        Assert.Equal(("_storNO", "_storYES"), (Card(p, 1)._spriteStor.sprite.name, Card(p, 2)._spriteStor.sprite.name));
        p.Do("click btn_shoucang");
        Assert.Equal("Drill 03", Card(p, 0).txt_name.text);
    }

    [Fact]
    public void J9_the_user_panel_shows_the_user_and_caches_the_downloaded_avatar()
    {
        var p = Open(false);
        p.Do("click user_img");
        Assert.Equal(("drummer", "您还未开通VIP", "所属机构：Test School", "所属班级：Class 1", "加入时间：2024-09-01"),
            (p.Text("txt_userName"), p.Text("txt_vipTime"), p.Text("txt_jigou"), p.Text("txt_banji"), p.Text("txt_regTime")));
        // Waits up to 5 s for the 64-pixel avatar. Then at least one cached copy must exist in
        // ImageCache.
        Assert.True(p.Until(() => p.Obj("img_head").GetComponent<Image>().sprite?.texture.width == 64, 5));
        Assert.True(Directory.GetFiles(Path.Combine(p.Persistent, "ImageCache")).Length >= 1);
        p.Do("click btn_userinfo_close");
        Assert.False(p.Active("_panelUserinfo"));
        p = Open(true);
        p.Do("click user_img");
        Assert.Equal("VIP时间：2025-01-02至2026-01-02", p.Text("txt_vipTime"));
        Assert.True(p.Active("user_vip"));
    }

    [Fact]
    public void J10_nothing_chosen_flashes_the_tip_then_pay_asks_the_order_server_and_wechat_answers_unpaid()
    {
        var p = Open(false);
        p.Do("click btn_vip", "click btn_select_ok");
        // The tip colour must rise above 0.3 red and then fall back under 0.02, each within 1 s,
        // as the flash.
        Assert.True(p.Until(() => p.Obj("txt_tip").GetComponent<Text>().color.r > 0.3f, 1));
        Assert.True(p.Until(() => p.Obj("txt_tip").GetComponent<Text>().color.r < 0.02f, 1));
        p.Do("click btn_icon_pay", "click btn_select_ok");
        // The monthly option is selected by default.
        Assert.Equal(("sp_vip1", "sp_vip0"), (Sprite(p, "img_yue"), Sprite(p, "img_nian")));
        p.Do("click img_nian", "click btn_pay");
        Assert.Equal(("sp_vip0", "sp_vip1"), (Sprite(p, "img_yue"), Sprite(p, "img_nian")));
        Assert.True(p.Until(() => p.Active("panel_msg"), 5));
        Assert.Equal("支付异常，请稍后再试！", p.Text("txt_msg"));
        // The yearly choice orders 198. The monthly default in the next test orders 99.
        Assert.Contains(Play.Server.Requests, r => r.Path == "wxpay/wxPayOrder.do" && r.Params["AMOUNT"] == "198");
        Assert.True(p.Logged("[pay] WeChat order wx"));
        // no typed command answers for the payment
        Assert.Throws<Exception>(() => p.Do("java Canvas PayCallBack 0"));
        Assert.Throws<Exception>(() => p.Do("call s_soundlist _payCallback 0"));
    }

    [Fact]
    public void J10_a_paid_answer_records_the_recharge_and_reloads_the_list_and_a_vip_is_told_so()
    {
        // The override makes the payment answer 0, which the list treats as paid. It is static, so
        // finally clears it for later tests.
        AndroidStandIn.GameActivity.PayAnswerOverride = () => "0";
        try
        {
            var p = Open(false);
            p.Do("click btn_vip", "click btn_icon_pay", "click btn_select_ok", "click btn_pay");
            Assert.True(Reloaded(p));
            Assert.Contains(Play.Server.Requests, r => r.Path == "mobiles/getWXRecharge.do" && r.Params["UNIONID"] == "oU1" && r.Params["AMOUNT"] == "99" && r.Params["CZ_TYPE"] == "0");
            // The cached user file still shows no VIP after the recharge and reload.
            Assert.Equal(0, (int)JsonMapper.ToObject(p.File("js_wx_userinfo.json"))["wx_isVip"]);
        }
        finally { AndroidStandIn.GameActivity.PayAnswerOverride = null; }
        var v = Open(true);
        v.Do("click btn_vip");
        // A VIP gets this message, and the purchase choice does not open.
        Assert.Equal("您已经是vip了..", v.Text("txt_msg"));
        Assert.False(v.Active("panel_select"));
    }

    [Fact]
    public void J11_the_activation_code_asks_for_a_code_and_shows_the_servers_refusal()
    {
        var p = Open(false);
        // With no code typed, confirming shows the prompt before any request.
        p.Do("click btn_vip", "click btn_icon_jihuo", "click btn_select_ok", "click btn_jihuo_ok");
        Assert.Equal("请输入激活码！", p.Text("txt_msg"));
        p.Do("click btn_msg_close", "type ipt_jihuoma AB12", "click btn_jihuo_ok");
        Assert.True(p.Until(() => p.Active("panel_msg"), 5));
        Assert.Equal("激活码不可用！", p.Text("txt_msg"));
        // The typed code is sent as CODE to the activation endpoint.
        Assert.Contains(Play.Server.Requests, r => r.Path == "mobiles/activeAccount.do" && r.Params["CODE"] == "AB12");
    }
}
