/*
 * Path and file helpers: a relative path resolves to persistentDataPath when the file exists there
 * and to StreamingAssets otherwise. Reads and writes take full paths, and tool_www wraps a WWW
 * load in a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Text;
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

public class p_Tookit : MonoBehaviour
{
    /// <summary>
    /// Both roots are read once, when the class is first initialised.
    /// </summary>
    private static string _baseRoot = Application.streamingAssetsPath;
    private static string _updateRoot = Application.persistentDataPath;

    /// <summary>
    /// 得到要读取文件的路径
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static string tool_UrlCombine(string filePath)
    {
        string _returnPath = string.Empty;
        _returnPath = _updateRoot + "/" + filePath;
        if (!tool_IsExitFile(_returnPath))
        {
            _returnPath = _baseRoot + "/" + filePath;
        }
        //安卓的 streamingAssetsPath 已是 jar:file:// 地址，不再加前缀
        if (Application.platform == RuntimePlatform.Android && !_returnPath.Contains("://"))
        {
            _returnPath = "file://" + _returnPath;
        }
        return _returnPath;
    }

    /// <summary>
    /// 判断文件是否存在
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static bool tool_IsExitFile(string filePath)
    {
        FileInfo tmpInfo = new FileInfo(filePath);
        return tmpInfo.Exists;
    }
    /// <summary>
    /// 判断文件夹是否存在
    /// </summary>
    /// <param name="dirPath"></param>
    public static void tool_IsExitDir(string dirPath)
    {
        // Despite the check in its name, this creates the folder when it is missing and returns
        // nothing.
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }
    }

    /// <summary>
    /// 读取json文件，返回string
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static string tool_ReadFileContent(string filePath)
    {
        StringBuilder tmpStrb = new StringBuilder();
        if (tool_IsExitFile(filePath))
        {
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fileStream, Encoding.UTF8);
            tmpStrb.Append(sr.ReadToEnd());
            sr.Close();
        }
        // A missing file gives an empty string.
        return tmpStrb.ToString();
    }
    /// <summary>
    /// 重新写入文件,string
    /// </summary>
    /// <param name="path"></param>
    /// <param name="text"></param>
    public static void tool_ReWriteFile_text(string path, string text)
    {
        // FileMode.Create replaces any existing file; the folder must already exist.
        FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
        StreamWriter sw = new StreamWriter(fileStream, Encoding.UTF8);
        sw.Write(text);
        sw.Flush();
        sw.Close();
    }

    /// <summary>
    /// 重新写入文件,byte
    /// </summary>
    /// <param name="path"></param>
    /// <param name="bytes"></param>
    public static void tool_ReWriteFile_byte(string path, byte[] bytes)
    {
        FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
        fileStream.Write(bytes, 0, bytes.Length);
        fileStream.Flush();
        fileStream.Close();
    }

    /// <summary>
    /// txt网络异步加载
    /// </summary>
    public delegate void tool_wwwComplate(WWW www);
    public static IEnumerator tool_www(string filepath, tool_wwwComplate callback)
    {
        WWW w = new WWW(filepath);
        yield return w;
        // After yield return w the load is always done, so callback runs even when w.error is set.
        // w is disposed right after callback returns, so the callback must copy any data it needs.
        if (w.isDone)
        {
            callback(w);
        }
        w.Dispose();
    }
}
