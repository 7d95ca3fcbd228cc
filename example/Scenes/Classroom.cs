// 场景表：课堂（选老师、班级、类型）、考级列表和考级、教学视频
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RenderHeads.Media.AVProVideo;

public partial class SceneBuilder
{
    /// <summary>A list item prefab: a Button with a child Text (and a child Image when marked).</summary>
    GameObject Item(string name, bool mark = false)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.AddComponent<Button>();
        Obj("Text", go.transform, typeof(Text));
        if (mark) Obj("img_active", go.transform, typeof(Image));
        return go;
    }

    static void Tables_Classroom()
    {
        Table("s_login_sTeacher", b => { b.Set("_model", b.Item("item_teacher")); b.Wire("btn_video", "_btn_Video"); b.Wire("btn_quit", "_quit"); });
        Table("s_login_sClass", b => { b.Set("_model", b.Item("item_class")); b.Wire("btn_video", "_btn_Video"); b.Wire("btn_back", "_gotoBackScene"); });
        Table("s_login_sType", b =>
        {
            b.Set("_model", b.Item("item_student", true)); b.Set("_panelMask", b.Hidden(b.Panel("_panelMask")));
            b.Wire("btn_lianxi", "_goNewScene", "LIANXI"); b.Wire("btn_kaoji", "_goNewScene", "KAOJI"); b.Wire("btn_pk", "_goNewScene", "PK");
            b.Wire("btn_jiaoxue", "_btn_Video", "JIAOXUEMOSHI"); b.Wire("btn_jiemu", "_btn_Video", "JINGQIAOTIYAN");
            b.Wire("btn_back", "_goBackScene");
        });
        Table("s_soundlist_kaoji", b =>
        {
            var s = (s_soundlist_kaoji)b.Script;
            (s._listModel, s._listBtn, s._listDian, s._btnYes, s._btnNo) = (new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<Sprite>(), new List<Sprite>());
            for (int i = 1; i <= 5; i++)
            {
                var item = b.Hidden(b.Obj("item_kaoji" + i, null, typeof(pref_sound_kaoji)));
                b.Set(item.GetComponent<pref_sound_kaoji>(), "_txtProgress", b.Text("_txtProgress", "", item.transform).gameObject);
                b.Set(item.GetComponent<pref_sound_kaoji>(), "_goKaojiOk", b.Hidden(b.Panel("_goKaojiOk", item.transform)));
                s._listModel.Add(item);
            }
            for (int i = 1; i <= 3; i++)
            {
                s._listBtn.Add(b.ButtonObj("btn_type" + i));
                s._btnYes.Add(Resources.Load<Sprite>("btn_type" + i + "_yes")); s._btnNo.Add(Resources.Load<Sprite>("btn_type" + i + "_no"));
                s._listDian.Add(b.Obj("dian" + i, null, typeof(Image)));
            }
            b.Wire("btn_pre", "_btnPre_click"); b.Wire("btn_next", "_btnNext_click"); b.Wire("btn_back", "go_back");
        });
        Table("s_kaoji", b =>
        {
            b.Set("_parentTrans", b.Obj("_parentTrans", null, typeof(LayoutElement)).GetComponent<RectTransform>());
            b.Set("_model", b.Prefab("kaoji4", typeof(pref_kaoji4))); b.Set("_model2", b.Prefab("kaoji3", typeof(pref_kaoji3))); b.Set("_model1", b.Prefab("kaoji2", typeof(pref_kaoji2)));
            foreach (var n in new[] { "_modelline", "_modelLineEnd" }) { var l = b.Prefab(n); b.Obj("Text", l.transform, typeof(Text)); b.Set(n, l); }
            b.Obj("img_daojishi", null, typeof(Image), typeof(DOTweenAnimation));
            b.Set("_panelMask", b.Panel("_panelMask")); b.Text("text_loadding", "", ((GameObject)b.Field("_panelMask")).transform);
            var over = b.Hidden(b.Panel("_panelMaskOver")); b.Set("_panelMaskOver", over);
            foreach (var r in new[] { "success", "fail" })
            {
                var bg = b.Hidden(b.Obj("img_over_bg_" + r, over.transform, typeof(Image)));
                b.Set("img_over_bg_" + r, bg.GetComponent<Image>());
                foreach (var t in new[] { "lev", "err", "right" }) b.Set("t_" + r + "_" + t, b.Text("t_" + r + "_" + t, "", bg.transform));
            }
            b.Set("img_erweima", b.Hidden(b.Obj("img_erweima", over.transform, typeof(Image))).GetComponent<Image>());
            foreach (var (n, m) in new[] { ("btn_restart", "_restart"), ("btn_baoming", "_baoming"), ("btn_lookError", "_lookError"), ("btn_back", "_goBack") })
                b.Wire(n, m).transform.SetParent(over.transform, false);
        });
        Table("s_teaVideo", b =>
        {
            var item = new GameObject("item_video", typeof(RectTransform));
            var v = item.AddComponent<model_pref_video>();
            b.Set(v, "_imgBg", b.ButtonObj("_imgBg", item.transform).GetComponent<Image>());
            b.Fill(v, 1);
            b.Set("_model", item);
            b.Set("_parentModel", b.Obj("_parentModel").GetComponent<RectTransform>());
            var play = b.Obj("_playControl", null, typeof(s_teaVideo_play)).GetComponent<s_teaVideo_play>();
            b.Set("_playControl", play);
            b.Set(play, "_panelMediaPlayer", b.Hidden(b.Panel("_panelMediaPlayer", play.transform)));
            var panel = play._panelMediaPlayer.transform;
            b.Set(play, "_MediaPlayer", b.Obj("_MediaPlayer", play.transform, typeof(MediaPlayer)).GetComponent<MediaPlayer>());
            b.Set(play, "_btnPlayOrPause", b.Wire("_btnPlayOrPause", "_btnPlayOrPause_click", null, play));
            b.Named("_btnPlayOrPause").transform.SetParent(panel, false);
            b.Wire("btn_close", "_btnClose", null, play).transform.SetParent(panel, false);
            b.Set(play, "_slider", b.Obj("_slider", panel, typeof(Slider)).GetComponent<Slider>());
            b.Set(play, "_playPos", b.Text("_playPos", "", panel));
            b.Set(play, "_finishText", b.Panel("_finishText", panel));
            b.Wire("btn_back", "_quit");
        });
    }
}
