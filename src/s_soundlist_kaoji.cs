/*
 * Shows exam pieces for the current class as a paged list. Start loads the local exam records,
 * keeps only those for p_GlobalVariable.GV_curClass, hooks the category buttons and opens category
 * 1. Each category change rereads the exam catalog, keeps the items whose numeric TYPE_FLAG
 * matches the number in the button's name, returns to page 1 and fills up to five slot objects per
 * page. The page index lives only in this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using LitJson;

public class s_soundlist_kaoji : MonoBehaviour
{
    List<model_res_kaoji> _soundList;//所有考级资源引用
    List<model_res_kaoji> _soundListCur;//当前考级列表
    List<model_res_kaoji> _listPageData;//带分页的当前考级列表
    public List<GameObject> _listModel;//prfeb引用
    public List<GameObject> _listBtn;//第一行分类菜单引用
    public List<model_data_kaoji> _curClassData;//本地保存的考级数据

    public Text txt_PageInfo;//第几页
    public Text txt_PageCount;//总数
    public List<GameObject> _listDian;//分页点集合
    public Sprite _dianNo;
    public Sprite _dianYes;

    public Text txt_mode;

    public List<Sprite> _btnYes;
    public List<Sprite> _btnNo;

    int _curPageSize = 5;//每页多少条记录
    int _curPageIndex = 1;//当前页
    int _CurPageCount = 1;//当前总页数
    int _curDataCount;
    void Start()
    {
        _soundList = new List<model_res_kaoji>();
        _soundListCur = new List<model_res_kaoji>();
        _listPageData = new List<model_res_kaoji>();
        _curClassData = new List<model_data_kaoji>();

        _getCurClassData();

        //初始化顶部按钮事件
        for (int i = 0; i < _listBtn.Count; i++)
        {
            // The local copy gives each listener its own button instead of the shared loop
            // variable.
            GameObject _sender = _listBtn[i];
            _listBtn[i].GetComponent<Button>().onClick.AddListener(
                delegate ()
                {
                    _changeType(_sender.name);
                });
        }
        _changeType("btn_type1");
    }
    private void _getCurClassData()
    {
        string _strData = pTool.tReadFileContent(p_Config.data_data_kaoji);
        _curClassData = JsonMapper.ToObject<List<model_data_kaoji>>(_strData);
        // Drops records from other classes, so slots only ever get this class's data.
        _curClassData.RemoveAll(m => { return m.CLASS_ID != p_GlobalVariable.GV_curClass.CLASS_ID; });
    }
    private void _initData(int tag)
    {
        _soundList.Clear();
        _soundListCur.Clear();

        // Rereads the catalog on each call and keeps the entries whose TYPE_FLAG, parsed as an
        // int, equals tag; a non-numeric flag makes Convert.ToInt32 throw.
        string _strData = pTool.tReadFileContent(p_Config.data_res_kaoji);
        _soundList = JsonMapper.ToObject<List<model_res_kaoji>>(_strData);
        for (int i = 0; i < _soundList.Count; i++)
        {
            model_res_kaoji _one = _soundList[i];
            if (Convert.ToInt32(_one.TYPE_FLAG) == tag)
            {
                _soundListCur.Add(_one);
            }
        }
    }

    private bool _initData_store(string id)
    {
        // True when this class has a record with this RES_ID and ISSTORE "Y".
        bool _Iscon = false;
        for (int i = 0; i < _curClassData.Count; i++)
        {
            if (_curClassData[i].RES_ID.Equals(id) && _curClassData[i].ISSTORE.Equals( "Y"))
            {
                _Iscon = true;
                break;
            }
        }
        return _Iscon;
    }

    /// <summary>
    /// 分页准备
    /// </summary>
    private void _setData()
    {
        // Same paging as the main list, but driven by _curPageIndex: 7 items on page 2 give the
        // slice 5 to 7, so items 5 and 6 show.
        for (int i = 0; i < _listDian.Count; i++)
        {
            _listDian[i].GetComponent<Image>().sprite = _dianNo;
        }
        if (_curPageIndex <= _listDian.Count)
        {
            _listDian[_curPageIndex - 1].GetComponent<Image>().sprite = _dianYes;
        }
        else
        {
            int k = (_curPageIndex - 1) % _listDian.Count;
            _listDian[k].GetComponent<Image>().sprite = _dianYes;
        }
        txt_PageCount.text = string.Format("总数：{0}", _soundListCur.Count);
        txt_PageInfo.text = string.Format("第{0}/{1}页", _curPageIndex, _CurPageCount);
        _listPageData.Clear();
        int _curIndex = (_curPageIndex - 1) * _curPageSize;
        int _curIndexA = _curIndex + _curPageSize;
        if (_soundListCur.Count > _curIndex)
        {
            _resetData();
            int _endIndex = _curIndex;
            if (_soundListCur.Count > _curIndexA)
            {
                _endIndex = _curIndexA;
            }
            else
            {
                _endIndex = _soundListCur.Count;
            }
            for (int i = _curIndex; i < _endIndex; i++)
            {
                _listPageData.Add(_soundListCur[i]);
            }
            _setPageData();

        }
    }
    /// <summary>
    /// 给每个页面的model赋值
    /// </summary>
    private void _setPageData()
    {
        if (_listPageData.Count > 0)
        {
            // Slot i gets page item i and its class record, or null; _listModel must hold at least
            // _curPageSize slots.
            for (int i = 0; i < _listPageData.Count; i++)
            {
                model_res_kaoji _one = _listPageData[i];
                GameObject _obj = _listModel[i];
                _obj.GetComponent<pref_sound_kaoji>()._resInfo = _one;
                _obj.GetComponent<pref_sound_kaoji>()._resData = _getSoundData(_one.RES_ID);
                _obj.GetComponent<pref_sound_kaoji>()._initData();
                _listModel[i].SetActive(true);
            }
        }
    }
    private model_data_kaoji _getSoundData(string resID)
    {
        // Returns the first record with a matching RES_ID, or null.
        return _curClassData.Find(delegate (model_data_kaoji m) { return m.RES_ID == resID; });
    }
    /// <summary>
    /// 刷新页面
    /// </summary>
    private void _resetData()
    {
        for (int i = 0; i < _listModel.Count; i++)
        {
            _listModel[i].SetActive(false);
        }
    }
    /// <summary>
    /// 点击上一页
    /// </summary>
    public void _btnPre_click()
    {
        if (_curPageIndex > 1)
        {
            _curPageIndex--;
            _setData();
        }
    }
    /// <summary>
    /// 点击下一页
    /// </summary>
    public void _btnNext_click()
    {
        if (_curPageIndex < _CurPageCount)
        {
            _curPageIndex++;
            _setData();
        }
    }
    /// <summary>
    /// 切换分类内容显示和分页点
    /// </summary>
    /// <param name="name">btn_type1，btn_type2</param>
    public void _changeType(string name)
    {
        // _btnYes and _btnNo are indexed like _listBtn, so their orders must match; only the
        // selected button is resized to its sprite's native size.
        for (int i = 0; i < _listBtn.Count; i++)
        {
            if (_listBtn[i].name.Equals(name))
            {
                _listBtn[i].GetComponent<Image>().sprite = _btnYes[i];
                _listBtn[i].GetComponent<Image>().SetNativeSize();
            }
            else
            {
                _listBtn[i].GetComponent<Image>().sprite = _btnNo[i];
            }
        }
        // Removes the 8-character "btn_type" prefix: "btn_type2" yields 2. A name with other text
        // after the prefix fails to parse.
        int _curInt = Convert.ToInt32(name.Remove(0, 8));
        _resetData();
        _initData(_curInt);


        _curDataCount = _soundListCur.Count;
        // Every category change starts at page 1, and the page count uses ceiling division, so 7
        // items give (7+4)/5 = 2 pages.
        _curPageIndex = 1;
        if (_curDataCount <= _curPageSize)
        {
            _CurPageCount = 1;
        }
        else if (_curPageSize == 1)
        {
            _CurPageCount = _curDataCount / _curPageSize;
        }
        else
        {
            _CurPageCount = (_curDataCount + _curPageSize - 1) / _curPageSize;
        }
        _setData();
    }

    public void go_back()
    {
        SceneManager.LoadSceneAsync("s_login_sType");
    }
}
