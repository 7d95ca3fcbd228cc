// 场景表：s_soundlist（分类按钮、五张 pref_sound 卡片、分页点、用户面板、VIP 与激活码面板；Canvas 上还有 NetMgr 和 WxPayMgr）
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class SceneBuilder
{
    static void Tables_SoundList()
    {
        Table("s_soundlist", b =>
        {
            var cv = b.Canvas.transform;
            // NetMgr and WxPayMgr sit on the Canvas itself. Only WxPayMgr is Set, as
            // wxpaycallback.
            b.Canvas.AddComponent<NetMgr>();
            b.Set("wxpaycallback", b.Canvas.AddComponent<WxPayMgr>());
            // Local helper that adds a as an onClick listener at once. The card and panel buttons
            // use it because their handlers belong to other components, such as each card's
            // pref_sound, rather than to the scene's script.
            GameObject Btn(string n, Transform p, UnityAction a) { var g = b.ButtonObj(n, p); g.GetComponent<Button>().onClick.AddListener(a); return g; }
            var tabs = new System.Collections.Generic.List<GameObject>();
            foreach (var n in new[] { "btn_type_hot", "btn_type_kecheng", "btn_type_jingdian", "btn_type_chaoliu", "btn_type_erge", "btn_shoucang" })
            {
                var t = b.ButtonObj(n);
                // A tab's sprite path is its name plus 0, e.g. _Ui/_selectMus/btn_type_hot0.
                // _listBtn keeps the tabs in the order of the array above.
                t.GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_selectMus/" + n + "0");
                tabs.Add(t);
            }
            b.Set("_listBtn", tabs);
            // 列表区：长拖翻页，五张卡片
            var list = b.Obj("list", null, typeof(Image), typeof(ui_scroll_drag));
            var cards = new System.Collections.Generic.List<GameObject>();
            for (int i = 0; i < 5; i++)
            {
                // Five cards are made under list, all hidden at first. Each card gets its own
                // pref_sound, and method groups such as ps._go bind to that instance, so each
                // card's buttons act on their own card.
                var card = b.Hidden(b.Obj("pref_sound", list.transform, typeof(Image)));
                var ps = card.AddComponent<pref_sound>();
                ps._btnGo = Btn("btn_go", card.transform, ps._go);
                ps._btnDown = Btn("btn_down", card.transform, ps._downLoadMana);
                // _txtProgress holds the text's GameObject, not the Text component.
                ps._txtProgress = b.Text("txt_progress", "", card.transform).gameObject;
                // _spriteStor keeps the store button's Image.
                ps._spriteStor = Btn("btn_store", card.transform, ps._storeMana).GetComponent<Image>();
                ps._btnImgVip = Btn("img_vip", card.transform, ps._showVip);
                cards.Add(card);
            }
            b.Set("_listModel", cards);
            // The three page dots share the name dian and are told apart only by their position in
            // the list.
            b.Set("_listDian", new System.Collections.Generic.List<GameObject> { b.Obj("dian", null, typeof(Image)), b.Obj("dian", null, typeof(Image)), b.Obj("dian", null, typeof(Image)) });
            b.Wire("btn_pre", "_btnPre_click");
            b.Wire("btn_next", "_btnNext_click");
            // 提示框
            var msg = b.Hidden(b.Panel("panel_msg"));
            b.Set("panel_msg", msg);
            b.Set("txt_msg", b.Text("txt_msg", "", msg.transform));
            // The close button is moved into panel_msg after wiring, with worldPositionStays false
            // so it keeps its local layout.
            b.Wire("btn_msg_close", "_closeMsg").transform.SetParent(msg.transform, false);
            // 用户：头像点开用户面板
            b.Set("user_vip", b.Hidden(b.Panel("user_vip")));
            b.Set("user_img", b.Wire("user_img", "_showUserinfo").GetComponent<Image>());
            var info = b.Hidden(b.Panel("_panelUserinfo"));
            b.Set("_panelUserinfo", info);
            // _userInfo is added to the info panel, and its btn_close method becomes the close
            // button's listener.
            Btn("btn_userinfo_close", info.transform, info.AddComponent<_userInfo>().btn_close);
            // VIP：选择支付或激活码，再选月或年
            b.Wire("btn_vip", "_btnOpenVip");
            var sel = b.Hidden(b.Panel("panel_select"));
            b.Set("panel_select", sel);
            // The pay icon passes 0 and the activation-code icon passes 1 to btn_icon_select.
            b.Wire("btn_icon_pay", "btn_icon_select", 0).transform.SetParent(sel.transform, false);
            b.Wire("btn_icon_jihuo", "btn_icon_select", 1).transform.SetParent(sel.transform, false);
            // gob_pay and gob_jihuo start hidden inside panel_select.
            b.Set("gob_pay", b.Hidden(b.Panel("gob_pay", sel.transform)));
            b.Set("gob_jihuo", b.Hidden(b.Panel("gob_jihuo", sel.transform)));
            var tip = b.Text("txt_tip", "请选择开通方式", sel.transform);
            // Each hex channel is divided by 255: 0x03, 0x97 and 0xEC give about (0.012, 0.592,
            // 0.925), fully opaque.
            tip.color = new Color(0x03 / 255.0f, 0x97 / 255.0f, 0xEC / 255.0f, 1.0f);
            b.Set("txt_tip", tip);
            b.Wire("btn_select_ok", "btn_select_jihuo_pay").transform.SetParent(sel.transform, false);
            b.Wire("btn_select_close", "btn_close_vip_select").transform.SetParent(sel.transform, false);
            var vip = b.Hidden(b.Panel("_panelVip"));
            b.Set("_panelVip", vip);
            // Month passes 1 and year passes 2 to _btnVipSelect.
            b.Wire("img_yue", "_btnVipSelect", 1).transform.SetParent(vip.transform, false);
            b.Wire("img_nian", "_btnVipSelect", 2).transform.SetParent(vip.transform, false);
            b.Wire("btn_pay", "_btnPayMoney").transform.SetParent(vip.transform, false);
            b.Wire("btn_vip_close", "_btnCloseVip").transform.SetParent(vip.transform, false);
            // 激活码：输入框的文字组件就是 ipt_text_jihuoma
            var jh = b.Hidden(b.Panel("panel_jihuo"));
            b.Set("panel_jihuo", jh);
            // The input field gets an Image as well, so it has a graphic to sit on.
            var ipt = b.Obj("ipt_jihuoma", jh.transform, typeof(Image), typeof(InputField)).GetComponent<InputField>();
            // The value of an assignment expression is the assigned Text, so Set receives the same
            // object that the input now uses.
            b.Set("ipt_text_jihuoma", ipt.textComponent = b.Text("ipt_text_jihuoma", "", ipt.transform));
            b.Wire("btn_jihuo_ok", "btn_jihuo_click").transform.SetParent(jh.transform, false);
            b.Wire("btn_jihuo_close", "btn_jihuo_close_click").transform.SetParent(jh.transform, false);
        });
    }
}
