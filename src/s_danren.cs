/*
 * Runs a single-player drum rhythm round. Start picks the chart for the chosen difficulty, and
 * _desMidiFile parses it into six per-key lanes sorted by time, then starts a 3.5-second countdown
 * whose end starts the song. While the song plays, FixedUpdate advances a step counter that drives
 * the metronome click and spawns each lane's next pooled note once its step is reached. Hits and
 * misses come back through callbacks that update the shared _curDurm tallies and popups, and the
 * song's end schedules the result panel. The pause, restart and metronome buttons do nothing until
 * the countdown has finished.
 */
using System.Collections.Generic;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;

public class s_danren : MonoBehaviour
{ 
  /// <summary>
  /// Step counter advanced once per FixedUpdate while playing; note times and the metronome period
  /// are both measured against it.
  /// </summary>
  private decimal mSecond;
  /// <summary>
  /// Seconds per beat, 60 divided by the chart's speed; speed 120 gives 0.5.
  /// </summary>
  private decimal mPaiziSecond;
  /// <summary>
  /// Set when the countdown ends and cleared by _restart; the pause, restart and metronome buttons
  /// return at once while it is false.
  /// </summary>
  private bool isQuanjuStart;
  /// <summary>
  /// True while the song plays unpaused; all per-step work in FixedUpdate depends on it.
  /// </summary>
  private bool isStart = false;
  private bool isPlayPaizi = true;
  /// <summary>
  /// Keeps the song's end from scheduling _gameOver more than once.
  /// </summary>
  private bool isOver = false; 
  private string _midiPath;
  private string _mp3Path;
  public Text txtName;
  public Text txtScore;
  public Text txtMusicName;
  public Text txtSpeed;
  public Text txtMiss;
  public Text txtPerfect;
  public Text txtScore1;
  public Text txtTotalScore1;
  public Image ImgLevel;
  public Transform _transParent;
  public AudioSource audioMp3;
  public AudioSource audioPaizi;
  public Slider slider; 
  public GameObject _GOmiss;
  public GameObject _GOperfect;
  public GameObject _GOlianji;
  public GameObject _jiesuanPanel;
  public List<p_btnTack_pk> _btnTackList;
  public pref_line img_paizi;
  private GameObject _daojishiObj;
  /// <summary>
  /// Countdown seconds left; the number only appears once this drops below 3, about half a second
  /// in.
  /// </summary>
  private float _daojishiTimes = 3.5f;
  private _connectDurm _curDurm;
  public SpawnPool _SpawnPool;
  private string _midiJsonStr;
  private midModel midiObj; 
  private decimal _timeDelay;
  private decimal _timeStart;

  private GameObject starM;
  private Vector3 _posStar; 
  public ParticleSystem _zhadan;

  private List<midiYinfu> _listALL = new List<midiYinfu>();
  /// <summary>
  /// One queue per key, each in time order; spawned notes are removed from the front.
  /// </summary>
  private List<midiYinfu> _list30ALL = new List<midiYinfu>();
  private List<midiYinfu> _list32ALL = new List<midiYinfu>();
  private List<midiYinfu> _list34ALL = new List<midiYinfu>();
  private List<midiYinfu> _list35ALL = new List<midiYinfu>();
  private List<midiYinfu> _list37ALL = new List<midiYinfu>();
  private List<midiYinfu> _list39ALL = new List<midiYinfu>();

  /// <summary>
  /// Each pass shows the ceiling of the time left (2.4 shows 3, 0.3 shows 1), waits 0.1 s,
  /// subtracts 0.1 and starts itself again by name until the value falls below zero.
  /// </summary>
  IEnumerator _daojishi()
  {
    if(_daojishiTimes<3)
    {
      _daojishiObj.SetActive(true);
      _daojishiObj.GetComponent<DOTweenAnimation>().DOPlay();
    }
    _daojishiObj.GetComponent<Text>().text=System.Math.Ceiling((double)_daojishiTimes).ToString();
    yield return new WaitForSeconds(0.1f);
    _daojishiTimes -= 0.1f;
    if (_daojishiTimes < 0)
    {
      // Set before _mp3Play, so the buttons already work while a song is still loading.
      isQuanjuStart = true;
      _mp3Play();
      _daojishiObj.SetActive(false);
    }
    else {
      StartCoroutine("_daojishi");
    }
  }
     
  void Start()
  {
    try
    {
      // Only the first selected drum is used; an empty selection throws here, the catch below only
      // logs it, and the rest of Start is skipped.
      _curDurm = p_GlobalVariable._get_listSelectConnDurm()[0];
      txtName.text = _curDurm.durmName; 
      // 按键击中 pref_yinfu 音符后交给本场景的 perfect 处理
      foreach (p_btnTack_pk item in _btnTackList)
      {
        // The uid argument is dropped; only key, button and note are passed on.
        item.callback_Perfetcts_more = (string uid, string key, GameObject btn, GameObject yinfu) => _yinfuCallback_Perfect(key, btn, yinfu);
      }
      // Difficulty 1, 2 or 3 selects the chart file; any other value leaves _midiPath null.
      if (p_GlobalVariable.GV_CurDifficulty ==1)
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
      // On Android, Start itself does not parse the chart or start the countdown.
      if (Application.platform != RuntimePlatform.Android)
      {
        _desMidiFile(); 
      }
    }catch(System.Exception ex)
    {
      Debug.LogError(ex.Message);
    }
  }

  /// <summary>
  /// Plays the click animation on the first lane button whose key matches; no match does nothing.
  /// </summary>
  void _track(string _durmID,string key)
  {
    foreach (p_btnTack_pk item in _btnTackList)
    {
      if(item._key.Equals(key))
      {
        item.OnClickAni(_durmID);
        break;
      }
    }
  }

  void FixedUpdate()
  {
    if(isStart)
    {
      // Both times are rounded to two decimals before comparing. The clip may stop with time a
      // little short of its exact length, and this lets the end still be detected. A clip that
      // has stopped has its time back at 0, so a stopped clip also counts as the end.
      bool isEnd = !audioMp3.isPlaying || System.Convert.ToDecimal(audioMp3.time.ToString("0.00")) >= System.Convert.ToDecimal(audioMp3.clip.length.ToString("0.00"));
       // Pausing clears isStart, so a paused clip, which is not playing, is never taken for the
       // end.
       if(isEnd && !isOver)
       {
          isStart=false;
          isPlayPaizi = false;
          isOver = true;
          // Stops the countdown chain or a pending load; _gameOver still runs 0.3 s later because
          // Invoke is not a coroutine.
          StopAllCoroutines();
          Invoke("_gameOver", 0.3f);
       }
       else
       {
        slider.value=audioMp3.time;
        _createYinfu();
       }
    }
  }

	void _desMidiFile()
	{
    // The JSON text and parsed model are cached, so a restart re-reads neither and only the lanes
    // are rebuilt.
    if (string.IsNullOrEmpty(_midiJsonStr))
		{
			_midiJsonStr = pTool.tReadFileContent(_midiPath);
		}
		if (midiObj == null)
		{
			midiObj = JsonMapper.ToObject<midModel>(_midiJsonStr);
			txtMusicName.text = midiObj._Name;
			txtSpeed.text = midiObj._Speed.ToString();
      // A speed of 0 makes this decimal division throw DivideByZeroException.
      mPaiziSecond = (decimal)60/(decimal)midiObj._Speed;
		}
		_listALL.Clear();
		_list30ALL.Clear();
		_list32ALL.Clear();
		_list34ALL.Clear();
		_list35ALL.Clear();
		_list37ALL.Clear();
		_list39ALL.Clear();
		foreach (midiTrack trackObj in midiObj._TrackList)
		{
			//每一只手上的音符列表
			List<midiYinfu> yfList = trackObj._trackList;
			foreach (midiYinfu yinfu in yfList)
			{
        // Notes whose key is not in p_Config._keyList are dropped.
        if(p_Config._keyList.Contains(yinfu._yfKey))
        {
          _listALL.Add(yinfu);
        }
			}
		}
		// List.Sort is not stable, so notes with equal times may keep any relative order.
		_listALL.Sort((midiYinfu m1, midiYinfu m2) =>
		{
			return m1._yfTime.CompareTo(m2._yfTime);
		});
		// A key outside these six stays only in _listALL and never spawns.
		for(int i =0;i<_listALL.Count;i++)
		{
			if(_listALL[i]._yfKey.Equals("30"))
			{
				_list30ALL.Add(_listALL[i]);
			}else if(_listALL[i]._yfKey.Equals("32"))
			{
				_list32ALL.Add(_listALL[i]);
			}else if(_listALL[i]._yfKey.Equals("34"))
			{
				_list34ALL.Add(_listALL[i]);
			}else if(_listALL[i]._yfKey.Equals("35"))
			{
				_list35ALL.Add(_listALL[i]);
			}else if(_listALL[i]._yfKey.Equals("37"))
			{
				_list37ALL.Add(_listALL[i]);
			}else if(_listALL[i]._yfKey.Equals("39"))
			{
				_list39ALL.Add(_listALL[i]);
			}
		}
		img_paizi._init(mPaiziSecond); 
    _daojishiTimes = 3.5f;
    mSecond = 0;
    slider.value=0; 
    StartCoroutine("_daojishi");
	} 
 
  private void _createYinfu()
  {
    // The metronome clicks when mSecond−1 is a multiple of the beat in steps, round(mPaiziSecond ×
    // 1000); at speed 90 that is 667, so clicks fall at mSecond 1, 668, 1335. At mSecond 0 the
    // remainder is −1, so there is no click.
    if (((mSecond-1) % System.Math.Round(mPaiziSecond * 1000, System.MidpointRounding.AwayFromZero)) == 0)
	  {
		  audioPaizi.Play();
    }
    mSecond += 1; 
    // Once every lane is empty, the bar animation and spawning stop, though the song plays on.
    if (_list30ALL.Count > 0 || _list32ALL.Count > 0 || _list34ALL.Count>0 || _list35ALL.Count>0 || _list37ALL.Count>0 || _list39ALL.Count>0)
    {
      // The bar period is rounded separately: at speed 90 it is round(2666.67) = 2667 steps, while
      // four clicks span 2668.
      if ((mSecond) % System.Math.Round((mPaiziSecond * 1000) * 4, System.MidpointRounding.AwayFromZero) == 0)
      {
        img_paizi._play();
      } 
      _get_createYinfu();
    }
  } 
private void _get_createYinfu()
  {
		_timeStart = System.Convert.ToDecimal(Time.time); 
	  // Each lane spawns at most one note per step, always its head, which works because every
	  // lane list is sorted by time. A head whose step has passed (a second note on the same step,
	  // or a note earlier than the trip time) spawns on the next step.
	  if (_list30ALL.Count > 0 && (mSecond) >= _get_yfTM(_list30ALL[0]._yfTime))
	  {
		  _set_createYinfu(_list30ALL[0]);
		  _list30ALL.RemoveAt(0);
	  }
	  if (_list32ALL.Count > 0 && (mSecond) >= _get_yfTM(_list32ALL[0]._yfTime))
	  {
		  _set_createYinfu(_list32ALL[0]);
		  _list32ALL.RemoveAt(0);
	  }
	  if (_list34ALL.Count > 0 && (mSecond) >= _get_yfTM(_list34ALL[0]._yfTime))
	  {
		  _set_createYinfu(_list34ALL[0]);
		  _list34ALL.RemoveAt(0);
	  }
    if (_list35ALL.Count > 0 && (mSecond) >= _get_yfTM(_list35ALL[0]._yfTime))
	  {
		  _set_createYinfu(_list35ALL[0]);
		  _list35ALL.RemoveAt(0);
	  }
    if (_list37ALL.Count > 0 && (mSecond) >= _get_yfTM(_list37ALL[0]._yfTime))
	  {
		  _set_createYinfu(_list37ALL[0]);
		  _list37ALL.RemoveAt(0);
	  }
    if (_list39ALL.Count > 0 && (mSecond) >= _get_yfTM(_list39ALL[0]._yfTime))
	  {
		  _set_createYinfu(_list39ALL[0]);
		  _list39ALL.RemoveAt(0);
	  }
		_timeDelay = System.Convert.ToDecimal(Time.time) - _timeStart;
  }

  private void _set_createYinfu(midiYinfu yinfu)
  {
		// The pool prefab is the one p_Config maps to the note's key.
		Transform pre_yinfu = _SpawnPool.Spawn(p_Config._get_keyList_value(yinfu._yfKey));
    pref_yinfu _perf=pre_yinfu.GetComponent<pref_yinfu>();
    pref_yinfuPos._set_yinfuPos_danren(_perf);
    // Reassigned on every spawn, so a reused pooled note reports its miss with itself as the
    // argument.
    _perf.callback_Miss = () =>
	  {
		  _yinfuCallback_MISS(_perf);
	  };
    pre_yinfu.SetParent(_transParent);
    _perf._init();
	}
	private int _get_yfTM(decimal _time)
	{
    // Converts a note time to the step on which it must spawn: rounded away from zero, minus the
    // last spawn pass's duration and p_Config._TripTime, so the note is spawned early enough to
    // reach the hit line on its beat. It spawns once mSecond reaches that step.
    return System.Convert.ToInt32(System.Math.Round((_time - _timeDelay), System.MidpointRounding.AwayFromZero)) - p_Config._TripTime;
	}

  /// <summary>
  /// The note is reset and pooled whatever its key; tallies change only for configured keys. The
  /// current combo is folded into the max before it is zeroed.
  /// </summary>
  private void _yinfuCallback_MISS(pref_yinfu yinfu)
  {
    yinfu._restart();
    _SpawnPool.Despawn(yinfu.transform,0.01f);
    if(p_Config._keyList.Contains(yinfu.v_key))
    {
      _curDurm.durmMiss++;
      if(_curDurm.durmLianji> _curDurm.durmMaxLianji) {
        _curDurm.durmMaxLianji =_curDurm.durmLianji;
      }
      _curDurm.durmLianji = 0;
      _showMissOrPerfect(0, false);
     
    }
  }

  /// <summary>
  /// Counts a hit and extends the combo; the combo popup and the max-combo update happen only from
  /// the second hit in a row.
  /// </summary>
  private void _yinfuCallback_Perfect(string key,GameObject btnTrack,GameObject yinfu)
  {
    yinfu.GetComponent<pref_yinfu>()._restart();
    _SpawnPool.Despawn(yinfu.transform,0.01f);
    _curDurm.durmPerfect++;
    _curDurm.durmLianji++;
    if(_curDurm.durmLianji>1)
    {
       if(_curDurm.durmLianji> _curDurm.durmMaxLianji) {
         _curDurm.durmMaxLianji =_curDurm.durmLianji;
       }
       _showMissOrPerfect(1, true);
    }else
    {
       _showMissOrPerfect(1, false);
    }
      
    
    // Maps the score text's local position through Panel_top into world space, then into the hit
    // button's space, so the star flies from the button to the score. This lands on the text only
    // when its local position is in Panel_top's space.
    _posStar = GameObject.Find("Panel_top").transform.TransformPoint(txtScore.transform.GetComponent<RectTransform>().localPosition);
    _posStar = btnTrack.transform.InverseTransformPoint(_posStar);
    if(starM==null){
      // Loaded once and cached for later hits.
      starM = Resources.Load<GameObject>("_Pref/stars");
    }
    GameObject star = Instantiate(starM, btnTrack.transform) as GameObject;
    star.transform.localPosition = Vector3.zero;
    Tweener tweener = star.transform.DOLocalMove(_posStar, .4f, false);
    tweener.OnComplete(() =>
    {
       Destroy(star);
       // The score text changes only when the star lands, 0.4 s after the hit, and is computed
       // from the total perfects.
       txtScore.text =string.Format("分数：{0}",p_Func._jiesuan_score(_curDurm.durmPerfect).ToString());
       // Pausing the tween and resetting scale to 1 before punching keeps rapid hits from stacking
       // the scale.
       txtScore.transform.DOPause();
       txtScore.transform.localScale = new Vector3(1F, 1F, 1F);
       txtScore.transform.DOPunchScale(new Vector3(1.001F, 1.001F, 1.001F), 0.2f,10, 1);
       _zhadan.Play();
    });
  }

  
  /// <summary>
  /// /音乐播放器
  /// </summary>
  void _mp3Play()
  {
    try
    {
       // Zeroes the drum tallies as the song starts, so each round counts from nothing.
       _curDurm._reset(); 
       txtScore.text ="得分：0";
       if (Application.platform != RuntimePlatform.WindowsEditor)
       {

          // The chosen song loads asynchronously, so isStart is set inside the callback once
          // playback has begun.
          StartCoroutine(pTool.tool_www(_mp3Path, delegate (WWW w)
          {
            // Decoded as a 2D, streamed MPEG clip.
            audioMp3.clip = w.GetAudioClip(false, true, AudioType.MPEG);
            audioMp3.playOnAwake = false;
            audioMp3.volume = 0.3f; 
            slider.maxValue = audioMp3.clip.length;
            audioMp3.Play();
            // If Play did not take effect, isStart stays false and nothing spawns, although the
            // countdown has ended.
            if (audioMp3.isPlaying) {
              isStart = true;
            }
          }));
       }
       else if (Application.platform == RuntimePlatform.WindowsEditor)
       {
            // The editor plays a fixed clip from Resources instead of the chosen song.
            audioMp3.clip = Resources.Load<AudioClip>("_Music/0_1_4");
			      audioMp3.volume = 0.3f;
            audioMp3.playOnAwake = false;
            audioMp3.Play();
            slider.maxValue = audioMp3.clip.length;
            if (audioMp3.isPlaying) {
              isStart = true;
            }
       }
    }catch(System.Exception ex)
    {
       Debug.Log(ex.Message);
    } 
  }

  public void _showMissOrPerfect(int type, bool islianji)
  {
      // Killing all three popups' tweens and zeroing their scale first means only the latest
      // judgement shows.
      _GOperfect.transform.DOKill(false);
      _GOperfect.transform.localScale = Vector3.zero;
      _GOmiss.transform.DOKill(false);
      _GOmiss.transform.localScale = Vector3.zero;
      _GOlianji.transform.DOKill(false);
      _GOlianji.transform.localScale = Vector3.zero;
      if (type == 1)
      {
        // Pops to full size in 0.1 s, then shrinks to 0 after a further 0.1 s.
        Tweener tweener=_GOperfect.transform.DOScale(1, 0.1f).SetEase(Ease.OutElastic);
        tweener.OnComplete(()=> {
          _GOperfect.transform.DOScale(0, 0.01f).SetDelay(0.1f); 
        });
        
      }
      else
      {
        Tweener tweener = _GOmiss.transform.DOScale(1, 0.1f).SetEase(Ease.OutElastic);
        tweener.OnComplete(() => {
          _GOmiss.transform.DOScale(0, 0.01f).SetDelay(0.1f);

        });
         
      }
      if(islianji)
      {
           _showLianji();
      }
  }

  private void _showLianji()
  {
       _GOlianji.GetComponent<Text>().text=_curDurm.durmLianji.ToString();
       Tweener tweener = _GOlianji.transform.DOScale(1, 0.1f).SetEase(Ease.OutElastic);
       tweener.OnComplete(() => {
         _GOlianji.transform.DOScale(0, 0.01f).SetDelay(0.1f);

       });
  }

 
   //游戏结束
  private void _gameOver()
  {
    // Score is perfects × p_Config._Score, and the maximum is all judged notes × _Score; 40
    // perfects and 10 misses at _Score 10 give 400 of 500.
    int _score = System.Convert.ToInt32(_curDurm.durmPerfect * p_Config._Score);
    int _scoreTotal = System.Convert.ToInt32((_curDurm.durmPerfect + _curDurm.durmMiss) * p_Config._Score);
    int _level = p_Func._jiesuan_leve(_score,_scoreTotal);
    txtMiss.text = _curDurm.durmMiss.ToString();
    // The perfect label receives the max combo, not the perfect count.
    txtPerfect.text = _curDurm.durmMaxLianji.ToString();
    txtScore1.text = _score.ToString();
    txtTotalScore1.text = _scoreTotal.ToString();
    // Levels 1 to 5 map to the d-to-s sprites; any other value keeps the previous sprite.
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
    } 
    // Only a positive score is passed to pTool.tScoreManager.
    if (_score > 0)
    {
       pTool.tScoreManager(_score);
    } 
    _GOperfect.transform.DOKill(false);
    _GOperfect.transform.localScale = Vector3.zero;
    _GOmiss.transform.DOKill(false);
    _GOmiss.transform.localScale = Vector3.zero;
    _GOlianji.transform.DOKill(false);
    _GOlianji.transform.localScale = Vector3.zero;
    _jiesuanPanel.SetActive(true);
    GameObject.Find("Image_light").GetComponent<DOTweenAnimation>().DOPlay();
    // The tallies are reset only after the labels have been filled from them.
    _curDurm._reset();
  }
 
  /// <summary>
  /// play start pause
  /// </summary>
  public void _stopAll(Image btnImg)
  {
    // Because isStart gates FixedUpdate, mSecond freezes during a pause, so spawning resumes in
    // step with the song.
    if(!isQuanjuStart)
    {
      return;
    }
    if(isStart)
    {
      audioMp3.Pause();
      isStart=false;
      btnImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_p");
    }else
    {
      audioMp3.Play();
      isStart=true;
      btnImg.sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_s");
    }
  }
  /// <summary>
  /// restart
  /// </summary>
  public void _restart()
  {
    // Clears pooled notes, the song, coroutines and flags, and restores the metronome and pause
    // icons. _desMidiFile then rebuilds the lanes from the cached chart and restarts the
    // countdown, and the buttons stay locked until it ends.
    if(!isQuanjuStart)
    {
      return;
    }
    
    if (_jiesuanPanel.activeInHierarchy)
    {
        GameObject.Find("Image_light").GetComponent<DOTweenAnimation>().DOPause();
        _jiesuanPanel.SetActive(false);
    } 
    
    _SpawnPool.DespawnAll();
    audioMp3.Stop();
    StopAllCoroutines();
    isQuanjuStart=false;
    isStart = false;
    isOver = false;
    if (!isPlayPaizi)
    {
		  isPlayPaizi = true;
		  GameObject.Find("btn_jiepai").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Metronome_n");
		  audioPaizi.volume = 1;
    }
    GameObject.Find("btn_stop").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Progress_s");
    Invoke("_desMidiFile", 0.01f);  
  }

  /// <summary>
  /// 节拍器
  /// </summary>
  public void _btn_jiepaiClick()
  {
    if(!isQuanjuStart)
    {
      return;
    }
     // Toggles the metronome by volume only; _createYinfu keeps playing clicks at volume 0.
     if (isPlayPaizi == false)
     {
        isPlayPaizi = true;
        GameObject.Find("btn_jiepai").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Metronome_n");
        audioPaizi.volume = 1;
     }else
     {
       isPlayPaizi = false;
       GameObject.Find("btn_jiepai").GetComponent<Image>().sprite = Resources.Load<Sprite>("_Ui/_yule/Metronome_o");
       audioPaizi.volume = 0;
     }
  } 

  public void _quit()
  {
       // Loads the song list scene asynchronously; nothing from this round is saved here.
       SceneManager.LoadSceneAsync("s_soundlist");
  }
}
