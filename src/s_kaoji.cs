/*
 * Runs a timed music exam screen: notes from a JSON file are sorted by time, the clip length sets
 * how many four-beat bars exist, and each note goes to the first beat whose end time it fits
 * under. The bars are laid out as beat prefabs and numbered bar lines in rows of 2, 3 or 4 bars,
 * picked by the first beat's note count. After a countdown the clip plays while _Run_Puzi steps
 * through the beats, handing each beat's released keys to its prefab for checking. Per-bar errors
 * in _errlist decide pass or fail, and _restart resets state and reruns.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.Networking;
using DG.Tweening;
using NAudio;
using NAudio.Midi;

/// <summary>
/// One four-beat bar; its _endTime equals _paizi4._endTime, and each earlier beat ends one
/// beat-length sooner.
/// </summary>
public class _mxiaojie
{
    public int _order = 1;
    public _mpaizi _paizi1 = new _mpaizi();
    public _mpaizi _paizi2 = new _mpaizi();
    public _mpaizi _paizi3 = new _mpaizi();
    public _mpaizi _paizi4 = new _mpaizi();
    public decimal _endTime;
}
public class _mpaizi
{
    /// <summary>
    /// Set to the beat's position (1 to 4) only when a note is added, so a beat with no notes keeps
    /// 1.
    /// </summary>
    public int _order = 1;    
    public decimal _endTime;
    /// <summary>
    /// Notes whose time, in milliseconds, falls after the previous beat's end and at or before this
    /// beat's _endTime.
    /// </summary>
    public List<midiYinfu> _yinfulist = new List<midiYinfu>();
}


public class s_kaoji : MonoBehaviour {
    string _midiPath;
    string _mp3Path;
    midModel midiObj;

    [Header("parent trans")]
    public RectTransform _parentTrans;
    [Header("prefab")]
    public GameObject _model;
    public GameObject _model2;
    public GameObject _model1;
    public GameObject _modelline;
    public GameObject _modelLineEnd;
    public GameObject _panelMask;
    public GameObject _panelMaskOver;
    private GameObject _daojishiObj;
    [Header("jiesuan")]
    public Text t_success_lev;
    public Text t_success_err;
    public Text t_success_right;
    public Text t_fail_lev;
    public Text t_fail_err;
    public Text t_fail_right;
    public Image img_over_bg_success;
    public Image img_over_bg_fail;
    public Image img_erweima;
    [Header("Sound")]
    public AudioSource _audioSource;
    public AudioSource _audioPaizi;
    public Scrollbar scroll;
    public Text tName;
    public Text tSpeed;
    public Text tLev;

    private delegate void createpaizi_callback();

    int _listAllCount;
    /// <summary>
    /// Filled from every track and sorted by time, then consumed from the front as notes are dealt
    /// into beats, so it is empty of all dealt notes afterwards.
    /// </summary>
    List<midiYinfu> _listALL= new List<midiYinfu>();
    /// <summary>
    /// Seconds per beat, 60 divided by the file's speed; 120 gives 0.5.
    /// </summary>
    decimal mPaiziSecond=0;
    decimal _temXiaojieTime =0;
    decimal _minTime=0;
    decimal _maxTime=0;
    /// <summary>
    /// Key strings recorded on key release during the current beat; cleared after each beat is
    /// checked.
    /// </summary>
    List<string> _listKey=new List<string>();
    /// <summary>
    /// Countdown seconds, lowered by 0.1 per step; the image shows the rounded-up value.
    /// </summary>
    float _daojishiTimes=3.5f;
    float _allLines = 1;
    int line=1;
    int rowCount=1;
    /// <summary>
    /// Notes in bar 1's first beat, normalized to 4, 3 or 2; selects the prefab, bars per row and
    /// spacing everywhere else.
    /// </summary>
    int _countFor_1paizi =0 ;       
    List<_mxiaojie> _listXiaojie=new List<_mxiaojie>();
    int _temCountOrder=1;
    int _curXiaojieOrder=1;
    List<GameObject> _paiziList=new List<GameObject>();
    List<GameObject> _lineList=new List<GameObject>();
    int _list_paizi_int=0;
    /// <summary>
    /// Index into _paiziList of the beat being played; since bar lines are kept in _lineList, four
    /// entries make one bar.
    /// </summary>
    int _runIndex=0;
    /// <summary>
    /// 1-based bar number of the playing beat; _setErrorInfo files errors under it.
    /// </summary>
    int _runIndexXj=1;
    int _scrollLineCount=3;
    float _curRunTime=0;

    List<_errorInfo> _errlist=new List<_errorInfo>();

    void Start () { 
        if(!_panelMask.activeSelf){
            _panelMask.SetActive(true);
        }
        if(_panelMaskOver.activeSelf){
            _panelMaskOver.SetActive(false);
        }
        _daojishiObj=GameObject.Find("img_daojishi");
        _daojishiObj.SetActive(false);
        _midiPath=pTool.tGetpath(p_GlobalVariable.GV_CurSound_kaoji.RES_CONFIG_FILE,2);
        _mp3Path=pTool.tGetpath(p_GlobalVariable.GV_CurSound_kaoji.RES_MUSIC,2);

        tName.text=p_GlobalVariable.GV_CurSound_kaoji.RES_NAME;
        tSpeed.text=p_GlobalVariable.GV_CurSound_kaoji.RES_SPEED.ToString();
        tLev.text=string.Format("模拟考级：{0}级",p_GlobalVariable.GV_CurSound_kaoji.TYPE_FLAG); 
        _resetListKey();
        Invoke("_desMidiFile",2f);
    }
    /// <summary>
    /// Ticks every 0.1 seconds by restarting itself; with 3.5 seconds the image is first shown on
    /// the sixth tick, once the value drops below 3.
    /// </summary>
    IEnumerator _daojishi(){
      if (_daojishiTimes < 3)
        {
            _daojishiObj.SetActive(true);
            _daojishiObj.GetComponent<DOTweenAnimation>().DOPlay();
        }
      _daojishiObj.GetComponent<Image>().sprite=Resources.Load<Sprite>("_Ui/_yule/number_" + Math.Ceiling(_daojishiTimes));    
      yield return new WaitForSeconds(0.1f); 
      _daojishiTimes-=0.1f;
      // Playback and the beat walk start together, so the clip's start lines up with the first
      // highlighted beat.
      if (_daojishiTimes < 0)
        {
            _daojishiObj.SetActive(false);       
            _audioSource.Play();          
            StartCoroutine("_Run_Puzi");
        }
      else
        {              
            StartCoroutine("_daojishi");
        }
    }
    
    void Update () {
        // The chain is else-if, so only one branch acts per frame, and a held arrow key stops
        // letter releases from being recorded that frame.
        if (Input.GetKey(KeyCode.DownArrow))
        {
            // Each frame the arrow is held moves the bar by one row's share of the score plus the
            // frame time; 5 rows move 0.2 plus delta time.
            scroll.value -= (1/_allLines+ Time.deltaTime);
        }
        else if(Input.GetKey(KeyCode.UpArrow))
        {
            scroll.value += (1/_allLines+ Time.deltaTime);
        }
        else if (Input.GetKeyUp(KeyCode.A))
        {
            // Only releases count; each adds one entry, so the same key pressed twice in a beat is
            // listed twice.
            _listKey.Add("30");
        }
        else if (Input.GetKeyUp(KeyCode.S))
        {
            _listKey.Add("32");
        }
        else if (Input.GetKeyUp(KeyCode.D))
        {
            _listKey.Add("34");
        }
        else if (Input.GetKeyUp(KeyCode.F))
        {
            _listKey.Add("35");
        }
        else if (Input.GetKeyUp(KeyCode.G))
        {
            _listKey.Add("37");
        }
        else if (Input.GetKeyUp(KeyCode.H))
        {
            _listKey.Add("39");
        }
        
    }
    void _desMidiFile(){
        string _content=pTool.tReadFileContent(_midiPath);
        // An empty or unreadable file stops the chain here, so no bars are built and the loading
        // mask stays up.
        if(string.IsNullOrEmpty(_content)){
            return;
        }
        midiObj=JsonMapper.ToObject<midModel>(_content);
        foreach(midiTrack list in midiObj._TrackList){
            foreach(midiYinfu _item in list._trackList){
                // Only key and time are copied into fresh objects, so later changes to the list
                // leave midiObj untouched.
                midiYinfu _yinfu=new midiYinfu();
                _yinfu._yfKey=_item._yfKey;
                _yinfu._yfTime=_item._yfTime;
                _listALL.Add(_yinfu);
            }
        }
        //by time asc
        _listALL.Sort((m1,m2)=>{
            return m1._yfTime.CompareTo(m2._yfTime);
        });
        // Saved before _listALL is consumed, since _jiesuan needs the full note count for the
        // right-answer total.
        _listAllCount=_listALL.Count;
        mPaiziSecond=(decimal)60/(decimal)midiObj._Speed;

        // The clip length sets how many bars are built, so bars are only listed once a clip is
        // loaded. Outside the Windows editor the chosen song is loaded.
        if (Application.platform != RuntimePlatform.WindowsEditor) 
        {            
            StartCoroutine(pTool.tool_www(_mp3Path,(WWW wwwClip)=>{
                _audioSource.clip=wwwClip.GetAudioClip();
                _maxTime=(decimal)_audioSource.clip.length;
                _list_xiaojie();
            })); 
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {         
            _audioSource.clip=Resources.Load<AudioClip>("_Music/1_1_1");
            _maxTime=(decimal)_audioSource.clip.length;
            _list_xiaojie();
        }
    }

    void _list_xiaojie(){
        // Bar n ends at n times four beats; at 0.5 seconds per beat bar 3 ends at 6.0.
        _temXiaojieTime=(decimal)_temCountOrder*mPaiziSecond*4;
        
        // Only whole bars ending before the clip's end are kept; a 9 second clip at 0.5 seconds
        // per beat gives bars ending at 2, 4, 6 and 8, and bar 5 (ending at 10) is dropped.
        if(_temXiaojieTime<_maxTime){
            _mxiaojie _temXj=new _mxiaojie();
            _temXj._order=_temCountOrder;
            _temXj._endTime = _temXj._paizi4._endTime = _temXiaojieTime;
            _temXj._paizi3._endTime = _temXiaojieTime-mPaiziSecond;
            _temXj._paizi2._endTime = _temXiaojieTime-mPaiziSecond*2;
            _temXj._paizi1._endTime = _temXiaojieTime-mPaiziSecond*3; 
            _listXiaojie.Add(_temXj);   
            _temCountOrder+=1;
            _list_xiaojie();
        }
        else{
            Invoke("_list_paizi",0.2f);
        }
    }
    /// <summary>
    /// Handles one bar per call and reschedules itself, dealing notes into its four beats in order
    /// so the shared front of _listALL advances strictly forward.
    /// </summary>
    void _list_paizi(){
        _mxiaojie _xj=_listXiaojie[_list_paizi_int];
        _checkPaiziYinfuCount(_xj._paizi1,1);
        _checkPaiziYinfuCount(_xj._paizi2,2);
        _checkPaiziYinfuCount(_xj._paizi3,3);
        _checkPaiziYinfuCount(_xj._paizi4,4);
        _list_paizi_int +=1;
        if(_list_paizi_int <_listXiaojie.Count){            
             Invoke("_list_paizi",0.001f);
        }
        else{
            // The layout is chosen by how many notes the first beat of bar 1 holds (4, 3 or 2),
            // giving 2, 3 or 4 bars per row. Any other count (a rest, one note) takes the two-note
            // layout, whose prefab it shows.
            _countFor_1paizi =_listXiaojie[0]._paizi1._yinfulist.Count;
            if(_countFor_1paizi !=4 && _countFor_1paizi !=3){
                _countFor_1paizi =2;
            }
            if(_countFor_1paizi ==4){
                // Rows needed, rounded up; 9 bars at two per row give 5 rows.
                _allLines=Mathf.Ceil(_listXiaojie.Count/2f);
            }
            else if(_countFor_1paizi ==3){
                _allLines=Mathf.Ceil(_listXiaojie.Count/3f);
            }
            else if(_countFor_1paizi ==2){
                _allLines=Mathf.Ceil(_listXiaojie.Count/4f);
            }

            // Each row is 197 units tall plus a 50 unit margin, matching the row step used in
            // getPaizi_pos and the scroll step in _Run_Puzi.
            _parentTrans.GetComponent<LayoutElement>().preferredHeight=_allLines*197+50;
            Invoke("_invoke",0.5f);
        }
    }
    void _invoke(){
        StartCoroutine("_createPUZI");
    }

    /// <summary>
    /// Recurses while the head note's millisecond time divided by 1000 is at or before the beat's
    /// end; a note at exactly 2000 ms goes into a beat ending at 2.0 seconds.
    /// </summary>
    void _checkPaiziYinfuCount(_mpaizi _paizi,int paiziOrder){
        if(_listALL.Count>0){
            midiYinfu _yinfu=_listALL[0];
            if(_yinfu._yfTime/1000 <=_paizi._endTime){
                _paizi._order=paiziOrder;
                _paizi._yinfulist.Add(_yinfu);
                _listALL.RemoveAt(0);            
                _checkPaiziYinfuCount(_paizi,paiziOrder);
            }
        }
    }

    /// <summary>
    /// _rowIndex is the 1-based slot across a row and _colIndex is the row number; slots 5, 10, 15
    /// and 20 hold bar lines, which take only celenWidth instead of a full beat width.
    /// </summary>
    Vector3 getPaizi_pos(int _rowIndex,int _colIndex){
        int valMaxCol=8,valMaxRow=220,celenWidth=30,rowType=2,valy=-197;
        if(_countFor_1paizi==3){        
            valMaxCol=12;
            valMaxRow=147;
            rowType=3;
            celenWidth=30;
        }
        else if(_countFor_1paizi==2){        
            valMaxCol=16;
            valMaxRow=105;    
            rowType=4;     
            celenWidth=35;
        }

        int X,Y,Z=0;
        // Full row width; four-note layout is 8*220 + 2*30 = 1820, three-note 12*147 + 3*30 =
        // 1854, two-note 16*105 + 4*35 = 1820.
        int paziTotalWidth = valMaxCol*valMaxRow+rowType*celenWidth;
        int tempX=Screen.width-paziTotalWidth;       

        //rowindex与line显示计算
        if(_rowIndex<5){
            X=valMaxRow*_rowIndex;
        }
        else if(_rowIndex==5 ){                
            X=_rowIndex*valMaxRow +(celenWidth/2)-5;
        }
        else if(_rowIndex<10){                
            // Slots after the first bar line drop one beat width and add one line width; slot 6 in
            // the four-note layout is 5*220 + 30 = 1130.
            X=(_rowIndex-1)*valMaxRow +1*celenWidth;
        }
        else if(_rowIndex==10){                
            X=(_rowIndex-1)*valMaxRow +  1*celenWidth +celenWidth/2;                
        }
        else if(_rowIndex<15){                
            X=(_rowIndex-2)*valMaxRow +2*celenWidth;                
        }
        else if(_rowIndex==15){                
            X=(_rowIndex-2)*valMaxRow +  2*celenWidth +celenWidth/2;                
        }
        else if(_rowIndex<20){
            X=(_rowIndex-3)*valMaxRow +3*celenWidth;                
        }
        else if(_rowIndex==20){                
            X=(_rowIndex-3)*valMaxRow +  3*celenWidth +celenWidth/2;                
        }
        else {
            X=0;
        }            
         // Shifts slot 1 to zero and centres the row; on a 1920 wide screen slot 1 lands at 50 and
         // slot 6 at 960.
         X=X-valMaxRow+tempX/2;
         //列位置 ======================
         Y=_colIndex*valy+90;

          Z=0;
        return new Vector3(X,Y,Z);
        
    }

    void _createPaizissss(_mpaizi _paizi,createpaizi_callback callback){
        GameObject _obj;
        if(_countFor_1paizi ==4){
            _obj=Instantiate(_model);            
            _obj.GetComponent<pref_kaoji4>().paizi=_paizi;
            _obj.GetComponent<pref_kaoji4>()._init();
        }
        else if(_countFor_1paizi ==3){
            _obj=Instantiate(_model2);            
            _obj.GetComponent<pref_kaoji3>().paizi=_paizi;
            _obj.GetComponent<pref_kaoji3>()._init();
        } 
        else{
            _obj=Instantiate(_model1);            
            _obj.GetComponent<pref_kaoji2>().paizi=_paizi;
            _obj.GetComponent<pref_kaoji2>()._init();
        }           
        _obj.GetComponent<RectTransform>().SetParent(_parentTrans);
        // Placed using the current slot before rowCount advances, so each callback's object takes
        // the next slot.
        _obj.GetComponent<RectTransform>().localPosition=getPaizi_pos(rowCount,line);
        // Reparenting keeps world scale and can change the local scale, so it is set back to 1.
        _obj.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
        _paiziList.Add(_obj);

        rowCount+=1;
        callback();
    }

    void _createLinessss(){
        GameObject _obj;
        // The last bar gets the end-line prefab; every other bar gets the plain line, labelled
        // with its bar number.
        if(_curXiaojieOrder==_listXiaojie.Count){
            _obj=Instantiate(_modelLineEnd);            
        }
        else{
           _obj=Instantiate(_modelline);           
        }
        _obj.GetComponent<RectTransform>().SetParent(_parentTrans);
        _obj.GetComponent<RectTransform>().localPosition=getPaizi_pos(rowCount,line);
        _obj.GetComponentInChildren<Text>().text=_curXiaojieOrder.ToString();
        _obj.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
        // Kept apart from _paiziList so the beat walk indexes beats only.
        _lineList.Add(_obj);
        rowCount+=1;        
    }

    /// <summary>
    /// Builds one bar per call and restarts itself until every bar is made, then starts the
    /// countdown.
    /// </summary>
    IEnumerator _createPUZI(){
            float _per=Mathf.Ceil((float)_curXiaojieOrder/(float)_listXiaojie.Count*100);
            GameObject.Find("text_loadding").GetComponent<Text>().text=string.Format("曲谱载入中...{0}%",_per);

            _mxiaojie _xj= _listXiaojie[_curXiaojieOrder-1];
            if(_countFor_1paizi ==4){
                // A bar uses five slots, so two bars fill slots 1 to 10 and slot 11 means a new
                // row starts.
                if(rowCount==11){
                    rowCount=1;                
                }
            }else if(_countFor_1paizi ==3){
                if(rowCount ==16){
                    rowCount=1; 
                }
            }else if(_countFor_1paizi ==2){
                if(rowCount ==21){
                    rowCount=1; 
                }
            }
            
            //1
            _createPaizissss(_xj._paizi1,()=>{
                _createPaizissss(_xj._paizi2,()=>{
                    _createPaizissss(_xj._paizi3,()=>{
                        _createPaizissss(_xj._paizi4,()=>{
                            _createLinessss();                            
                        });
                    });                
                });
            });
            yield return new WaitForSeconds(0.001f);
            
            if(_countFor_1paizi ==4 ){
                // Moves to the next row after every second bar, matching the rowCount reset above.
                if(_curXiaojieOrder%2==0){
                    line+=1;
                }
            }else if(_countFor_1paizi ==3 ){
                if(_curXiaojieOrder%3==0){
                    line+=1;
                }
            }
            else if(_countFor_1paizi==2){
                if(_curXiaojieOrder%4==0){
                    line+=1;
                }
            }

            if(_curXiaojieOrder<_listXiaojie.Count){                
                _curXiaojieOrder+=1;
                StartCoroutine("_createPUZI");
            }
            else{                
                _panelMask.SetActive(false);
                StartCoroutine("_daojishi");                
            }            
    }

    /// <summary>
    /// Highlights the current beat, waits one beat-length, then checks the keys released during
    /// that wait before moving on.
    /// </summary>
    IEnumerator _Run_Puzi(){
        GameObject pobj=_paiziList[_runIndex];
        if(_runIndex>0){
            _paiziList[_runIndex-1].GetComponent<Image>().color=Color.white;
        }
        pobj.GetComponent<Image>().color=Color.green;  
        _audioPaizi.Play(); 
        yield return new WaitForSeconds((float)mPaiziSecond);  
        
        _curRunTime+=(float)mPaiziSecond;

        int _rcount=0;
        if(_countFor_1paizi==4){
            // The keys are checked before _runIndexXj can advance below, so any error recorded
            // during the check is filed under the bar of the beat just played.
            pobj.GetComponent<pref_kaoji4>()._checkError(_listKey);
             _resetListKey();
            // Beats per row: 2 bars of 4 beats; the normalized layout count keeps this non-zero
            // for the modulo below.
            _rcount=8;
        }
        else if(_countFor_1paizi==3){
            pobj.GetComponent<pref_kaoji3>()._checkError(_listKey);
            _resetListKey();
            _rcount=12;
        }
        else if(_countFor_1paizi==2){
            pobj.GetComponent<pref_kaoji2>()._checkError(_listKey);
            _resetListKey();
            _rcount=16;
        }
        _runIndex+=1;

        // After every fourth beat the bar number moves on; beat index 4 starts bar 2.
        if(_runIndex%4==0){
            _runIndexXj+=1;  
        }

        // After every three rows' worth of beats (for example 3*8 = 24 in the four-note layout),
        // the score scrolls up three rows.
        if(_runIndex % (_scrollLineCount*_rcount) ==0 ){             
            // Raises the score three rows of 197 units so the next rows come into view.
            _parentTrans.localPosition +=new Vector3(0,197*_scrollLineCount,0); 
        }
        

        if(_runIndex <_paiziList.Count){
            StartCoroutine("_Run_Puzi");
        }
        else{
            _paiziList[_runIndex-1].GetComponent<Image>().color=Color.white;
            // Results wait one more beat-length after the last beat is checked.
            Invoke("_jiesuan",Convert.ToSingle(mPaiziSecond));
        }
        
    }
    void _resetListKey(){
        _listKey.Clear();
    }
    void _jiesuan(){
        int totalErrCount=0;
        
        foreach(_errorInfo list in _errlist){
            totalErrCount+=list._Err.Count;                   
        }
        // Counts every recorded error against the full note count saved at file load.
        int rightCount=_listAllCount-totalErrCount;
        // A single error anywhere shows the fail panel.
        if(totalErrCount>0){
            t_fail_lev.text=p_GlobalVariable.GV_CurSound_kaoji.TYPE_FLAG;
            t_fail_err.text =totalErrCount.ToString();
            t_fail_right.text=rightCount.ToString();
            img_over_bg_fail.gameObject.SetActive(true);
            pTool.tKaojiJiesuanManager(false);
        }
        else{
            t_success_lev.text=p_GlobalVariable.GV_CurSound_kaoji.TYPE_FLAG;
            t_success_err.text=totalErrCount.ToString();
            t_success_right.text=rightCount.ToString();
            img_over_bg_success.gameObject.SetActive(true);
            pTool.tKaojiJiesuanManager(true);
        }
        _panelMaskOver.SetActive(true);
    }


    public void _lookError(){
        img_erweima.gameObject.SetActive(false);
        _panelMaskOver.SetActive(false);
    }
    public void _restart(){
        img_erweima.gameObject.SetActive(false);
        img_over_bg_success.gameObject.SetActive(false);
        img_over_bg_fail.gameObject.SetActive(false);
        _panelMaskOver.SetActive(false);
        _panelMask.SetActive(true);

        // Every counter and list built by the chain goes back to its start value, since
        // _desMidiFile appends to _listALL and the build steps read these fields.
        _parentTrans.localPosition=Vector3.zero;
        GameObject.Find("text_loadding").GetComponent<Text>().text="曲谱载入中...";
        foreach(GameObject obj in _paiziList){
            Destroy(obj);
        }
        foreach(GameObject obj in _lineList){
            Destroy(obj);
        }

        _paiziList.Clear();
        _lineList.Clear();
        _runIndexXj=1;
        _runIndex=0;
        _curRunTime=0;
        _allLines = 1;

        _listXiaojie.Clear();
        _temXiaojieTime=0;
        _curXiaojieOrder=1;
        _temCountOrder=1;
        _daojishiTimes=3.5f;
        line=1;
        rowCount=1;
        _list_paizi_int=0;
        _errlist.Clear();
        _listALL.Clear();
        Invoke("_desMidiFile",0.2f);
    }
    public void _baoming(){
        img_erweima.transform.localScale=new Vector3(0.1f,0.1f,1);
        img_erweima.gameObject.SetActive(true);
        // The default ease is a global DOTween setting, so later tweens that set no ease also
        // bounce.
        DOTween.defaultEaseType=Ease.OutBounce;
        img_erweima.transform.DOScale(new Vector2(1,1),0.2f);
    }
    public void _goBack(){
        SceneManager.LoadSceneAsync("s_soundlist_kaoji");
    }

    /// <summary>
    /// Keeps one _errorInfo per bar number, adding each [beat order, key] pair in arrival order;
    /// repeats are kept.
    /// </summary>
    public void _setErrorInfo(int _paiziOrder,string _key){
        bool isExist=false;
        foreach(_errorInfo list in _errlist){
            if(list._Order ==_runIndexXj){
                isExist=true;
                break;
            }  
        } 
        if(!isExist){
            _errorInfo _err=new _errorInfo();
            _err._Order=_runIndexXj;
            _err._Err.Add(new string[2]{_paiziOrder.ToString(),_key});
            _errlist.Add(_err);
        }
        else{
            _errlist.Find(e=>e._Order==_runIndexXj)._Err.Add(new string[2]{_paiziOrder.ToString(),_key});
        }
    }

    /// <summary>
    /// Writes every recorded error to the debug log, grouped by bar, then beat and key.
    /// </summary>
    void _getErrorInfo(){
        Debug.Log("error info...........");
        foreach(_errorInfo list in _errlist){
            Debug.Log(string.Format("-----------------------------第{0}小节",list._Order));
            foreach(string[] ss in list._Err){                
                Debug.Log(string.Format("第{0}拍（键值：{1}）",ss[0],ss[1]));
            }
        }
        
    }
}
/// <summary>
/// Errors for one bar; each entry holds the beat order and the key as strings.
/// </summary>
public class _errorInfo{
    public int _Order;
    public List<string[]> _Err=new List<string[]>();
}
