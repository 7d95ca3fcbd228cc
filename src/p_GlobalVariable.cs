/*
 * Static state shared across the whole app, with no instance needed. Selection screens set values
 * from the top down (organisation, teacher, class, sound, difficulty), and later code such as
 * pTool's score and exam methods reads them.
 */
using UnityEngine;
using System.Collections.Generic;

public class p_GlobalVariable
{ 
    public static string GV_boxNumber { get; set; }
    //机构
    public static string GV_jigouID { get; set; }
    public static string GV_jigouName { get; set; }
    //老师
    public static model_teacher GV_curTeacher { get; set; }//存储当前选择老师

    //====== 湖南 ==============================================================
    public static model_class GV_curClass { get; set; }//当前选择的课程

    public static model_res GV_CurSound { get; set; }//当前选中的音效


    public static model_data GV_CurData { get; set; }

    public static model_res_kaoji GV_CurSound_kaoji { get; set; }//当前选中的音效

    public static model_data_kaoji GV_CurData_kaoji { get; set; }


    //====== 共有共享数据< 由上至下赋值 > ==============================================================

    public static string GV_CurType { get; set; }//当前选择的乐曲类型 冠军|热门|最新

    /// <summary>
    /// pTool.tScoreManager treats 1, 2 and 3 as three separate best-score fields; other values
    /// record nothing.
    /// </summary>
    public static int GV_CurDifficulty { get; set; }//当前选择的难度

    public static bool isJiemuku = false;//是否是节目库

    public static bool isVip = false;//是否是VIPs

    //小木鱼浏览页面数据点选状态（全局变量）
    //未建时读课堂连着的鼓：js_data_durm.json（p_Config.data_drumConn）
    static List<_connectDurm> _connDurm;
    public static List<_connectDurm> _listConnectDurm { get { if (_connDurm == null) _connDurm = LitJson.JsonMapper.ToObject<List<_connectDurm>>(pTool.tReadFileContent(p_Config.data_drumConn)); return _connDurm; } set { _connDurm = value; } }
    //结果返回
    public static List<_connectDurm> _listSelectConnDurm { get; set; }
    //结果返回处理
    public static List<_connectDurm> _get_listSelectConnDurm()
    {
        // Rebuilds the selection list on every call from the items whose durmState is 1, in the
        // order of _listConnectDurm, which comes from js_data_durm.json unless a scene set it.
        // 还没有鼓列表时（微信登录一路）先建一只就绪的鼓。
        if (_listConnectDurm == null) _init_listConnectDurm();
        _listSelectConnDurm = new List<_connectDurm>();
        foreach (var item in _listConnectDurm)
        {
            if (item.durmState == 1)
            {
                _listSelectConnDurm.Add(item);
            }
        }
        return _listSelectConnDurm;
    }
    //一只鼓（编号 durm0，状态 1 就绪）
    public static void _init_listConnectDurm()
    {
        _listConnectDurm = new List<_connectDurm>();
        for (int i = 0; i < 1; i++)
        {
            _connectDurm _durm = new _connectDurm();
            _durm.durmID = "durm" + i;
            _durm.durmName = "durm" + i;
            _durm.durmScore = 0;
            _durm.durmLianji =0;
            _durm.durmMaxLianji =0;
            _durm.durmMiss =0;
            _durm.durmPerfect =0;
            _durm.durmOrder =0;
            _durm.durmLev = 0;
            _durm.durmState = 1;
            _listConnectDurm.Add(_durm);
        }
    }
    public static string page_types { get; set; }
    public static int page_index { get; set; }

    public static bool page_saveStatu = true;
}
