// J27-J30: the program library's sign-in, the WeChat test screens and s_main, through the example.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LibraryTests
{
    /// <summary>
    /// Reads fck.txt from this test's own persistent folder. The sign-in screen keeps the
    /// remembered account there, one value per line.
    /// </summary>
    static string Fck(Play p) => File.ReadAllText(Path.Combine(p.Persistent, "fck.txt"));
    /// <summary>
    /// Returns the text in the dropdown's caption, which is the label of the option now selected.
    /// The cascade checks below compare against it.
    /// </summary>
    static string Caption(Play p, string dd) => p.Obj(dd).GetComponent<Dropdown>().captionText.text;

    [Fact]
    public void J27_start_downloads_the_song_list_and_a_province_refills_city_and_county()
    {
        var p = new Play("s_login_jiemuku");
        // Until keeps the engine running for up to 10 seconds by default. This gives the start-up
        // download time to finish before the success message is checked.
        Assert.True(p.Until(() => p.Text("txt_msg_login") == "下载成功！请登录！"));
        // js_res.json is read from _datas/_users. A length above 10 only checks that the download
        // wrote more than an empty list.
        Assert.True(p.File("js_res.json").Length > 10);
        p.Do("click btn_shenqing");
        Assert.Equal(2, p.Obj("ddr_sheng").GetComponent<Dropdown>().options.Count);
        Assert.Equal("北京市", Caption(p, "ddr_shi"));
        // Choosing province index 1 must refill both lower dropdowns: the city caption and the
        // county caption change together.
        p.Do("type ddr_sheng 1");
        Assert.Equal("广州市", Caption(p, "ddr_shi"));
        Assert.Equal("天河区", Caption(p, "ddr_xian"));
        // Changing the city alone refills only the county list.
        p.Do("type ddr_shi 1");
        Assert.Equal("南山区", Caption(p, "ddr_xian"));
    }

    [Fact]
    public void J27_register_checks_each_field_and_the_passwords_then_registers_and_remembers()
    {
        var p = new Play("s_login_jiemuku");
        // This short run lets the scene's start-up code build the screen before the first click.
        p.Wait(0.1f);
        p.Do("click btn_shenqing");
        // Each click must show the message for the first check that still fails, and then the
        // command fixes that field. The last message comes when the phone is filled but the second
        // password is still a2 while the first is a1. Typing a1 into it then makes the two match.
        foreach (var (cmd, msg) in new[] {
            ("type ipt_reg_zhanghao x", "* 请输入账号！"), ("type ipt_reg_pwd1 a1", "* 请输入密码！"),
            ("type ipt_reg_pwd2 a2", "* 请输入密码！"), ("type ipt_reg_shoujihaoma 138", "* 请输入手机号码！"),
            ("type ipt_reg_pwd2 a1", "* 两次密码输入不一样！") })
        {
            p.Do("click btn_reg_ok");
            Assert.Equal(msg, p.Text("txt_msg"));
            p.Do(cmd);
        }
        // A GUID suffix keeps the account new on the shared server, so registration cannot fail
        // because the name is already taken.
        string account = "reg" + System.Guid.NewGuid().ToString("N");
        p.Do("type ipt_reg_zhanghao " + account, "click btn_reg_ok");
        Assert.True(p.Until(() => p.Text("txt_msg") == "* 注册成功"));
        Assert.False(p.Active("obj_reg"));
        // The BOM and carriage returns are removed so the check holds for any encoding or line
        // ending. The expected text is the account line followed by an empty second line.
        Assert.Equal(account + "\n\n", Fck(p).TrimStart('\uFEFF').Replace("\r", ""));  // the account is remembered, not the password
        // After registering, the new account is copied into the sign-in field.
        Assert.Equal(account, p.Get<s_login_jiemuku>().ipt_login_zhanghao.text);
    }

    [Fact]
    public void J27_login_with_a_remembered_account_a_wrong_password_allows_another_try_then_opens_the_library()
    {
        string account = "log" + System.Guid.NewGuid().ToString("N");
        var p = new Play("s_login_jiemuku", before: dir =>
        {
            using var http = new HttpClient();
            // Registers the account with the server before the scene loads. The password is pw.
            // EnsureSuccessStatusCode throws on a non-2xx answer, so the test stops at once if the
            // server refuses.
            http.PostAsync(Play.Server.Prefix + "jmusers/jmreg.do", new FormUrlEncodedContent(new Dictionary<string, string> { ["ACCOUNT"] = account, ["PASSWD"] = "pw" })).Result.EnsureSuccessStatusCode();
            // The remembered file holds the account and a wrong password, bad. That wrong password
            // is what the first online attempt sends.
            File.WriteAllText(Path.Combine(dir, "fck.txt"), account + "\nbad\n");
            Directory.CreateDirectory(Path.Combine(dir, "_datas/_users"));
            // An existing empty list file changes which start-up message the scene shows, as the
            // check below expects.
            File.WriteAllText(Path.Combine(dir, "_datas/_users/js_res.json"), "[]");
        });
        p.Wait(0.1f);
        Assert.Equal("数据下载完成！", p.Text("txt_msg_login"));
        Assert.Equal(account, p.Get<s_login_jiemuku>().ipt_login_zhanghao.text);
        p.Do("network off", "click btn_login");  // a failed request shows its message and allows another try
        Assert.True(p.Until(() => p.Text("txt_msg_login") == "请求异常"));
        // With the network back, the remembered wrong password reaches the server and is rejected.
        p.Do("network on", "click btn_login");
        Assert.True(p.Until(() => p.Text("txt_msg_login") == "账号或密码错误"));
        p.Do("type ipt_log_pwd pw", "click btn_login");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_soundlist"));
        // After a successful sign-in the file again holds only the account, with the password line
        // empty.
        Assert.Equal(account + "\n\n", Fck(p).TrimStart('\uFEFF').Replace("\r", ""));
        // Entering the library sets these globals: the library flag, the hot tab as the page type,
        // and the program type.
        Assert.True(p_GlobalVariable.isJiemuku);
        Assert.Equal("btn_type_hot", p_GlobalVariable.page_types);
        Assert.Equal("JIEMU", p_GlobalVariable.GV_CurType);
    }

    [Fact]
    public void J28_wechat_login_test_shows_the_sign_in_answers_with_the_time_and_closes()
    {
        var p = new Play("_test_wxLogin");
        p.Wait(0.1f);
        p.Do("click btn_login");
        Assert.True(p.Until(() => p.Text("text").Contains("authorize success")));
        // The union ID comes from the sign-in answer and is printed into the screen text.
        Assert.Contains("oUnion0001", p.Text("text"));
        // The text must end with three dashes and a yyyy-MM-dd HH:mm:ss time of the answer.
        Assert.Matches(@"---\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", p.Text("text"));
        p.Do("click btn_userinfo");
        Assert.True(p.Until(() => p.Text("text").Contains("get user info result") && p.Text("text").Contains("drummer")));
        p.Do("click btn_close");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_login"));
    }

    [Fact]
    public void J29_wechat_pay_test_empty_amount_then_the_unpaid_answer_reaches_main_camera()
    {
        var p = new Play("_test_wxPay");
        p.Wait(0.1f);
        p.Do("click btn_pay");
        // StartsWith is used because the text after the dash is not fixed.
        Assert.StartsWith("支付数量不能为空！-", p.Text("text"));
        p.Do("type input 12", "click btn_pay");
        Assert.True(p.Until(() => p.Text("text").StartsWith("pay is error-")));
        // The log line records the amount exactly as typed.
        Assert.True(p.Logged("[pay] WeChat pay 12"));
        p.Do("click btn_close");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_login"));
    }

    [Fact]
    public void J30_the_button_squares_para_and_opens_s_danren()
    {
        var p = new Play("s_main");
        p.Wait(0.1f);
        // 0.5 × 0.5 is exactly 0.25 in binary floating point, so the exact equality below is
        // sound.
        s_main.para = 0.5f;
        p.Do("click btn_danren");
        Assert.Equal(0.25f, s_main.para);
        Assert.True(p.Until(() => Engine.ActiveScene == "s_danren"));
    }
}
