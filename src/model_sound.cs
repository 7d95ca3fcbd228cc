/*
 * Serializable shapes for a score resource list response: model_sound carries the result status
 * and a list of model_res, each describing one piece with its three config files (J, P, K), its
 * speed, its order and its file size.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class model_sound
{
    public string result { get; set; } //响应状态（0，表示成功，非0表示失败）
    public List<model_res> resList { get; set; } 
}
/// <summary>
/// 资源列表
/// </summary>
[System.Serializable]
public class model_res
{
    public string TYPE_FLAG { get; set; } //乐谱类型ID(MIDIASS_J，MIDIASS_P，MIDIASS_K)
    public string RES_ID { get; set; } //资源ID
    public string RES_NAME { get; set; } //资源名称
    public string RES_TITLE { get; set; } //资源标题
    public string RES_MUSIC { get; set; } //乐曲
    public int RES_SPEED { get; set; } //速度
    public int RES_SERIAL { get; set; } //次序
    public string RES_CONFIG_FILE_J { get; set; } //头文件
    public string RES_CONFIG_FILE_P { get; set; } //头文件
    public string RES_CONFIG_FILE_K { get; set; } //头文件
    public string FILE_SIZE { get; set; } //音谱文件大小
}
