// 场景表：s_login（协议面板、登录按钮、加载中一开始都隐藏）
using UnityEngine;
using UnityEngine.UI;

public partial class SceneBuilder
{
    static void Tables_Login()
    {
        Table("s_login", b =>
        {
            b.Set("rect", b.Obj("rect", null, typeof(ScrollRect)).GetComponent<ScrollRect>());
            foreach (var n in new[] { "go_loadding", "btn_wxLogin", "go_pparent" }) b.Set(n, b.Hidden(b.ButtonObj(n)));
            // go_pcont is parented to go_pparent, which is read back through Field. The Set in the
            // loop above must therefore run first. The same lookup places the agree, disagree,
            // agreement and privacy buttons.
            var pcont = b.Hidden(b.Panel("go_pcont", ((GameObject)b.Field("go_pparent")).transform));
            b.Set("go_pcont", pcont);
            b.Set("t_title", b.Text("t_title", "", pcont.transform));
            // The privacy and agreement bodies both start hidden inside go_pcont, while t_title
            // stays visible there.
            b.Set("t_yinsi", b.Text("t_yinsi", "隐私政策正文", pcont.transform, hidden: true));
            b.Set("t_xieyi", b.Text("t_xieyi", "用户使用协议正文", pcont.transform, hidden: true));
            b.Wire("btn_wxLogin", "btn_wxUserLogin");
            b.Wire("btn_tongyi", "_btn_tongyi").transform.SetParent(((GameObject)b.Field("go_pparent")).transform, false);
            b.Wire("btn_butongyi", "_btn_butongyi").transform.SetParent(((GameObject)b.Field("go_pparent")).transform, false);
            b.Wire("btn_xieyi", "_showXy").transform.SetParent(((GameObject)b.Field("go_pparent")).transform, false);
            b.Wire("btn_yinsi", "_showYs").transform.SetParent(((GameObject)b.Field("go_pparent")).transform, false);
            // Only the close button belongs to go_pcont; btn_refresh stays at the root.
            b.Wire("btn_close", "_close_content").transform.SetParent(pcont.transform, false);
            b.Wire("btn_refresh", "_refreshSecen");
        });
    }
}
