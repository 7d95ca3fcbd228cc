// J33: the helpers, grouped by class (pTool, p_Func, p_Config, p_ble, NetMgr, p_Tookit, p_GameObjectPool).
// data/tone.mp3: sox -n -r 16000 -c 1 t.wav synth 1 sine 440 vol 0.5; lame -t -b 8 -m m t.wav tone.mp3
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// The static helpers are called directly, mostly after starting a Play so that the persistent data
/// folder exists, and the tests read back files under _datas/_res and _datas/_users or compare
/// returned values. The file tests cover path choice by extension and folder, the results for
/// missing files, and the score and attempt records stored as JSON lists. The others cover grading
/// and time formatting, key name tables, Bluetooth UUID forms, parsing an order reply, the choice
/// between a persistent and a streaming URL, and object reuse in the note pool. StreamingAssetsPath
/// is shared, so the test that changes it restores it in finally.
/// </summary>
public class HelperTests
{
    static string UserFile(Play p, string n) => Path.Combine(p.Persistent, "_datas/_users", n);

    [Fact]
    public void pTool_resolves_StreamingAssets_mm_res_first_then_the_user_or_resource_folder()
    {
        var p = new Play("s_main");
        string old = Settings.StreamingAssetsPath, sa = Path.Combine(p.Persistent, "sa");
        Directory.CreateDirectory(Path.Combine(sa, "mm_res"));
        File.WriteAllText(Path.Combine(sa, "mm_res", "a.mid"), "x");
        Settings.StreamingAssetsPath = sa;
        try
        {
            Assert.Equal("file://" + sa + "/mm_res/a.mid", pTool.tGetpath("a.mid", 1));
            Assert.Equal(Path.Combine(p.Persistent, "_datas/_res/b.mid"), pTool.tGetpath("b.mid", 3));
            Assert.Equal(Path.Combine(p.Persistent, "_datas/_users/b.json"), pTool.tGetpath("b.json", 1));
        }
        finally { Settings.StreamingAssetsPath = old; }
    }

    [Fact]
    public void pTool_reads_and_writes_by_extension()
    {
        var p = new Play("s_main");
        pTool.tWriteFileContent("a.json", "{}");
        pTool.tWriteFileContent("b.JSON", "B");      // exact ".json" only: the resource folder
        pTool.tWriteFileBytes("c.JSON", new byte[] { 1 }); // case ignored: the user folder
        pTool.tWriteFileBytes("d.mid", new byte[0]);
        Assert.Equal("{}", pTool.tReadFileContent("a.json"));
        Assert.True(File.Exists(Play.Res(p.Persistent, "b.JSON")));
        Assert.True(File.Exists(UserFile(p, "c.JSON")));
        Assert.False(pTool.tCheckPath("d.mid", 2)); // empty counts as missing
        Assert.True(pTool.tCheckPath("a.json", 1));
        // A missing text file reads as an empty string, while a missing binary file reads as null.
        Assert.Equal("", pTool.tReadFileContent("none.json"));
        Assert.Null(pTool.tReadFileBytes("none.mid"));
    }

    [Fact]
    public void pTool_tScoreManager_writes_only_a_higher_score_for_the_current_difficulty()
    {
        var p = new Play("s_main");
        pTool.tWriteFileContent(p_Config.data_data, "[{\"RES_ID\":\"s1\",\"HIGHEST_SCORE_J\":50,\"HIGHEST_SCORE_P\":50,\"HIGHEST_SCORE_K\":50},{\"RES_ID\":\"s2\",\"HIGHEST_SCORE_P\":0}]");
        p_GlobalVariable.GV_CurSound = new model_res { RES_ID = "s1" };
        p_GlobalVariable.GV_CurDifficulty = 2;
        // Difficulty 2 selects HIGHEST_SCORE_P. 70 beats 50 and is written, and 60 does not beat
        // 70 and is dropped. J, K and the s2 record stay untouched.
        pTool.tScoreManager(70);
        pTool.tScoreManager(60);
        var d = JsonMapper.ToObject<List<model_data>>(p.File(p_Config.data_data));
        Assert.Equal(new[] { 50, 70, 50, 0 }, new[] { d[0].HIGHEST_SCORE_J, d[0].HIGHEST_SCORE_P, d[0].HIGHEST_SCORE_K, d[1].HIGHEST_SCORE_P });
        p_GlobalVariable.GV_CurDifficulty = 3;
        pTool.tScoreManager(40);
        Assert.Equal(50, JsonMapper.ToObject<List<model_data>>(p.File(p_Config.data_data))[0].HIGHEST_SCORE_K);
    }

    [Fact]
    public void pTool_tKaojiJiesuanManager_counts_attempts_and_passes_of_the_class_and_song()
    {
        var p = new Play("s_main");
        pTool.tWriteFileContent(p_Config.data_data_kaoji, "[{\"RES_ID\":\"k1\",\"CLASS_ID\":\"c1\",\"TOTAL\":2,\"ADOPT\":1},{\"RES_ID\":\"k1\",\"CLASS_ID\":\"c2\",\"TOTAL\":0,\"ADOPT\":0}]");
        p_GlobalVariable.GV_curClass = new model_class { CLASS_ID = "c1" };
        p_GlobalVariable.GV_CurSound_kaoji = new model_res_kaoji { RES_ID = "k1" };
        // Each call adds one attempt to the c1/k1 record, and only the pass adds to ADOPT: TOTAL
        // goes from 2 to 4 and ADOPT from 1 to 2. The c2 record for the same song stays at 0.
        pTool.tKaojiJiesuanManager(true);
        pTool.tKaojiJiesuanManager(false);
        var d = JsonMapper.ToObject<List<model_data_kaoji>>(p.File(p_Config.data_data_kaoji));
        Assert.Equal(new[] { 4, 2, 0, 0 }, new[] { d[0].TOTAL, d[0].ADOPT, d[1].TOTAL, d[1].ADOPT });
    }

    [Fact]
    public void pTool_tDeleteLostFile_deletes_only_unlisted_videos()
    {
        var p = new Play("s_main");
        foreach (var f in new[] { "keep.mp4", "Gone.mp4", "cover.png" }) File.WriteAllText(Play.Res(p.Persistent, f), "x");
        // Names match case-sensitively, so Gone.mp4 is not covered by gone.mp4 and is deleted.
        // cover.png survives because only videos are removed.
        pTool.tDeleteLostFile(new model_video_list { resList = new List<model_video> { new model_video { MEDIA_NAME = "keep.mp4" }, new model_video { MEDIA_NAME = "gone.mp4" } } });
        Assert.Equal(new[] { "cover.png", "keep.mp4" }, Directory.GetFiles(Path.Combine(p.Persistent, "_datas/_res")).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal));
    }

    [Fact]
    public void pTool_NumToChinese_spells_digit_strings()
    {
        // The cases cover a zero inside the number, a zero in the tens place, an exact hundred
        // million, a full six-digit number, and empty input, which yields an empty string.
        Assert.Equal("拾贰", pTool.NumToChinese("12"));
        Assert.Equal("壹仟零伍", pTool.NumToChinese("1005"));
        Assert.Equal("壹万零拾", pTool.NumToChinese("10010"));
        Assert.Equal("壹亿", pTool.NumToChinese("100000000"));
        Assert.Equal("贰拾叁万肆仟伍佰陆拾柒", pTool.NumToChinese("234567"));
        Assert.Equal("", pTool.NumToChinese(""));
    }

    [Fact]
    public void pTool_tool_www_pc_mp3_turns_an_mp3_into_a_wav_beside_it()
    {
        var p = new Play("s_main");
        string mp3 = Play.Res(p.Persistent, "tone.mp3");
        File.Copy(Play.Data("tone.mp3"), mp3);
        AudioClip clip = null;
        // A coroutine needs a running MonoBehaviour, so this one runs on the scene's s_main. The
        // callback receives the loader, and the test takes its clip.
        p.Get<s_main>().StartCoroutine(pTool.tool_www_pc_mp3(mp3, w => clip = w.GetAudioClip()));
        Assert.True(p.Until(() => clip != null, 5));
        // The ranges allow for the padding an MP3 encoder adds around the one second.
        Assert.InRange(clip.length, 0.9f, 1.2f);
        using (var r = new NAudio.Wave.WaveFileReader(Path.ChangeExtension(mp3, "wav"))) Assert.InRange(r.TotalTime.TotalSeconds, 0.9, 1.2);
    }

    [Fact]
    public void p_Func_grades_filters_tracks_and_converts_time()
    {
        Assert.Equal(70, p_Func._jiesuan_score(7));
        int[] scores = { 0, 40, 41, 60, 61, 80, 81, 99, 100, 120 }, grades = { 1, 1, 2, 2, 3, 3, 4, 4, 5, 5 };
        // Against a maximum of 100, grade boundaries fall after 40, 60, 80 and 99, so 41 gives 2
        // and 100 gives 5. A maximum of 0 gives grade 1.
        Assert.Equal(grades, scores.Select(s => p_Func._jiesuan_leve(s, 100)));
        Assert.Equal(1, p_Func._jiesuan_leve(10, 0));
        var notes = new[] { "31", "33", "30", "3a", "38", "35", "39" }.Select(k => new midiYinfu { _yfKey = k }).ToList();
        // The filter removes notes from the list in place. Of the seven keys, only 30, 35 and 39
        // remain, in their original order.
        p_Func._filterMidiTrack(notes);
        Assert.Equal(new[] { "30", "35", "39" }, notes.Select(n => n._yfKey));
        Assert.Equal("02:05", p_Func._convertTime(125.4f));
        // 3725 s is 1 h 2 min 5 s and shows as 02:05, so hours are dropped. 59.6 s rounds up to
        // 01:00, and 125.4 s rounds down to 02:05.
        Assert.Equal("02:05", p_Func._convertTime(3725));
        Assert.Equal("01:00", p_Func._convertTime(59.6f));
    }

    [Fact]
    public void p_Config_key_names_match_the_lanes_and_the_program_keys()
    {
        Assert.Equal(p_Config._keyList_Val, p_Config._keyList.Select(p_Config._get_keyList_value));
        foreach (var k in p_Config._keyList_jiemu.Except(p_Config._keyList)) Assert.Equal("yf_Jiemu" + k, p_Config._get_keyList_value(k));
        // The lookup is case-sensitive: "3A" has no entry and gives an empty string.
        Assert.Equal("", p_Config._get_keyList_value("3A"));
    }

    [Fact]
    public void p_ble_expands_short_uuids_and_compares_ignoring_case()
    {
        // A four-digit short id is placed into the Bluetooth base UUID, while a three-character id
        // is returned unchanged.
        Assert.Equal("0000fff0-0000-1000-8000-00805f9b34fb", p_ble.FullUUID(p_Config._BLEservive));
        Assert.Equal("fff", p_ble.FullUUID("fff"));
        // A short id matches its full form, and two full forms match despite differing letter
        // case.
        Assert.True(p_ble._isEqual("FFF1", "0000FFF1-0000-1000-8000-00805F9B34FB"));
        Assert.False(p_ble._isEqual("fff1", "fff1"));
        Assert.True(p_ble._isEqual("0000fff0-0000-1000-8000-00805F9B34FB", "0000FFF0-0000-1000-8000-00805f9b34fb"));
    }

    [Fact]
    public void NetMgr_JsonToObject_reads_the_order_reply()
    {
        var net = new GameObject("net").AddComponent<NetMgr>();
        var r = net.JsonToObject("{\"code\":\"200\",\"msg\":\"ok\",\"datas\":{\"appid\":\"wx1\",\"partnerid\":\"p\",\"prepayid\":\"pre\",\"package\":\"Sign=WXPay\",\"noncestr\":\"n\",\"timestamp\":1700000000,\"sign\":\"S\"}}");
        Assert.Equal(new[] { "200", "ok", "wx1", "pre", "Sign=WXPay", "1700000000", "S" }, new[] { r.code, r.msg, r.datas.appid, r.datas.prepayid, r.datas.package, r.datas.timestamp, r.datas.sign });
        r = net.JsonToObject("{\"code\":\"400\",\"msg\":\"bad\",\"datas\":null}");
        Assert.Equal("400", r.code);
        // A null datas still yields a datas object, whose fields are null.
        Assert.Null(r.datas.prepayid);
    }

    [Fact]
    public void p_Tookit_prefers_the_persistent_copy_of_a_file()
    {
        var p = new Play("s_main");
        // The private _updateRoot is read through reflection so the test can place a file where
        // the persistent copy is looked for.
        string root = (string)typeof(p_Tookit).GetField("_updateRoot", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        // A fresh GUID name cannot match a leftover file, so the first call must return the
        // StreamingAssets URL.
        string name = "tk" + Guid.NewGuid().ToString("N") + ".json";
        Assert.Equal("file://" + Settings.StreamingAssetsPath + "/" + name, p_Tookit.tool_UrlCombine(name));
        p_Tookit.tool_ReWriteFile_text(root + "/" + name, "v");
        // Once the file exists under _updateRoot, the URL points there instead. The finally block
        // deletes it so later tests start without it.
        try { Assert.Equal("file://" + root + "/" + name, p_Tookit.tool_UrlCombine(name)); }
        finally { File.Delete(root + "/" + name); }
    }

    [Fact]
    public void p_GameObjectPool_reuses_notes_by_key_and_by_drum()
    {
        var p = new Play("s_main");
        GameObject tpl;
        using (Engine.Building()) { tpl = new GameObject("yf_LG"); tpl.AddComponent<pref_yinfu>().v_key = "30"; }
        p.Do("add Pool p_GameObjectPool");
        var pool = p.Get<p_GameObjectPool>();
        // The template is added to listmodel before any frame runs, so the pool has it by the
        // first _pool_get.
        pool.listmodel.Add(tpl);
        p.Wait(0.05f);
        Assert.Null(pool._pool_get("32"));
        var a = pool._pool_get("30");
        pool._pool_set("30", a);
        // Returning an object deactivates it, and the next get for that key hands back the same
        // object, reactivated.
        Assert.False(a.activeSelf);
        Assert.Same(a, pool._pool_get("30"));
        Assert.True(a.activeSelf);
        pool._pool_set(a, "A", 1);
        // With a drum name and number, a get for drum A number 2 does not receive the object
        // stored for A number 1, while a get for A number 1 reuses it.
        Assert.NotSame(a, pool._pool_get("30", "A", 2));
        Assert.Same(a, pool._pool_get("30", "A", 1));
    }
}
