// 场景表：单鼓的设置和各轮（s_duorenSelect, s_danren_new, s_jiemu_new, s_danren, s_danren_test）
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public partial class SceneBuilder
{
    /// <summary>
    /// Lanes from left to right. Index i pairs with p_Config._keyList[i] and with s_cos[i].
    /// </summary>
    static readonly string[] s_lanes = { "line_lg", "line_lz", "line_ld", "line_rd", "line_rz", "line_rg" };
    /// <summary>
    /// Field names read as floats, one per lane. The list is mirrored, so lanes 0 and 5, 1 and 4,
    /// and 2 and 3 share a value and the pad heights are symmetric.
    /// </summary>
    static readonly string[] s_cos = { "cos30", "cos32", "cos34", "cos34", "cos32", "cos30" };
    /// <summary>Seconds of the silent clip that s_danren (editor) and s_danren_test play.</summary>
    public static float ClipSeconds = 6;

    // 直接打开时（没经过歌曲列表的 Go）：js_res.json 的第一首歌，难度 1
    static void CurSong()
    {
        // The song list is read only when no song is chosen yet and pTool.tCheckPath(data_res, 1)
        // passes. FirstOrDefault leaves GV_CurSound null for an empty list.
        if (p_GlobalVariable.GV_CurSound == null && pTool.tCheckPath(p_Config.data_res, 1))
            p_GlobalVariable.GV_CurSound = JsonMapper.ToObject<List<model_res>>(pTool.tReadFileContent(p_Config.data_res)).FirstOrDefault();
        // A difficulty of 0 counts as unset and becomes 1.
        if (p_GlobalVariable.GV_CurDifficulty == 0) p_GlobalVariable.GV_CurDifficulty = 1;
    }
    /// <summary>
    /// Mono clip at 44100 Hz with ClipSeconds × 44100 samples; with the default of 6 seconds that
    /// is 264600 samples. No sample data is written here.
    /// </summary>
    static AudioClip Silent(string name) => AudioClip.Create(name, (int)(ClipSeconds * 44100), 1, 44100, false);

    /// <summary>
    /// Creates the SpawnPool object and adds one PrefabPool per prefab, in argument order. It then
    /// Sets the pool under field and returns it so callers can keep using it.
    /// </summary>
    SpawnPool Pool(string field, params GameObject[] prefabs)
    {
        var pool = Obj(field, null, typeof(SpawnPool)).GetComponent<SpawnPool>();
        foreach (var p in prefabs) pool._perPrefabPoolOptions.Add(new PrefabPool(p.transform));
        Set(field, pool);
        return pool;
    }
    GameObject Note(string name, params Type[] comps)
    {
        // Append builds a new array, so the caller's comps stay as they are. Every note prefab
        // gets a CircleCollider2D of radius 40 on top of them.
        var go = Prefab(name, comps.Append(typeof(CircleCollider2D)).ToArray());
        go.GetComponent<CircleCollider2D>().radius = 40;
        return go;
    }

    // 滚动的轮：六条轨道从 y 100 往下走，音符到点时在轨道起点上方 cos×_jianju，那里放同键的按键（p_btnTack）
    List<p_btnTack> Lanes(string strike, params GameObject[] more)
    {
        Set("_wordTrans", Root("_wordTrans").transform);
        var pads = new List<p_btnTack>();
        for (int i = 0; i < 6; i++)
        {
            string key = p_Config._keyList[i];
            // Lanes are 200 apart around 0: i = 0 gives x -500 and i = 5 gives 500.
            float x = -500 + 200 * i;
            var lane = Obj(s_lanes[i]).transform;
            lane.localPosition = new Vector3(x, 100);
            Set(s_lanes[i], lane);
            var pad = ButtonObj("pad_" + key);
            // The cast throws unless Field returns a boxed float. Example: a cos value of 0.8 with
            // _jianju 300 puts the pad at y 100 + 240 = 340.
            pad.transform.localPosition = new Vector3(x, 100 + (float)Field(s_cos[i]) * p_Config._jianju);
            pad.AddComponent<CircleCollider2D>().radius = 40;
            var t = pad.AddComponent<p_btnTack>();
            t._key = key;
            pads.Add(t);
            // With strike null, each pad is wired to OnClickAni with null and its own p_btnTack.
            // Otherwise it is wired to the strike method with its key.
            if (strike == null) Wire(pad.name, "OnClickAni", null, t); else Wire(pad.name, strike, key);
        }
        Set("line_lines", Obj("line_lines").transform);
        ((Transform)Field("line_lines")).localPosition = new Vector3(0, 100);
        Set("_btnTackList", pads);
        // Select is lazy: the note prefabs are built only when the ToArray on the next line
        // enumerates the query, so each is created once. Pool order is the six notes, then the
        // extra prefabs, then zyf_line and stars.
        var notes = p_Config._keyList_Val.Select(n => Note("z" + n, typeof(zpref_yinfu)));
        Pool("_pool", notes.Concat(more).Append(Prefab("zyf_line", typeof(zpref_line))).Append(Prefab("stars")).ToArray());
        Set("_perfectLianji", Text("_perfectLianji", "").transform);
        Set("_lineXuanzhuan", Obj("_lineXuanzhuan", null, typeof(DOTweenAnimation)).transform);
        // The result panel starts hidden. Every round built with Lanes gets the same pause,
        // restart and quit wiring.
        Set("_jiesuanPanel", Hidden(Panel("_jiesuanPanel")));
        Wire("btn_pause", "btn_pause");
        Wire("btn_restart", "restartPlay");
        Wire("btn_quit", "quit");
        return pads;
    }

    /// <summary>
    /// Each round table calls CurSong first, so a song and a difficulty exist even when the scene
    /// is opened directly.
    /// </summary>
    static void Tables_Rounds()
    {
        Table("s_duorenSelect", b =>
        {
            CurSong();
            var levs = new[] { "jiandan", "putong", "kunnan" };
            // Levels pass i + 1: jiandan 1, putong 2, kunnan 3. ToList runs the lambda right away.
            // Each button's Image takes the sprite _Ui/_yule/<name>_0, and btnLevlist keeps the
            // images in that order.
            b.Set("btnLevlist", levs.Select((n, i) =>
            {
                var im = b.Wire("btn_" + n, "_btnLev_click", i + 1).GetComponent<Image>();
                im.sprite = Resources.Load<Sprite>("_Ui/_yule/" + n + "_0");
                return im;
            }).ToList());
            var modes = new[] { "btn_zidong", "btn_shoudong", "btn_zhineng" };
            // Modes pass their index: zidong 0, shoudong 1, zhineng 2.
            for (int i = 0; i < 3; i++) b.Wire(modes[i], "_changeMode", i);
            b.Wire("btn_start", "_btnStart_click");
            b.Set("user_vip", b.Hidden(b.Panel("user_vip")));
            b.Wire("btn_return", "_btnReturn_click");
        });
        Table("s_danren_new", b =>
        {
            CurSong();
            // list_circle holds the six pads' colliders in lane order, taken from the p_btnTack
            // list that Lanes returns.
            b.Set("list_circle", b.Lanes("_track_hand").Select(p => p.GetComponent<CircleCollider2D>()).ToList());
            b.Wire("btn_jiepai", "btn_jiepaiControl");
            var paizi = b.Obj("_clip_paizi", null, typeof(AudioSource)).GetComponent<AudioSource>();
            (paizi.playOnAwake, paizi.clip) = (false, AudioClip.Create("paizi", 4410, 1, 44100, false));
            b.Set("_clip_paizi", paizi);
            b.Set("user_vip", b.Hidden(b.Panel("user_vip")));
        });
        Table("s_jiemu_new", b =>
        {
            CurSong();
            // The five zyf_Jiemu prefabs go into the pool after the six notes. strike is null, so
            // the pads are wired to OnClickAni.
            b.Lanes(null, new[] { "31", "33", "36", "38", "3a" }.Select(k => b.Prefab("zyf_Jiemu" + k, typeof(zpref_yinfu))).ToArray());
            b.Set("line_left", b.Obj("line_left").transform);
            b.Set("line_right", b.Obj("line_right").transform);
            ((Transform)b.Field("line_left")).localPosition = new Vector3(-800, 100);
            ((Transform)b.Field("line_right")).localPosition = new Vector3(800, 100);
            foreach (var side in new[] { "_leftZhadan", "_rightZhadan" })
            {
                var x = b.Obj(side, null, typeof(Image), typeof(p_xuliezhen)).GetComponent<p_xuliezhen>();
                // Each side effect draws into its own Image and has two frames, so one Play shows
                // zhadan_1 and then zhadan_2.
                x.animRenderer = x.GetComponent<Image>();
                x.SpriteArray = new[] { Resources.Load<Sprite>("_Ui/zhadan_1"), Resources.Load<Sprite>("_Ui/zhadan_2") };
                b.Set(side, x);
            }
        });
        Table("s_danren_test", b =>
        {
            CurSong();
            b.Lanes("_track");
            var clip = b.Obj("_clip_mp3", null, typeof(AudioSource)).GetComponent<AudioSource>();
            // The song clip is silent and lasts ClipSeconds.
            clip.clip = Silent("dawangjiaowolaixunshan");
            b.Set("_clip_mp3", clip);
            b.Wire("btn_jiepai", "btn_jiepaiControl");
        });
        // PK（编辑器）：pref_yinfu 从起点走到终点（_TripTime），按键 p_btnTack_pk 放在每条轨道的 95% 处
        Table("s_danren", b =>
        {
            CurSong();
            Resources.Register("_Music/0_1_4", Silent("0_1_4"));
            Resources.Register("_Pref/Ani_btn", b.Prefab("Ani_btn"));
            var parent = b.Obj("_transParent").transform;
            b.Set("_transParent", parent);
            var pads = new List<p_btnTack_pk>();
            var notes = new List<GameObject>();
            for (int i = 0; i < 6; i++)
            {
                // Note i is named after _keyList_Val[i] and keyed by _keyList[i]. v_posS and
                // v_posE are read below, after _set_yinfuPos_danren has been called on the note.
                var yf = b.Note(p_Config._keyList_Val[i], typeof(pref_yinfu));
                var n = yf.GetComponent<pref_yinfu>();
                n.v_key = p_Config._keyList[i];
                pref_yinfuPos._set_yinfuPos_danren(n);
                notes.Add(yf);
                var pos = b.Obj("pos_" + n.v_key, parent).transform;
                // 0.95 of the way from start to end: with start (0,0) and end (0,-1000), the
                // holder lands at (0,-950).
                pos.localPosition = Vector3.Lerp(n.v_posS, n.v_posE, 0.95f);
                // The pad is parented to the pos_<key> holder under _transParent, so it sits at
                // that point.
                var pad = b.ButtonObj("pad_" + n.v_key, pos);
                // Pad colliders here have radius 50, larger than the notes' 40. img_track_bg is
                // the pad's own Image.
                pad.AddComponent<CircleCollider2D>().radius = 50;
                var t = pad.AddComponent<p_btnTack_pk>();
                t._key = n.v_key;
                t.img_track_bg = pad.GetComponent<Image>();
                // OnClickAni receives durm0 and this pad's p_btnTack_pk.
                b.Wire(pad.name, "OnClickAni", "durm0", t);
                pads.Add(t);
            }
            b.Set("_btnTackList", pads);
            // The pool holds only the six notes, in key order, under the name _SpawnPool.
            b.Pool("_SpawnPool", notes.ToArray());
            b.Set("_GOlianji", b.Text("_GOlianji", "").gameObject);
            var count = b.Text("img_daojishi", "").gameObject;
            count.AddComponent<DOTweenAnimation>();
            b.Panel("Panel_top");
            var result = b.Hidden(b.Panel("_jiesuanPanel"));
            b.Set("_jiesuanPanel", result);
            b.Obj("Image_light", result.transform, typeof(DOTweenAnimation));
            // btn_stop's own Image, found through Named, is passed to _stopAll.
            b.Wire("btn_stop", "_stopAll", b.Named("btn_stop").GetComponent<Image>());
            b.Wire("btn_jiepai", "_btn_jiepaiClick");
            b.Wire("btn_restart", "_restart");
            b.Wire("btn_quit", "_quit");
        });
    }
}
