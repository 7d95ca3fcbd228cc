// J18-J20: the class round with several drums, the first program round and the drum manager.
// Each round plays a 3 s silent WAV and a chart written here; the drums come from js_data_durm.json.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test runs a drum scene after a Setup action has written a silent song, a chart, the score
/// record and the drum list into the data folder. In the chart, each "time:key" pair becomes its
/// own track with one note. InZone waits for a live note to reach its perfect position. Row reads
/// the drum rows from top to bottom by their y position. The tests press keys, call _track for a
/// chosen drum, or click buttons, and then check rows, scores, rankings and the saved best score.
/// </summary>
public class DrumTests
{
    /// <summary>
    /// Two drums have state 1 and the third has 0, so two drums are connected at start.
    /// </summary>
    const string Drums = "[{\"durmID\":\"d1\",\"durmName\":\"一号鼓\",\"durmState\":1},{\"durmID\":\"d2\",\"durmName\":\"二号鼓\",\"durmState\":1},{\"durmID\":\"d3\",\"durmName\":\"三号鼓\",\"durmState\":0}]";

    // A song "t1" (3 s WAV, chart J with the notes "time:key ..."), its js_data record and the drums file.
    static Action<string> Setup(string notes, string drums = Drums) => dir =>
    {
        // Clearing the cached drum list makes the scene take its drums from the file written below
        // rather than from a previous test's list.
        p_GlobalVariable._listConnectDurm = null;
        p_GlobalVariable.GV_CurSound = new model_res { RES_ID = "t1", RES_MUSIC = "t.wav", RES_CONFIG_FILE_J = "t_j.json" };
        p_GlobalVariable.GV_CurDifficulty = 1;
        // For example, "900:34" becomes a track keyed "34" that holds one note at 900 with key
        // "34".
        var tracks = notes.Split(' ').Select(n => n.Split(':')).Select(n => "{\"_trackKey\":\"" + n[1] + "\",\"_trackList\":[{\"_yfTime\":" + n[0] + ",\"_yfKey\":\"" + n[1] + "\"}]}");
        File.WriteAllText(Play.Res(dir, "t_j.json"), "{\"_Name\":\"T\",\"_Speed\":120,\"_TrackList\":[" + string.Join(",", tracks) + "]}");
        var wav = new MemoryStream(); var w = new BinaryWriter(wav);
        // This is a PCM WAV header: the RIFF size is 36 header bytes plus the data, format 1 is
        // PCM, with one channel, 8000 samples and 8000 bytes a second, 1-byte blocks and 8-bit
        // samples.
        w.Write("RIFF".ToCharArray()); w.Write(36 + 24000); w.Write("WAVEfmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
        // 24000 bytes at 8000 a second last 3 s. 128 is the midpoint of unsigned 8-bit samples, so
        // the song is silent.
        w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8); w.Write("data".ToCharArray()); w.Write(24000); w.Write(Enumerable.Repeat((byte)128, 24000).ToArray());
        File.WriteAllBytes(Play.Res(dir, "t.wav"), wav.ToArray());
        Directory.CreateDirectory(Path.Combine(dir, "_datas/_users"));
        File.WriteAllText(Path.Combine(dir, "_datas/_users/js_data.json"), "[{\"RES_ID\":\"t1\",\"HIGHEST_SCORE_J\":0}]");
        File.WriteAllText(Path.Combine(dir, "_datas/_users/js_data_durm.json"), drums);
    };

    static bool InZone(Play p, string key) => p.Until(() => UnityEngine.Object.FindObjectsOfType<pref_yinfu>().Any(y => y.v_key == key && y._isPerfectPos), 8);
    /// <summary>
    /// Row 0 is the highest drum row on screen, because rows are sorted by descending local y.
    /// </summary>
    static string Row(int i) => UnityEngine.Object.FindObjectsOfType<model_durm>().OrderByDescending(m => m.transform.localPosition.y).ElementAt(i).txt_name.text;

    [Fact]
    public void J18_each_drums_hits_score_on_its_row_the_rows_rerank_and_the_end_ranks_every_drum()
    {
        var p = new Play("s_duoren", RuntimePlatform.WindowsEditor, Setup("900:34 2200:30 2600:37"));
        p.Wait(0.2f);
        Assert.Equal("链接人数：2人", p.Text("txtName"));
        Assert.Equal("一号鼓", Row(0));
        Assert.True(p.Until(() => UnityEngine.Object.FindObjectsOfType<pref_yinfu>().Any(y => y.v_key == "34"), 6));  // earlier than the trip time: sent at once
        Assert.True(InZone(p, "30"));
        p.Do("key A");
        // Key A hits the lane 30 note and gives one drum 10 points.
        Assert.True(p.Until(() => p_GlobalVariable._listSelectConnDurm.Any(d => d.durmScore == 10), 2));
        p.Do("click btn_restart");  // a restart mid-round starts every drum from zero
        p.Wait(0.1f);
        Assert.All(UnityEngine.Object.FindObjectsOfType<model_durm>(), m => Assert.Equal("分值：0", m.txt_score.text));
        Assert.True(InZone(p, "30"));
        // After these hits and the 37 hit, d2 leads with 20 and moves to the top row, d1 has 10,
        // and the round total is 30. The saved best score takes the top drum's 20, not the total.
        p.Do("call s_duoren _track d1 30", "call s_duoren _track d2 30", "call s_duoren _track d2 30");
        Assert.True(InZone(p, "37"));
        p.Do("call s_duoren _track d2 37");
        p.Wait(0.4f);
        Assert.Equal("二号鼓", Row(0));
        Assert.Equal("分值：20", UnityEngine.Object.FindObjectsOfType<model_durm>().First(m => m.txt_name.text == "二号鼓").txt_score.text);
        Assert.True(p.Until(() => p.Active("img_ranking(Clone)"), 5));
        Assert.Equal("30", p.Text("_txtTotalScore"));
        var ranks = UnityEngine.Object.FindObjectsOfType<pref_img_ranking>().OrderBy(r => r._stuOrder).Select(r => r._stuID + "=" + r._stuScore);
        Assert.Equal(new[] { "二号鼓=20", "一号鼓=10" }, ranks);
        Assert.Contains("\"HIGHEST_SCORE_J\":20", p.File("js_data.json"));
    }

    [Fact]
    public void J18_a_drum_past_the_twelve_rows_still_scores()
    {
        // Thirteen connected drums, one more than the twelve rows.
        string drums = "[" + string.Join(",", Enumerable.Range(1, 13).Select(i => "{\"durmID\":\"d" + i + "\",\"durmName\":\"d" + i + "\",\"durmState\":1}")) + "]";
        var p = new Play("s_duoren", RuntimePlatform.WindowsEditor, Setup("2200:30", drums));
        Assert.True(InZone(p, "30"));
        p.Do("call s_duoren _track d13 30");
        Assert.True(p.Until(() => p_GlobalVariable._listSelectConnDurm.First(d => d.durmID == "d13").durmScore == 10, 2));
    }

    [Fact]
    public void J18_fewer_than_two_selected_drums_start_no_round()
    {
        // The Replace sets d2's state to 0, which leaves a single connected drum.
        var p = new Play("s_duoren", RuntimePlatform.WindowsEditor, Setup("2200:30", Drums.Replace("\"durmState\":1},{\"durmID\":\"d2\",\"durmName\":\"二号鼓\",\"durmState\":1", "\"durmState\":1},{\"durmID\":\"d2\",\"durmName\":\"二号鼓\",\"durmState\":0")));
        p.Wait(0.5f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<model_durm>());
    }

    [Fact]
    public void J19_program_round_hits_centre_keys_bursts_side_notes_shows_the_result_and_restarts_the_same_notes()
    {
        var p = new Play("s_jiemu", before: Setup("900:34 2200:30 2300:31 2400:3a 2600:32"));
        Assert.True(InZone(p, "34"));  // earlier than the trip time: sent at once
        p.Do("key D");
        Assert.True(InZone(p, "30"));
        p.Do("key A");
        var s = (s_jiemu)p.Get<s_jiemu>();
        ParticleSystem left = Field<ParticleSystem>(s, "left_zhadan"), right = Field<ParticleSystem>(s, "right_zhadan");
        // No key is pressed for the side notes 31 and 3a. The test waits for the left and right
        // bursts to play instead.
        Assert.True(p.Until(() => left.isPlaying, 3));
        Assert.True(p.Until(() => right.isPlaying, 3));
        Assert.True(InZone(p, "32"));
        p.Do("key S");
        Assert.True(p.Until(() => p.Active("Image_light"), 5));
        // Three centre hits at 10 points each give 0 misses, 3 perfects and a score of 30.
        Assert.Equal(new[] { "0", "3", "30", "30" }, new[] { p.Text("txtMiss"), p.Text("txtPerfect"), p.Text("txtScore1"), p.Text("txtTotalScore1") });
        // a restart plays the same three centre notes again, not twice as many
        p.Do("click btn_restart");
        Assert.True(p.Until(() => p.Active("Image_light"), 8));
        // With no keys pressed, all three centre notes miss. The total stays 30 while the earned
        // score is 0.
        Assert.Equal(new[] { "3", "0", "0", "30" }, new[] { p.Text("txtMiss"), p.Text("txtPerfect"), p.Text("txtScore1"), p.Text("txtTotalScore1") });
    }

    [Fact]
    public void J20_the_round_opens_the_manager_a_click_toggles_a_drums_state_and_mark_and_back_returns_with_it()
    {
        var p = new Play("s_duoren", RuntimePlatform.WindowsPlayer, Setup("2200:30"));
        p.Do("click btn_durmManager");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_durmManager", 3));
        p.Wait(0.3f);
        // The first two drums have state 1 and show select1; the third shows select0.
        Assert.Equal(new[] { "select1", "select1", "select0" }, Marks());
        // Clicking the third and then the first button flips each drum's state and mark.
        p.Do("click _model(Clone)#2", "click _model(Clone)#0");
        Assert.Equal(new[] { "select0", "select1", "select1" }, Marks());
        p.Do("click btn_back");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_duoren", 3));
        p.Wait(0.2f);
        // Back in the round, the selected list holds exactly the drums now in state 1.
        Assert.Equal(new[] { "二号鼓", "三号鼓" }, p_GlobalVariable._listSelectConnDurm.Select(d => d.durmName));
        Assert.True(p.Until(() => p.Get<s_duoren>().audioMp3.isPlaying, 6));
        Assert.Equal("t", p.Get<s_duoren>().audioMp3.clip.name);  // the Windows build plays the chosen song
    }

    static string[] Marks() => UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Where(b => b.name == "_model(Clone)").Select(b => b.GetComponent<UnityEngine.UI.Image>().sprite.name).ToArray();
    /// <summary>
    /// Reads a public or non-public instance field by name. A wrong name gives a null FieldInfo,
    /// and the call throws.
    /// </summary>
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(o);
}
