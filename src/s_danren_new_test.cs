/*
 * Runs a single-player drum rhythm round. Start records the starting positions of the six note
 * lanes and the bar-line container and wires each track button's perfect and miss callbacks. It
 * then calls _loadMp3, which schedules chart loading. The chart JSON is parsed, each note on a
 * known key is spawned from the pool onto its lane at a height proportional to its time, and bar
 * lines are added. A 3-2-1 countdown then plays the song. While start is set and not paused,
 * LateUpdate scrolls the lanes down each frame and ends the round when the audio stops. _gameOver
 * shows the grade, and _restart puts lanes back and removes spawned notes. The Bluetooth
 * controller is held statically and used for status messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using LitJson;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class s_danren_new_test : MonoBehaviour
{
    /// <summary>
    /// Countdown counter; _daojishi counts it down from 3 and _restart sets it back to 3.
    /// </summary>
    private int daojishi = 3;
    public SpawnPool _pool;

    /// <summary>
    /// Converts chart time to distance. LateUpdate scrolls by it and _addYf_line spaces bar lines
    /// by it, so both must use the same value.
    /// </summary>
    private float speed = 1000;
    public Transform _wordTrans;

    /// <summary>
    /// Starts true, matching an FPS display that begins visible; _showFPS flips the flag and the
    /// object together.
    /// </summary>
    private bool _isShowFps = true;

    public Transform line_lg;
    public Transform line_lz;
    public Transform line_ld;
    public Transform line_rd;
    public Transform line_rz;
    public Transform line_rg;

    public string path
    {
        get { return Application.persistentDataPath + "/ImageCache/"; }
    }

    public Text txtName;
    public Text txtScore;
    public Text txtMusicName;
    public Text txtSpeed;
    public Text txtMiss;
    public Text txtPerfect;

    public Text txtScore1;
    public Text txtTotalScore1;

    public Image ImgLevel;

    public Image user_img;
    public GameObject user_vip;
    public Text user_name;
    public Text txt_daojishi;

    public GameObject _jiesuanPanel;
    public GameObject _fps;

    /// <summary>
    /// Captured once in Start so _restart can return every lane and the bar-line container to its
    /// starting place.
    /// </summary>
    private Vector3 posLG;
    private Vector3 posLZ;
    private Vector3 posLD;
    private Vector3 posRG;
    private Vector3 posRZ;
    private Vector3 posRD;
    private Vector3 posLine;

    /// <summary>
    /// True from _playMp3 until the round ends or resets; it gates LateUpdate, pause and metronome
    /// buttons.
    /// </summary>
    private bool start;

    /// <summary>
    /// Downloads the avatar; on success it caches a PNG copy named by the URL's hash code and shows
    /// it as a centre-pivoted sprite. On error the sprite is left unchanged.
    /// </summary>
    private IEnumerator loadHead(string url)
    {
        var w = new WWW(url);

        yield return w;
        if (w != null && string.IsNullOrEmpty(w.error))
        {
            var t = w.texture;
            var bytes = t.EncodeToPNG();
            if (!Directory.Exists(Application.persistentDataPath + "/ImageCache/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/ImageCache/");
            }

            File.WriteAllBytes(path + url.GetHashCode(), bytes);

            user_img.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
        }
        w.Dispose();
    }


    private void _getUserInfo()
    {
        // Reads the stored WeChat user JSON; the VIP badge is only ever switched on here, never
        // off.
        var jsonWx = JsonMapper.ToObject<model_wx_userinfo>(pTool.tReadFileContent(p_Config.data_wx_userinfo));
        user_name.text = jsonWx.wx_nickName;
        if (p_GlobalVariable.isVip)
        {
            user_vip.SetActive(true);
        }

        StartCoroutine(loadHead(jsonWx.wx_nickHead));
    }

    private void Awake()
    {
        // The controller reference is static, so the lookup happens only while it is null; it
        // requires an active object named "BluetoothController".
        if (bleControl == null)
        {
            bleControl = GameObject.Find("BluetoothController").GetComponent<BluetoothController>();
        }
    }

    private void Start()
    {
        Screen.SetResolution(1920, 1080, true);
        // An exception here, such as an unassigned lane, is shown in _alertTxt, and _loadMp3 is
        // then skipped.
        try
        {
            posLG = line_lg.localPosition;
            posLZ = line_lz.localPosition;
            posLD = line_ld.localPosition;
            posRG = line_rg.localPosition;
            posRZ = line_rz.localPosition;
            posRD = line_rd.localPosition;

            posLine = line_lines.localPosition;
            foreach (var item in _btnTackList)
            {
                // Each track button reports hits with its own transform, which _showPerfect uses
                // as the star's starting point.
                item.callback_Perfects = delegate(Transform transParent)
                {
                    _showPerfect(transParent);
                };
                item.callback_Misss = delegate { _showMiss(); };
            }

            _loadMp3();
        }
        catch (Exception e)
        {
            _alert(e.Message);
        }
    }


    /// <summary>
    /// fps脚本
    /// </summary>
    public void _showFPS()
    {
        if (!_isShowFps)
        {
            _isShowFps = true;
            _fps.SetActive(true);
        }
        else
        {
            _isShowFps = false;
            _fps.SetActive(false);
        }
    }

    /// <summary>
    /// Trace: after 1 s shows "3" and sets 2, then "2", then "1" and sets 0; the next pass clears
    /// the text and plays, about 4 s in total.
    /// </summary>
    private IEnumerator _daojishi()
    {
        yield return new WaitForSeconds(1);
        if (daojishi == 0)
        {
            txt_daojishi.text = string.Empty;
            _playMp3();
        }
        else
        {
            txt_daojishi.text = daojishi.ToString();
            daojishi -= 1;
            StartCoroutine("_daojishi");
        }
    }

    private void LateUpdate()
    {
        // The pause check must come first: a paused AudioSource reports isPlaying as false, which
        // would otherwise end the round.
        if (start && !p_mp3Play.pause)
        {
            //如果音乐播放完毕（播完时 time 已回到 0，只看 isPlaying）
            if (!_clip_mp3.isPlaying)
            {
                //游戏结束状态改成false
                bleControl.showToast("game over..");
                // Clearing start before _gameOver makes this branch run once per round.
                start = false;
                _gameOver();
            }
            else
            {
                //滑动条的值设置成与播放时间一直
                _slider.value = _clip_mp3.time;

                //设置显示的文本
                txtName.text = string.Format("{0}/{1}", p_Func._convertTime(_clip_mp3.time),
                    p_Func._convertTime(_clip_mp3.clip.length));

                //顶部音符条移动
                line_lg.Translate(Vector3.down *
                                  p_Config._speedCreate * speed * Time.deltaTime
                                  * cos30, Space.Self);
                // Each lane moves by the same factor _addYf uses for note heights on that lane
                // (cos30 outer, cos32 middle, cos34 inner), so distance per unit of chart time
                // matches on every lane.
                line_lz.Translate(Vector3.down *
                                  p_Config._speedCreate * speed * Time.deltaTime
                                  * cos32, Space.Self);
                line_ld.Translate(Vector3.down *
                                  p_Config._speedCreate * speed * Time.deltaTime
                                  * cos34, Space.Self);
                line_rd.Translate(Vector3.down *
                                  p_Config._speedCreate * speed * Time.deltaTime
                                  * cos34, Space.Self);
                line_rz.Translate(Vector3.down *
                                  p_Config._speedCreate * speed * Time.deltaTime
                                  * cos32, Space.Self);
                line_rg.Translate(Vector3.down *
                                  p_Config._speedCreate * speed * Time.deltaTime
                                  * cos30, Space.Self);


                //底层线段移动
                line_lines.Translate(Vector3.down *
                                     p_Config._speedCreate * speed * Time.deltaTime, Space.Self);
            }
        }
    }


    private void _create()
    {
        // Non-Android path: the chart file is read directly, and midiObj is parsed only the first
        // time, then reused on later rounds of this instance.
        if (string.IsNullOrEmpty(_midiJsonStr))
        {
            _midiJsonStr = pTool.tReadFileContent(_midiPath);
        }

        if (midiObj == null)
        {
            midiObj = JsonMapper.ToObject<midModel>(_midiJsonStr);
            txtMusicName.text = midiObj._Name;
            txtSpeed.text = midiObj._Speed.ToString();
            // Seconds per beat from the chart tempo, e.g. _Speed 120 gives 60/120 = 0.5.
            mPaiziSecond1 = mPaiziSecond = 60 / (decimal)midiObj._Speed;
        }

        // Cleared so a repeated round does not spawn notes twice; only events whose key is in
        // p_Config._keyList are kept.
        _listALL.Clear();
        foreach (var item in midiObj._TrackList)
        {
            foreach (var itemyf in item._trackList)
            {
                if (p_Config._keyList.Contains(itemyf._yfKey))
                {
                    _listALL.Add(itemyf);
                }
            }
        }

        for (var i = 0; i < _listALL.Count; i++)
        {
            _addYf(_listALL[i]._yfKey, _listALL[i]._yfTime);
        }

        _addYf_line();
        StartCoroutine("_daojishi");
    }

    /// <summary>
    /// 安卓平台创建音符
    /// </summary>
    private void _createAndroid()
    {
        try
        {
            // On Android the chart is read through pTool.tool_www; both fields are reset, so the
            // chart is always parsed again here.
            _midiJsonStr = string.Empty;
            midiObj = null;
            // Note spawning, bar lines and the countdown all run inside the load callback, so they
            // start only after the file has been read.
            StartCoroutine(pTool.tool_www(_midiPath, w =>
            {
                _midiJsonStr = w.text;
                if (midiObj == null)
                {
                    midiObj = JsonMapper.ToObject<midModel>(_midiJsonStr);
                    txtMusicName.text = midiObj._Name;
                    txtSpeed.text = midiObj._Speed.ToString();
                    mPaiziSecond1 = mPaiziSecond = 60 / (decimal)midiObj._Speed;
                    bleControl.showToast(midiObj._Name);
                }

                _listALL.Clear();
                foreach (var item in midiObj._TrackList)
                {
                    foreach (var itemyf in item._trackList)
                    {
                        if (p_Config._keyList.Contains(itemyf._yfKey))
                        {
                            _listALL.Add(itemyf);
                        }
                    }
                }

                for (var i = 0; i < _listALL.Count; i++)
                {
                    _addYf(_listALL[i]._yfKey, _listALL[i]._yfTime);
                }

                _addYf_line();
                StartCoroutine("_daojishi");
            }));
        }
        catch (Exception e)
        {
            bleControl.showToast(e.Message);
        }
    }

    //总共创建的音符
    private List<midiYinfu> _listALL = new List<midiYinfu>();

    /// <summary>
    /// Keys 30/32/34 go to the left outer, middle and inner lanes and 35/37/39 to the right ones.
    /// Height is lane factor × (_speedCreate × time + _jianju). Other keys get no lane and reuse
    /// the previous _y, which is why callers pass only keys from p_Config._keyList.
    /// </summary>
    private void _addYf(string key, decimal tm)
    {
        _temTrans = _pool.Spawn(getKV(key));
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

        _temZpre_yinfu = _temTrans.GetComponent<zpref_yinfu>();
        _temZpre_yinfu._key = key;
        _temZpre_yinfu._keyTime = tm.ToString();
        _temZpre_yinfu._scaleSpeed = _scalSpeed;
        _temZpre_yinfu._wordTrans = _wordTrans;
        // Each note starts at quarter scale and is handed the scale speed and word transform for
        // its own component.
        _temTrans.localScale = _startScal;
        // _pos keeps x and z at 0, so every note sits on its lane's local centre line.
        _pos.y = _y;
        _temTrans.localPosition = _pos;
    }

    //默认创建4个分音长度的线段
    private void _addYf_line()
    {
        // Needs the clip assigned and mPaiziSecond already set, since it is a divisor below.
        var songMs = Convert.ToDecimal(_clip_mp3.clip.length * 1000);

        // One bar line every 4 beats. Trace: a 60 s song at 0.5 s per beat with speed 1000 gives
        // beatCount = round(60000 / 500) = 120 and a spacing of 2000 before _speedCreate.
        var tempLineCreate = mPaiziSecond * 4 * Convert.ToDecimal(speed);
        var beatCount = Convert.ToInt32(Math.Round(songMs / (mPaiziSecond * Convert.ToDecimal(speed)),
            MidpointRounding.AwayFromZero));

        for (var i = 1; i < beatCount; i++)
        {
            _y = Convert.ToSingle(i * tempLineCreate) * p_Config._speedCreate + p_Config._jianju;
            // Lines at height 1050 or below are not spawned.
            if (_y > 1050)
            {
                _pos.y = _y;
                _temTransLine = _pool.Spawn("zyf_line");
                _temTransLine.SetParent(line_lines);
                _temTransLine.localPosition = _pos;
                _temTransLine.localScale = _scale_line;
                _temTransLine.GetComponent<zpref_line>()._wordTrans = _wordTrans;
                _temTransLine.GetComponent<zpref_line>()._scaleSpeed = _scale_line_speed;
            }
        }
    }

    /// <summary>
    /// Scratch values reused by every spawn; only _pos.y changes between notes.
    /// </summary>
    private Vector3 _pos = Vector3.zero;
    private Vector3 _startScal = new Vector3(0.25f, 0.25f, 0.25f);
    private Vector3 _scalSpeed = new Vector3(0.7f, 0.7f, 0f);

    private Vector3 _scale_line = new Vector3(0.149f, 1f, 1f);
    private Vector3 _scale_line_speed = new Vector3(0.82f, 0, 0f);

    private float _y;

    private Transform _temTrans;
    private zpref_yinfu _temZpre_yinfu;

    public Transform line_lines;
    private Transform _temTransLine;

    public AudioSource _clip_mp3;
    public AudioSource _clip_paizi;
    public Slider _slider;

    private string _mp3Path;

    private string _midiPath;

    private string _midiJsonStr;

    /// <summary>
    /// midiObj caches the parsed chart; mPaiziSecond and mPaiziSecond1 both hold seconds per beat,
    /// set together from its tempo.
    /// </summary>
    private midModel midiObj;
    //第一次复制拍子的秒数
    private decimal mPaiziSecond;
    //第二次复制拍子的秒数
    private decimal mPaiziSecond1;

    //播放音频
    public void _loadMp3()
    {
        try
        {
            // Fixed chart in streaming assets; loading is delayed 0.5 s, and Android takes the WWW
            // path because files there cannot be read directly.
            _midiPath = Application.streamingAssetsPath + "/dawangjiaowolaixunshan_gaoji.json";
            bleControl.showToast("正在加载");
            if (Application.platform == RuntimePlatform.Android)
            {
                Invoke("_createAndroid", 0.5f);
            }
            else
            {
                Invoke("_create", 0.5f);
            }
        }
        catch (Exception e)
        {
            bleControl.showToast(e.Message);
        }
    }

    private void _playMp3()
    {
        // Slider range is the clip length in seconds, matching the playback time LateUpdate writes
        // into it.
        _slider.maxValue = _clip_mp3.clip.length;
        _clip_mp3.Play();
        start = true;
    }


    //播放拍子
    private void _playPaizi()
    {
        _clip_paizi.Play();
    }

    public List<p_btnTack> _btnTackList;

    /// <summary>
    /// 判断是否是完美
    /// </summary>
    /// <param name="key"></param>
    public void _track(string key)
    {
        // Mode 1 ignores input; otherwise hits count only while the song plays, and only the first
        // button with a matching key reacts.
        if (p_Config._moshi != 1)
        {
            //播放时响应
            if (_clip_mp3.isPlaying)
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
        }
    }

    /// <summary>
    /// 没按中
    /// </summary>
    private void _showMiss()
    {
        // A miss counts and breaks the combo; DOKill restarts the pop-up on rapid misses, and it
        // hides itself by scaling to zero.
        _missCount++;
        _lianjiCount = 0;
        _miss.DOKill();
        _miss.DOScale(1, 0.1f).SetEase(Ease.OutBounce).onComplete = delegate { _miss.localScale = Vector3.zero; };
    }

    private void _showPerfect(Transform _transParent)
    {
        _perfect.DOKill();
        _perfect.DOScale(0.5f, 0.1f).SetEase(Ease.InOutBounce).onComplete = delegate { _perfect.localScale = Vector3.zero; };
        //连击数据和动画
        _lianjiCount++;
        _perfectCount++;
        if (_lianjiCount > 0)
        {
            _perfectLianji.GetComponent<Text>().text = _lianjiCount.ToString();
            _perfectLianji.DOKill();
            _perfectLianji.DOScale(0.5f, 0.1f).SetEase(Ease.InOutBounce).onComplete = delegate
            {
                _perfectLianji.localScale = Vector3.zero;
            };
        }


        // Converts the score label's local position through _transBG into world space, then into
        // the hit button's space. This gives the label's position when txtScore is a child of
        // _transBG.
        var posTargent = _transBG.TransformPoint(txtScore.GetComponent<RectTransform>().localPosition);
        posTargent = _transParent.InverseTransformPoint(posTargent);

        var _star = _pool.Spawn("stars");
        _star.SetParent(_transParent);
        _star.localPosition = Vector3.zero;
        // The star reaches the score in 0.05 s; on arrival it returns to the pool, the burst plays
        // and the score text is recomputed from the perfect count.
        _star.DOLocalMove(posTargent, 0.05f).onComplete = delegate
        {
            _pool.Despawn(_star);

            _zhadan.Play();

            txtScore.text = string.Format("分数：{0}", p_Func._jiesuan_score(_perfectCount));
        };
    }

    public Transform _miss;
    private int _missCount;
    public Transform _perfect;
    public Transform _perfectLianji;
    public Transform _transBG;
    public ParticleSystem _zhadan;
    private int _lianjiCount;
    private int _perfectCount;


    public Transform _lineXuanzhuan;

    //游戏结束
    private void _gameOver()
    {
        // Trace: 80 perfect, 20 miss and _Score 10 give 800 out of 1000; p_Func._jiesuan_leve maps
        // them to a grade.
        var dScore = Convert.ToInt32(_perfectCount * p_Config._Score);
        var dTotalScore = Convert.ToInt32((_perfectCount + _missCount) * p_Config._Score);
        var dLev = p_Func._jiesuan_leve(dScore, dTotalScore);
        txtMiss.text = _missCount.ToString();
        txtPerfect.text = _perfectCount.ToString();
        txtName.text = string.Empty;
        txtScore1.text = dScore.ToString();
        txtTotalScore1.text = dTotalScore.ToString();

        // Grades 1–5 show D, C, B, A, S; any other value leaves the previous sprite.
        switch (dLev)
        {
            case 1: //D
                ImgLevel.sprite = Resources.Load<Sprite>("_Ui/_yule/d");
                break;
            case 2: //C
                ImgLevel.sprite = Resources.Load<Sprite>("_Ui/_yule/c");
                break;
            case 3: //B
                ImgLevel.sprite = Resources.Load<Sprite>("_Ui/_yule/b");
                break;
            case 4: //A
                ImgLevel.sprite = Resources.Load<Sprite>("_Ui/_yule/a");
                break;
            case 5: //S
                ImgLevel.sprite = Resources.Load<Sprite>("_Ui/_yule/s");
                break;
        }

        // A zero score is not submitted.
        if (dScore > 0)
        {
            pTool.tScoreManager(dScore);
        }


        //显示结算画面
        _jiesuanPanel.SetActive(true);
        // The result panel stays up while _restart clears the round underneath it.
        _lineXuanzhuan.GetComponent<DOTweenAnimation>().DOPlay();

        //将参数重置
        _restart();
    }

    public Text _alertTxt;


    //游戏暂停
    public void btn_pause()
    {
        // Works only during a round. Pause keeps the playback position, so resuming continues, and
        // the static pause flag also stops LateUpdate.
        if (start)
        {
            if (!p_mp3Play.pause)
            {
                p_mp3Play.pause = true;
                _clip_mp3.Pause();
                btn_pauseImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_p");
            }
            else
            {
                p_mp3Play.pause = false;
                _clip_mp3.Play();
                btn_pauseImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_s");
            }
        }
    }

    public UnityEngine.UI.Image btn_pauseImg;

    public UnityEngine.UI.Image btn_jiepaiImg;
    //游戏拍子的控制
    private bool jiepaiControl = true;

    public void btn_jiepaiControl()
    {
        if (start)
        {
            if (jiepaiControl)
            {
                jiepaiControl = false;
                // The metronome is muted through volume rather than stopped, so it keeps playing
                // silently.
                _clip_paizi.volume = 0;
                btn_jiepaiImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Metronome_o");
            }
            else
            {
                jiepaiControl = true;
                _clip_paizi.volume = 1;
                btn_jiepaiImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Metronome_n");
            }
        }
    }

    /// <summary>
    /// 将本次游戏的参数重置
    /// </summary>
    private void _restart()
    {
        //游戏结束状态改成false
        start = false;
        // The pause flag is static, so it must be cleared or the next round would start frozen.
        p_mp3Play.pause = false;
        _clip_mp3.Stop();
        daojishi = 3;
        _slider.value = 0;
        txtName.text = string.Empty;
        txt_daojishi.text = string.Empty;
        _alertTxt.text = string.Empty;
        txtScore.text = "分数：0";

        _lianjiCount = 0;
        _perfectCount = 0;
        _missCount = 0;
        //顶部音符条的位置设置
        line_ld.localPosition = posLD;
        line_lz.localPosition = posLZ;
        line_lg.localPosition = posLG;
        line_rd.localPosition = posRD;
        line_rz.localPosition = posRZ;
        line_rg.localPosition = posRG;

        //底部线段位置的设置
        line_lines.localPosition = posLine;

        // Removes every note and bar line under the lanes so the next round starts empty.
        _lineParent_clear(line_ld);
        _lineParent_clear(line_lz);
        _lineParent_clear(line_lg);
        _lineParent_clear(line_rd);
        _lineParent_clear(line_rz);
        _lineParent_clear(line_rg);
        _linesParent_clear(line_lines);
    }

    private void _lineParent_clear(Transform trans)
    {
        var list = trans.GetComponentsInChildren<zpref_yinfu>();
        for (var i = list.Length - 1; i >= 0; i--)
        {
            Destroy(list[i].gameObject);
        }
    }

    private void _linesParent_clear(Transform trans)
    {
        var list = trans.GetComponentsInChildren<zpref_line>();
        for (var i = list.Length - 1; i >= 0; i--)
        {
            Destroy(list[i].gameObject);
        }
    }

    //重新开始
    public void restartPlay()
    {
        // Keeps the controller's object across the reload; the static field still points to it, so
        // Awake skips the lookup.
        DontDestroyOnLoad(bleControl);
        x_clearScene.LoadLevel("s_danren_test");
    }


    public void quit()
    {
        bleControl = null;
        Application.Quit();
    }

    /// <summary>
    /// 获取键盘对应的预设
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private string getKV(string key)
    {
        // Maps each drum key to its note prefab name; unknown keys give an empty string.
        string value = string.Empty;
        switch (key)
        {
            case "30":
                value = "zyf_LG";
                break;

            case "32":
                value = "zyf_LZ";
                break;

            case "34":
                value = "zyf_LD";
                break;

            case "35":
                value = "zyf_RD";
                break;

            case "37":
                value = "zyf_RZ";
                break;
            case "39":
                value = "zyf_RG";
                break;
        }

        return value;
    }

    private void _alert(string msg)
    {
        _alertTxt.text = msg;
    }

    /// <summary>
    /// Per-lane factors shared by _addYf and LateUpdate; changing one place without the other puts
    /// notes out of step with their lane.
    /// </summary>
    private float cos30 = 1.1817633f; //梯形的边斜率
    private float cos32 = 1.0718647f;
    private float cos34 = 1.0079479f;
    /// <summary>
    /// Static, so it survives scene reloads and is shared by every instance of this class.
    /// </summary>
    private static BluetoothController bleControl;
}
