// J21-J25: classroom choice, the exam list and the exam, teaching videos and their player, through the example.
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClassroomTests
{
    /// <summary>
    /// This makes sure _datas/_users exists under dir and returns the path of name inside it.
    /// </summary>
    static string User(string dir, string name) { var d = Path.Combine(dir, "_datas/_users"); Directory.CreateDirectory(d); return Path.Combine(d, name); }
    static Image Img(string name) => Commands.Object(name).GetComponent<Image>();

    [Fact]
    public void J21_sign_in_lists_teachers_classes_students_then_the_exam_list_and_keeps_both_video_lists()
    {
        // old.mp4 is planted beside lesson1.mp4 and show1.mp4. The asserts below expect the
        // sign-in to keep those two and delete old.mp4.
        var p = new Play("s_login_sTeacher", before: dir => { p_GlobalVariable.GV_jigouName = null; foreach (var f in new[] { "lesson1.mp4", "show1.mp4", "old.mp4" }) File.WriteAllText(Play.Res(dir, f), "x"); });
        Assert.True(p.Until(() => p.Active("go_pparent")));
        p.Do("click btn_tongyi", "click btn_wxLogin");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_login_sTeacher", 25));
        Assert.True(File.Exists(Play.Res(p.Persistent, "lesson1.mp4")) && File.Exists(Play.Res(p.Persistent, "show1.mp4")));
        Assert.False(File.Exists(Play.Res(p.Persistent, "old.mp4")));
        Assert.True(p.Until(() => p.Active("item_teacher(Clone)")));
        // findteainfo.do answers with the teachers.json entry for the ORG_ID that the login took
        // from users.json, using its "*" record when the UNIONID has none.
        Assert.Equal("Test School", p.Text("_txtName"));
        Assert.Equal("Teacher Wang", p.Obj("item_teacher(Clone)#1").GetComponentInChildren<Text>().text);
        p.Do("click item_teacher(Clone)#1");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_login_sClass", 5));
        // For Teacher Wang, the test only checks that a tip appears. Back then returns to the
        // teacher list.
        Assert.True(p.Until(() => p.Text("_txtTip") != ""));
        p.Do("click btn_back");
        Assert.True(p.Until(() => p.Active("item_teacher(Clone)"), 5));
        p.Do("click item_teacher(Clone)#0");
        Assert.True(p.Until(() => p.Active("item_class(Clone)"), 5));
        // The heading joins the school and the teacher with a slash.
        Assert.Equal("Test School/Teacher Li", p.Text("_txtName"));
        p.Do("click item_class(Clone)#0");
        Assert.True(p.Until(() => p.Active("item_student(Clone)"), 5));
        Assert.Equal("Xiao Hong", p.Obj("item_student(Clone)#0").GetComponentInChildren<Text>().text);
        Assert.True(p.Obj("item_student(Clone)#0").transform.Find("img_active").gameObject.activeSelf);
        Assert.False(p.Obj("item_student(Clone)#1").transform.Find("img_active").gameObject.activeSelf);
        p.Do("click btn_kaoji");
        Assert.True(p.Until(() => p.Active("item_kaoji1"), 5));
        Assert.Equal("Exam 01", p.Text("txt_name"));
        Assert.Equal("0", p.Text("txt_Count"));
    }

    /// <summary>
    /// This builds the exam list from the server's lists/kaoji.json and gives each exam one record
    /// per class, c01 and c02. Only c01's k01 record takes total and adopt; every other record has
    /// TOTAL 9 and ADOPT 0. Example: Kaojilist(3, 2) shows 3 and 2 on k01 for the current class
    /// c01.
    /// </summary>
    static Play Kaojilist(int total, int adopt) => new Play("s_soundlist_kaoji", before: dir =>
    {
        p_GlobalVariable.GV_curClass = new model_class { CLASS_ID = "c01", CLASS_NAME = "Class 1" };
        var res = JsonMapper.ToObject<model_res_kaoji[]>(File.ReadAllText(Path.Combine(Play.Server.DataDir, "lists/kaoji.json")));
        File.WriteAllText(User(dir, "js_res_kaoji.json"), JsonMapper.ToJson(res));
        File.WriteAllText(User(dir, "js_data_kaoji.json"), JsonMapper.ToJson(res.SelectMany(r => new[] { "c01", "c02" }.Select(c =>
            new model_data_kaoji { RES_ID = r.RES_ID, CLASS_ID = c, ISSTORE = "N", TOTAL = c == "c01" && r.RES_ID == "k01" ? total : 9, ADOPT = c == "c01" && r.RES_ID == "k01" ? adopt : 0 })).ToList()));
    });

    [Fact]
    public void J22_exam_list_tabs_pages_counts_download_and_go()
    {
        var p = Kaojilist(3, 2);
        Assert.True(p.Until(() => p.Active("item_kaoji5")));
        Assert.Equal("第1/2页", p.Text("txt_PageInfo"));
        Assert.Equal(("3", "2"), (p.Text("txt_Count"), p.Text("txt_CountOK")));
        // k01's record gives 3 and 2 with its mark on. On the next page, the first exam has ADOPT
        // 0 and the mark is off.
        Assert.True(p.Active("_goKaojiOk"));
        Assert.Equal("btn_type1_yes", Img("btn_type1").sprite.name);
        p.Do("click btn_next");
        Assert.Equal("Exam 06", p.Text("txt_name"));
        Assert.False(p.Active("_goKaojiOk"));
        Assert.False(p.Active("item_kaoji3"));
        Assert.Equal("_dianYes", Img("dian2").sprite.name);
        p.Do("click btn_type2");
        Assert.Equal("Exam 08", p.Text("txt_name"));
        Assert.Equal("btn_type2_yes", Img("btn_type2").sprite.name);
        // The second tab opens on Exam 08, whose count is the 9 that every record except c01's k01
        // holds.
        Assert.Equal("9", p.Text("txt_Count"));
        p.Do("call pref_sound_kaoji _downLoadMana");
        // The download must leave exam1.json in the persistent folder and show the card's Go
        // button within 8 s. Go then opens the exam with k08 as the current one.
        Assert.True(p.Until(() => p.Active("_btnGo") && File.Exists(Play.Res(p.Persistent, "exam1.json")), 8));
        p.Do("call pref_sound_kaoji _go");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_kaoji", 3));
        Assert.Equal("k08", p_GlobalVariable.GV_CurSound_kaoji.RES_ID);
    }

    /// <summary>
    /// This builds an exam of 8 beats at 120 BPM, so a beat is 500 ms, with perBeat notes per beat
    /// and the first rest notes dropped. Note i sits at i*500/perBeat ms, and the key index
    /// (i-1)%perBeat + 4 - perBeat uses the last perBeat keys. Example: perBeat 4 gives 32 notes
    /// 125 ms apart, cycling 30, 32, 34, 35. perBeat 2 gives 16 notes 250 ms apart, alternating 34
    /// and 35.
    /// </summary>
    static Play Exam(int perBeat, int rest = 0) => new Play("s_kaoji", before: dir =>
    {
        p_GlobalVariable.GV_curClass = new model_class { CLASS_ID = "c01" };
        p_GlobalVariable.GV_CurSound_kaoji = new model_res_kaoji { RES_ID = "k01", RES_NAME = "T", TYPE_FLAG = "1", RES_SPEED = 120, RES_MUSIC = "beat1.mp3", RES_CONFIG_FILE = "t.json" };
        File.Copy(Path.Combine(Play.Server.DataDir, "uploadFiles/res/yule/beat1.mp3"), Play.Res(dir, "beat1.mp3"));
        var keys = new[] { "30", "32", "34", "35" };
        var notes = Enumerable.Range(1, 8 * perBeat).Select(i => new midiYinfu { _yfTime = i * 500 / perBeat, _yfKey = keys[(i - 1) % perBeat + 4 - perBeat] }).Skip(rest).ToList();
        File.WriteAllText(Play.Res(dir, "t.json"), JsonMapper.ToJson(new midModel { _Speed = 120, _Jiepai = new[] { 4, 4 }, _TrackList = new() { new midiTrack { _trackKey = "30", _trackList = notes } } }));
        // The record starts at 0 and 0, so one finished exam should leave TOTAL at 1.
        File.WriteAllText(User(dir, "js_data_kaoji.json"), "[{\"RES_ID\":\"k01\",\"CLASS_ID\":\"c01\",\"ISSTORE\":\"N\",\"TOTAL\":0,\"ADOPT\":0}]");
    });

    [Fact]
    public void J23_exam_counts_down_lights_each_beat_marks_wrong_and_missing_keys_and_saves_a_fail()
    {
        var p = Exam(4);
        Assert.True(p.Until(() => p.Active("img_daojishi") && Img("img_daojishi").sprite?.name == "number_3", 12));
        var cells = Object.FindObjectsOfType<pref_kaoji4>();
        // There is one cell per beat, so 8 beats give 8 cells.
        Assert.Equal(8, cells.Length);
        Assert.True(p.Until(() => cells[0].GetComponent<Image>().color == Color.green, 5));
        // The four keys are pressed while the first cell is lit. Afterwards cell 0 must have no
        // red mark, while the unplayed cell 1 does.
        p.Do("key A", "key S", "key D", "key F");
        Assert.True(p.Until(() => cells[1].GetComponent<Image>().color == Color.green, 2));
        p.Do("key H");
        Assert.True(p.Until(() => p.Active("_panelMaskOver"), 8));
        // With 32 notes and 4 right, 28 are counted as errors; the H press adds none.
        Assert.Equal(("28", "4"), (p.Text("t_fail_err"), p.Text("t_fail_right")));
        Assert.NotEqual(Color.red, cells[0].e1.color);
        Assert.Equal(Color.red, cells[1].e1.color);
        Assert.Equal(Color.red, cells[7].e4.color);
        var rec = JsonMapper.ToObject(p.File("js_data_kaoji.json"))[0];
        // A fail counts as an attempt: TOTAL rises to 1 and ADOPT stays at 0.
        Assert.Equal((1, 0), ((int)rec["TOTAL"], (int)rec["ADOPT"]));
        p.Do("click btn_baoming");
        Assert.True(p.Active("img_erweima"));
        p.Do("click btn_restart");
        Assert.True(p.Active("_panelMask"));
        // Restart shows the start mask again with the fail background hidden, and the exam is laid
        // out anew with 8 cells.
        Assert.False(p.Get<s_kaoji>().img_over_bg_fail.gameObject.activeSelf);
        Assert.True(p.Until(() => !p.Active("_panelMask") && Object.FindObjectsOfType<pref_kaoji4>().Length == 8, 8));
    }

    [Fact]
    public void J23_two_note_beats_with_no_keys_mark_both_notes_key_35_too_and_save_a_fail()
    {
        var p = Exam(2);
        Assert.True(p.Until(() => p.Active("_panelMaskOver"), 20));
        var cells = Object.FindObjectsOfType<pref_kaoji2>();
        Assert.Equal(8, cells.Length);
        // With perBeat 2 the keys are 34 and 35, so pressing nothing leaves all 16 notes wrong and
        // both marks of each beat red.
        Assert.Equal((Color.red, Color.red), (cells[0].e1.color, cells[0].e2.color));
        Assert.True(p.Active("img_over_bg_fail"));
        Assert.Equal(("16", "0"), (p.Text("t_fail_err"), p.Text("t_fail_right")));
        var rec = JsonMapper.ToObject(p.File("js_data_kaoji.json"))[0];
        Assert.Equal((1, 0), ((int)rec["TOTAL"], (int)rec["ADOPT"]));
        p.Do("click btn_back");
        Assert.True(p.Until(() => Engine.ActiveScene == "s_soundlist_kaoji", 3));
    }

    [Fact]
    public void J23_a_score_opening_with_a_rest_is_laid_out_and_runs_to_its_result()
    {
        // rest 1 drops note 1 (key 34), so the first beat holds only a key-35 note at 500 ms and
        // 15 notes remain. The layout must still give 8 cells.
        var p = Exam(2, rest: 1);
        Assert.True(p.Until(() => p.Active("_panelMaskOver"), 20));
        Assert.Equal(8, Object.FindObjectsOfType<pref_kaoji2>().Length);
        Assert.True(p.Active("img_over_bg_fail"));
    }

    [Fact]
    public void J24_J25_teaching_video_downloads_with_cover_then_plays_pauses_finishes_replays_and_closes()
    {
        var p = new Play("s_teaVideo", before: dir =>
        {
            p_Config._videoType = "JIAOXUEMOSHI";
            // The server's videos.json is copied in as the user's js_res_video.json, so the card
            // shows its first entry.
            File.Copy(Path.Combine(Play.Server.DataDir, "lists/videos.json"), User(dir, "js_res_video.json"));
        });
        Assert.True(p.Until(() => p.Active("_ttip")));
        Assert.Equal("Lesson 1: basic strokes", p.Text("_ttip"));
        p.Do("call model_pref_video _downning");
        // The download is finished once tname shows. It must have brought both the video file and
        // a cover sprite for _imgBg.
        Assert.True(p.Until(() => p.Active("tname"), 8));
        Assert.True(File.Exists(Play.Res(p.Persistent, "lesson1.mp4")));
        Assert.NotNull(Img("_imgBg").sprite);
        p.Do("click _imgBg");
        Assert.True(p.Until(() => p.Active("_panelMediaPlayer") && p.Obj("_slider#1").GetComponent<Slider>().value > 0, 3));
        p.Do("click _btnPlayOrPause");
        string at = p.Text("_playPos");
        p.Wait(0.5f);
        // Pausing must freeze the shown position: it is unchanged after half a second, and the
        // button offers play.
        Assert.Equal(at, p.Text("_playPos"));
        Assert.Equal("_spritePlay", Img("_btnPlayOrPause").sprite.name);
        p.Do("click _btnPlayOrPause");
        Assert.True(p.Until(() => p.Active("_finishText"), 5));
        // At the end, the position reads 00:00 against a length of two seconds.
        Assert.Equal("00:00/00:02", p.Text("_playPos"));
        p.Do("click _btnPlayOrPause");
        // A press after the end hides the finish text and plays on to another finish.
        Assert.False(p.Active("_finishText"));
        Assert.True(p.Get<RenderHeads.Media.AVProVideo.MediaPlayer>().Control.IsPlaying());
        Assert.True(p.Until(() => p.Active("_finishText"), 5));
        p.Do("click btn_close");
        Assert.False(p.Active("_panelMediaPlayer"));
        p.Do("click _imgBg");
        Assert.True(p.Until(() => p.Active("_panelMediaPlayer"), 3));
        p.Do("click _btnPlayOrPause");
        // Reopening starts playback again, so the first press pauses it.
        Assert.False(p.Get<RenderHeads.Media.AVProVideo.MediaPlayer>().Control.IsPlaying());
    }
}
