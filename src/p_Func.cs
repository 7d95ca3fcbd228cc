/*
 * Provides static helpers for file paths and file reading and writing, and filters imported MIDI
 * notes down to the six drum tracks. It also turns a hit count into a score, a score into a grade,
 * and seconds into a clock string. The scoring steps chain: _jiesuan_score gives points from hits,
 * and _jiesuan_leve compares those points with the total to give a grade from 1 to 5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using UnityEngine;
public class p_Func : MonoBehaviour
{
    public static string AppContentPath()
    {
        string path = string.Empty;
        // On Android the path is a jar: URL into the packed app's assets, and on iOS it is the Raw
        // folder. On other platforms it is Application.dataPath itself, with no trailing slash.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                path = "jar:file://" + Application.dataPath + "!/assets/";
                break;
            case RuntimePlatform.IPhonePlayer:
                path = Application.dataPath + "/Raw/";
                break;
            default:
                path = Application.dataPath;
                break;
        }
        return path;
    }
    public static string App_getFilePath(string _fileName)
    {
        string _url = AppContentPath();
        // For example, on desktop "js_data.json" gives dataPath + "/Resources/js_data.json".
        _url = _url + "/Resources/" + _fileName;
        return _url;
    }
    /// <summary>
    /// 检验文件是否存在
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool _checkFileIsEixt(string path)
    {
        return File.Exists(path);
    }
    /// <summary>
    /// 读取文件
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string _getFileContent(string path)
    {
        // Throws if the file does not exist, so callers check _checkFileIsEixt first. Closing the
        // reader also closes the stream.
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        StreamReader sr = new StreamReader(fs, System.Text.Encoding.UTF8);
        string content = sr.ReadToEnd();
        sr.Close();
        return content;

    }
    /// <summary>
    /// 设置文件
    /// </summary>
    /// <param name="path"></param>
    /// <param name="content"></param>
    public static void _setFileContent(string path, string content)
    {
        // FileMode.Create creates the file or empties an existing one, so old content is replaced,
        // not appended to.
        FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
        StreamWriter writer = new StreamWriter(fs, System.Text.Encoding.UTF8);
        writer.Write(content);
        writer.Flush();
        writer.Close();
    }

    private static List<string> _trackKeyList = new List<string>() { "30", "32", "34", "35", "37", "39" };//必须为上左吹、下左吹、左打，右打，右吹、右锤轨道

    //过滤非钢琴键轨道
    public static void _filterMidiTrack(List<midiYinfu> _list)
    {
        // Works in place on the caller's list.
        for (int i = 0; i < _list.Count; i++)
        {
            midiYinfu _tyf = _list[i];

            if (!_trackKeyList.Contains(_tyf._yfKey))
            {
                // RemoveAt shifts the next note into index i, and the loop then passes over it;
                // the check below catches such notes.
                _list.RemoveAt(i);
            }
        }

        //做一次完整校验
        bool isok = true;
        for (int i = 0; i < _list.Count; i++)
        {
            midiYinfu _tyf = _list[i];
            if (!_trackKeyList.Contains(_tyf._yfKey))
            {
                isok = false;
                break;
            }
        }
        if (!isok)
        {
            // Recursion repeats until a pass leaves no foreign keys. For keys "31", "33", "30",
            // the first pass removes "31" but passes over "33", and the second pass removes "33".
            _filterMidiTrack(_list);
        }
    }



    #region 解算方式
    public static int _jiesuan_score(int _count)
    {
        // For example, 7 hits times 10 points gives 70.
        return Convert.ToInt32(_count*p_Config._Score);
    }
    /// <param name="_score">本次分数</param>
    /// <param name="_zong_score">总分</param>
    /// <returns></returns>
    public static int _jiesuan_leve(int _score,int _zong_score)
    {
        // A zero total returns grade 1 and avoids dividing by zero.
        if (_zong_score == 0) return 1;
        decimal _per = Convert.ToDecimal(_score) / Convert.ToDecimal(_zong_score);
        int _level = 5;
        // An exact full score keeps grade 5, and so does a score above the total, since no band
        // below catches a ratio over 1.
        if (_score != _zong_score)
        {
            // Bands: below 0.41 gives grade 1, below 0.61 grade 2, below 0.81 grade 3, below 1
            // grade 4. So 70 of 100 gives 0.7 and grade 3, while 41 of 100 gives grade 2.
            if (_per < 0.41m)
            {
                _level = 1;
            }
            else if (_per < 0.61m)
            {
                _level = 2;
            }
            else if (_per < 0.81m)
            {
                _level = 3;
            }
            else if (_per < 1)
            {
                _level = 4;
            }
        }
        return _level;
    }
    #endregion

    /// <summary>
    /// 转换时间
    /// </summary>
    /// <param name="times"></param>
    /// <returns></returns>
    public static string _convertTime(float times)
    {
        // Seconds are rounded to whole seconds, and only the minutes and seconds parts are shown.
        // So 125.4 gives "02:05", and 3725 also gives "02:05" because the hour is dropped.
        TimeSpan ts = new TimeSpan(0, 0, Convert.ToInt32(times));
        return string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
    }

}
