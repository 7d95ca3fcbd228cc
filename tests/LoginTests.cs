// J1-J4: agreement, version check, WeChat sign-in and resource sync, from s_login through the example.
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void J1_agreement_shows_on_first_install_and_agree_shows_the_wechat_button()
    {
        var p = new Play("s_login");
        // Each test gets a fresh persistent folder, so the agreement always counts as a first
        // install.
        Assert.True(p.Until(() => p.Active("go_pparent")));
        p.Do("click btn_xieyi");
        Assert.Equal("用户使用协议", p.Text("t_title"));
        Assert.True(p.Active("t_xieyi"));
        p.Do("click btn_close", "click btn_tongyi");
        Assert.False(p.Active("go_pparent"));
        Assert.True(p.Active("btn_wxLogin"));
    }

    [Fact]
    public void J1_disagree_quits()
    {
        var p = new Play("s_login");
        Assert.True(p.Until(() => p.Active("go_pparent")));
        p.Do("click btn_butongyi");
        // Play resets HasQuit to false for every test, so this can only come from the disagree
        // button.
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void J2_a_newer_version_downloads_the_apk_and_hands_it_to_the_installer()
    {
        string apk = Path.Combine(Play.Server.DataDir, "mobile", "guboshi_Mobile.apk");
        // Puts a 300000-byte package into the server's data folder for the update download.
        File.WriteAllBytes(apk, new byte[300000]);
        try
        {
            // Settings is static. An older version here makes the server's version count as newer.
            // The finally block restores it and deletes the package so later tests are not
            // affected.
            Settings.Version = "0.9";
            var p = new Play("s_login");
            // The download gets 15 seconds before it must reach the installer log line.
            Assert.True(p.Until(() => p.Logged("[install]"), 15));
            // A matching size shows the whole package was written into the persistent folder.
            Assert.Equal(300000, new FileInfo(Path.Combine(p.Persistent, "guboshi_Mobile.apk")).Length);
        }
        finally { Settings.Version = "1.0"; File.Delete(apk); }
    }

    [Fact]
    public void J2_no_network_goes_to_the_first_install_check_also_on_refresh()
    {
        // Play sets Offline to false and then runs this callback. So offline is in force when the
        // scene loads.
        var p = new Play("s_login", before: _ => Settings.Offline = true);
        p.Wait(0.5f);
        Assert.True(p.Active("go_pparent"));
        p.Do("click btn_tongyi");
        // Refresh repeats the check while still offline. It must lead back to the agreement panel.
        p.Do("click btn_refresh");
        p.Wait(1f);
        Assert.True(p.Active("go_pparent"));
    }

    [Fact]
    public void J3_J4_sign_in_writes_the_user_and_the_song_files_then_opens_the_song_list()
    {
        var p = new Play("s_login");
        Assert.True(p.Until(() => p.Active("go_pparent")));
        p.Do("click btn_tongyi", "click btn_wxLogin");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_soundlist", 20));
        var user = JsonMapper.ToObject(p.File("js_wx_userinfo.json"));
        Assert.Equal("oUnion0001", (string)user["wx_unionID"]);
        Assert.Equal(0, (int)user["wx_isVip"]);
        var res = JsonMapper.ToObject(p.File("js_res.json"));
        var data = JsonMapper.ToObject(p.File("js_data.json"));
        // js_data.json holds one record for each song in js_res.json.
        Assert.Equal(res.Count, data.Count);
        Assert.True(res.Count >= 6);
    }

    [Fact]
    public void J4_local_song_files_whose_size_differs_from_the_list_are_deleted()
    {
        var p = new Play("s_login", before: dir =>
        {
            // Five bytes cannot match the size the song list gives. The chart files are written
            // too, but only the music file is checked for deletion.
            File.WriteAllText(Play.Res(dir, "beat1.mp3"), "short");
            File.WriteAllText(Play.Res(dir, "beat1_j.json"), "{}");
            File.WriteAllText(Play.Res(dir, "beat1_p.json"), "{}");
            File.WriteAllText(Play.Res(dir, "beat1_k.json"), "{}");
        });
        Assert.True(p.Until(() => p.Active("go_pparent")));
        p.Do("click btn_tongyi", "click btn_wxLogin");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_soundlist", 20));
        Assert.False(File.Exists(Play.Res(p.Persistent, "beat1.mp3")));
    }
}
