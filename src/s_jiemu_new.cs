/*
 * Runs one play-through of a rhythm stage: it loads an audio clip and a JSON note chart, spawns
 * pooled note objects onto lane transforms, counts down, then scrolls the lanes downward each
 * frame while the clip plays. Start picks the chart path by difficulty and calls _loadMp3, whose
 * load callback invokes _create half a second later. _create parses the chart, spawns notes and
 * beat lines, and starts the _daojishi countdown, which ends in _playMp3 setting start. LateUpdate
 * moves lanes only while start is true and the shared p_mp3Play.pause flag is false, and calls
 * _gameOver when playback ends. Hit and miss callbacks update the combo counter and the _curDurm
 * counters, which _gameOver turns into score and grade before _restart resets lanes and destroys
 * the spawned children.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using PathologicalGames;
using System.Collections.Generic;
using System;
using LitJson;
using System.Linq;
using System.Timers;
using DG.Tweening;

public class s_jiemu_new : MonoBehaviour
{
    public SpawnPool _pool;
    public Transform _wordTrans;
    public Transform line_lg;
    public Transform line_lz;
    public Transform line_ld;
    public Transform line_rd;
    public Transform line_rz;
    public Transform line_rg;
    public Transform line_left;
    public Transform line_right;
    public Text txtName;
    public Text txtScore;
    public Text txtMusicName;
    public Text txtSpeed;
    public Text txtMiss;
    public Text txtPerfect;
    public Text txtScore1;
    public Text txtTotalScore1;
    public Image ImgLevel;
    public GameObject _jiesuanPanel;


    private Vector3 posLG;
    private Vector3 posLZ;
    private Vector3 posLD;
    private Vector3 posRG;
    private Vector3 posRZ;
    private Vector3 posRD;
    private Vector3 posLeft;
    private Vector3 posRight;
    private Vector3 posLine;

    /// <summary>
    /// Countdown counter read by _daojishi; _restart puts it back to 3 so a new round counts down
    /// again.
    /// </summary>
    private int daojishi = 3;
    private bool start = false;
    /// <summary>
    /// Base scroll rate per second; LateUpdate multiplies it by p_Config._speedCreate and, on the
    /// angled lanes, by a lane factor.
    /// </summary>
    private float speed = 1000;
    private _connectDurm _curDurm;
    private bool _isShowFps=false;
    public Text txt_daojishi;
    public GameObject _fpss;

    /// <summary>
    /// Lane factors used both when placing a note (_addYf) and when scrolling its lane
    /// (LateUpdate). Because the same factor multiplies the start height and the speed, it cancels
    /// out, so notes with equal times arrive together on every lane; both uses must keep the same
    /// factor per lane.
    /// </summary>
    private float cos30 = 1.112602f;
    private float cos32 = 1.042949f;
    private float cos34 = 1.004625f;

    #region Midi的json串转换成对象
    List<midiYinfu> _listALL = new List<midiYinfu>();
    private string _mp3Path;
    /// <summary>
    /// Default chart path, kept only when GV_CurDifficulty is not 1, 2 or 3.
    /// </summary>
    private string _midiPath="0_1_4_0.json";
    private string _midiJsonStr;
    private midModel midiObj;
    private decimal mPaiziSecond;    //1个拍子为多少秒
    private decimal mPaiziSecond1;   //1个拍子为多少秒
    #endregion

    private Vector3 _pos = Vector3.zero;
    private float _y;
    private Vector3 _startScal = new Vector3(0.2f, 0.2f, 0.2f);
    private Transform _temTrans;
    /// <summary>
    /// Notes with these keys get full scale and the _showMiss_xiaoda callback instead of counting a
    /// miss when they pass.
    /// </summary>
    private List<string> _jiemuKey = new List<string> { "31", "33", "36", "38", "3a" };
    private zpref_yinfu _temZpre_yinfu;

    #region 节拍线控制
    public Transform line_lines;	
    /// <summary>
    /// Start scale of each spawned beat line; _scale_line_speed is handed to the line component as
    /// its scale speed.
    /// </summary>
    private Vector3 _scale_line = new Vector3(0.09f, 1f, 1f);
    private Vector3 _scale_line_speed = new Vector3(0.61f, 0f, 0f);
    private Transform _temTransLine;
    #endregion
    public AudioSource _clip_mp3;
	public Slider _slider;
    #region 
    public List<p_btnTack> _btnTackList;
    public Transform _miss;
    public p_xuliezhen _leftZhadan;
    public p_xuliezhen _rightZhadan;
    public Transform _sTran31;
    public Transform _sTran33;
    public Transform _sTran36;
    public Transform _sTran38;
    public Transform _sTran3a;
    public Transform _perfect;
    public Transform _perfectLianji;
    public Transform _transBG;
    public ParticleSystem _zhadan; 
    #endregion

    //连击数
    private int _lianjiCount;

    /// <summary>
    /// 成绩公告新增
    /// </summary>
    public Transform _lineXuanzhuan;

    public Text _alertTxt;

    void Start()
    {
        Screen.SetResolution(1280, 720, true);
        try
        {
            posLG = line_lg.localPosition;
            posLZ = line_lz.localPosition;
            posLD = line_ld.localPosition;
            posRG = line_rg.localPosition;
            posRZ = line_rz.localPosition;
            posRD = line_rd.localPosition;
            posLeft = line_left.localPosition;
            posRight = line_right.localPosition;
            posLine = line_lines.localPosition;
            // Uses the first selected entry; an empty list throws here, and the catch below shows
            // the message.
            _curDurm = p_GlobalVariable._get_listSelectConnDurm()[0];
            foreach (var item in _btnTackList)
            {
                // Every button reports misses and hits back into this class, so combo and miss
                // counts stay in one place.
                item.callback_Misss = delegate { _showMiss(); };
                item.callback_Perfects = delegate(Transform _transParent)
                {
                    //连击数 +1
                    _showPerfect(_transParent);
                };
            }
            // Difficulty 1, 2 and 3 select the J, P and K chart files of the current song.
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
            _loadMp3();
        }
        catch (System.Exception ex)
        {
            // Any failure during setup is shown in _alertTxt rather than stopping the scene.
            _alert(ex.Message);
        }
    }

    /// <summary>
    /// Toggles the FPS display object; the bool mirrors its active state.
    /// </summary>
    public void _showFPS()
    {
        if (!_isShowFps)
        {
            _isShowFps = true;
            _fpss.SetActive(true);
        }
        else
        {
            _isShowFps = false;
            _fpss.SetActive(false);
        }
    }
    /// <summary>
    /// Each pass waits one second. Starting from 3 it shows "3", "2", "1" on successive passes, and
    /// on the pass where the counter is 0 it clears the text and starts playback, so play begins
    /// about four seconds after _create.
    /// </summary>
    IEnumerator _daojishi()
    {
        yield return new WaitForSeconds(1f);
        if (daojishi == 0)
        {
            txt_daojishi.text = string.Empty;
            _playMp3();
        }
        else
        {
            txt_daojishi.text = daojishi.ToString();
            daojishi--;

            // Restarting by name works because the coroutine is this method; it must stay in step
            // with the method name.
            StartCoroutine("_daojishi");
        }
    }

    #region 跟随音频进度条运动
    void LateUpdate()
    {
        #region 以音频的进度为准
		// p_mp3Play.pause is static and is also set by btn_pause, so pausing freezes lane movement
		// here without clearing start.
		if (start && !p_mp3Play.pause)
        {
            // Both times are rounded to two decimals before comparing, so the stage ends once
            // playback reaches the clip length to the hundredth. For example, 183.456 becomes
            // 183.46. A clip that has stopped (its time back at 0) ends it too, as in s_danren_new.
            if (Convert.ToDecimal(_clip_mp3.time.ToString("0.00")) < Convert.ToDecimal(_clip_mp3.clip.length.ToString("0.00")) && _clip_mp3.isPlaying)
            {
                // The slider tracks playback seconds; its maximum was set to the clip length in
                // _playMp3.
                _slider.value = _clip_mp3.time;
				txtName.text = string.Format("{0}/{1}", p_Func._convertTime (_clip_mp3.time), p_Func._convertTime (_clip_mp3.clip.length));
                // Each frame a lane moves down by deltaTime × speed × lane factor × _speedCreate
                // in its own space, carrying its child notes toward the hit area.
                line_lg.Translate(Vector3.down * Time.deltaTime * speed * cos30 * p_Config._speedCreate, Space.Self);
                line_lz.Translate(Vector3.down * Time.deltaTime * speed * cos32 * p_Config._speedCreate, Space.Self);
                line_ld.Translate(Vector3.down * Time.deltaTime * speed * cos34 * p_Config._speedCreate, Space.Self);
                line_rd.Translate(Vector3.down * Time.deltaTime * speed * cos34 * p_Config._speedCreate, Space.Self);
                line_rz.Translate(Vector3.down * Time.deltaTime * speed * cos32 * p_Config._speedCreate, Space.Self);
                line_rg.Translate(Vector3.down * Time.deltaTime * speed * cos30 * p_Config._speedCreate, Space.Self);
                line_left.Translate(Vector3.down * Time.deltaTime * speed * p_Config._speedCreate, Space.Self);
                line_right.Translate(Vector3.down * Time.deltaTime * speed* p_Config._speedCreate, Space.Self);
                line_lines.Translate(Vector3.down * Time.deltaTime * speed* p_Config._speedCreate, Space.Self);
            }
            else
            {
                // Clearing start first makes the end branch run once; _gameOver then calls
                // _restart, which clears it again.
                start = false;
                _gameOver();
            }
        }
        #endregion
	}
	#endregion
    /// <summary>
    /// Needs _clip_mp3.clip to be loaded, since _addYf_line reads its length; _loadMp3 only invokes
    /// this after assigning the clip.
    /// </summary>
    private void _create()
    {
        #region 读取Json
        // The JSON text and parsed object are cached, so a second call skips reading and parsing,
        // while _listALL is cleared and refilled each time.
        if (string.IsNullOrEmpty(_midiJsonStr))
        {
            _midiJsonStr = pTool.tReadFileContent(pTool.tGetpath(_midiPath, 2));
        }
        if (midiObj == null)
        {
            midiObj = LitJson.JsonMapper.ToObject<midModel>(_midiJsonStr);
            txtMusicName.text = midiObj._Name;
            txtSpeed.text = midiObj._Speed.ToString();
            txtScore.text = string.Format("分数：{0}", 0);
            // Seconds per beat is 60 divided by the chart's _Speed; for example, a _Speed of 120
            // gives 0.5.
            mPaiziSecond1 = mPaiziSecond = new decimal(60) / new decimal(midiObj._Speed);
        }
        _listALL.Clear();
        foreach (var _track in midiObj._TrackList)
        {
            foreach (var item in _track._trackList)
            {
                // Only notes whose key is in p_Config._keyList_jiemu are kept; every track's notes
                // are merged into one list.
                if (p_Config._keyList_jiemu.Contains(item._yfKey))
                {
                    _listALL.Add(item);
                }
            }
        }
        //生成音符
        for (int i = 0; i < _listALL.Count; i++)
        {
            _addYf(_listALL[i]._yfKey, _listALL[i]._yfTime);
        }
        //生成节拍线
        _addYf_line();
        #endregion

        // The countdown starts only after every note and beat line is in place.
        StartCoroutine("_daojishi");
    }

    #region 根据key 和  time 生成对应的  音符
    /// <summary>
    /// 根据key 和  time 生成对应的  音符
    /// </summary>
    /// <param name="key"></param>
    /// <param name="tm"></param>
    private void _addYf(string key, decimal tm)
    {
        // getKV turns the key into a pool prefab name; a key with no mapping yields an empty name.
        _temTrans = _pool.Spawn(getKV(key));
        // Height is (_speedCreate × time + _jianju), times the lane factor on angled lanes. For
        // example, time 2, _speedCreate 500 and _jianju 100 give 1100 on a side lane and 1100 ×
        // cos30 on line_lg.
        if (key.Equals("30"))
        {
            _temTrans.SetParent(line_lg);
            _y = cos30 * (p_Config._speedCreate * Convert.ToSingle(tm) + p_Config._jianju);
        }
        else if (key.Equals("32"))
        {
            _temTrans.SetParent(line_lz);
            _y = cos32 * (p_Config._speedCreate * Convert.ToSingle(tm) + p_Config._jianju);
        }
        else if (key.Equals("34"))
        {
            _temTrans.SetParent(line_ld);
            _y = cos34 * (p_Config._speedCreate * Convert.ToSingle(tm) + p_Config._jianju);
        }
        else if (key.Equals("35"))
        {
            _temTrans.SetParent(line_rd);
            _y = cos34 * (p_Config._speedCreate * Convert.ToSingle(tm) + p_Config._jianju);
        }
        else if (key.Equals("37"))
        {
            _temTrans.SetParent(line_rz);
            _y = cos32 * (p_Config._speedCreate * Convert.ToSingle(tm) + p_Config._jianju);
        }
        else if (key.Equals("39"))
        {
            _temTrans.SetParent(line_rg);
            _y = cos30 * (p_Config._speedCreate * Convert.ToSingle(tm) + p_Config._jianju);
        }
        else if (key.Equals("31") || key.Equals("33"))
        {
            // Keys 31 and 33 share the left side lane, and 36, 38 and 3a the right one; these
            // lanes use no factor, matching their unscaled scroll speed.
            _temTrans.SetParent(line_left);
            _y = Convert.ToSingle(tm) * p_Config._speedCreate + p_Config._jianju;
        }
        else if (key.Equals("36") || key.Equals("38") || key.ToLower().Equals("3a"))
        {
            _temTrans.SetParent(line_right);
            _y = Convert.ToSingle(tm) * p_Config._speedCreate + p_Config._jianju;
        }
        // The note component gets its key, time and a world reference so it can judge and report
        // itself as it scrolls.
        _temZpre_yinfu = _temTrans.GetComponent<zpref_yinfu>();
        _temZpre_yinfu._key = key;
        _temZpre_yinfu._keyTime = tm.ToString();
        _temZpre_yinfu._wordTrans = _wordTrans;
        _temZpre_yinfu._scaleSpeed = new Vector3(0.55f, 0.55f, 0f);
        // Ordinary notes start small and count a miss if they pass; _jiemuKey notes skip the miss
        // callback flag and instead play a bounce and burst effect.
        if (!_jiemuKey.Contains(key))
        {
            _temZpre_yinfu.callback_Miss = delegate
            {
                _showMiss();
            };
            _temTrans.localScale = _startScal;
        }
        else
        {
            _temZpre_yinfu._isHasCallbackMiss = false;
            _temZpre_yinfu.callback_Miss = delegate
            {
                _showMiss_xiaoda(key, tm.ToString());
            };
            _temTrans.localScale = Vector3.one;
        }
        // _pos is a shared field whose x and z stay zero, so every note sits on its lane's centre
        // line at height _y.
        _pos.y = _y;
        _temTrans.localPosition = _pos;
    }
    #endregion

    #region 生成节拍线
    /// <summary>
    /// Spawns one beat line every four beats. _space is milliseconds per four beats; at 0.5 s per
    /// beat it is 2000, a 181 s clip gives 181000 / 2000 = 90.5, rounded away from zero to 91, so
    /// lines i = 1 to 90 are placed.
    /// </summary>
    private void _addYf_line()
    {
        decimal _audioLength = Convert.ToDecimal(_clip_mp3.clip.length*1000);
        decimal _space = mPaiziSecond * 4000;
        int count = Convert.ToInt32(Math.Round(_audioLength / (mPaiziSecond * 4000), MidpointRounding.AwayFromZero));
        for (int i = 1; i < count; i++)
        {
            _y = Convert.ToSingle(i * _space) * p_Config._speedCreate + p_Config._jianju;
            _pos.y = _y;
            // Lines at or below height 1050 are not spawned, so no line appears at or near the
            // start.
            if (_y > 1050f)
            {
                _temTransLine = _pool.Spawn("zyf_line");
                _temTransLine.SetParent(line_lines);
                _temTransLine.localPosition = _pos;
                _temTransLine.localScale = _scale_line;
                _temTransLine.GetComponent<zpref_line>()._wordTrans = _wordTrans;
                _temTransLine.GetComponent<zpref_line>()._scaleSpeed = _scale_line_speed;
            }
        }
    }
    #endregion

    /// <summary>
    /// Maps a chart key to the pool prefab name; keys outside these eleven return an empty string.
    /// </summary>
    private string getKV(string key)
    {
        string _result = string.Empty;
        switch (key)
        {
            case "30":
                _result = "zyf_LG";
                break;
            case "32":
                _result = "zyf_LZ";
                break;
            case "34":
                _result = "zyf_LD";
                break;
            case "35":
                _result = "zyf_RD";
                break;
            case "37":
                _result = "zyf_RZ";
                break;
            case "39":
                _result = "zyf_RG";
                break;
            case "31":
                _result = "zyf_Jiemu31";
                break;
            case "33":
                _result = "zyf_Jiemu33";
                break;
            case "36":
                _result = "zyf_Jiemu36";
                break;
            case "38":
                _result = "zyf_Jiemu38";
                break;
            case "3a":
                _result = "zyf_Jiemu3a";
                break;
            default:
                break;
        }
        return _result;
    }

    /// <summary>
    /// Android loads the file as MPEG through tool_www and other platforms as WAV through
    /// tool_www_pc_mp3; both then schedule _create after 0.5 s. The try only covers starting the
    /// coroutine, not the callback that runs later.
    /// </summary>
    private void _loadMp3()
    {
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                StartCoroutine(pTool.tool_www(_mp3Path, delegate(WWW w)
                {                  
                    _clip_mp3.clip = w.GetAudioClip(false, true, AudioType.MPEG);
                    Invoke("_create", 0.5f);
                }));
            }
            else
            {
                StartCoroutine(pTool.tool_www_pc_mp3(_mp3Path, delegate(WWW w)
                {
                    _clip_mp3.clip = w.GetAudioClip(false, true, AudioType.WAV);
                    Invoke("_create", 0.5f);
                }));
            }
        }
        catch (System.Exception ex)
        {
            _alert(ex.Message);
        }
        


    }



    /// <summary>
    /// Resets the selected entry's counters before playing so each round's misses and combos start
    /// from zero.
    /// </summary>
    private void _playMp3()
    {
        _slider.maxValue = _clip_mp3.clip.length;
        _curDurm._reset();
        _clip_mp3.Play();
		start = true;
    }
    /// <summary>
    /// Plays the press animation on the first button whose key matches; the id argument is not
    /// read.
    /// </summary>
    private void _track(string _durmID, string key)
    {
        foreach (var item in _btnTackList)
        {
            if (item._key.Equals(key))
            {
                item.OnClickAni();
                break;
            }
        }
    }

    /// <summary>
    /// Shows the miss marker, counts the miss, keeps the longest combo seen in durmMaxLianji, then
    /// drops the current combo to zero.
    /// </summary>
    private void _showMiss()
    {
        // Killing the running tween first lets rapid misses restart the pop instead of stacking
        // tweens.
        _miss.DOKill();
        _miss.DOScale(1, 0.1f).SetEase(Ease.OutBounce).OnComplete(new TweenCallback(delegate
        {
            _miss.localScale = Vector3.zero;
        }));
        _curDurm.durmMiss++;
        if (_curDurm.durmLianji > _curDurm.durmMaxLianji)
        {
            _curDurm.durmMaxLianji = _curDurm.durmLianji;
        }
        _curDurm.durmLianji = 0;
    }

    /// <summary>
    /// Dips the target 70 units down after a short delay and brings it back, about 0.1 s in all.
    /// </summary>
    private void _transAni(Transform trans)
    {
        trans.DOLocalMoveY(-70, 0.035f).SetDelay(0.025f).OnComplete(new TweenCallback(delegate
        {
            trans.DOLocalMoveY(0, 0.035f);
        }));

    }

    /// <summary>
    /// Keys 31 and 33 play the left burst and 36, 38 and 3a the right one, each bouncing its own
    /// target; other keys do nothing.
    /// </summary>
    private void _showMiss_xiaoda(string _key, string _tm)
    {
        switch (_key)
        {
            case "31":
                _transAni(_sTran31);
                _leftZhadan.Play();
				break;
			case "33":
				_transAni(_sTran33);
				_leftZhadan.Play();
				break;
			case "36":
				_transAni(_sTran36);
				_rightZhadan.Play();
				break;
			case "38":
				_transAni(_sTran38);
				_rightZhadan.Play();
				break;
			case "3a":
				_transAni(_sTran3a);
				_rightZhadan.Play();
                break;
			default:
				break;
		}
    }

    /// <summary>
    /// Each hit raises _lianjiCount, pops the perfect marker and combo number, then flies a pooled
    /// star from the hit position to the score text.
    /// </summary>
    private void _showPerfect(Transform _transParent)
    {
        _lianjiCount++;
        _perfect.DOKill();
        _perfect.DOScale(0.5f, 0.1f).SetEase(Ease.InOutBounce).OnComplete(new TweenCallback(delegate
        {
            _perfect.localScale = Vector3.zero;
        }));
        _perfectLianji.GetComponent<Text>().text = _lianjiCount.ToString();
        _perfectLianji.DOKill();
        _perfectLianji.DOScale(0.5f, 0.1f).SetEase(Ease.InOutBounce).OnComplete(new TweenCallback(delegate
        {
            _perfectLianji.localScale = Vector3.zero;
        }));
        // The score text's position is taken into world space through _transBG and then into
        // _transParent's local space, so the star can move in its parent's coordinates.
        Vector3 _scorePos = _transBG.TransformPoint(txtScore.GetComponent<RectTransform>().localPosition);
        _scorePos = _transParent.InverseTransformPoint(_scorePos);
        Transform _star = _pool.Spawn("stars");
        _star.SetParent(_transParent);
        _star.localPosition = Vector3.zero;
        _star.DOLocalMove(_scorePos, 0.05f).OnComplete(new TweenCallback(delegate
        {
            // The star returns to the pool and the score text updates only when it arrives, so the
            // shown score trails the hit by the flight time.
            _pool.Despawn(_star);
            _zhadan.Play();
            txtScore.text = string.Format("分数：{0}", p_Func._jiesuan_score(_lianjiCount).ToString());
        }));
    }

    /// <summary>
    /// Score is hits × p_Config._Score and the total is (hits + misses) × _Score; for example, 80
    /// hits, 20 misses and _Score 10 give 800 of 1000. The grade from _jiesuan_leve, 1 to 5, picks
    /// the d to s sprite.
    /// </summary>
    private void _gameOver()
    {
        int _score = Convert.ToInt32(_lianjiCount * p_Config._Score);
        int _total_score = Convert.ToInt32((_lianjiCount + _curDurm.durmMiss) * p_Config._Score);
        int _level = p_Func._jiesuan_leve(_score, _total_score);
        txtName.text = string.Empty;
        txtMiss.text = _curDurm.durmMiss.ToString();
        txtPerfect.text = _lianjiCount.ToString();
        txtScore1.text = _score.ToString();
        txtTotalScore1.text = _total_score.ToString();
        switch (_level)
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
            default:
                break;
        }
        // Only a positive score is passed to the score manager.
        if (_score > 0)
        {
            pTool.tScoreManager(_score);
        }
        _jiesuanPanel.SetActive(true);
        _lineXuanzhuan.GetComponent<DOTweenAnimation>().DOPlay();
        // The result texts are written before the reset, so the panel keeps its numbers while
        // counters and lanes go back to their start.
        _restart();
    }

    /// <summary>
    /// Puts every lane back to the position saved in Start and removes all notes and beat lines,
    /// leaving the scene ready for another round.
    /// </summary>
    private void _restart()
    {
        start = false;
        p_mp3Play.pause = false;
        daojishi = 3;
        _clip_mp3.Stop();
		_slider.value = 0;
		txtName.text = string.Empty;
		txt_daojishi.text = string.Empty;
        _alertTxt.text = string.Empty;
        txtScore.text = "分数：0";
        _lianjiCount = 0;
        line_ld.localPosition = posLD;
        line_lz.localPosition = posLZ;
        line_lg.localPosition = posLG;
        line_rd.localPosition = posRD;
        line_rz.localPosition = posRZ;
        line_rg.localPosition = posRG;
        line_left.localPosition = posLeft;
        line_right.localPosition = posRight;
        line_lines.localPosition = posLine;
        _lineParent_clear(line_ld);
        _lineParent_clear(line_lz);
        _lineParent_clear(line_lg);
        _lineParent_clear(line_rd);
        _lineParent_clear(line_rz);
        _lineParent_clear(line_rg);
        _lineParent_clear(line_left);
        _lineParent_clear(line_right);
        _linesParent_clear(line_lines);
    }

    /// <summary>
    /// Walks the children from last to first and destroys them, rather than despawning them to the
    /// pool; Unity removes them at the end of the frame.
    /// </summary>
    private void _lineParent_clear(Transform trans)
    {
        zpref_yinfu[] _zpref_yinfu = trans.GetComponentsInChildren<zpref_yinfu>();
        for (int i = _zpref_yinfu.Length-1; i >=0; i--)
        {
            Destroy(_zpref_yinfu[i].gameObject);
        }
    }
    private void _linesParent_clear(Transform trans)
    {
        zpref_line[] _zpref_line = trans.GetComponentsInChildren<zpref_line>();
        for (int i = _zpref_line.Length - 1; i >= 0; i--)
        {
            Destroy(_zpref_line[i].gameObject);
        }
    }

    #region UI点击
    public Image btn_pauseImg;
    /// <summary>
    /// Pausing only takes effect during play; it flips the shared flag, pauses or resumes the clip
    /// and swaps the button icon.
    /// </summary>
    public void btn_pause()
    {
        if (start)
        {
            if (!p_mp3Play.pause)
            {
                p_mp3Play.pause = true;//暂停
                _clip_mp3.Pause();
                btn_pauseImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_p");
            }
            else
            {
                p_mp3Play.pause = false;//开始
                _clip_mp3.Play();
                btn_pauseImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_s");
            }
        }
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    public void restartPlay()
    {
        // Restarting reloads this scene by name instead of calling _restart, so every field starts
        // fresh.
        x_clearScene.LoadLevel("s_jiemu_new");
    }
    /// <summary>
    /// 退出
    /// </summary>
    public void quit()
    {
        // Leaves for the song list scene.
        x_clearScene.LoadLevel("s_soundlist");
    }
    #region 提示
    /// <summary>
    /// Used by Start, _loadMp3 and cleared by _restart, so one message shows at a time.
    /// </summary>
    private void _alert(string msg)
    {
        _alertTxt.text = msg;
    } 
    #endregion
    #endregion
}
