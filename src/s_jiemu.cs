/*
 * Runs one play session of a rhythm game. It loads the JSON note chart for the chosen difficulty,
 * sorts the playable notes by time into one queue per key, shows a countdown, and then plays the
 * song. While the song plays, a tick counter advanced in FixedUpdate spawns pooled note objects as
 * each note comes due. Hits reported by the track buttons and misses reported by the notes update
 * the hit, miss and combo counters on the selected _connectDurm record, with pop-up feedback and a
 * star that flies to the score text. When the audio ends, the session stops, shows a rating with
 * totals and resets the counters; the public pause, restart and metronome handlers do nothing
 * until the countdown has finished.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

using PathologicalGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Awake fills p_GlobalVariable's selection list so that Start can read its first entry; the UI
/// references, the pool and _btnTackList must be assigned in the scene.
/// </summary>
public class s_jiemu : MonoBehaviour
{
    /// <summary>
    /// Counts FixedUpdate calls made while isStart is true. Note times and beat lengths are
    /// compared against it as milliseconds, so one tick stands for one millisecond of chart time.
    /// </summary>
    private decimal mSecond = 0;//当前时间 
    /// <summary>
    /// Seconds per beat, 60 divided by the chart speed: at speed 120 this is 0.5, which is 500
    /// ticks.
    /// </summary>
    private decimal mPaiziSecond;
    /// <summary>
    /// Set once the countdown ends; _stopAll, _restart and _btn_jiepaiClick return early until
    /// then.
    /// </summary>
    private bool isQuanjuStart = false;
    /// <summary>
    /// True while the song plays. FixedUpdate only advances ticks and spawns notes while it is set,
    /// so pausing freezes the chart together with the audio.
    /// </summary>
    private bool isStart = false;
    /// <summary>
    /// Keeps the end-of-song branch in FixedUpdate from scheduling _gameOver more than once.
    /// </summary>
    private bool isOver = false;
    /// <summary>
    /// Metronome state; turning it off mutes audioPaizi's volume rather than stopping the clicks.
    /// </summary>
    private bool isPlayPaizi = true;
    midModel midiObj;
    private string _midiPath;
    private string _mp3Path;

    public Text txtName;
    public Text txtScore;
    public Text txtMusicName;
    public Text txtSpeed;
    public Text txtMod;
    public Text txtMiss;
    public Text txtPerfect;
    public Text txtScore1;
    public Text txtTotalScore1;
    public Image ImgLevel;


    public Transform _transParent;
    public Transform _transLeft;
    public Transform _transRight;

    public AudioSource audioMp3;
    public AudioSource audioPaizi;
    public Slider slider;
    public pref_line img_paizi;

    public GameObject _GOmiss;
    public GameObject _GOperfect;
    public GameObject _GOlianji;

    public GameObject _jiesuanPanel;

    /// <summary>
    /// Each button reports perfect hits back through the callback set in Start, and _track plays a
    /// button's animation by its _key.
    /// </summary>
    public List<p_btnTack_pk> _btnTackList;

    //倒计时
    private float _daojishiTimes = 3.5f;
    /// <summary>
    /// Found by name in Start and kept hidden until fewer than three countdown seconds remain.
    /// </summary>
    private GameObject _daojishiObj;

    private _connectDurm _curDurm;
    public SpawnPool _SpawnPool;

    /// <summary>
    /// Every chart note whose key is in p_Config._keyList_jiemu, sorted by time; it is cleared and
    /// refilled on every load.
    /// </summary>
    List<midiYinfu> _listALL = new List<midiYinfu>();

    /// <summary>
    /// One time-ordered queue per key, from which _get_createYinfu removes the head as each note
    /// spawns. The first six lists hold the keys the keyboard maps to; the other five hold the keys
    /// in _leftKeys and _rightKeys.
    /// </summary>
    List<midiYinfu> _list30ALL = new List<midiYinfu>();
    List<midiYinfu> _list32ALL = new List<midiYinfu>();
    List<midiYinfu> _list34ALL = new List<midiYinfu>();
    List<midiYinfu> _list35ALL = new List<midiYinfu>();
    List<midiYinfu> _list37ALL = new List<midiYinfu>();
    List<midiYinfu> _list39ALL = new List<midiYinfu>();

    List<midiYinfu> _list31All = new List<midiYinfu>();
    List<midiYinfu> _list33All = new List<midiYinfu>();

    List<midiYinfu> _list36All = new List<midiYinfu>();
    List<midiYinfu> _list38All = new List<midiYinfu>();
    List<midiYinfu> _list3aAll = new List<midiYinfu>();

    private string _midiJsonStr;

    /// <summary>
    /// Side keys: _set_createYinfu parents their notes under _transLeft or _transRight, and a miss
    /// on one only plays a particle effect. Both checks run after the p_Config._keyList check.
    /// </summary>
    List<string> _leftKeys = new List<string>() { "31", "33" };
    List<string> _rightKeys = new List<string>() { "36", "38", "3a" };

    public ParticleSystem left_zhadan;
    public ParticleSystem right_zhadan;
    public ParticleSystem _zhadan;

    /// <summary>
    /// Star prefab, loaded from Resources on the first perfect hit and reused after that.
    /// </summary>
    private GameObject starM;

    private decimal _timeDelay;//上一节结束，此节开始  延迟时间
    /// <summary>
    /// Time.time rounded to whole seconds at the start of _get_createYinfu; its only use is to
    /// derive _timeDelay.
    /// </summary>
    private decimal _timeStart;

    /// <summary>
    /// Counts _daojishiTimes down by 0.1 every 0.1 s, with each step starting a new coroutine, so a
    /// start value of 3.5 means about 3.5 s pass before _mp3Play. StopAllCoroutines in _restart
    /// ends the chain.
    /// </summary>
    IEnumerator _daojishi()
    {
        // The number becomes visible once the count is below 3; SetActive and DOPlay then repeat
        // on every later step.
        if (_daojishiTimes < 3)
        {
            _daojishiObj.SetActive(true);
            _daojishiObj.GetComponent<DOTweenAnimation>().DOPlay();
        }

        // Math.Ceiling makes 2.9 through 2.0 show as 3, so each shown number covers one whole
        // second.
        _daojishiObj.GetComponent<Text>().text = Math.Ceiling(_daojishiTimes).ToString();
        yield return new WaitForSeconds(0.1f);
        _daojishiTimes -= 0.1f;
        // Once the count is below zero, the handlers are unlocked and the song starts; otherwise
        // the next step is scheduled.
        if (_daojishiTimes < 0)
        {
            isQuanjuStart = true;
            _daojishiObj.SetActive(false);
            _mp3Play();
        }
        else
        {
            StartCoroutine("_daojishi");
        }
    }


    void Awake()
    {
        p_GlobalVariable._get_listSelectConnDurm();
    }


    void Start()
    {
        // Any failure during setup, such as an empty selection list, is only logged, and the scene
        // is left without a countdown.
        try
        {
            _curDurm = p_GlobalVariable._listSelectConnDurm[0];
            txtName.text = _curDurm.durmName;
            // Every track button reports a perfect hit through this lambda; its uid argument is
            // ignored.
            foreach (p_btnTack_pk p in _btnTackList)
                p.callback_Perfetcts_more = (string uid, string key, GameObject btn, GameObject yinfu) => _yinfuCallback_Perfect(key, btn, yinfu);

            // Difficulty 1, 2 or 3 picks the chart file; any other value leaves _midiPath unset.
            if (p_GlobalVariable.GV_CurDifficulty == 1)
            {
                _midiPath = pTool.tGetpath(p_GlobalVariable.GV_CurSound.RES_CONFIG_FILE_J, 2);
            }
            else if (p_GlobalVariable.GV_CurDifficulty == 2)
            {
                _midiPath = pTool.tGetpath(p_GlobalVariable.GV_CurSound.RES_CONFIG_FILE_P, 2);
            }
            else if (p_GlobalVariable.GV_CurDifficulty == 3)
            {
                _midiPath = pTool.tGetpath(p_GlobalVariable.GV_CurSound.RES_CONFIG_FILE_K, 2);
            }

            _mp3Path = pTool.tGetpath(p_GlobalVariable.GV_CurSound.RES_MUSIC, 2);
            _daojishiObj = GameObject.Find("img_daojishi");
            _daojishiObj.SetActive(false);
            _jiesuanPanel.SetActive(false);

            _desMidiFile();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    void Update()
    {
        // Only the six keys A to H are read. The else-if chain handles at most one key per frame,
        // taking the first in A–H order.
        if (Input.GetKeyDown(KeyCode.A))
        {
            _track(_curDurm.durmID, "30");
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            _track(_curDurm.durmID, "32");
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            _track(_curDurm.durmID, "34");
        }
        else if (Input.GetKeyDown(KeyCode.F))
        {
            _track(_curDurm.durmID, "35");
        }
        else if (Input.GetKeyDown(KeyCode.G))
        {
            _track(_curDurm.durmID, "37");
        }
        else if (Input.GetKeyDown(KeyCode.H))
        {
            _track(_curDurm.durmID, "39");
        }
    }

    /// <summary>
    /// 手指触摸时 伴随的动作
    /// </summary>
    /// <param name="_durmID"></param>
    private void _track(string _durmID, string key)
    {
        // Only the first button whose _key matches plays its animation; an unmatched key does
        // nothing.
        foreach (p_btnTack_pk p in this._btnTackList)
        {
            if (p._key.Equals(key))
            {
                p.OnClickAni(_durmID);
                break;
            }

        }
    }

    void FixedUpdate()
    {
        if (isStart)
        {
            // Times are rounded to two decimals before comparing, so the song counts as ended once
            // the playhead reaches the clip length at 0.01 s precision, or once the clip has
            // stopped and its time is back at 0.
            decimal pos = Convert.ToDecimal(audioMp3.time.ToString("0.00"));
            decimal lenth = Convert.ToDecimal(audioMp3.clip.length.ToString("0.00"));
            bool isEnd = !audioMp3.isPlaying || pos >= lenth;
            if (isEnd && !isOver)
            {
                isStart = false;
                isPlayPaizi = false;
                isOver = true;

                // Stops any coroutine still running, such as the audio load, before the results
                // appear 0.3 s later.
                StopAllCoroutines();
                Invoke("_gameOver", 0.3f);
            }
            else
            {
                // The slider follows playback; _mp3Play set its maximum to the clip length.
                slider.value = audioMp3.time;
                // Advances the chart by one tick per FixedUpdate while the song plays.
                _createYinfu();
            }
        }
    }

    /// <summary>
    /// 创建音阜
    /// </summary>
    private void _desMidiFile()
    {
        // If the read yields null or an empty string, the method returns here, no countdown starts
        // and the session never begins.
        _midiJsonStr = pTool.tReadFileContent(_midiPath);
        if (string.IsNullOrEmpty(_midiJsonStr))
        {
            return;
        }

        // The lists are cleared first because _restart calls this method again to rebuild them
        // from the file.
        midiObj = JsonMapper.ToObject<midModel>(_midiJsonStr);
        this._listALL.Clear();
        this._list30ALL.Clear();
        this._list32ALL.Clear();
        this._list34ALL.Clear();
        this._list35ALL.Clear();
        this._list37ALL.Clear();
        this._list39ALL.Clear();
        this._list31All.Clear();
        this._list33All.Clear();
        this._list36All.Clear();
        this._list38All.Clear();
        this._list3aAll.Clear();
        foreach (var track in midiObj._TrackList)
        {
            foreach (var each in track._trackList)
            {
                // Notes whose keys are outside p_Config._keyList_jiemu are dropped.
                if (p_Config._keyList_jiemu.Contains(each._yfKey))
                    this._listALL.Add(each);
            }
        }

        // Sorting by _yfTime keeps each per-key list in time order, which _get_createYinfu needs
        // because it only looks at list heads.
        this._listALL.Sort(delegate(midiYinfu m1, midiYinfu m2) { return m1._yfTime.CompareTo(m2._yfTime); });
        // "3a" is matched ignoring case; all other keys must match exactly. A key allowed by
        // _keyList_jiemu but absent from this chain stays in _listALL and is never spawned.
        for (int i = 0; i < this._listALL.Count; i++)
        {
            if (this._listALL[i]._yfKey.Equals("30"))
            {
                this._list30ALL.Add(this._listALL[i]);
            }
            else if (this._listALL[i]._yfKey.Equals("32"))
            {
                this._list32ALL.Add(this._listALL[i]);
            }
            else if (this._listALL[i]._yfKey.Equals("34"))
            {
                this._list34ALL.Add(this._listALL[i]);

            }
            else if (this._listALL[i]._yfKey.Equals("35"))
            {
                this._list35ALL.Add(this._listALL[i]);
            }
            else if (this._listALL[i]._yfKey.Equals("37"))
            {
                this._list37ALL.Add(this._listALL[i]);
            }
            else if (this._listALL[i]._yfKey.Equals("39"))
            {
                this._list39ALL.Add(this._listALL[i]);
            }
            else if (this._listALL[i]._yfKey.Equals("31"))
            {
                this._list31All.Add(this._listALL[i]);
            }
            else if (this._listALL[i]._yfKey.Equals("33"))
            {
                this._list33All.Add(this._listALL[i]);
            }
            else if (this._listALL[i]._yfKey.Equals("36"))
            {
                this._list36All.Add(this._listALL[i]);
            }
            else if (this._listALL[i]._yfKey.Equals("38"))
            {
                this._list38All.Add(this._listALL[i]);
            }
            else if (this._listALL[i]._yfKey.ToLower().Equals("3a"))
            {
                this._list3aAll.Add(this._listALL[i]);
            }
        }

        txtMusicName.text = midiObj._Name;
        txtSpeed.text = midiObj._Speed.ToString();
        // Seconds per beat: a speed of 120 gives 60 / 120 = 0.5. A speed of zero makes this
        // decimal division throw.
        mPaiziSecond = 60 / (decimal)midiObj._Speed;
        img_paizi._init(mPaiziSecond);

        // Resets the countdown, tick counter and slider so that a restart begins from the start of
        // the chart.
        _daojishiTimes = 3.5f;
        this.mSecond = new decimal(0);
        slider.value = 0;
        StartCoroutine("_daojishi");

    }


    /// <summary>
    /// One chart tick: plays the metronome click on beat boundaries and advances mSecond. While any
    /// note remains, it also triggers the bar marker and spawns the notes that are due.
    /// </summary>
    private void _createYinfu()
    {
        // The test uses the tick before the increment, minus one. With 500 ticks per beat, the
        // first call (mSecond 0) gives -1 % 500, which is not 0, and clicks fall on the calls
        // where mSecond is 1, 501, 1001 and so on.
        if ((mSecond - 1) % Math.Round(mPaiziSecond * 1000, MidpointRounding.AwayFromZero) == 0)
        {
            audioPaizi.Play();
        }

        this.mSecond++;
        // Notes spawn while any centre-key or side-key list still holds notes.
        if (this._list30ALL.Count > 0 || this._list32ALL.Count > 0 || this._list34ALL.Count > 0 ||
            this._list35ALL.Count > 0 || this._list37ALL.Count > 0 || this._list39ALL.Count > 0 ||
            this._list31All.Count > 0 || this._list33All.Count > 0 || this._list36All.Count > 0 ||
            this._list38All.Count > 0 || this._list3aAll.Count > 0)
        {
            // Every four beats, for example every 2000 ticks at speed 120, img_paizi plays; this
            // stops once all notes have spawned, while the clicks go on.
            if (this.mSecond % Math.Round(mPaiziSecond * 1000 * 4, MidpointRounding.AwayFromZero) == 0)
            {
                img_paizi._play();
            }

            _get_createYinfu();
        }
    }

    /// <summary>
    /// 从音阜总列表中获取当前节音阜列表
    /// </summary>
    private void _get_createYinfu()
    {
        // Convert.ToInt32 rounds Time.time to the nearest whole second. Time.time does not change
        // within this call, so _timeDelay ends up as its fractional offset, between -0.5 and 0.5.
        _timeStart = Convert.ToInt32(Time.time);
        // Only the head of each list is checked. A note spawns once the tick reaches its computed
        // tick (a head already past it spawns on the next tick). Each key spawns at most one note
        // per tick.
        if (this._list30ALL.Count > 0 && this.mSecond >= _get_yfTM(this._list30ALL[0]._yfTime))
        {
            this._set_createYinfu(this._list30ALL[0]);
            this._list30ALL.RemoveAt(0);
        }

        if (this._list32ALL.Count > 0 && this.mSecond >= _get_yfTM(this._list32ALL[0]._yfTime))
        {
            this._set_createYinfu(this._list32ALL[0]);
            this._list32ALL.RemoveAt(0);
        }

        if (this._list34ALL.Count > 0 && this.mSecond >= _get_yfTM(this._list34ALL[0]._yfTime))
        {
            this._set_createYinfu(this._list34ALL[0]);
            this._list34ALL.RemoveAt(0);
        }

        if (this._list35ALL.Count > 0 && this.mSecond >= _get_yfTM(this._list35ALL[0]._yfTime))
        {
            this._set_createYinfu(this._list35ALL[0]);
            this._list35ALL.RemoveAt(0);
        }

        if (this._list37ALL.Count > 0 && this.mSecond >= _get_yfTM(this._list37ALL[0]._yfTime))
        {
            this._set_createYinfu(this._list37ALL[0]);
            this._list37ALL.RemoveAt(0);
        }

        if (this._list39ALL.Count > 0 && this.mSecond >= _get_yfTM(this._list39ALL[0]._yfTime))
        {
            this._set_createYinfu(this._list39ALL[0]);
            this._list39ALL.RemoveAt(0);
        }

        if (this._list31All.Count > 0 && this.mSecond >= _get_yfTM(this._list31All[0]._yfTime))
        {
            this._set_createYinfu(this._list31All[0]);
            this._list31All.RemoveAt(0);
        }

        if (this._list33All.Count > 0 && this.mSecond >= _get_yfTM(this._list33All[0]._yfTime))
        {
            this._set_createYinfu(this._list33All[0]);
            this._list33All.RemoveAt(0);
        }

        if (this._list36All.Count > 0 && this.mSecond >= _get_yfTM(this._list36All[0]._yfTime))
        {
            this._set_createYinfu(this._list36All[0]);
            this._list36All.RemoveAt(0);
        }

        if (this._list38All.Count > 0 && this.mSecond >= _get_yfTM(this._list38All[0]._yfTime))
        {
            this._set_createYinfu(this._list38All[0]);
            this._list38All.RemoveAt(0);
        }

        if (this._list3aAll.Count > 0 && this.mSecond >= _get_yfTM(this._list3aAll[0]._yfTime))
        {
            this._set_createYinfu(this._list3aAll[0]);
            this._list3aAll.RemoveAt(0);
        }

        // The offset is stored for _get_yfTM to use on the next tick; the first tick uses the
        // default of zero.
        _timeDelay = Convert.ToDecimal(Time.time) - _timeStart;
    }

    /// <summary>
    /// 生成音阜
    /// </summary>
    private void _set_createYinfu(midiYinfu yinfu)
    {
        // The pool item is the one p_Config maps the chart key to. The miss callback captures this
        // pref_yinfu instance.
        Transform temp = _SpawnPool.Spawn(p_Config._get_keyList_value(yinfu._yfKey));
        pref_yinfu _perf = temp.GetComponent<pref_yinfu>();
        pref_yinfuPos._set_yinfuPos_jiemu(_perf);
        _perf.callback_Miss = () => { _yinfuCallback_MISS(_perf); };

        // Placement uses the spawned prefab's v_key, not the chart note's key. Keys in
        // p_Config._keyList go under _transParent, side keys under _transLeft or _transRight, and
        // any other key keeps the parent the pool gave it.
        if (p_Config._keyList.Contains(_perf.v_key))
        {
            temp.transform.SetParent(_transParent);
            _perf._init();
        }
        else
        {
            if (this._leftKeys.Contains(temp.GetComponent<pref_yinfu>().v_key))
            {
                temp.transform.SetParent(_transLeft);
            }
            else if (this._rightKeys.Contains(temp.GetComponent<pref_yinfu>().v_key))
            {
                temp.transform.SetParent(_transRight);
            }

            _perf._init();
        }
        
    }

    /// <summary>
    /// Turns a note time into the tick at which the note spawns: the time minus _timeDelay, rounded
    /// half away from zero, then p_Config._TripTime earlier. For example, time 2000 with _timeDelay
    /// 0.3 gives 1999.7, which rounds to 2000; with a _TripTime of 1000 the note spawns at tick
    /// 1000.
    /// </summary>
    private int _get_yfTM(decimal _time)
    {
        return Convert.ToInt32(Math.Round(_time - _timeDelay, MidpointRounding.AwayFromZero)) - p_Config._TripTime;
    }

    /// <summary>
    /// 音符MISS
    /// </summary>
    /// <param name="yinfu"></param>
    private void _yinfuCallback_MISS(pref_yinfu yinfu)
    {
        // The note is reset before it goes back to the pool 0.01 s later, so the next Spawn gets
        // it in its start state.
        yinfu._restart();
        this._SpawnPool.Despawn(yinfu.transform, 0.01f);

        // Only keys in p_Config._keyList count as misses: the maximum combo is updated first, then
        // the combo is cleared and the miss banner shows. A miss on a side key only plays that
        // side's particle effect.
        if (p_Config._keyList.Contains(yinfu.v_key))
        {
            this._curDurm.durmMiss++;

            if (this._curDurm.durmLianji > this._curDurm.durmMaxLianji) this._curDurm.durmMaxLianji = this._curDurm.durmLianji;
            this._curDurm.durmLianji = 0;
            this._showMissOrPerfect(0, false);
        }
        else if (this._leftKeys.Contains(yinfu.v_key))
        {
            left_zhadan.Play();
        }
        else if (this._rightKeys.Contains(yinfu.v_key))
        {
            right_zhadan.Play();
        }

    }

    /// <summary>
    /// 音符Perfect
    /// </summary>
    /// <param name="key"></param>
    /// <param name="btnTrack"></param>
    /// <param name="yinfu"></param>
    private void _yinfuCallback_Perfect(string key, GameObject btnTrack, GameObject yinfu)
    {
        // Same reset and despawn as a miss; then the hit and combo counters rise, and the combo
        // number shows only from the second hit in a row.
        yinfu.GetComponent<pref_yinfu>()._restart();
        this._SpawnPool.Despawn(yinfu.transform, 0.01f);

        this._curDurm.durmPerfect++;
        this._curDurm.durmLianji++;
        if (this._curDurm.durmLianji > this._curDurm.durmMaxLianji) this._curDurm.durmMaxLianji = this._curDurm.durmLianji;
        if (this._curDurm.durmLianji > 1) this._showMissOrPerfect(1, true);
        else this._showMissOrPerfect(1, false);
        Vector3 _posStar = Vector3.zero;
        // Treats the score text's local position as a point in Panel_top's space, converts it to
        // world space and then into the hit button's space, so the star can get there with a local
        // move.
        _posStar = GameObject.Find("Panel_top").transform.TransformPoint(this.txtScore.transform.localPosition);
        _posStar = btnTrack.transform.InverseTransformPoint(_posStar);

        if (starM == null) starM = Resources.Load<GameObject>("_Pref/stars");
        GameObject star = Instantiate<GameObject>(starM, btnTrack.GetComponent<RectTransform>());
        star.GetComponent<Transform>().localPosition = Vector3.zero;
        // When the 0.4 s flight ends, the star is destroyed and the score text is rebuilt from the
        // perfect count at that moment, so hits made during the flight are included.
        star.GetComponent<Transform>().DOLocalMove(_posStar, 0.4f).OnComplete(() =>
        {
            Destroy(star);
            this.txtScore.text = string.Format("分数：{0}", p_Func._jiesuan_score(this._curDurm.durmPerfect).ToString());
            this.txtScore.transform.DOKill();
            this.txtScore.transform.localScale = new Vector3(1, 1, 1);
            this.txtScore.transform.DOPunchScale(new Vector3(1.001f, 1.001f, 1.001f), 0.2f, 10, 1f);
            this._zhadan.Play();
        });

    }
    /// <summary>
    /// 播放歌曲
    /// </summary>
    void _mp3Play()
    {
        // The record's _reset runs before every play, including one that follows _restart.
        _curDurm._reset();
        this.txtScore.text = "得分：0";
        // Outside the Windows editor the clip is loaded asynchronously from _mp3Path, and isStart
        // is set only inside the callback. In the Windows editor a clip bundled in Resources is
        // used instead.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            StartCoroutine(pTool.tool_www(_mp3Path, (WWW w) =>
            {
                this.audioMp3.clip = w.GetAudioClip(false, true, AudioType.MPEG);
                this.audioMp3.playOnAwake = false;
                this.audioMp3.volume = 0.3f;
                this.slider.maxValue = audioMp3.clip.length;
                this.audioMp3.Play();
                // If the clip fails to start, isStart stays false and FixedUpdate never advances
                // the chart.
                if (this.audioMp3.isPlaying)
                {
                    this.isStart = true;
                }
            }));
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            this.audioMp3.clip = Resources.Load<AudioClip>("_Music/0_1_4");
            this.audioMp3.playOnAwake = false;
            this.audioMp3.volume = 0.3f;
            this.audioMp3.Play();
            this.slider.maxValue = audioMp3.clip.length;

            if (this.audioMp3.isPlaying)
            {
                this.isStart = true;
            }
        }
    }

    IEnumerator _paiziPlay()
    {
        audioPaizi.Play();
        yield return new WaitForSeconds((float)mPaiziSecond - Time.deltaTime);
        StartCoroutine(_paiziPlay());
    }

    /// <summary>
    /// Pauses and hides all three banners. It then pops the perfect banner when type is 1, or the
    /// miss banner for any other value: it scales to 1 in 0.01 s and back to 0 after a 0.2 s delay.
    /// The combo banner shows as well when islianji is set.
    /// </summary>
    public void _showMissOrPerfect(int type, bool islianji)
    {
        this._GOperfect.transform.DOPause();
        this._GOperfect.transform.localScale = Vector3.zero;
        this._GOmiss.transform.DOPause();
        this._GOmiss.transform.localScale = Vector3.zero;
        this._GOlianji.transform.DOPause();
        this._GOlianji.transform.localScale = Vector3.zero;
        if (type == 1)
        {
            this._GOperfect.transform.DOScale(1, 0.01f).SetEase(Ease.InOutBounce).OnComplete(() =>
                this._GOperfect.transform.DOScale(0, 0.01f).SetDelay(0.2f)
            );
        }
        else
        {
            this._GOmiss.transform.DOScale(1, 0.01f).SetEase(Ease.InOutBounce).OnComplete(() =>
                this._GOmiss.transform.DOScale(0, 0.01f).SetDelay(0.2f)
            );
        }

        if (islianji)
        {
            this._showLianji();
        }
    }

    private void _showLianji()
    {
        // Shows the current combo count, using the same scale-up and delayed scale-down timing as
        // the banners.
        this._GOlianji.GetComponent<Text>().text = this._curDurm.durmLianji.ToString();
        this._GOlianji.transform.DOScale(1, 0.01f).SetEase(Ease.InOutBounce).OnComplete(() =>
            this._GOlianji.transform.DOScale(0, 0.01f).SetDelay(0.2f)
        );
    }

    /// <summary>
    /// 音乐结束
    /// </summary>
    private void _gameOver()
    {
        // The score is perfect hits times p_Config._Score, and the total is every judged note in
        // p_Config._keyList times _Score. For example, 80 hits, 20 misses and a _Score of 10 give
        // 800 out of 1000.
        int leveFen = Convert.ToInt32(this._curDurm.durmPerfect * p_Config._Score);
        int leveZung = Convert.ToInt32((this._curDurm.durmPerfect + this._curDurm.durmMiss) * p_Config._Score);
        int levelTemp = p_Func._jiesuan_leve(leveFen, leveZung);
        txtMiss.text = this._curDurm.durmMiss.ToString();
        // This text shows the maximum combo, not the hit count.
        txtPerfect.text = this._curDurm.durmMaxLianji.ToString();
        txtScore1.text = leveFen.ToString();
        txtTotalScore1.text = leveZung.ToString();

        // Ratings 1 to 5 map to the sprites d, c, b, a and s; any other value keeps the previous
        // sprite.
        switch (levelTemp)
        {
            case 1:
                ImgLevel.sprite = Resources.Load<Sprite>("_Ui/_yule/d");
                break;
            case 2:
                ImgLevel.sprite = Resources.Load<Sprite>("_Ui/_yule/c");
                break;
            case 3:
                ImgLevel.sprite = Resources.Load<Sprite>("_Ui/_yule/b");
                break;
            case 4:
                ImgLevel.sprite = Resources.Load<Sprite>("_Ui/_yule/a");
                break;
            case 5:
                ImgLevel.sprite = Resources.Load<Sprite>("_Ui/_yule/s");
                break;
        }
        // A score of zero is not passed to pTool.tScoreManager.
        if (leveFen > 0)
        {
            pTool.tScoreManager(leveFen);
        }

        this._GOperfect.transform.DOKill();
        this._GOperfect.transform.localScale = Vector3.zero;
        this._GOmiss.transform.DOKill();
        this._GOmiss.transform.localScale = Vector3.zero;
        this._GOlianji.transform.DOKill();
        this._GOlianji.transform.localScale = Vector3.zero;
        this._jiesuanPanel.SetActive(true);
        // The counters are reset only after they have been written to the result texts.
        this._curDurm._reset();

    }

    public void _stopAll(Image btnImg)
    {
        // Pause toggle. Ticks advance only while isStart is set, so pausing the audio also freezes
        // note spawning and keeps the chart in step.
        if (!isQuanjuStart) return;

        if (this.isStart)
        {
            this.audioMp3.Pause();
            this.isStart = false;
            btnImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_p");

        }
        else
        {
            this.audioMp3.Play();
            this.isStart = true;
            btnImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_s");
        }
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    public void _restart()
    {
        // After the countdown, this stops the audio and coroutines and clears the flags. It turns
        // the metronome back on if it was off, since the end of a song also turns it off, and
        // reloads the chart after 0.01 s, which starts the countdown again.
        if (!isQuanjuStart) return;

        if (_jiesuanPanel.activeInHierarchy)
        {
            GameObject.Find("Image_light").GetComponent<DOTweenAnimation>().DOPause();
            _jiesuanPanel.SetActive(false);
        }

        audioMp3.Stop();
        StopAllCoroutines();
        isQuanjuStart = false;
        isStart = false;
        isOver = false;
        if (!isPlayPaizi)
        {
            isPlayPaizi = true;
            GameObject.Find("btn_jiepai").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Metronome_n");
            this.audioPaizi.volume = 1;
        }
        GameObject.Find("btn_stop").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_s");
        Invoke("_desMidiFile", 0.01f);
    }

    /// <summary>
    /// 节拍器 开 关
    /// </summary>
    public void _btn_jiepaiClick()
    {
        // The metronome is toggled through volume only, so the clicks keep firing silently and
        // turning it back on needs no resync.
        if (!isQuanjuStart) return;

        if (!isPlayPaizi)
        {
            isPlayPaizi = true;
            GameObject.Find("btn_jiepai").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Metronome_n");
            this.audioPaizi.volume = 1;
        }
        else
        {
            isPlayPaizi = false;
            GameObject.Find("btn_jiepai").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Metronome_o");
            this.audioPaizi.volume = 0;
        }
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void _quit()
    {
        // Returns to the song list scene, loaded asynchronously.
        SceneManager.LoadSceneAsync("s_soundlist");
    }

}
