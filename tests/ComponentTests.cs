// J31/J32: scene and prefab components and the pool examples, each put on an object of a running scene
// with the example's add/set/call commands (as the scene or prefab holds them in Unity).
using System.Linq;
using System.Text.RegularExpressions;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts the main scene, attaches one component to a named object through Play command
/// strings, advances time with Wait or Until, then checks text, transforms, materials, draw
/// counters or log lines. Until polls its condition for at most the given seconds and returns
/// whether it came true, so each timing check sits inside Assert.True. Where components depend on
/// each other, such as a note and its miss popup, or a pool and the objects it spawns, the one
/// needed first is added first. Count reads the shared Log that the pool examples write to.
/// </summary>
public class ComponentTests
{
    // A first frame takes up the time since the last test's frames before anything is added.
    static Play Scene() { var p = new Play("s_main"); p.Wait(0.05f); return p; }
    /// <summary>
    /// Counts log lines that contain the text. It holds the log's lock so that lines appended
    /// during the count cannot change the list mid-enumeration.
    /// </summary>
    static int Count(Play p, string part) { lock (p.Log) return p.Log.Count(l => l.Contains(part)); }

    [Fact]
    public void J31_ShowFPS_shows_frame_time_and_rate_every_two_seconds()
    {
        var p = Scene();
        p.Do("add Canvas ShowFPS");
        p.Wait(1.5f);
        // At 1.5 s the first two-second period has not ended, so the label is still empty; it must
        // fill within the next 1.5 s.
        Assert.Equal("", p.Text("gui"));
        Assert.True(p.Until(() => p.Text("gui") != "", 1.5f));
        // Expected shape: milliseconds with one decimal, then a rate with two, e.g. "16.7ms
        // 60.00FPS".
        Assert.Matches(new Regex(@"^\d+\.\dms \d+\.\d\dFPS$"), p.Text("gui"));
    }

    [Fact]
    public void J31_UpdateFrame_sets_resolution_and_frame_rate()
    {
        var p = Scene();
        // Resetting the global rate first proves that the 60 is set by the component and not left
        // over from an earlier test.
        Application.targetFrameRate = -1;
        p.Do("add Canvas UpdateFrame");
        Assert.Equal((1280, 720, true, 60), (Screen.width, Screen.height, Screen.fullScreen, Application.targetFrameRate));
    }

    [Fact]
    public void J31_text_space_makes_spaces_non_breaking_on_each_change()
    {
        var p = Scene();
        p.Do("add Label text_space", "type Label \"a b  c\"");
        // Each ordinary space becomes one U+00A0, so the double space stays two characters wide.
        Assert.Equal("a\u00A0b\u00A0\u00A0c", p.Text("Label"));
    }

    [Fact]
    public void J31_mubiaoxuanzhuan_rotates_about_z()
    {
        var p = Scene();
        p.Do("add Target _mubiaoxuanzhuan");
        p.Wait(0.1f);
        var t = p.Obj("Target").transform;
        float z = t.localEulerAngles.z, t0 = Time.time;
        p.Wait(0.5f);
        // Adding 360 before the modulo keeps the difference positive across the wrap. For example,
        // a turn from 350 to 40 gives (40-350+360)%360 = 50 degrees, and that angle over the
        // elapsed time gives the rate.
        Assert.InRange((t.localEulerAngles.z - z + 360) % 360 / (Time.time - t0), 90f, 110f); // 100 degrees a second
    }

    [Fact]
    public void J31_p_Ani_plays_its_frames_once_then_destroys_itself()
    {
        var p = Scene();
        p.Do("add Flip p_Ani SpriteArray=f0,f1,f2");
        // The image is fetched before the object goes away, so the last sprite it showed can still
        // be read afterwards.
        var img = p.Get<p_Ani>().animRenderer;
        Assert.True(p.Until(() => !p.Active("Flip"), 1));
        // The final frame stays on the renderer, which shows the animation ended instead of
        // looping.
        Assert.Equal("f2", img.sprite.name);
    }

    [Fact]
    public void J31_P_TxtNumAni_counts_up_to_max()
    {
        var p = Scene();
        p.Do("add Counter P_TxtNumAni _max=30", "call P_TxtNumAni _init");
        // _init shows 1 at once, before any frame runs.
        Assert.Equal("1", p.Text("_txt"));
        Assert.True(p.Until(() => p.Text("_txt") == "30", 1));
        p.Wait(0.2f);
        Assert.Equal("30", p.Text("_txt"));
        Assert.Equal(1f, p.Obj("_txt").transform.localScale.x, 3);
    }

    [Fact]
    public void J31_LineScan_sweeps_the_material_then_fades_on_miss()
    {
        var p = Scene();
        p.Do("add Line MeshRenderer", "add Line LineScan");
        var line = p.Get<LineScan>();
        var mat = p.Obj("Line").GetComponent<MeshRenderer>().material;
        p.Wait(0.4f);
        Assert.InRange(mat.GetFloat("_SacnLinePosition"), 0.05f, 1f);
        Assert.Equal(1f, mat.GetFloat("_SacnLineAlpha"));
        p.Do("set LineScan LineState miss");
        // Setting the state to miss drives it to end within a second, with alpha faded to about
        // half. It then reaches down within another 0.5 s.
        Assert.True(p.Until(() => line.LineState == LineState.end, 1));
        Assert.InRange(mat.GetFloat("_SacnLineAlpha"), 0.45f, 0.5f);
        Assert.True(p.Until(() => line.LineState == LineState.down, 0.5f));
    }

    [Fact]
    public void J31_pref_PanelTip_starts_hidden_shows_a_message_and_closes_on_click()
    {
        var p = Scene();
        p.Do("add Tip Button", "add Tip pref_PanelTip");
        p.Wait(0.05f);
        Assert.False(p.Active("Tip"));
        p.Do("call pref_PanelTip _alert \"drum not connected\"");
        Assert.Equal("drum not connected", p.Text("txtMsg"));
        p.Do("click Tip");
        Assert.False(p.Active("Tip"));
    }

    [Fact]
    public void J31_p_move_falls_and_its_miss_callback_hides_the_miss_popup()
    {
        var p = Scene();
        // The callback is bound by its "component.method" name, so the Miss popup is added before
        // the note; setAttr 30 then places the note at its start point.
        p.Do("add Miss pref_missOrPer", "add Note p_move callback_Miss=pref_missOrPer._destoryMissOrPerfect", "call p_move setAttr 30");
        var note = p.Obj("Note").transform;
        Assert.Equal(new Vector3(-122, 523, 0), note.localPosition);
        p.Wait(0.4f);
        Assert.InRange(note.localPosition.y, 250f, 400f);
        Assert.True(note.localScale.x > 0.25f);
        // The callback scales the popup to zero, so waiting for that is waiting for the note's
        // miss. By then the note's world y is at most 87.
        Assert.True(p.Until(() => p.Obj("Miss").transform.localScale == Vector3.zero, 1.5f));
        Assert.True(note.position.y <= 87);
    }

    [Fact]
    public void J31_pref_line_runs_down_its_lane_then_returns_to_the_top()
    {
        var p = Scene();
        p.Do("add Lane pref_line", "call pref_line _init 1", "call pref_line _play");
        var t = p.Obj("Lane").transform;
        p.Wait(1f);
        Assert.InRange(t.localPosition.y, -60f, 60f);
        Assert.InRange(t.localScale.x, 0.3f, 0.5f);
        Assert.True(p.Until(() => t.localPosition.y == 493, 1.5f));
        p.Wait(0.1f);
        // Once it is back at the top it stays there and does not start another run by itself.
        Assert.Equal(493, t.localPosition.y);
    }

    [Fact]
    public void J31_model_durm_and_pref_img_ranking_show_their_drummer()
    {
        var p = Scene();
        // The shown name and score come from the _connectDurm fields, so init follows the two set
        // commands.
        p.Do("add Drum model_durm", "set _connectDurm durmName \"Drum 2\"", "set _connectDurm durmScore 30", "call model_durm init");
        Assert.Equal(("Drum 2", "分值：30"), (p.Text("txt_name"), p.Text("txt_score")));
        p.Do("add Rank pref_img_ranking _stuOrder=2 _stuScore=40 _stuID=A07", "call pref_img_ranking _init");
        Assert.Equal(("编号：A07", "分值：40", "ranking_2"), (p.Text("_txtID"), p.Text("_txtScore"), p.Obj("_imgOrder").GetComponent<Image>().sprite.name));
        // Order 2 uses the sprite ranking_2, while order 5 uses ranking_N. _btnClick logs the ID
        // and score text joined by a full-width semicolon.
        p.Do("set pref_img_ranking _stuOrder 5", "call pref_img_ranking _init", "call pref_img_ranking _btnClick");
        Assert.Equal("ranking_N", p.Obj("_imgOrder").GetComponent<Image>().sprite.name);
        Assert.True(p.Logged("编号：A07；分值：40"));
    }

    [Fact]
    public void J31_DisplayBackground_draws_a_full_screen_quad_once_material_and_texture_are_set()
    {
        var p = Scene();
        p.Do("add Bg DisplayBackground");
        // With neither material nor texture set, a frame adds no primitives.
        int before = GL.Primitives;
        p.Wait(0.05f);
        Assert.Equal(before, GL.Primitives);
        p.Do("set DisplayBackground _material screen", "set DisplayBackground _texture frame");
        p.Wait(0.05f);
        Assert.True(GL.Primitives > before);
        Assert.Equal("screen", GL.LastMaterial.name);
        // The x values 0, 1, 1, 0 span the whole width in normalized coordinates.
        Assert.Equal(new[] { 0f, 1f, 1f, 0f }, GL.LastVertices.Select(v => v.x));
        Assert.Equal(0, GL.Depth);
    }

    [Fact]
    public void J32_OnCreatedDelegateExample_and_OnSpawnedExample_log_their_pool()
    {
        var p = Scene();
        // The listener is added before the pool, so it is present when the pool is created and can
        // report it.
        p.Do("add Listener OnCreatedDelegateExample", "add AudioPool SpawnPool poolName=Audio");
        Assert.True(p.Logged("Delegate ran for pool Audio"));
        // Spawning Blip yields an instance named Blip001, and despawning it by that name fires the
        // second message.
        p.Do("add Blip OnSpawnedExample", "call SpawnPool Spawn Blip", "call SpawnPool Despawn Blip001");
        Assert.True(p.Logged("OnSpawned running for 'Blip001' in pool 'Audio'"));
        Assert.True(p.Logged("OnDespawned unning for 'Blip001' in pool 'Audio'"));
    }

    [Fact]
    public void J32_ReallySimpleParticleSpawner_spawns_each_interval_and_spent_particles_go_back()
    {
        var p = Scene();
        p.Do("add Spark ParticleSystem _duration=0.3", "add Spark OnSpawnedExample", "add Sparks SpawnPool poolName=Sparks",
            "add Emitter ReallySimpleParticleSpawner poolName=Sparks prefab=Spark spawnInterval=0.25");
        // At a 0.25 s interval, 0.9 s gives about four spawns, and 3 to 5 are allowed. The 0.3 s
        // particles finish and return, so at least two despawn and at most three remain under the
        // pool.
        p.Wait(0.9f);
        Assert.InRange(Count(p, "OnSpawned running for"), 3, 5);
        Assert.True(Count(p, "OnDespawned") >= 2);
        Assert.True(p.Obj("Sparks").transform.childCount <= 3);
    }

    [Fact]
    public void J32_ReallySimpleAudioSpawner_plays_pooled_sources_at_random_pitch()
    {
        var p = Scene();
        p.Do("add Beep AudioSource playOnAwake=false clip=beep", "add Beeps SpawnPool poolName=Beeps", "add Beeps ReallySimpleAudioSpawner prefab=Beep spawnInterval=0.2");
        p.Wait(0.5f);
        var playing = PoolManager.Pools["Beeps"].GetComponentsInChildren<AudioSource>().Where(a => a.isPlaying).ToArray();
        // Spawning every 0.2 s for 0.5 s leaves three sources playing, each at its own random
        // pitch between 0.7 and 1.4.
        Assert.Equal(3, playing.Length);
        Assert.All(playing, a => Assert.InRange(a.pitch, 0.7f, 1.4f));
    }

    [Fact]
    public void J32_ParticleWaitTest_waits_for_the_first_system_before_the_next()
    {
        var p = Scene();
        p.Do("add Puff ParticleSystem _duration=0.3", "add Puff OnSpawnedExample", "add Fx SpawnPool poolName=Fx",
            "add Tester ParticleWaitTest particlesPoolName=Fx particleSystemPrefab=Puff spawnInterval=0.25");
        Assert.True(p.Until(() => Count(p, "OnSpawned running") == 1, 1));
        float t0 = Time.time;
        // The second spawn comes about 3 s after the first despite the 0.25 s interval, because
        // the tester waits for the first system before spawning again.
        Assert.True(p.Until(() => Count(p, "OnSpawned running") == 2, 4));
        Assert.InRange(Time.time - t0, 2.9f, 3.3f);
    }
}
