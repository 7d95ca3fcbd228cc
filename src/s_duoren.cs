/*
 * Runs one multi-drum round in a Unity scene. Start builds a row for each connected drum, up to
 * twelve. It reads the note chart for the chosen difficulty from JSON, splits it into six key
 * queues and starts a 3.5 s countdown coroutine, which then loads and plays the song. While the
 * song plays, FixedUpdate advances an integer tick counter that spawns pooled notes from the queue
 * heads and clicks a metronome once per beat. Each perfect hit flies a star to the hitting drum's
 * row, adds 10 points and re-sorts the shared drum list, so rows are rebound by rank. When the
 * song ends a ranking panel is built and scores are cleared; the pause, restart and metronome
 * buttons act only after the countdown.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class s_duoren : MonoBehaviour
{
    public Text txtName;
    public Text txtMusicName;
    public Text txtSpeed;
    public Text txtMod;

    public RectTransform _parentLeft, _parentRight;
    public RectTransform _parentMID;
    public AudioSource audioMp3;

    public AudioSource audioPaizi;
    public GameObject img_paizi;

    public Slider slider;
    /// <summary>
    /// Integer tick count, advanced by one in each FixedUpdate while notes remain. Note spawn ticks
    /// and the metronome period (seconds per beat times 1000) are measured against it.
    /// </summary>
    private decimal mSecond = 0;
    /// <summary>
    /// Seconds per beat, 60 divided by the chart speed; speed 120 gives 0.5.
    /// </summary>
    private decimal mPaiziSecond = 0;

    public List<GameObject> listmodel;

    public GameObject _jiesuanPanel;
    public List<p_btnTack_pk> _btnTackList;

    /// <summary>
    /// Set when the countdown ends and cleared by restart. The pause, restart and metronome buttons
    /// do nothing while it is false.
    /// </summary>
    private bool isQuanjuStart = false;
    /// <summary>
    /// True while the song plays and ticks advance. Pause clears it, so FixedUpdate then neither
    /// spawns notes nor checks for the end.
    /// </summary>
    private bool isStart = false;
    /// <summary>
    /// Keeps the results from being scheduled more than once per round.
    /// </summary>
    private bool isOver = false;
    private bool isPlayPaizi = true;

    midModel midiObj = null;
    string _midiPath;
    string _mp3Path;
    /// <summary>
    /// Six row slots 142 units apart, from top to bottom. The left column uses slots 0–5 and the
    /// right column reuses them for drums 7–12.
    /// </summary>
    List<UnityEngine.Vector3> _poslist = new List<Vector3>() { new Vector3(-75, 375, 0), new Vector3(-75, 233, 0), new Vector3(-75, 91, 0), new Vector3(-75, -51, 0), new Vector3(-75, -193, 0), new Vector3(-75, -335, 0) };

    /// <summary>
    /// Row objects in creation order; after each sort, index i shows the drum ranked i+1.
    /// </summary>
    List<GameObject> _connObjList = new List<GameObject>();

    /// <summary>
    /// Remaining countdown seconds, lowered by 0.1 at each step.
    /// </summary>
    float _daojishiTimes = 3.5f;
    GameObject _daojishiObj;

    /// <summary>
    /// All kept notes sorted by time, plus one queue per key, each consumed from the front.
    /// </summary>
    List<midiYinfu> _listALL;
    List<midiYinfu> _list30ALL;
    List<midiYinfu> _list32ALL;
    List<midiYinfu> _list34ALL;
    List<midiYinfu> _list35ALL;
    List<midiYinfu> _list37ALL;
    List<midiYinfu> _list39ALL;

    /// <summary>
    /// Inactive star objects kept for reuse between hits.
    /// </summary>
    List<GameObject> _listStar = new List<GameObject>();

    /// <summary>
    /// 30 x,y pairs of ranking tile positions: one at top centre, two below it, five rows of five,
    /// then a final pair. Rank r uses apos[2(r-1)] and apos[2(r-1)+1].
    /// </summary>
    int[] apos = {
         0,460,
        -187,330,187,330,
        -878,215,-488,215,-84,215,290,215,645,215,
        -878,115,-488,115,-84,115,290,115,645,115,
        -878,12,-488,12,-84,12,290,12,645,12,
        -878,-92,-488,-92,-84,-92,290,-92,645,-92,
        -878,-200,-488,-200,-84,-200,290,-200,645,-200,
        -878,-305,-488,-305,
        };

    private void Awake()
    {
        // Called in Awake so it runs before Start reads p_GlobalVariable._listSelectConnDurm.
        p_GlobalVariable._get_listSelectConnDurm();
    }

    IEnumerator _daojishi()
    {
        // Each step shows the remaining time rounded up, waits 0.1 s, subtracts 0.1 and restarts
        // itself, so from 3.5 it runs about 35 steps. The number stays hidden until the value
        // drops under 3, so 3, 2, 1 are shown, and the tween is replayed on every visible step.
        if (_daojishiTimes < 3)
        {
            _daojishiObj.SetActive(true);
            _daojishiObj.GetComponent<DOTweenAnimation>().DOPlay();
        }
        _daojishiObj.GetComponent<Text>().text = Math.Ceiling(_daojishiTimes).ToString();
        yield return new WaitForSeconds(0.1f);
        _daojishiTimes -= 0.1f;
        // Below zero the round is marked started and the song is loaded and played.
        if (_daojishiTimes < 0f)
        {
            isQuanjuStart = true;
            _mp3Play();
            _daojishiObj.SetActive(false);
        }
        else
        {
            StartCoroutine("_daojishi");
        }
    }



    // Use this for initialization
    void Start()
    {
        try
        {

            // With fewer than two drums nothing is set up: no rows, no chart and no countdown.
            if (p_GlobalVariable._listSelectConnDurm.Count < 2)
            {
                return;
            }

            txtName.text = string.Format("链接人数：{0}人", p_GlobalVariable._listSelectConnDurm.Count);
            _initStuList();

            foreach (p_btnTack_pk track in _btnTackList)
            {
                // Every track button reports its perfect hits here.
                track.callback_Perfetcts_more = (string uid, string key, GameObject btn, GameObject yinfu) => _yinfuCallback_Perfect(uid, key, btn, yinfu);
            }


            // Difficulty 1, 2 and 3 pick RES_CONFIG_FILE_J, _P and _K. Any other value leaves
            // _midiPath unset.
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


            // The countdown text is found by name and stays hidden until the countdown shows it.
            _daojishiObj = GameObject.Find("img_daojishi");
            _daojishiObj.SetActive(false);
            _jiesuanPanel.SetActive(false);
            audioPaizi.clip = (AudioClip)Resources.Load("_music/paizi", typeof(AudioClip));
            // LoadAudioData loads the click's sample data now instead of on the first Play.
            audioPaizi.clip.LoadAudioData();
            // Parsing the chart also starts the countdown, so it must come after the countdown
            // object is found.
            _desMidiFile();

        }
        catch (Exception ex)
        {
            // Exceptions are only logged, and every step after the one that threw is skipped.
            Debug.Log(ex.Message);
        }
    }



    private void FixedUpdate()
    {
        if (isStart)
        {
            // Both times are rounded to two decimals before comparing, so the end is detected when
            // the playhead reaches the clip length at that precision, or when the clip has stopped
            // and its time is back at 0.
            bool isEnd = !audioMp3.isPlaying || Convert.ToDecimal(audioMp3.time.ToString("0.00")) >= Convert.ToDecimal(audioMp3.clip.length.ToString("0.00"));
            // On the first end detection the round stops: ticks and spawning cease, the metronome
            // is flagged off and coroutines stop. The results appear 0.3 s later.
            if (isEnd && !isOver)
            {
                isStart = false;
                isPlayPaizi = false;
                isOver = true;
                StopAllCoroutines();
                Invoke("_gameOver", 0.3f);
            }
            else
            {
                // The slider follows the playback position; its maximum is set to the clip length
                // in _mp3Play.
                slider.value = audioMp3.time;
                _createYinfu();
            }
        }
    }


    void Update()
    {
        // Keys A, S, D, F, G and H trigger keys 30, 32, 34, 35, 37 and 39 for the first connected
        // drum. Because of else-if, only one of them counts per frame.
        if (Input.GetKeyDown(KeyCode.A))
        {
            _track(p_GlobalVariable._listSelectConnDurm[0].durmID, "30");
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            _track(p_GlobalVariable._listSelectConnDurm[0].durmID, "32");
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            _track(p_GlobalVariable._listSelectConnDurm[0].durmID, "34");
        }
        else if (Input.GetKeyDown(KeyCode.F))
        {
            _track(p_GlobalVariable._listSelectConnDurm[0].durmID, "35");
        }
        else if (Input.GetKeyDown(KeyCode.G))
        {
            _track(p_GlobalVariable._listSelectConnDurm[0].durmID, "37");
        }
        else if (Input.GetKeyDown(KeyCode.H))
        {
            _track(p_GlobalVariable._listSelectConnDurm[0].durmID, "39");
        }
    }


    public void _track(string _durmID, string _key)
    {
        // Animates the first button whose _key matches; an unknown key does nothing.
        foreach (p_btnTack_pk btn in _btnTackList)
        {
            if (btn._key.Equals(_key))
            {
                btn.OnClickAni(_durmID);
                break;
            }
        }
    }




    //初始化 学生列表(ui)
    void _initStuList()
    {
        // Drums 1–6 fill the left column and 7–12 the right; drums past the twelfth get no row.
        // Each row gets its drum, a 1-based order shown as two digits (3 becomes "03") and a
        // zhakai instance centred on it.
        GameObject _obj = Resources.Load("_Pref/model_stu") as GameObject;
        GameObject zhakai = Resources.Load<GameObject>("_Pref/zhakai");
        int _leftCount = p_GlobalVariable._listSelectConnDurm.Count > 6 ? 6 : p_GlobalVariable._listSelectConnDurm.Count;
        for (int j = 0; j < _leftCount; j++)
        {
            GameObject _objModel = Instantiate(_obj, _parentLeft) as GameObject;
            _objModel.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            _objModel.GetComponent<RectTransform>().localPosition = _poslist[j];
            _objModel.GetComponent<model_durm>().durm = p_GlobalVariable._listSelectConnDurm[j];
            _objModel.GetComponent<model_durm>().durm.durmOrder = j + 1;
            _objModel.GetComponent<model_durm>().txt_order.text = (j + 1).ToString("00");
            _objModel.GetComponent<model_durm>().init();
            var _tem = Instantiate(zhakai, _objModel.GetComponent<RectTransform>()).GetComponent<Transform>();
            _tem.localPosition = Vector3.zero;
            _connObjList.Add(_objModel);
        }
        if (p_GlobalVariable._listSelectConnDurm.Count > 6)
        {
            for (int j = _leftCount; j < p_GlobalVariable._listSelectConnDurm.Count; j++)
            {
                if (j > 11)
                {
                    break;
                }
                GameObject _objModel = Instantiate(_obj, _parentRight) as GameObject;
                _objModel.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                _objModel.GetComponent<RectTransform>().localPosition = _poslist[j - 6];
                _objModel.GetComponent<model_durm>().durm = p_GlobalVariable._listSelectConnDurm[j];
                _objModel.GetComponent<model_durm>().durm.durmOrder = j + 1;
                _objModel.GetComponent<model_durm>().txt_order.text = (j + 1).ToString("00");
                _objModel.GetComponent<model_durm>().init();
                var _tem = Instantiate(zhakai, _objModel.GetComponent<RectTransform>()).GetComponent<Transform>();
                _tem.localPosition = Vector3.zero;
                _connObjList.Add(_objModel);
            }
        }
    }


    //排序
    void _scoreSort()
    {
        // Sorts by score, highest first. List.Sort is not stable, so drums with equal scores may
        // swap places.
        p_GlobalVariable._listSelectConnDurm.Sort((_connectDurm durm1, _connectDurm durm2) =>
        {
            return durm2.durmScore.CompareTo(durm1.durmScore);
        });

        // Row i is rebound to the drum now ranked i+1, so durmOrder equals the rank.
        // _showStarOrBounmb uses it to pick the column.
        for (int i = 0; i < p_GlobalVariable._listSelectConnDurm.Count; i++)
        {
            if (i < _connObjList.Count)
            {
                _connObjList[i].GetComponent<model_durm>().durm = p_GlobalVariable._listSelectConnDurm[i];
                _connObjList[i].GetComponent<model_durm>().init();
                _connObjList[i].GetComponent<model_durm>().durm.durmOrder = i + 1;
            }
        }
    }


    //添加分数
    void _addScore(string durmid)
    {
        // Adds 10 to the first drum with that id and re-sorts at once; an unknown id changes
        // nothing.
        foreach (_connectDurm post in p_GlobalVariable._listSelectConnDurm)
        {
            if (post.durmID.Equals(durmid))
            {
                post.durmScore += 10;
                _scoreSort();
                break;
            }
        }
    }







    void _desMidiFile()
    {
        // The lists are rebuilt on every call, so a restart begins from the full chart.
        _listALL = new List<midiYinfu>();
        _list30ALL = new List<midiYinfu>();
        _list32ALL = new List<midiYinfu>();
        _list34ALL = new List<midiYinfu>();
        _list35ALL = new List<midiYinfu>();
        _list37ALL = new List<midiYinfu>();
        _list39ALL = new List<midiYinfu>();

        string _str = pTool.tReadFileContent(_midiPath);
        // An empty or missing chart returns before the countdown starts, so the round never
        // begins.
        if (string.IsNullOrEmpty(_str))
            return;
        midiObj = JsonMapper.ToObject<midModel>(_str);

        //遍历音符列表
        foreach (midiTrack _track in midiObj._TrackList)
        {
            foreach (midiYinfu _yinfu in _track._trackList)
            {

                // Only notes whose key is in p_Config._keyList are kept, copied as new objects so
                // the parsed chart is left unchanged.
                if (p_Config._keyList.Contains(_yinfu._yfKey))
                {
                    midiYinfu _tempYinFu = new midiYinfu();
                    _tempYinFu._yfKey = _yinfu._yfKey;
                    _tempYinFu._yfTime = _yinfu._yfTime;
                    _listALL.Add(_tempYinFu);
                }
            }
        }

        p_Func._filterMidiTrack(_listALL);

        //音符 slot 列表
        _listALL.Sort((midiYinfu m1, midiYinfu m2) => { return m1._yfTime.CompareTo(m2._yfTime); });

        // Notes go into the per-key queues in time order, so each queue head is its earliest note.
        // Keys other than these six go into no queue.
        for (int i = 0; i < _listALL.Count; i++)
        {
            midiYinfu _laneYinFu = new midiYinfu();
            _laneYinFu._yfKey = _listALL[i]._yfKey;
            _laneYinFu._yfTime = _listALL[i]._yfTime;
            if (_listALL[i]._yfKey.Equals("30"))
            {
                _list30ALL.Add(_laneYinFu);
            }
            else if (_listALL[i]._yfKey.Equals("32"))
            {
                _list32ALL.Add(_laneYinFu);
            }
            else if (_listALL[i]._yfKey.Equals("34"))
            {
                _list34ALL.Add(_laneYinFu);
            }
            else if (_listALL[i]._yfKey.Equals("35"))
            {
                _list35ALL.Add(_laneYinFu);
            }
            else if (_listALL[i]._yfKey.Equals("37"))
            {
                _list37ALL.Add(_laneYinFu);
            }
            else if (_listALL[i]._yfKey.Equals("39"))
            {
                _list39ALL.Add(_laneYinFu);
            }
        }

        txtMusicName.text = midiObj._Name;
        txtSpeed.text = midiObj._Speed.ToString();

        // Speed 120 gives 0.5 s; speed 90 gives 0.666….
        mPaiziSecond = (decimal)60 / midiObj._Speed;
        img_paizi.GetComponent<pref_line>()._init(mPaiziSecond);
        // These resets let _restart reuse this method to begin a new round.
        _daojishiTimes = 3.5f;
        mSecond = 0;
        slider.value = 0;
        StartCoroutine("_daojishi");
    }
    void _createYinfu()
    {
        // Ticks stop once every queue is empty, so the metronome also stops after the last note
        // spawns even if the song continues.
        if (_list30ALL.Count > 0 || _list32ALL.Count > 0 || _list34ALL.Count > 0 || _list35ALL.Count > 0 || _list37ALL.Count > 0 || _list39ALL.Count > 0)
        {
            mSecond += 1;
            // The period is seconds per beat times 1000, rounded half away from zero. At 0.5 s
            // that is 500 ticks, so clicks fall on ticks 1, 501, 1001…, and the line animation
            // runs every 2000 ticks (four beats).
            if ((mSecond - 1) % Math.Round(mPaiziSecond * 1000, MidpointRounding.AwayFromZero) == 0)
            {
                audioPaizi.Play();
            }
            if (mSecond % Math.Round(mPaiziSecond * 1000 * 4, MidpointRounding.AwayFromZero) == 0)
            {
                img_paizi.GetComponent<pref_line>()._play();
            }

            _get_createYinfu();
        }
    }


    /// <summary>
    /// Fraction carried over from the previous pass: Time.time minus its rounded int, so it lies
    /// within ±0.5. _get_yfTM subtracts it from note times.
    /// </summary>
    decimal _timess = 0;
    void _get_createYinfu()
    {
        // Convert.ToInt32 rounds the float to the nearest int, ties to even. For example 12.3
        // gives 12, which leaves _timess at 0.3 after the pass.
        decimal _lastTime = Convert.ToInt32(Time.time);

        // Each key spawns at most one note per tick, once the tick reaches the head note's
        // computed tick (a head already past it spawns on the next tick).
        if (_list30ALL.Count > 0)
        {
            if (mSecond >= _get_yfTM(_list30ALL[0]._yfTime))
            {
                _set_createYinfu(_list30ALL[0]);
                _list30ALL.RemoveAt(0);
            }
        }
        if (_list32ALL.Count > 0)
        {
            if (mSecond >= _get_yfTM(_list32ALL[0]._yfTime))
            {
                _set_createYinfu(_list32ALL[0]);
                _list32ALL.RemoveAt(0);
            }
        }
        if (_list34ALL.Count > 0)
        {
            if (mSecond >= _get_yfTM(_list34ALL[0]._yfTime))
            {
                _set_createYinfu(_list34ALL[0]);
                _list34ALL.RemoveAt(0);
            }
        }
        if (_list35ALL.Count > 0)
        {
            if (mSecond >= _get_yfTM(_list35ALL[0]._yfTime))
            {
                _set_createYinfu(_list35ALL[0]);
                _list35ALL.RemoveAt(0);
            }
        }
        if (_list37ALL.Count > 0)
        {
            if (mSecond >= _get_yfTM(_list37ALL[0]._yfTime))
            {
                _set_createYinfu(_list37ALL[0]);
                _list37ALL.RemoveAt(0);
            }
        }
        if (_list39ALL.Count > 0)
        {
            if (mSecond >= _get_yfTM(_list39ALL[0]._yfTime))
            {
                _set_createYinfu(_list39ALL[0]);
                _list39ALL.RemoveAt(0);
            }
        }
        //算上mp3 加载的延迟时间
        _timess = Convert.ToDecimal(Time.time) - _lastTime;
    }

    void _set_createYinfu(midiYinfu yinfu)
    {
        // Takes a pooled note for the key and positions it. It binds a miss callback that returns
        // the note to the pool under its own v_key, then parents the note to the middle panel and
        // initializes it.
        GameObject _tem = p_GameObjectPool.Instance._pool_get(yinfu._yfKey);
        pref_yinfuPos._set_yinfuPos_duoren(_tem.GetComponent<pref_yinfu>());
        _tem.GetComponent<pref_yinfu>().callback_Miss = () => _yinfuCallback_MISS(_tem.GetComponent<pref_yinfu>());
        _tem.transform.SetParent(_parentMID);
        _tem.GetComponent<pref_yinfu>()._init();
    }

    int _get_yfTM(decimal _time)
    {
        // Spawn tick is the note time minus _timess, rounded half away from zero, minus
        // p_Config._TripTime. Time 1500 with _timess 0.3 gives 1499.7, which rounds to 1500, so
        // the tick is 1500 − _TripTime.
        return Convert.ToInt32(Math.Round(_time - _timess, MidpointRounding.AwayFromZero)) - p_Config._TripTime;
    }

    private void _yinfuCallback_MISS(pref_yinfu yinfu)
    {
        p_GameObjectPool.Instance._pool_set(yinfu.v_key, yinfu.gameObject);
    }
    private void _yinfuCallback_Perfect(string uid, string key, GameObject btnTrack, GameObject yinfu)
    {
        // Only the drum id and button are used; the key and note object are ignored.
        _showStarOrBounmb(uid, btnTrack);
    }



    void _mp3Play()
    {
        try
        {
            // The song is fetched through pTool.tool_www, and GetAudioClip requests it as a
            // streamed MPEG clip.
            StartCoroutine(pTool.tool_www(_mp3Path, (WWW w) =>
            {
                // On every platform the chosen song is loaded from _mp3Path asynchronously.
                // isStart is set only if playback actually began.
                audioMp3.clip = w.GetAudioClip(false, true, AudioType.MPEG);
                audioMp3.playOnAwake = false;
                audioMp3.volume = 0.3f;
                // The slider spans the clip length in seconds, matching audioMp3.time as read in
                // FixedUpdate.
                slider.maxValue = audioMp3.clip.length;
                audioMp3.Play();
                if (audioMp3.isPlaying)
                {
                    isStart = true;
                }
            }));
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
    }
    IEnumerator _paiziPlay()
    {
        audioPaizi.Play();
        yield return new WaitForSeconds((float)mPaiziSecond - Time.deltaTime);
        StartCoroutine(_paiziPlay());
    }


    Vector3 _getPos(RectTransform rec)
    {
        RectTransform _parant = GameObject.Find("Panel").GetComponent<RectTransform>();
        return _parant.InverseTransformDirection(rec.localPosition);
    }


    void _showStarOrBounmb(string _stuid, GameObject _parentBtn)
    {
        Vector3 _posStar = Vector3.zero;
        // The row is looked up by drum id at hit time. Because rows are rebound on every sort,
        // which row is found depends on the current ranking.
        var _curStu = _connObjList.Find((GameObject obj) => { return obj.GetComponent<model_durm>().durm.durmID == _stuid; });
        // A drum without a row (past the 12 rows) scores without the star.
        if (_curStu == null) { _addScore(_stuid); return; }
        // durmOrder is the rank, and ranks above 6 sit in the right column. The row position is
        // converted to world space through that column, then into the button's space as the star's
        // target.
        if (_curStu.GetComponent<model_durm>().durm.durmOrder > 6)
        {
            _posStar = GameObject.Find("list_right").transform.TransformPoint(_curStu.GetComponent<RectTransform>().localPosition);
        }
        else
        {
            _posStar = GameObject.Find("list_left").transform.TransformPoint(_curStu.GetComponent<RectTransform>().localPosition);
        }
        _posStar = _parentBtn.transform.InverseTransformPoint(_posStar);

        GameObject star;
        // Reuses a pooled star if one is free; otherwise a new one is created.
        if (_listStar.Count == 0)
        {
            GameObject _starObj = Resources.Load<GameObject>("_Pref/stars");
            star = Instantiate(_starObj) as GameObject;
        }
        else
        {
            star = _listStar[0];
            star.SetActive(true);
            _listStar.RemoveAt(0);
        }

        star.transform.SetParent(_parentBtn.GetComponent<RectTransform>());
        star.GetComponent<Transform>().localPosition = Vector3.zero;
        // After a 0.3 s flight from the button the star is hidden and pooled, the row's particles
        // play and txt_score is punched. The score is added only here, and only if such a text
        // exists.
        star.GetComponent<Transform>().DOLocalMove(_posStar, 0.3f).OnComplete(() =>
        {
            star.SetActive(false);
            _listStar.Add(star);
            _curStu.GetComponentInChildren<ParticleSystem>().Play();
            var _objs = _curStu.GetComponentsInChildren<Text>();
            foreach (var _item in _objs)
            {
                if (_item.name == "txt_score")
                {
                    _item.gameObject.GetComponent<RectTransform>().DOPunchScale(new Vector3(1.2f, 1.2f, 1.2f), 0.2f, 10, 1);
                    _addScore(_stuid);
                    break;
                }
            }
        });
    }









    //方法部分
    public void _stopAll(Image btnImg)
    {
        // Pause toggle. Clearing isStart freezes ticks and the end check, so a paused clip is not
        // taken as finished.
        if (!isQuanjuStart)
        {
            return;
        }
        if (isStart)
        {
            audioMp3.Pause();
            isStart = false;
            btnImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_p");
        }
        else
        {
            audioMp3.Play();
            isStart = true;
            btnImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_s");
        }
    }
    List<GameObject> _listPaiming = new List<GameObject>();
    public Text _txtTotalScore;
    int _allTotalScore = 0;
    int _maxScore = 0;
    public void _restart()
    {
        if (!isQuanjuStart)
        {
            return;
        }
        if (_jiesuanPanel.activeSelf)
        {
            _jiesuanPanel.SetActive(false);
        }
        // Live notes are destroyed rather than returned to the pool.
        var _list = GameObject.Find("Panel_mid").GetComponentsInChildren<pref_yinfu>();
        foreach (var yinfu in _list)
        {
            Destroy(yinfu.gameObject);
        }
        for (int i = 0; i < _listPaiming.Count; i++)
        {
            Destroy(_listPaiming[i]);
        }
        _listPaiming.Clear();
        audioMp3.Stop();
        // Stops the countdown and song-loading coroutines so the old round cannot start playback.
        StopAllCoroutines();
        isQuanjuStart = false;
        isStart = false;
        isOver = false;
        // A restart mid-round resets the scores too, then rebinds the rows.
        foreach (var d in p_GlobalVariable._listSelectConnDurm)
        {
            d._reset();
        }
        _scoreSort();


        if (!isPlayPaizi)
        {
            isPlayPaizi = true;
            GameObject.Find("btn_jiepai").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Metronome_n");
            audioPaizi.volume = 1;
        }

        GameObject.Find("btn_stop").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_s");
        // Re-parsing after 0.01 s rebuilds the queues and starts a new countdown.
        Invoke("_desMidiFile", 0.01f);
    }

    public void _btn_jiepaiClick()
    {
        if (!isQuanjuStart)
        {
            return;
        }
        // Mutes or unmutes the metronome through its volume; the click keeps being played either
        // way.
        if (!isPlayPaizi)
        {
            isPlayPaizi = true;
            GameObject.Find("btn_jiepai").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Metronome_n");
            audioPaizi.volume = 1;
        }
        else
        {
            isPlayPaizi = false;
            GameObject.Find("btn_jiepai").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Metronome_o");
            audioPaizi.volume = 0;
        }
    }


    public void _quit()
    {
        SceneManager.LoadSceneAsync("s_soundlist");
    }

    //鼓管理，返回本场景
    public void _durmManager()
    {
        s_durmManager._preSceneName = "s_duoren";
        SceneManager.LoadSceneAsync("s_durmManager");
    }





    //结束
    void _gameOver()
    {
        _allTotalScore = 0;
        _maxScore = 0;
        // Tiles are built in the list's current order, which is highest score first after the last
        // _addScore, so rank i+1 uses the i-th position pair.
        GameObject _pref_img = Resources.Load("_Pref/img_ranking") as GameObject;
        for (int i = 0; i < p_GlobalVariable._listSelectConnDurm.Count; i++)
        {
            _connectDurm post = p_GlobalVariable._listSelectConnDurm[i];
            GameObject _imgObj = Instantiate(_pref_img, _jiesuanPanel.GetComponent<RectTransform>()) as GameObject;
            pref_img_ranking _tempRK = _imgObj.GetComponent<pref_img_ranking>();
            _tempRK._stuOrder = i + 1;
            _tempRK._stuID = post.durmName;
            _tempRK._stuScore = post.durmScore;
            _allTotalScore += post.durmScore;
            // _maxScore ends as the top score and is passed to pTool.tScoreManager only when it is
            // above zero.
            _maxScore = post.durmScore > _maxScore ? post.durmScore : _maxScore;
            _tempRK._init();
            _imgObj.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            _imgObj.GetComponent<RectTransform>().localPosition = new Vector3(apos[i * 2], apos[i * 2 + 1], 0);
            _listPaiming.Add(_imgObj);
        }



        if (_maxScore > 0)
        {
            pTool.tScoreManager(_maxScore);
        }

        _txtTotalScore.text = _allTotalScore.ToString();


        _jiesuanPanel.SetActive(true);

        // Scores are cleared after the tiles have copied them, ready for the next round.
        foreach (var d in p_GlobalVariable._listSelectConnDurm)
        {
            d._reset();
        }
    }

}
