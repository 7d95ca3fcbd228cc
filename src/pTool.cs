/*
 * File and JSON helpers for the game's data. A relative file name is resolved to
 * StreamingAssets/mm_res first and, only if absent there, to a user or resource folder under
 * persistentDataPath. The read and write methods, the unused-video cleanup, the best-score update
 * and the exam tally all go through that resolution. The score and exam methods read a JSON list,
 * change records that match the current selection in p_GlobalVariable, and write the list back. It
 * also loads files through WWW, converts an MP3 to a cached WAV, and spells out digit strings as
 * formal Chinese numerals.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using NAudio.Wave;

public class pTool : MonoBehaviour
{
    /// <summary>
    /// Subfolder under persistentDataPath for type 1 files (the JSON data files).
    /// </summary>
    private static string _dirUser = "_datas/_users/";
    /// <summary>
    /// Subfolder under persistentDataPath for every type other than 1 (media and other resources).
    /// </summary>
    private static string _dirRes = "_datas/_res/";

    /// <summary>
    /// 获取文件路径，优先检测StreamingAssets目录下的文件 先用系统软件转换的MID文件
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static bool tGet_StreamAssetsPath(string filename, out string filePath)
    {
        string tmpFileName = Application.streamingAssetsPath;
        tmpFileName = System.IO.Path.Combine(tmpFileName, "mm_res/").Replace("\\", "/");
        tmpFileName += filename;
        if (System.IO.File.Exists(tmpFileName))
        {
            if (Application.platform == RuntimePlatform.Android)
                tmpFileName = "file://" + tmpFileName;
            filePath = tmpFileName;
            return true;

        }
        else
        {
            filePath = string.Empty;
            return false;
        }
    }

    /// <summary>
    /// 获取文件的路径
    /// </summary>
    /// <param name="filename">文件名</param>
    /// <param name="type">类型 1：代表user,2代表res</param>
    /// <returns></returns>
    public static string tGetpath(string filename, int type)
    {
        // Lookup order is StreamingAssets/mm_res first, then the writable folder. The same name in
        // both places always resolves to the StreamingAssets copy.
        string tmpStatuFilePath = string.Empty;
        //获取StreamingAssets目录下有没有该mid文件,如果有就返回该路径，如果没有就使用原来的路径  覆盖StreamingAssets目录下的mid文件，使用系统软件转换的mid文件
        bool tmpBool_Asset = tGet_StreamAssetsPath(filename, out tmpStatuFilePath);
        if (tmpBool_Asset)
        {
            return tmpStatuFilePath;
        }

        //可读写目录 persistentDataPath  
        string tmpStreamPath = Application.persistentDataPath;
        // Only type 1 selects the user folder; 2 or any other value selects the resource folder.
        if (type == 1)
            tmpStreamPath = System.IO.Path.Combine(tmpStreamPath, _dirUser);
        else tmpStreamPath = System.IO.Path.Combine(tmpStreamPath, _dirRes);
        tmpStreamPath = tmpStreamPath.Replace("\\", "/");
        //判断文件夹是否存在
        if (!Directory.Exists(tmpStreamPath))
        {
            // Creating the folder here lets callers open a FileStream for writing without checking
            // the directory first. Calling this method, even just to check a path, can therefore
            // create the folder.
            Directory.CreateDirectory(tmpStreamPath);
        }
        tmpStreamPath = System.IO.Path.Combine(tmpStreamPath, filename);
        return tmpStreamPath;
    }

    /// <summary>
    /// 检查指定的路径的文件是否存在
    /// </summary>
    /// <param name="filename"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool tCheckPath(string filename, int type)
    {
        string tmpPath = tGetpath(filename, type);
        // Returns true only when the resolved file exists and is longer than zero bytes, so an
        // empty file counts as missing.
        if (File.Exists(tmpPath))
        {
            FileInfo tmpFile = new FileInfo(tmpPath);
            if (tmpFile.Length > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 读取json文件，返回string
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string tReadFileContent(string path)
    {
        string str = string.Empty;
        // The name is always resolved as type 1, so this reads from the user folder (or the
        // StreamingAssets override). A missing file gives an empty string, not null.
        path = tGetpath(path, 1);
        if (File.Exists(path))
        {
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fileStream, Encoding.UTF8);
            str = sr.ReadToEnd();
            sr.Close();
        }
        return str;
    }

    public static byte[] tReadFileBytes(string path)
    {
        // Resolved as type 2, the resource folder. A missing file returns null, unlike the empty
        // string from tReadFileContent.
        string tmpfilePath = tGetpath(path, 2);

        if (File.Exists(tmpfilePath))
        {
            FileStream fileStream = new FileStream(tmpfilePath, FileMode.Open, FileAccess.Read);
            fileStream.Seek(0, SeekOrigin.Begin);
            byte[] bytes = new byte[fileStream.Length];
            fileStream.Read(bytes, 0, bytes.Length);
            //关闭文件流
            fileStream.Close();
            fileStream = null;
            return bytes;
        }
        else { return null; }
    }

    /// <summary>
    /// 将内容写入指定文件路径的文件中 json文件 type = 1;mid文件 type = 2
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="content">json字符串</param>
    public static void tWriteFileContent(string fileName, string content)
    {
        string tmpfilePath = string.Empty;
        FileInfo tmpfile = new FileInfo(fileName);

        // The folder is chosen by extension. The exact ".json" match is case-sensitive here, so
        // "a.JSON" is written to the resource folder.
        if (tmpfile.Extension == ".json")
        {
            tmpfilePath = tGetpath(fileName, 1);
        }
        else
        {
            tmpfilePath = tGetpath(fileName, 2);
        }

        // FileMode.Create replaces any existing file completely. Because the path comes from
        // tGetpath, a same-named file in StreamingAssets/mm_res is the one that gets opened.
        FileStream fileStream = new FileStream(tmpfilePath, FileMode.Create, FileAccess.Write);
        StreamWriter sw = new StreamWriter(fileStream, Encoding.UTF8);
        sw.Write(content);
        sw.Flush();
        sw.Close();
    }

    public static void tWriteFileBytes(string fileName, byte[] bytes)
    {
        string tmpfilePath = string.Empty;
        FileInfo tmpfile = new FileInfo(fileName);

        // Unlike tWriteFileContent, this check ignores case, so "a.JSON" goes to the user folder
        // here.
        if (tmpfile.Extension.ToLower() == ".json")
        {
            tmpfilePath = tGetpath(fileName, 1);
        }
        else
        {
            tmpfilePath = tGetpath(fileName, 2);
        }

        FileStream fileStream = new FileStream(tmpfilePath, FileMode.Create, FileAccess.Write);
        fileStream.Write(bytes, 0, bytes.Length);

        fileStream.Flush();
        fileStream.Close();
    }

    #region 删除本地多余文件
    /// <summary>
    /// Deletes every .mp4 in the resource folder whose file name, extension included, is not a
    /// MEDIA_NAME in _dataSource.resList. Names are collected first and deleted in a second pass,
    /// so the file array is not changed while it is being walked.
    /// </summary>
    public static void tDeleteLostFile(model_video_list _dataSource)
    {
        string path = Path.Combine(Application.persistentDataPath, _dirRes);
        path.Replace("\\", "/");
        FileInfo fileInfo = null;
        List<string> list = new List<string>();

        if (Directory.Exists(path))
        {
            string[] files = Directory.GetFiles(path, "*.mp4");
            for (int i = 0; i < files.Length; i++)
            {
                fileInfo = new FileInfo(files[i]);
                // The match is exact and case-sensitive. "Clip.mp4" on disk is deleted if the list
                // only holds "clip.mp4".
                if (!_isFileExit(_dataSource, fileInfo.Name)) { list.Add(fileInfo.Name); }
            }

            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    string _path = list[i];
                    File.Delete(Path.Combine(path, _path));
                }
            }
        }
    }
    /// <summary>
    /// 判断文件是否存在数据结构中
    /// </summary>
    /// <param name="list"></param>
    /// <param name="_name"></param>
    /// <returns></returns>
    private static bool _isFileExit(model_video_list list, string _name)
    {
        bool isExit = false;
        // Linear scan that stops at the first equal MEDIA_NAME. An empty resList makes every file
        // count as unlisted.
        for (int i = 0; i < list.resList.Count; i++)
        {
            if (list.resList[i].MEDIA_NAME.Equals(_name)) { isExit = true; break; }
        }
        return isExit;
    }
    #endregion

    #region 成绩管理
    /// <summary>
    /// Updates the best score of the currently selected sound for the current difficulty.
    /// Difficulty 1, 2 and 3 map to HIGHEST_SCORE_J, _P and _K; any other difficulty changes
    /// nothing.
    /// </summary>
    public static void tScoreManager(int Score)
    {
        string soundId = p_GlobalVariable.GV_CurSound.RES_ID;
        int difficulty = p_GlobalVariable.GV_CurDifficulty;
        string dataStr = pTool.tReadFileContent(p_Config.data_data);
        List<model_data> dataList = LitJson.JsonMapper.ToObject<List<model_data>>(dataStr);
        //节目库没有成绩文件
        if (dataList == null) { return; }
        bool isWrite = false;
        dataStr = string.Empty;
        // Only the first record with a matching RES_ID is considered, because of the break after
        // the difficulty branch.
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].RES_ID.Equals(soundId))
            {
                if (difficulty == 1)
                {
                    // The stored value is converted to int and must be strictly lower. Example:
                    // stored 80 and Score 85 stores 85 and sets isWrite; Score 80 leaves it
                    // unchanged.
                    if (Convert.ToInt32(dataList[i].HIGHEST_SCORE_J) < Score)
                    {
                        dataList[i].HIGHEST_SCORE_J = Score;
                        isWrite = true;
                    }
                }
                else if (difficulty == 2)
                {
                    if (Convert.ToInt32(dataList[i].HIGHEST_SCORE_P) < Score)
                    {
                        dataList[i].HIGHEST_SCORE_P = Score;
                        isWrite = true;
                    }
                }
                else if (difficulty == 3)
                {
                    if (Convert.ToInt32(dataList[i].HIGHEST_SCORE_K) < Score)
                    {
                        dataList[i].HIGHEST_SCORE_K = Score;
                        isWrite = true;
                    }
                }
                break;
            }
        }

        // The file is rewritten only when a best score actually rose, which avoids disk writes for
        // scores that are not records.
        if (isWrite)
        {
            dataStr = LitJson.JsonMapper.ToJson(dataList);
            tWriteFileContent(p_Config.data_data, dataStr);
        }
    }
    #endregion

    /// <summary>
    /// 考级结算
    /// </summary>
    public static void tKaojiJiesuanManager(bool _isOk)
    {
        // Records one exam attempt for the current class and sound: TOTAL always rises on a match,
        // and ADOPT rises too when _isOk is true.
        string clssId = p_GlobalVariable.GV_curClass.CLASS_ID;
        string soundId = p_GlobalVariable.GV_CurSound_kaoji.RES_ID;
        string dataStr = pTool.tReadFileContent(p_Config.data_data_kaoji);
        List<model_data_kaoji> dataList = LitJson.JsonMapper.ToObject<List<model_data_kaoji>>(dataStr);

        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].CLASS_ID.Equals(clssId)
                && dataList[i].RES_ID.Equals(soundId))
            {
                dataList[i].TOTAL++;
                // With _isOk the loop stops at the first matching record. Without it the loop
                // continues, so every record matching the class and sound gets its TOTAL raised.
                if (_isOk) { dataList[i].ADOPT++; break; }
            }
        }

        dataStr = string.Empty;
        dataStr = LitJson.JsonMapper.ToJson(dataList);
        // The list is written back on every call, even when no record matched.
        tWriteFileContent(p_Config.data_data_kaoji, dataStr);
    }

    #region 小工具

    //txt网络异步加载
    public delegate void tool_wwwComplate(WWW www);
    /// <summary>
    /// Loads a local file through WWW and calls callback only when the load succeeds. On error it
    /// only logs, so a caller waiting on the callback is never told about the failure.
    /// </summary>
    public static IEnumerator tool_www(string filepath, tool_wwwComplate callback)
    {
        string _path = filepath;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _path = "file://" + filepath.Trim();
            _path = _path.Replace(@"\", "/");
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            _path = "file:///" + filepath;
        }
        WWW w = new WWW(_path);
        while (!w.isDone)
        {
            // Yielding a float only waits one frame in a Unity coroutine, so this polls isDone
            // every frame.
            yield return 0.1f;
        }
        if (w.isDone && string.IsNullOrEmpty(w.error))
        {
            callback(w);
        }
        else { Debug.LogError(w.error); }
    }

    #region 部分机只能读取wav，此为转化成wav到本地
    public static IEnumerator tool_www_pc_mp3(string filepath, tool_wwwComplate callback)
    {
        // Replaces the last three characters with "wav", so "song.mp3" becomes "song.wav". The
        // input is assumed to end in a three-letter extension.
        string wavPath = filepath.Substring(0, filepath.Length - 3) + "wav";
        // Conversion runs only when the WAV is not on disk yet, so later calls reuse the cached
        // file. The WAV is written next to the MP3, which requires a writable folder.
        if (!File.Exists(wavPath))
        {
            var bfile = File.Open(filepath, FileMode.Open);
            try
            {
                var reader = new Mp3FileReader(bfile);
                WaveFileWriter.CreateWaveFile(wavPath, reader);
                reader.Close();
            }
            //转换失败时删掉不完整的 wav，下次重新转换
            catch (Exception) { File.Delete(wavPath); throw; }
            finally { bfile.Close(); }
        }
        WWW w = new WWW("file:///" + wavPath);

        while (!w.isDone)
        {
            yield return 0.1f;
        }
        if (w.isDone && string.IsNullOrEmpty(w.error))
        {
            callback(w);
        }
        else { Debug.LogError(w.error); }
    }
    #endregion

    #endregion

    #region 阿拉伯数字转中文
    /// <summary>
    /// Spells a digit string as formal Chinese numerals, working in groups of four digits from the
    /// left, where a shorter first group takes the leftover digits. Input must be digits only
    /// (Convert.ToInt32 throws otherwise) and at most 16 long, because bigRadices has four entries.
    /// An empty string returns "".
    /// </summary>
    public static string NumToChinese(string x)
    {
        string[] digits = { "零", "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖" };
        string[] radices = { "", "拾", "佰", "仟" };
        string[] bigRadices = { "", "万", "亿", "万亿" };
        string chineseStr = "";
        int segLength = 4;
        int start = 0;
        // Example "10010": length 5 gives firstSegLen 1 and segCount 2, so the groups are "1" and
        // "0010".
        int firstSegLen = (x.Length % segLength);
        int segCount = 0;
        if (firstSegLen > 0)
        {
            segCount = (x.Length / segLength) + 1;
        }
        else
        {
            segCount = (x.Length / segLength);
        }

        for (int i = segCount; i > 0; i--)
        {
            int len = 4;
            if (i == segCount && firstSegLen != 0)
                len = firstSegLen;
            string seg = x.Substring(start, len);
            for (int j = 0, segLen = seg.Length; j < segLen; j++)
            {
                int digit = Convert.ToInt32(seg.Substring(j, 1));
                if (digit == 0)
                {
                    // A zero is written only when the next digit in the group is non-zero, and
                    // never twice in a row. Trailing zeros and runs of zeros therefore produce at
                    // most one 零.
                    if (j < segLen - 1 && Convert.ToInt32(seg.Substring((j + 1), 1)) > 0)
                    {
                        if (!chineseStr.EndsWith(digits[digit]))
                        {
                            chineseStr += digits[digit];
                        }
                    }
                }
                else
                {
                    // In the tens place, a 1 that starts the string or follows a 零 drops its digit
                    // and keeps only 拾. Example: "12" gives 拾贰, and "10010" gives 壹万 then 零拾, so
                    // 壹万零拾.
                    if (!((chineseStr.EndsWith(digits[0]) || chineseStr.Length == 0) && digit == 1 && j == (segLen - 2)))
                    {
                        chineseStr += digits[digit];
                    }
                    chineseStr += radices[segLen - j - 1];
                }
            }

            start += len;
            // A group after the first gets its big unit only when it is not all zeros, so
            // "100000000" gives 壹亿 without a stray 万. The first group always gets its unit.
            if (i < segCount)
            {
                if (Convert.ToInt32(seg) != 0)
                {
                    chineseStr += bigRadices[i - 1];
                }
            }
            else
            {
                chineseStr += bigRadices[i - 1];
            }
        }
        return chineseStr;
    }
    #endregion

}

/// <summary>
/// Serializable holders for parsed note data: a model with tempo and timing fields and a list of
/// tracks, each track keyed by _trackKey and holding notes with a time and a key.
/// </summary>
[Serializable]
public class midModel
{
    public int _Tick;
    public int _Count;
    public string _Name;
    public string _Author;
    public int _Speed;
    public decimal _1TickSecond;
    public int[] _Jiepai;
    public List<midiTrack> _TrackList;
}

[Serializable]
public class midiTrack
{
    public string _trackKey;
    public List<midiYinfu> _trackList;
}

[Serializable]
public class midiYinfu
{
    public decimal _yfTime;
    public string _yfKey;
}
