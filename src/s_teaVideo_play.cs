/*
 * Plays a video from StreamingAssets through an AVPro MediaPlayer and keeps a play/pause button,
 * slider and time label in step with it. Player events set the state: Started shows the panel and
 * sets _state to 1, and FinishedPlaying sets it to 0 and later shows the finish notice. While
 * _state is 1, Update copies the position into the slider and label each frame.
 */
using RenderHeads.Media.AVProVideo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class s_teaVideo_play : MonoBehaviour
{
    public Sprite _spritePlay;
    public Sprite _spritePause;
    public GameObject _btnPlayOrPause;
    public Slider _slider;
    public Text _playPos;
    /// <summary>
    /// 1 while playing, 0 otherwise; the button handler reads it to choose pause or resume.
    /// </summary>
    public int _state;

    public GameObject _panelMediaPlayer;
    public MediaPlayer _MediaPlayer;

    public GameObject _finishText;

    //是否已经播放完成
    private bool _isFinish = false;

    void MediaEventHandler(MediaPlayer mediaPlayer, MediaPlayerEvent.EventType eventType, ErrorCode errorCode)
    {
        switch (eventType)
        {
            case MediaPlayerEvent.EventType.Started:
                _panelMediaPlayer.SetActive(true);
                _state = 1;
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                _state = 0;
                StartCoroutine("_finished");
                break;
        }
    }

    /// <summary>
    /// After half a second, resets the display to "00:00/" plus the duration and sets _isFinish, so
    /// the next click replays.
    /// </summary>
    IEnumerator _finished()
    {
        yield return new WaitForSeconds(0.5f);

        _btnPlayOrPause.GetComponent<Image>().sprite = _spritePlay;

        _slider.value = 0f;

        _playPos.text = string.Format("{0}/{1}",
            "00:00", p_Func._convertTime(this._MediaPlayer.Info.GetDurationMs() / 1000f));

        _isFinish = true;
        _finishText.SetActive(true);
    }

    void Awake()
    {
        _finishText.SetActive(false);
        _MediaPlayer.Events.AddListener(MediaEventHandler);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (_state == 1)
        {
            // E.g. 30000 ms of 120000 ms puts the slider at 0.25.
            _slider.value = _MediaPlayer.Control.GetCurrentTimeMs() / _MediaPlayer.Info.GetDurationMs();

            _playPos.text = string.Format("{0}/{1}",
                p_Func._convertTime(this._MediaPlayer.Control.GetCurrentTimeMs() / 1000f), p_Func._convertTime(this._MediaPlayer.Info.GetDurationMs() / 1000f));
        }
    }

    public void play(string filepath)
    {
        // A call made while a video is playing is ignored; the final true starts playback once the
        // file opens, which raises Started.
        if (_MediaPlayer.Control.IsPlaying())
        {
            return;
        }

        _MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder,
            filepath, true);

    }

    public void pause()
    {
        if (_MediaPlayer.Control.IsPlaying())
        {
            _MediaPlayer.Control.Pause();
        }
    }

    public void stop()
    {
        if (_MediaPlayer.Control.IsPlaying())
        {
            _MediaPlayer.Control.Pause();
        }
    }
    public void _btnPlayOrPause_click()
    {
        // Once the finish notice is up, a click hides it and plays from the start instead of
        // toggling.
        if (_isFinish)
        {
            _finishText.SetActive(false);

            _isFinish = false;
            _state = 1;
            _btnPlayOrPause.GetComponent<Image>().sprite = _spritePause;
            _MediaPlayer.Control.Rewind();
            _MediaPlayer.Control.Play();
        }
        else if (_state == 1)
        {
            _state = 0;
            this.pause();
            _btnPlayOrPause.GetComponent<Image>().sprite = _spritePlay;
        }
        else if (_state == 0)
        {
            _state = 1;
            _MediaPlayer.Control.Play();
            _btnPlayOrPause.GetComponent<Image>().sprite = _spritePause;
        }
    }

    public void _btnClose()
    {
        _state = 0;
        // Started leaves the sprite alone, so this makes the next opened video show the pause
        // icon.
        _btnPlayOrPause.GetComponent<Image>().sprite = _spritePause;
        _finishText.SetActive(false);
        _isFinish = false;
        _MediaPlayer.Control.CloseVideo();
        _panelMediaPlayer.SetActive(false);
    }
}
