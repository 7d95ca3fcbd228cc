// 场景表：s_duoren（多鼓课堂比拼）、s_jiemu（节目，第一版）、s_durmManager（鼓管理）。
// 鼓来自 _datas/_users/js_data_durm.json（p_GlobalVariable._listConnectDurm 未建时读它）。
// 这几个场景没有上一场景选歌：没选过歌时用 js_res.json 的第一首、难度 1（如同老师在列表里选了它）。
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class SceneBuilder
{
    static void Tables_Drums()
    {
        Table("s_duoren", b =>
        {
            CurSong();
            b.Set("_parentLeft", b.Obj("list_left").GetComponent<RectTransform>());
            b.Set("_parentRight", b.Obj("list_right").GetComponent<RectTransform>());
            var mid = b.Obj("Panel_mid");
            b.Set("_parentMID", mid.GetComponent<RectTransform>());
            // 音符模板（p_GameObjectPool 按 v_key 取）；鼓垫在 y -570 音符终点，按键的音道 x 上
            var pool = b.Obj("pool", null, typeof(p_GameObjectPool)).GetComponent<p_GameObjectPool>();
            pool.listmodel = p_Config._keyList.Select(k => b.Note("yf" + k, k)).ToList();
            float[] x = { -560, -290, -60, 60, 290, 560 };
            b.Set("_btnTackList", b.Pads(mid.transform, -570, p_Config._keyList, x));
            Resources.Register("_Pref/model_stu", b.Prefab("model_stu", typeof(model_durm)));
            Resources.Register("_Pref/zhakai", b.Prefab("zhakai", typeof(ParticleSystem)));
            Resources.Register("_Pref/img_ranking", b.Prefab("img_ranking", typeof(pref_img_ranking)));
            b.Set("_txtTotalScore", b.Text("_txtTotalScore", "", b.Round().transform));
            b.Wire("btn_durmManager", "_durmManager");
        });

        Table("s_jiemu", b =>
        {
            CurSong();
            var top = b.Obj("Panel_top");
            b.Set("txtScore", b.Text("txtScore", "", top.transform));
            var mid = b.Obj("Panel_mid");
            b.Set("_transParent", mid.transform);
            var left = b.Obj("_transLeft"); left.transform.localPosition = new Vector3(-900, 0, 0);
            var right = b.Obj("_transRight"); right.transform.localPosition = new Vector3(900, 0, 0);
            b.Set("_transLeft", left.transform);
            b.Set("_transRight", right.transform);
            b.Set("_GOlianji", b.Obj("_GOlianji", null, typeof(Text)));
            // 十一键音符模板放进 SpawnPool（按 p_Config._get_keyList_value 的名字取）；鼓垫在六个中间键的音道终点
            b.Pool("_SpawnPool", p_Config._keyList_jiemu.Select(k => b.Note(p_Config._get_keyList_value(k), k)).ToArray());
            float[] x = { -634, -374, -124, 124, 377, 630 };
            b.Set("_btnTackList", b.Pads(mid.transform, -568, p_Config._keyList, x));
            var end = b.Round().transform;
            b.Obj("Image_light", end, typeof(DG.Tweening.DOTweenAnimation));
            foreach (var n in new[] { "txtMiss", "txtPerfect", "txtScore1", "txtTotalScore1" }) b.Set(n, b.Text(n, "", end));
            b.Set("ImgLevel", b.Obj("ImgLevel", end, typeof(Image)).GetComponent<Image>());
        });

        Table("s_durmManager", b =>
        {
            var model = b.Prefab("_model", typeof(Button));
            b.Obj("Text", model.transform, typeof(Text));
            b.Set("_select1", Resources.Load<Sprite>("_Ui/select1"));
            b.Set("_select0", Resources.Load<Sprite>("_Ui/select0"));
            model.GetComponent<Image>().sprite = (Sprite)b.Field("_select1");
            b.Set("_model", model);
            b.Wire("btn_back", "_back");
        });
    }

    // 一个带圆形触发器的 pref_yinfu 音符模板
    GameObject Note(string name, string key)
    {
        var go = Prefab(name, typeof(pref_yinfu), typeof(CircleCollider2D));
        go.GetComponent<pref_yinfu>().v_key = key;
        go.GetComponent<CircleCollider2D>().radius = 50;
        return go;
    }

    // 鼓垫 p_btnTack_pk：一排放在 y 处（跳动动画在本地 y 0 和 -30 之间），每键一个带触发框
    List<p_btnTack_pk> Pads(Transform parent, float y, List<string> keys, float[] x)
    {
        var row = Obj("Panel_btn", parent);
        row.transform.localPosition = new Vector3(0, y, 0);
        Resources.Register("_Pref/Ani_btn", Prefab("Ani_btn"));
        return keys.Select((k, i) =>
        {
            var pad = Obj("btn_" + k, row.transform, typeof(Image), typeof(BoxCollider2D), typeof(p_btnTack_pk));
            pad.transform.localPosition = new Vector3(x[i], 0, 0);
            pad.GetComponent<BoxCollider2D>().size = new Vector2(110, 200);
            var p = pad.GetComponent<p_btnTack_pk>();
            p._key = k;
            return p;
        }).ToList();
    }

    // 倒计时、节拍线和暂停、节拍器、重来、退出按钮；返回结算面板
    GameObject Round()
    {
        Obj("img_daojishi", null, typeof(Text), typeof(DG.Tweening.DOTweenAnimation));
        Set("img_paizi", Script is s_jiemu ? (object)Obj("img_paizi", null, typeof(pref_line)).GetComponent<pref_line>() : Obj("img_paizi", null, typeof(Image), typeof(pref_line)));
        Wire("btn_stop", "_stopAll", Named("btn_stop").GetComponent<Image>());
        Wire("btn_jiepai", "_btn_jiepaiClick");
        Wire("btn_restart", "_restart");
        Wire("btn_quit", "_quit");
        var end = Panel("_jiesuanPanel");
        Set("_jiesuanPanel", end);
        return end;
    }
}
