// J13-J17: the setup screen and the single-drum rounds, on short charts written into the resource folder.
using System;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    // A chart: key@ms pairs, one track each.
    internal static string Chart(params string[] notes) => JsonMapper.ToJson(new
    {
        _Name = "Test Song", _Speed = 120,
        _TrackList = notes.Select(n => new { _trackKey = n.Split('@')[0], _trackList = new[] { new { _yfTime = int.Parse(n.Split('@')[1]), _yfKey = n.Split('@')[0] } } }).ToArray()
    });

    // A silent 8 kHz 8-bit mono WAV (the stand-in reads RIFF whatever the name).
    internal static byte[] Wav(double seconds)
    {
        // One byte per sample at 8000 Hz. For example, 2.5 s gives 20000 data bytes.
        int n = (int)(seconds * 8000);
        var m = new MemoryStream(); var w = new BinaryWriter(m);
        // The RIFF size is 36 + n: 4 bytes for WAVE, 24 for the fmt chunk, and 8 for the data
        // header. Format 1 is PCM, with one channel.
        w.Write("RIFF".ToCharArray()); w.Write(36 + n); w.Write("WAVEfmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
        // The byte rate is 8000 × 1 channel × 1 byte, and the block align is 1. The value 128 is
        // the silent midpoint of unsigned 8-bit samples.
        w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8); w.Write("data".ToCharArray()); w.Write(n); w.Write(Enumerable.Repeat((byte)128, n).ToArray());
        return m.ToArray();
    }

    internal static Play Round(string scene, int moshi, int lev, string chart, string type = "LIANXI", RuntimePlatform pf = RuntimePlatform.Android, Action<string> more = null) =>
        new Play(scene, pf, dir =>
        {
            // The extra callback runs first, so the round settings below override anything it
            // sets.
            more?.Invoke(dir);
            p_Config._moshi = moshi;
            // These fields are static and outlive earlier tests, so each one is reset here.
            p_mp3Play.pause = false;
            p_GlobalVariable.GV_CurDifficulty = lev;
            p_GlobalVariable.GV_CurType = type;
            p_GlobalVariable._listConnectDurm = null;
            // All three chart files name t.json, so the same chart plays at every difficulty.
            p_GlobalVariable.GV_CurSound = new model_res { RES_ID = "t1", RES_NAME = "Test", RES_SPEED = 120, RES_MUSIC = "t.mp3", RES_CONFIG_FILE_J = "t.json", RES_CONFIG_FILE_P = "t.json", RES_CONFIG_FILE_K = "t.json" };
            SceneBuilder.ClipSeconds = 2.8f;
            File.WriteAllText(Play.Res(dir, "t.json"), chart);
            File.WriteAllBytes(Play.Res(dir, "t.mp3"), Wav(2.5));
            string users = Path.Combine(dir, "_datas/_users");
            Directory.CreateDirectory(users);
            File.WriteAllText(Path.Combine(users, "js_wx_userinfo.json"), "{\"wx_nickName\":\"drummer\",\"wx_nickHead\":\"http://x/none.png\"}");
            // Best scores start at zero, so any scored round becomes the new best in js_data.json.
            File.WriteAllText(Path.Combine(users, "js_data.json"), "[{\"RES_ID\":\"t1\",\"HIGHEST_SCORE_J\":0,\"HIGHEST_SCORE_P\":0,\"HIGHEST_SCORE_K\":0}]");
        });

    /// <summary>
    /// First throws if no pad has this key, which fails the test with an exception.
    /// </summary>
    static p_btnTack Pad(string key) => UnityEngine.Object.FindObjectsOfType<p_btnTack>().First(t => t._key == key);
    // Strike when the key's note sits in its pad.
    static void StrikeWhenIn(Play p, string key, string command)
    {
        // The `n &&` test uses Unity's bool conversion to skip destroyed notes. It waits for a
        // live note in state 1 inside the pad.
        Assert.True(p.Until(() => Pad(key).listTriggerEnter.Any(n => n && n.state == 1), 10), "no note reached pad " + key);
        p.Do(command);
    }
    static void Result(Play p, string miss, string perfect, string score, string total, string grade)
    {
        // The results panel must appear within 10 s. Then the miss, perfect, score and total texts
        // and the grade sprite name are compared together.
        Assert.True(p.Until(() => p.Active("_jiesuanPanel"), 10));
        Assert.Equal(new[] { miss, perfect, score, total }, new[] { p.Text("txtMiss"), p.Text("txtPerfect"), p.Text("txtScore1"), p.Text("txtTotalScore1") });
        Assert.Equal(grade, p.Obj("ImgLevel").GetComponent<Image>().sprite.name);
    }
    /// <summary>
    /// Reads a best-score field from the single song record.
    /// </summary>
    static int Best(Play p, string field) => (int)JsonMapper.ToObject(p.File("js_data.json"))[0][field];

    [Fact]
    public void J13_setup_shows_the_song_keeps_difficulty_and_style_and_starts_the_mode_scene()
    {
        var p = Round("s_duorenSelect", 2, 1, Chart(), "JIEMU");
        p.Wait(0.3f);
        Assert.Equal(new[] { "Test", "120", "节目模式", "drummer" }, new[] { p.Text("txt_name"), p.Text("txt_speed"), p.Text("txt_mode"), p.Text("user_name") });
        p.Do("click btn_kunnan", "click btn_zidong");
        // The hard button sets difficulty 3, and the automatic button sets mode 0.
        Assert.Equal(3, p_GlobalVariable.GV_CurDifficulty);
        Assert.Equal(0, p_Config._moshi);
        Assert.Equal("kunnan_1", p.Obj("btn_kunnan").GetComponent<Image>().sprite.name);
        Assert.Equal("jiandan_0", p.Obj("btn_jiandan").GetComponent<Image>().sprite.name);
        Assert.Equal("sp_yesselct", p.Obj("btn_zidong").GetComponent<Image>().sprite.name);
        p.Do("click btn_start");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_jiemu_new", 4));
    }

    [Fact]
    public void J14_manual_practice_round_hits_a_pad_strike_counts_a_miss_once_and_saves_the_best()
    {
        // The first note is struck and the second left alone. That gives 1 miss, 1 perfect and 10
        // of 20 points at 10 per note, graded c. Difficulty 2 saves to HIGHEST_SCORE_P.
        var p = Round("s_danren_new", 1, 2, Chart("30@900", "34@1300"));
        StrikeWhenIn(p, "30", "click pad_30");
        Assert.NotEmpty(p.Text("btn_ble_text"));  // the drum's status shows in every mode
        // the metronome sounds once a beat (0.5 s at speed 120) while the song plays, not while paused
        var song = p.Obj("_clip_mp3").GetComponent<AudioSource>();
        var paizi = p.Obj("_clip_paizi").GetComponent<AudioSource>();
        // Counts off-to-playing changes of the metronome source. The condition always returns
        // false, so Until runs for the whole window.
        int Ticks(float seconds) { int n = 0; bool was = paizi.isPlaying; p.Until(() => { if (paizi.isPlaying && !was) n++; was = paizi.isPlaying; return false; }, seconds); return n; }
        p.Do("click btn_pause");
        Assert.Equal(0, Ticks(0.6f));
        p.Do("click btn_pause");
        float from = song.time;
        int ticks = Ticks(0.6f);
        // At speed 120 a beat is 0.5 s. For example, song time 1.1 → 1.7 crosses one beat
        // boundary: (int)3.4 − (int)2.2 = 3 − 2 = 1 tick.
        Assert.Equal((int)(song.time / 0.5f) - (int)(from / 0.5f), ticks);
        Assert.True(ticks >= 1);
        Result(p, "1", "1", "10", "20", "c");
        Assert.Equal(10, Best(p, "HIGHEST_SCORE_P"));
    }

    [Fact]
    public void J14_smart_mode_drum_data_strikes_and_auto_mode_hits_by_itself()
    {
        var p = Round("s_danren_new", 2, 1, Chart("32@900", "39@1300"));
        // In mode 2 a drum data message strikes instead of a click. Difficulty 1 saves to
        // HIGHEST_SCORE_J.
        StrikeWhenIn(p, "32", "java BluetoothController OnDisPlayData 1");
        Result(p, "1", "1", "10", "20", "c");
        Assert.Equal(10, Best(p, "HIGHEST_SCORE_J"));

        p = Round("s_danren_new", 0, 3, Chart("30@900", "37@1300"));
        // Mode 0 hits both notes by itself: no misses, 20 of 20 and grade s. Difficulty 3 saves to
        // HIGHEST_SCORE_K.
        Result(p, "0", "2", "20", "20", "s");
        Assert.Equal(20, Best(p, "HIGHEST_SCORE_K"));
    }

    [Fact]
    public void J15_program_round_counts_pad_misses_and_side_notes_burst()
    {
        var p = Round("s_jiemu_new", 1, 1, Chart("30@900", "32@1200", "31@1300"), "JIEMU");
        StrikeWhenIn(p, "30", "click pad_30");
        // The note on key 32 must start the left burst animation within 5 s.
        Assert.True(p.Until(() => UnityEngine.Object.FindObjectsOfType<p_xuliezhen>().Any(x => x.name == "_leftZhadan" && x.isPlaying), 5));
        Result(p, "1", "1", "10", "20", "c");
        // The miss is also counted on the first selected connected drum.
        Assert.Equal(1, p_GlobalVariable._listSelectConnDurm[0].durmMiss);
    }

    [Fact]
    public void J16_pk_round_pad_strike_hands_on_the_drum_and_misses_at_the_lane_end()
    {
        // The PK round runs on the WindowsEditor platform. Its notes come late enough to travel
        // the lane first.
        var p = Round("s_danren", 1, 1, Chart("30@2200", "34@2500"), "PK", RuntimePlatform.WindowsEditor);
        var pad = UnityEngine.Object.FindObjectsOfType<p_btnTack_pk>().First(t => t._key == "30");
        // Here notes are pref_yinfu objects. The strike waits until key 30's note reports the
        // perfect position.
        Assert.True(p.Until(() => UnityEngine.Object.FindObjectsOfType<pref_yinfu>().Any(y => y.v_key == "30" && y._isPerfectPos), 10));
        p.Do("click pad_30");
        Assert.Equal("durm0", pad._stuID);
        Result(p, "1", "1", "10", "20", "c");
        Assert.Equal(10, Best(p, "HIGHEST_SCORE_J"));
        // a note earlier than the lane's trip time is sent at once and can still be missed
        p = Round("s_danren", 1, 1, Chart("34@900"), "PK", RuntimePlatform.WindowsEditor);
        // The lone note at 900 ms is never struck, so the round ends with one miss.
        Assert.True(p.Until(() => p.Active("_jiesuanPanel"), 10));
        Assert.Equal("1", p.Text("txtMiss"));
    }

    [Fact]
    public void J17_test_round_plays_the_shipped_chart_and_restart_keeps_the_bluetooth_controller()
    {
        // The empty chart given here is not what plays. A note still reaches pad 30, as the strike
        // below needs.
        var p = Round("s_danren_test", 2, 1, Chart());
        var ble = p.Get<BluetoothController>();
        StrikeWhenIn(p, "30", "click pad_30");
        Result(p, "1", "1", "10", "20", "c"); // the perfect box counts every hit, though the later miss reset the combo
        p.Do("click btn_restart");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_danren_test", 4));
        // Unity's overloaded != reports destroyed objects as null. So this checks the controller
        // taken before the restart survived the reload.
        Assert.True(ble != null);
    }
}
