/*
 * Serializable shapes for a video list response; model_pref_video builds download URLs and local
 * file paths from each model_video's MEDIA_NAME and PIC_NAME.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class model_video_list
{
    public string result { get; set; }
    public List<model_video> resList { get; set; }
}
[System.Serializable]
public class model_video
{
    public string MEDIA_ID { get; set; } //视频ID
    public string MEDIA_NAME { get; set; } //视频名称
    public string PIC_NAME { get; set; } //视频封面图片名称
    public string TXT_DES { get; set; } //视频描述
    public int MEDIA_SERIAL { get; set; } //视频排序号    
}
