/*
 * Runs one play-through of a six-track falling-note rhythm level. Start works out the chart and
 * audio paths, and _loadMp3 fetches the audio (Android only) and schedules _create. _create parses
 * the JSON chart once, spawns pooled notes under six moving track transforms plus beat lines, then
 * starts a countdown coroutine that finally plays the song. While start is true and not paused,
 * LateUpdate slides every track downward in step with playback and ticks a metronome once per
 * beat. Hit and miss callbacks feed _showPerfect and _showMiss, and when the clip ends _gameOver
 * scores the run, shows the result panel and calls _restart to put the tracks back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using PathologicalGames;//池子系统命名空间
using LitJson;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using DG.Tweening;

public class s_danren_new : MonoBehaviour
{
    /// <summary>
    /// Pool that supplies notes ("zyf_LG" and the like), beat lines ("zyf_line") and the "stars"
    /// effect, all spawned by prefab name.
    /// </summary>
    public SpawnPool _pool;//实例化池（存放物体）
    /// <summary>
    /// Handed to every spawned note and beat line as their _wordTrans reference.
    /// </summary>
    public Transform _wordTrans;//Word的原点

    /// <summary>
    /// Six note tracks and one beat-line track. Notes are parented under them and LateUpdate moves
    /// the whole transform down, so notes need no per-note movement here.
    /// </summary>
    public Transform line_lg;
    public Transform line_lz;
    public Transform line_ld;
    public Transform line_rd;
    public Transform line_rz;
    public Transform line_rg;
    public Transform line_lines;

    public Text txtName;
    public Text txtScore;
    public Text txtMusicName;
    public Text txtSpeed;

    public Text txtMiss;
    public Text txtPerfect;
    public Text txtScore1;//单局分数
    public Text txtTotalScore1;//该分数
    public Image ImgLevel;//得分等级
    public GameObject _jiesuanPanel;//结算面板
    public Transform _lineXuanzhuan;

    public GameObject _fps;
    private bool _isShowFps;

    /// <summary>
    /// Local start positions of the seven tracks, captured in Start and written back in _restart so
    /// a finished run leaves the tracks where they began.
    /// </summary>
    private Vector3 posLG;
    private Vector3 posLZ;
    private Vector3 posLD;
    private Vector3 posRG;
    private Vector3 posRZ;
    private Vector3 posRD;
    private Vector3 posLine;

    //用回调法获取歌曲播放完成时间
    private bool start;

    //用户微信头像
    public Image user_img;
    public GameObject user_vip;
    public Text user_name;

    //子物体碰撞器们
    public List<CircleCollider2D> list_circle;

    //显示模式
    public Text txt_moshi;

    public Text txt_daojishi;

    public AudioSource _clip_mp3;
    public AudioSource _clip_paizi;
    public Slider _slider;
    public List<p_btnTack> _btnTackList;

    //***************************
    private int daojishi = 3;//游戏开始前倒计时
    //判定速度
    private float speed = 1000f;
    /// <summary>
    /// Per-track multipliers shared by _addYf and LateUpdate. A track's spawn height and its fall
    /// speed are both scaled by the same factor, so a note on any track still reaches its target on
    /// time. Outer tracks use cos30, middle tracks cos32 and inner tracks cos34.
    /// </summary>
    private float cos30 = 1.1817633f;
    private float cos32 = 1.0718647f;
    private float cos34 = 1.0079479f;
    //***************************
    private List<midiYinfu> _listALL = new List<midiYinfu>();
    private string _midiPath = string.Empty;
    private string _mp3Path;
    private Vector3 _pos = Vector3.zero;
    /// <summary>
    /// Notes spawn at this scale. _scalSpeed and the two line vectors below are handed to the
    /// spawned objects rather than applied here.
    /// </summary>
    private Vector3 _startScal = new Vector3(0.25F, 0.25F, 0.25F);//为了看得更清楚，how to play 实例化是缩放为这个数
    private Vector3 _scalSpeed = new Vector3(0.7f, 0.7f, 0);//实例化motion缩放的最终比例
    private Vector3 _scale_line = new Vector3(0.149f, 1f, 1f);//实例化line 缩放的最终比例
    private Vector3 _scale_line_speed = new Vector3(0.82f, 0, 0);//定位line的线加速缩小的比例
    /// <summary>
    /// Application.dataPath                                      ——获取应用数据路径
    /// Application.streamingAssetsPath        ——获取只读数据路径
    /// Application.persistentDataPath         ——获取应用数据路径
    /// </summary>
    #region 头像缓存路径
    public string path
    {
        get
        {
            // Folder for the cached avatar PNG; loadHead creates it on first use.
            return Application.persistentDataPath + "/ImageCache/";
        }
    }

    #endregion
    /// <summary>
    /// Downloads the avatar image, writes it as a PNG into the cache folder and shows it in
    /// user_img. On a download error nothing is written or shown, and the WWW is disposed in either
    /// case.
    /// </summary>
    IEnumerator loadHead(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www != null && string.IsNullOrEmpty(www.error))
        {

            //获取图片的宽高不能直接用 wwww.width, 因为在Android手机上调用不到
            Texture2D tex = www.texture;
            //编写转换Texture为 PNG
            byte[] bt = tex.EncodeToPNG();
            //将 PNG 保存到 Application.persistentDataPath
            if (!Directory.Exists(Application.persistentDataPath + "/ImageCache/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/ImageCache/");
            }
            // The file name is the URL string's hash code. No code in this class reads the file
            // back.
            File.WriteAllBytes(path + url.GetHashCode(), bt);
            //设置UIimg或背景图片
            var sprite = Sprite.Create(tex, new UnityEngine.Rect(0, 0, tex.width, tex.height), new UnityEngine.Vector2(0.5f, 0.5f));
            user_img.sprite = sprite;
            //转换成 sprite
        }
        www.Dispose();
    }

    /// <summary>
    /// Reads the stored user-info JSON, shows the nickname, shows the VIP badge only when
    /// p_GlobalVariable.isVip is set, and starts the avatar download.
    /// </summary>
    private void _getUserInfo()
    {
        model_wx_userinfo wx = JsonMapper.ToObject<model_wx_userinfo>(pTool.tReadFileContent(p_Config.data_wx_userinfo));
        user_name.text = wx.wx_nickName;

        if (p_GlobalVariable.isVip)
        {
            user_vip.SetActive(true);
        }

        //开始加载图片
        StartCoroutine(loadHead(wx.wx_nickHead));
    }

    // Use this for initialization
    void Start()
    {
        // _isShowFps starts false, so this first toggle turns the FPS display on.
        _showFPS();

        // User info, Bluetooth status and the play-mode setup only run on Android. On other
        // platforms txt_moshi keeps its scene text and the colliders keep their sizes.
        if (Application.platform == RuntimePlatform.Android)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            //Unity3D 控制分辨率
            Screen.SetResolution(1920, 1080, true);
            _getUserInfo();
            // 蓝牙状态在各模式下都显示
            panel_ble.GetComponent<pref_bluetooth>().bleconnstatucallback = new pref_bluetooth.ble_conn_statu_callback(() =>
            {
                refresh_ble_statu();
            });
            refresh_ble_statu();
            // Mode 2 makes any Bluetooth receive event press all six tracks at once through
            // _track. Mode 1 relies on _track_hand. Mode 0 sets the button colliders to radius 25
            // so notes are judged automatically.
            if (p_Config._moshi == 2)
            {
                txt_moshi.text = "智能模式";
                panel_ble.GetComponent<pref_bluetooth>().blerecivecallback = new pref_bluetooth.ble_recive_callback(() =>
                {
                    _track("30");
                    _track("32");
                    _track("34");
                    _track("35");
                    _track("37");
                    _track("39");
                });
            }
            else if (p_Config._moshi == 1)
            {
                txt_moshi.text = "手动模式";
            }
            else if (p_Config._moshi == 0)
            {
                txt_moshi.text = "自动模式";

                foreach (CircleCollider2D item in list_circle)
                {
                    item.radius = 25;
                }
            }
        }
        try
        {
            // Captured before anything moves, so _restart can put the tracks back exactly here.
            posLG = line_lg.localPosition;
            posLZ = line_lz.localPosition;
            posLD = line_ld.localPosition;
            posRG = line_rg.localPosition;
            posRZ = line_rz.localPosition;
            posRD = line_rd.localPosition;
            posLine = line_lines.localPosition;


            // Wires every track button's judgement into the shared perfect and miss handlers, so
            // all buttons feed the same counters.
            foreach (p_btnTack ptack in _btnTackList)
            {
                ptack.callback_Perfects = new p_btnTack.callback_Perfect((Transform _transParent) => { _showPerfect(_transParent); });
                ptack.callback_Misss = new p_btnTack.callback_Miss(() => { _showMiss(); });
            }
            // Difficulty 1, 2 or 3 picks the easy, normal or hard chart. Any other value leaves
            // _midiPath empty on Android.
            if (p_GlobalVariable.GV_CurDifficulty == 1)//简单
            {
                _midiPath = pTool.tGetpath(p_GlobalVariable.GV_CurSound.RES_CONFIG_FILE_J, 2);
            }
            else if (p_GlobalVariable.GV_CurDifficulty == 2)//普通
            {
                _midiPath = pTool.tGetpath(p_GlobalVariable.GV_CurSound.RES_CONFIG_FILE_P, 2);
            }
            else if (p_GlobalVariable.GV_CurDifficulty == 3)//困难
            {
                _midiPath = pTool.tGetpath(p_GlobalVariable.GV_CurSound.RES_CONFIG_FILE_K, 2);
            }

            //***********************************************
            if (Application.platform == RuntimePlatform.Android)
            {
                //Android加载路径
                _mp3Path = pTool.tGetpath(p_GlobalVariable.GV_CurSound.RES_MUSIC, 2);
            }
            else
            {
                //Windows加载路径 调试10轨路径
                _midiPath = Path.Combine(Application.streamingAssetsPath, "0_0_4_2.json");
            }
            // Everything in this try block, including path lookup and scheduling the load, reports
            // a failure through _alert instead of throwing.
            _loadMp3();
        }
        catch (Exception e)
        {
            _alert(e.Message);
        }
    }

    /// <summary>
    /// Toggles the FPS display object; it is public so a button can call it as well.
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
    /// 开始前倒计时
    /// </summary>
    /// <returns></returns>
    IEnumerator _daojishi()
    {
        // With daojishi at 3 the text reads "3", "2", "1" one second apart. One second after "1"
        // the text clears and _playMp3 starts, about four seconds after the first call.
        yield return new WaitForSeconds(1f);
        if (daojishi == 0)
        {
            txt_daojishi.text = string.Empty;
            _playMp3();
        }
        else
        {
            txt_daojishi.text = daojishi.ToString();
            daojishi = daojishi - 1;
            // Restarted by name so each pass waits its own second before showing the next number.
            StartCoroutine("_daojishi");
        }
    }

    void LateUpdate()
    {
        // Pausing sets p_mp3Play.pause before the clip is paused. That keeps the stopped clip from
        // failing the isPlaying test below and ending the game.
        if (start && !p_mp3Play.pause)
        {
            // Reaching the clip length, or the clip no longer playing while not paused, ends the
            // run. start is cleared first so _gameOver runs only once.
            if (_clip_mp3.time < _clip_mp3.clip.length && _clip_mp3.isPlaying)
            {
                _slider.value = _clip_mp3.time;
                txtName.text = string.Format("{0}/{1}", p_Func._convertTime(_clip_mp3.time), p_Func._convertTime(_clip_mp3.clip.length));
                // 拍子声：每过一拍（mPaiziSecond）响一次
                if ((decimal)_clip_mp3.time >= mPaiziSecond1)
                {
                    // Moves the next tick time forward by one beat. If one frame passes several
                    // beats, only one click sounds and the rest follow on later frames.
                    mPaiziSecond1 += mPaiziSecond;
                    _playPaizi();
                }
                // Every track moves _speedCreate * speed * multiplier units per second, matching
                // the heights _addYf uses. A note at multiplier*(_speedCreate*tm + _jianju) has
                // therefore moved its _speedCreate*tm part after tm/1000 seconds of playback.
                line_lg.Translate(Vector3.down * p_Config._speedCreate * speed * Time.deltaTime * cos30, Space.World);
                line_lz.Translate(Vector3.down * p_Config._speedCreate * speed * Time.deltaTime * cos32, Space.World);
                line_ld.Translate(Vector3.down * p_Config._speedCreate * speed * Time.deltaTime * cos34, Space.World);
                line_rd.Translate(Vector3.down * p_Config._speedCreate * speed * Time.deltaTime * cos34, Space.World);
                line_rz.Translate(Vector3.down * p_Config._speedCreate * speed * Time.deltaTime * cos32, Space.World);
                line_rg.Translate(Vector3.down * p_Config._speedCreate * speed * Time.deltaTime * cos30, Space.World);
                line_lines.Translate(Vector3.down * p_Config._speedCreate * speed * Time.deltaTime, Space.World);
            }
            else
            {
                start = false;
                _gameOver();
            }
        }
    }

    /// <summary>
    /// Chart text and parsed chart are cached, so _create only reads and parses the file when these
    /// are still empty or null.
    /// </summary>
    private string _midiJsonStr;
    private midModel midiObj;
    /// <summary>
    /// mPaiziSecond is the length of one beat in seconds (60 / _Speed); mPaiziSecond1 is the
    /// playback time of the next metronome tick.
    /// </summary>
    private decimal mPaiziSecond;
    private decimal mPaiziSecond1;

    /// <summary>
    /// Called through Invoke after the audio is ready. It builds every note and beat line up front
    /// and then starts the countdown, so the spawning cost is paid before playback.
    /// </summary>
    void _create()
    {
        try
        {
            //音乐内容数据
            if (string.IsNullOrEmpty(_midiJsonStr))
            {
                _midiJsonStr = pTool.tReadFileContent(pTool.tGetpath(_midiPath, 2));
            }
            if (midiObj == null)
            {
                // A chart _Speed of 0 makes the decimal division below throw
                // DivideByZeroException, which the catch shows through _alert. For example, _Speed
                // 120 gives 0.5 s per beat.
                midiObj = JsonMapper.ToObject<midModel>(_midiJsonStr);
                txtMusicName.text = midiObj._Name;
                txtSpeed.text = midiObj._Speed.ToString();
                //拍子间隔
                mPaiziSecond1 = mPaiziSecond = 60m / midiObj._Speed;
            }

            // Flattens every track of the chart into one list, keeping only notes whose key is
            // listed in p_Config._keyList.
            _listALL.Clear();
            foreach (midiTrack track in midiObj._TrackList)
            {
                foreach (midiYinfu yf in track._trackList)
                {
                    if (p_Config._keyList.Contains(yf._yfKey))
                    {
                        _listALL.Add(yf);
                    }
                }
            }
            for (int i = 0; i < _listALL.Count; i++)
            {
                _addYf(_listALL[i]._yfKey, _listALL[i]._yfTime);
            }
            //增加拍子线
            _addYf_line();
            //开始倒计时
            StartCoroutine("_daojishi");
        }
        catch (Exception e)
        {
            _alert(e.Message);
        }
    }

    private float _y;
    private Transform _temTrans;
    /// <summary>
    /// 实例化音符
    /// </summary>
    private zpref_yinfu _temZpre_yinfu;
    /// <summary>
    /// Places one pooled note on the track picked by its MIDI-style key. For example, key "34" with
    /// tm 2000 goes under line_ld at y = cos34 * (_speedCreate*2000 + _jianju). A key outside the
    /// six leaves the parent unset and reuses the previous _y.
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
            _y = cos34 * (p_Config._speedCreate * Convert.ToSingle(tm) + p_Config._jianju);//利用勾股定理算出AC长度		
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
        // Hands the note its key, time, scale target and miss callback, so a note that passes
        // unhit counts through _showMiss.
        _temZpre_yinfu = _temTrans.GetComponent<zpref_yinfu>();
        _temZpre_yinfu._key = key;
        _temZpre_yinfu._keyTime = tm.ToString();
        _temZpre_yinfu._scaleSpeed = _scalSpeed;
        _temZpre_yinfu._wordTrans = _wordTrans;
        _temZpre_yinfu.callback_Miss = new zpref_yinfu._callback_Miss(() =>
        {
            _showMiss();
        });
        // Automatic mode widens the note collider to 30 to go with the radius-25 button colliders
        // set in Start.
        if (p_Config._moshi == 0)
        {
            _temTrans.GetComponent<CircleCollider2D>().radius = 30;
        }
        // Scale and position are set after SetParent, so they are local to the chosen track.
        _temTrans.localScale = _startScal;
        _pos.y = _y;
        _temTrans.localPosition = _pos;
    }
    //拍子线
    private Transform _temTransLine;
    /// <summary>
    /// 增加拍子线
    /// </summary>
    private void _addYf_line()
    {
        //间隔豪秒
        decimal _audioLength = Convert.ToDecimal(_clip_mp3.clip.length * 1000);
        //判斷歌曲長度該添加多少個線 一格经过的时间(豪秒)
        decimal ge = mPaiziSecond * 4 * Convert.ToDecimal(speed);
        //歌曲长度除以合適音符全長  表示會有多少個音符
        decimal yf = _audioLength / (mPaiziSecond * Convert.ToDecimal(speed));
        // yyf is the song length in beats. For example, at 0.5 s per beat a 60 s clip gives 60000
        // / 500 = 120.
        int yyf = Convert.ToInt32(Math.Round(yf, MidpointRounding.AwayFromZero));
        // Lines are four beats apart (ge milliseconds): with 0.5 s per beat ge = 2000, so line i
        // sits at i*2000*_speedCreate + _jianju. Only lines above y 1050 are spawned.
        for (int i = 1; i < yyf; i++)
        {
            _y = Convert.ToSingle(i * ge) * p_Config._speedCreate + p_Config._jianju;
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
    /// 6轨迹采用分别实例化
    /// </summary>
    /// <returns></returns>
    private string getKV(string key)
    {
        // Maps each of the six keys to its pooled note prefab name; any other key returns an empty
        // string.
        string kv = string.Empty;
        switch (key)
        {
            case "30": kv = "zyf_LG"; break;
            case "32": kv = "zyf_LZ"; break;
            case "34": kv = "zyf_LD"; break;
            case "35": kv = "zyf_RD"; break;
            case "37": kv = "zyf_RZ"; break;
            case "39": kv = "zyf_RG"; break;
        }
        return kv;
    }
    /// <summary>
    /// On Android the MP3 is fetched through pTool.tool_www and _create is scheduled only after the
    /// clip is assigned. Elsewhere _create is scheduled at once with whatever clip _clip_mp3
    /// already holds.
    /// </summary>
    private void _loadMp3()
    {
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                StartCoroutine(pTool.tool_www(_mp3Path, new pTool.tool_wwwComplate(delegate (WWW w)
                {
                    _clip_mp3.clip = w.GetAudioClip(false, true, AudioType.MPEG);
                    // _create runs half a second after the clip arrives.
                    Invoke("_create", 0.5f);
                })));
            }
            else
            {
                Invoke("_create", 0.5f);
            }
        }
        catch (Exception e)
        {
            _alert(e.Message);
        }
    }

    /// <summary>
    /// 开始播放
    /// </summary>
    private void _playMp3()
    {
        //时间条
        _slider.maxValue = _clip_mp3.clip.length;
        // start is set only after Play, so LateUpdate never reads a clip that has not started.
        _clip_mp3.Play();
        start = true;
    }

    /// <summary>
    /// 接拍线声音控制
    /// </summary>
    private void _playPaizi()
    {
        _clip_paizi.Play();
    }

    /// <summary>
    /// 跟踪按钮 动画效果控制
    /// </summary>
    /// <param name="key"></param>
    public void _track(string key)
    {
        // Plays the press animation on the first button whose key matches; keys with no button do
        // nothing. Smart mode calls this for every key.
        foreach (p_btnTack _bt in _btnTackList)
        {
            if (_bt._key.Equals(key))
            {
                _bt.OnClickAni();
                break;
            }
        }
    }
    /// <summary>
    /// 手动使用的时候引用
    /// </summary>
    /// <param name="key"></param>
    public void _track_hand(string key)
    {
        // Screen input only counts in manual mode (1); in the other modes this returns without
        // effect.
        if (p_Config._moshi == 1)
        {
            foreach (p_btnTack _bt in _btnTackList)
            {
                if (_bt._key.Equals(key))
                {
                    _bt.OnClickAni();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// error次数
    /// </summary>
    private int _missCount;
    public Transform _miss;//error图片
    /// <summary>
    /// Counts a miss and pops the error image. DOKill drops any running pop so quick misses restart
    /// the tween instead of stacking, and the image is hidden again once the tween ends.
    /// </summary>
    private void _showMiss()
    {
        _missCount++;
        _miss.DOKill();
        _miss.DOScale(1, 0.1f).SetEase(Ease.OutBounce).onComplete = () =>
        {
            _miss.localScale = Vector3.zero;
        };
    }

    public Transform _perfect;//perfect文本
    public Transform _perfectLianji;//连击数
    public Transform _transBG;//背景面板Transform
    public ParticleSystem _zhadan;//闪光

    //计数器
    private int _lianjiCount;
    /// <summary>
    /// Counts a perfect, pops the perfect text and counter, then flies a pooled star from the
    /// pressed button to the score text. When the star lands it goes back to the pool, the flash
    /// plays and the score updates.
    /// </summary>
    private void _showPerfect(Transform _transParent)
    {
        //点击
        _perfect.DOKill();
        _perfect.DOScale(0.5f, 0.1f).SetEase(Ease.InOutBounce).onComplete = () =>
        {
            _perfect.localScale = Vector3.zero;
        };

        // Nothing in this class resets the counter on a miss. It keeps growing through the run, so
        // _gameOver uses it as the perfect total.
        _lianjiCount++;
        if (_lianjiCount > 0)
        {
            _perfectLianji.GetComponent<Text>().text = _lianjiCount.ToString();
            _perfectLianji.DOKill();
            _perfectLianji.DOScale(0.5f, 0.1f).SetEase(Ease.InOutBounce).onComplete = () =>
            {
                _perfectLianji.localScale = Vector3.zero;
            };
        }
        // Treats txtScore's local position as a point in _transBG's space, converts it to world
        // space and then into the button's local space, so the star can tween there as a child of
        // the button.
        Vector3 normalPositionPoint = _transBG.TransformPoint(txtScore.GetComponent<RectTransform>().localPosition);
        normalPositionPoint = _transParent.InverseTransformPoint(normalPositionPoint);

        Transform _star = _pool.Spawn("stars");
        _star.SetParent(_transParent);
        _star.localPosition = Vector3.zero;
        _star.DOLocalMove(normalPositionPoint, 0.05f).onComplete = () =>
        {
            _pool.Despawn(_star);
            _zhadan.Play();

            txtScore.text = string.Format("分数：{0}", p_Func._jiesuan_score(_lianjiCount));
        };
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    private void _gameOver()
    {
        // Earned score is perfects times p_Config._Score, and the maximum assumes every judged
        // note was a perfect. For example, 40 perfects and 10 misses with _Score 10 give 400 out
        // of 500.
        int sc1 = Convert.ToInt32(_lianjiCount * p_Config._Score);
        int scAll = Convert.ToInt32((_lianjiCount + _missCount) * p_Config._Score);
        int leve = p_Func._jiesuan_leve(sc1, scAll);
        txtMiss.text = _missCount.ToString();
        txtPerfect.text = _lianjiCount.ToString();
        txtName.text = string.Empty;
        txtScore1.text = sc1.ToString();
        txtTotalScore1.text = scAll.ToString();
        // Grades 1 to 5 map to the d, c, b, a and s sprites; any other value leaves ImgLevel
        // unchanged.
        switch (leve)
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

        //提交数据
        if (sc1 > 0)
        {
            // A zero score is not submitted.
            pTool.tScoreManager(sc1);
        }

        _jiesuanPanel.SetActive(true);
        //结算面板动画播放
        _lineXuanzhuan.GetComponent<DOTweenAnimation>().DOPlay();

        // Runs after the result panel is filled, so the totals shown are those of the finished
        // run.
        _restart();
    }

    /// <summary>
    /// 重新开始游戏数据恢复
    /// </summary>
    private void _restart()
    {
        // Clears playback, countdown, texts and the perfect counter. _missCount, the metronome
        // times and the cached chart are left as they are.
        start = false;
        p_mp3Play.pause = false;
        _clip_mp3.Stop();
        daojishi = 3;
        _slider.value = 0;
        txtName.text = string.Empty;
        txt_daojishi.text = string.Empty;
        _alertTxt.text = string.Empty;
        txtScore.text = "分数：0";
        _lianjiCount = 0;

        //line
        line_ld.localPosition = posLD;
        // Tracks go back to the positions saved in Start before their spawned children are
        // destroyed.
        line_lz.localPosition = posLZ;
        line_lg.localPosition = posLG;
        line_rd.localPosition = posRD;
        line_rz.localPosition = posRZ;
        line_rg.localPosition = posRG;
        line_lines.localPosition = posLine;
        _lineParent_clear(line_ld);
        _lineParent_clear(line_lz);
        _lineParent_clear(line_lg);
        _lineParent_clear(line_rd);
        _lineParent_clear(line_rz);
        _lineParent_clear(line_rg);
        _linesParent_clear(line_lines);
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    /// <param name="trans"></param>
    private void _lineParent_clear(Transform trans)
    {
        // Destroys rather than despawns the notes. GetComponentsInChildren skips inactive children
        // by default, so only active notes are removed.
        zpref_yinfu[] zps = trans.GetComponentsInChildren<zpref_yinfu>();
        for (int i = zps.Length - 1; i >= 0; i--)
        {
            Destroy(zps[i].gameObject);
        }
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    /// <param name="trans"></param>
    private void _linesParent_clear(Transform trans)
    {
        zpref_line[] zps = trans.GetComponentsInChildren<zpref_line>();
        for (int i = zps.Length - 1; i >= 0; i--)
        {
            Destroy(zps[i].gameObject);
        }
    }

    /// <summary>
    /// 暂停
    /// puase播放器类
    /// </summary>
    public Image btn_pauseImg;//暂停按钮图片
    /// <summary>
    /// Only works during play. It flips the shared p_mp3Play.pause flag, which LateUpdate also
    /// reads, together with the clip state and the button icon.
    /// </summary>
    public void btn_pause()
    {
        if (start)
        {
            if (!p_mp3Play.pause)
            {
                //暂停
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

    /// <summary>
    /// 接拍线声音关闭
    /// </summary>
    public Image btn_jiepaiImg;
    private bool jiepaiControl = true;
    /// <summary>
    /// Mutes or unmutes the metronome by volume only; the ticks in LateUpdate still fire. It does
    /// nothing when no run is playing.
    /// </summary>
    public void btn_jiepaiControl()
    {
        if (start)
        {
            if (jiepaiControl)
            {
                jiepaiControl = false;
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
    /// 再来一遍
    /// </summary>
    public void restartPlay()
    {
        // Replays by reloading this scene by name, which rebuilds the whole component state.
        x_clearScene.LoadLevel("s_danren_new");
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void quit()
    {
        x_clearScene.LoadLevel("s_soundlist");
    }

    public Text _alertTxt;
    /// <summary>
    /// Shows an error message on screen. Every catch in this class reports through here, and
    /// _restart clears it.
    /// </summary>
    private void _alert(string msg)
    {
        _alertTxt.text = msg;
    }

    public Text btn_ble_text;
    public GameObject panel_ble;
    /// <summary>
    /// 蓝牙托管连接
    /// </summary>
    public BluetoothController ble_control;
    /// <summary>
    /// Shows the Bluetooth panel by setting its scale to 1 and asks it to reload its data.
    /// </summary>
    public void btn_showBle()
    {
        panel_ble.transform.localScale = new Vector3(1, 1, 1);
        panel_ble.GetComponent<pref_bluetooth>().load_data_all();
    }
    void refresh_ble_statu()
    {
        // Shows connected if any listed device has ble_statu 1, otherwise not connected. An empty
        // list counts as not connected.
        bool isConnected = false;
        foreach (var item in s_bluetooth.bluetooth_list)
        {
            if (item.ble_statu == 1)
            {
                btn_ble_text.text = "已连接";
                btn_ble_text.color = Color.yellow;
                isConnected = true;
                break;
            }
        }
        if (!isConnected)
        {
            btn_ble_text.text = "未连接";
            btn_ble_text.color = Color.red;
        }
    }
}
