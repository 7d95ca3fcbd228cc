/*
 * Holds game-wide static settings that the other classes read: timing, points per hit, track key
 * lists, data file names, connection type, play mode and Bluetooth names. These are static fields,
 * so a change made in one place is seen by every scene. The key strings here are the same
 * lower-case strings that pref_yinfuPos, p_btnTack_pk and p_Func match against.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class p_Config : MonoBehaviour
{
    public static int _checkLoginDays = 6; //指定一周时间作为签到周期

    public enum _muiscType
    {
        mRemen = 1,//热门课程
        mJingdian = 2,//经典必学
        mKecheng = 3,//各地课程
        mChaoliu= 4,//潮流串烧
        mErge =5,
    }
    //音符生成后距离键位毫秒数
    public static int _TripTime = 2000;  
    //音符生成到播放时间 延时时间     
    public static float _YinfuDelayTime = 0;
    //Miss 时间
    public static float _MissOrPerfectDelayTime = 0.3f;
    //每个分数 
    public static float _Score = 10f;
    //课比拼场景锤子间距
    public static float _jianju = 255f;
    public enum _musicLev
    {
        l_jiandan = 1,
        l_putong = 2,
        l_kunnan = 3,
    }

    /// <summary>
    /// The six main track keys, ordered left lane to right lane. _keyList_Val holds the matching
    /// name at the same index, and _get_keyList_value returns the same pairs.
    /// </summary>
    public static List<string> _keyList = new List<string>() { "30","32", "34", "35", "37", "39"};
    public static List<string> _keyList_Val = new List<string>() { "yf_LG", "yf_LZ", "yf_LD", "yf_RD", "yf_RZ", "yf_RG" };
    /// <summary>
    /// Adds five extra keys, which pref_yinfuPos._set_yinfuPos_jiemu places on a center lane.
    /// </summary>
    public static List<string> _keyList_jiemu = new List<string>() { 
        "30","32","34", "35", "37", "39","31","33","36","38","3a"
    };

    #region 文件名
    public static string data_wx_userinfo = "js_wx_userinfo.json";
    public static string data_res = "js_res.json";
    public static string data_data = "js_data.json";
    public static string data_teaList = "js_res_tea.json";
    public static string data_res_kaoji = "js_res_kaoji.json";
    public static string data_data_kaoji = "js_data_kaoji.json";
    public static string data_res_video = "js_res_video.json";
    public static string data_res_video_cpjm = "js_res_video_cpjm.json";
    public static string data_res_video_jiemu = "js_res_video_jiemu.json";
    public static string data_res_video_cpjm_jiemu = "js_res_video_cpjm_jiemu.json";
    public static string data_drumConn = "js_data_durm.json";
    public static string data_version = "js_data_version.json";
    #endregion

    public static string _ServerURL = "http://app.example/";
    /// <summary>
    /// 记忆链接方式
    /// </summary>
    public static string _ConnType = "keybord";//ble, keybord
    public static bool _isDownLoad = false;
    /// <summary>
    /// Multiplies the growth speed of notes and lines in zpref_yinfu and zpref_line.
    /// </summary>
    public static float _speedCreate = 0.5f;
    public static string _videoType = "JIAOXUEMOSHI";//JINGQIAOTIYAN, JIAOXUEMOSHI
    /// <summary>
    /// p_btnTack reads this value: 0 makes each note hit itself as it enters a pad, and 1 makes the
    /// pad animate even when a strike hits nothing.
    /// </summary>
    public static int _moshi = 2;//直接击中模式0,精准模式1,无音模式2
    public static string _BLEname = "wsd002";
    public static string _BLEadd = string.Empty;
    /// <summary>
    /// The service and characteristic are kept as 4-character short UUIDs, the form that
    /// p_ble.FullUUID expands.
    /// </summary>
    public static string _BLEservive = "fff0";
    public static string _BLEcharacteristic = "fff1";



    private static Dictionary<string, int> dh = new Dictionary<string, int> { };


    /// <summary>
    /// Maps a track key to its name string. Matching is exact and case-sensitive, and an unknown
    /// key returns an empty string.
    /// </summary>
    public static string _get_keyList_value(string key)
    {
        string resout = string.Empty;
        switch (key)
        {
            
            case "30":
                resout = "yf_LG";
                break;
            case "32":
                resout = "yf_LZ";
                break;
            case "34":
                resout = "yf_LD";
                break;
            case "35":
                resout = "yf_RD";
                break;
            case "37":
                resout = "yf_RZ";
                break;
            case "39":
                resout = "yf_RG";
                break;
            case "31":
                resout = "yf_Jiemu31";
                break;
            case "33":
                resout = "yf_Jiemu33";
                break;
            case "36":
                resout = "yf_Jiemu36";
                break;
            case "38":
                resout = "yf_Jiemu38";
                break;
            case "3a":
                resout = "yf_Jiemu3a";
                break;
        }
        return resout;
    }
    /// <summary>
    /// Treats only the exact lower-case "ble" as Bluetooth; any other value counts
    /// as keyboard.
    /// </summary>
    public static bool _ConnType_isBle()
    {
        if (_ConnType.Equals("ble")) return true;
        return false;
    }
}
