// 场景表：s_login_jiemuku（省市县下拉框、注册面板一开始隐藏）、_test_wxLogin、_test_wxPay（脚本在 "Main Camera" 上）、s_main
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class SceneBuilder
{
    /// <summary>
    /// Hands Table one builder lambda per scene name. Each lambda creates that scene's objects
    /// through b and passes them to Set or Wire under the names the scene's script uses.
    /// </summary>
    static void Tables_Library()
    {
        Table("s_login_jiemuku", b =>
        {
            var s = (s_login_jiemuku)b.Script;
            // The registration panel has to exist before the registration inputs, dropdowns and
            // buttons below, because all of them are parented to reg.transform.
            var reg = b.Hidden(b.Panel("obj_reg"));
            b.Set("obj_reg", reg);
            foreach (var n in new[] { "ipt_login_zhanghao", "ipt_log_pwd" }) b.Set(n, b.Obj(n, null, typeof(InputField)).GetComponent<InputField>());
            foreach (var n in new[] { "ipt_reg_zhanghao", "ipt_reg_pwd1", "ipt_reg_pwd2", "ipt_reg_shoujihaoma" }) b.Set(n, b.Obj(n, reg.transform, typeof(InputField)).GetComponent<InputField>());
            foreach (var n in new[] { "ddr_sheng", "ddr_shi", "ddr_xian" })
            {
                var d = b.Obj(n, reg.transform, typeof(Dropdown)).GetComponent<Dropdown>();
                // Each dropdown gets its own child Label as captionText, so the chosen option has
                // a text to show; the label starts empty.
                d.captionText = b.Text("Label", "", d.transform);
                b.Set(n, d);
            }
            // These lines read s.ddr_sheng and s.ddr_shi, so they must stay after the loop that
            // Sets them. The new index passed by onValueChanged is dropped, and the handlers are
            // called without it.
            s.ddr_sheng.onValueChanged.AddListener(_ => s.ddr_sheng_changed());
            s.ddr_shi.onValueChanged.AddListener(_ => s.ddr_shi_changed());
            b.Wire("btn_login", "btn_login_ok");
            b.Wire("btn_shenqing", "btn_shenqing");
            b.Wire("btn_close", "btn_close_click");
            // Both registration buttons are moved under reg with worldPositionStays false, so they
            // keep their local layout inside the registration panel.
            b.Wire("btn_reg_ok", "btn_reg_ok").transform.SetParent(reg.transform, false);
            b.Wire("btn_reg_close", "btn_closeShenqing").transform.SetParent(reg.transform, false);
        });
        Table("_test_wxLogin", b =>
        {
            b.Wire("btn_login", "_btnLogin");
            b.Wire("btn_userinfo", "_btnUserinfo");
            b.Wire("btn_close", "_close");
        });
        Table("_test_wxPay", b =>
        {
            // 支付回调发给 "Main Camera" 的 _payCallback：脚本放在 "Main Camera" 上
            Object.DestroyImmediate(b.Script);
            // First throws if no root is named Main Camera. b.Script is replaced before the Set
            // and Wire calls below, so they work on the camera's copy of the script.
            b.Script = b._roots.First(r => r.name == "Main Camera").AddComponent<_test_wxPay>();
            b.Set("text", b.Text("text", ""));
            b.Set("input", b.Obj("input", null, typeof(InputField)).GetComponent<InputField>());
            b.Wire("btn_pay", "btn_pay_click");
            b.Wire("btn_close", "btn_close_click");
        });
        Table("s_main", b => b.Wire("btn_danren", "_btn_danrenClick"));
    }
}
