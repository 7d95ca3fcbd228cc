/*
 * Serializable records for grading-exam results: each model_data_kaoji ties a resource and a class
 * to a best total and an ADOPT choice, and model_data_kaoji_list wraps the list with a result
 * status.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class model_data_kaoji
{
    public string RES_ID { get; set; } //资源ID
    public string CLASS_ID { get; set; } //班级ID
    public string ISSTORE { get; set; } //是否有填报资源 
    public int TOTAL { get; set; } //考级最高分
    public int ADOPT { get; set; } //是否采用上次考级最高分（0：采用本次分数，1：采用最高分）
}
[System.Serializable]
public class model_data_kaoji_list
{
    public string result { get; set; } //响应状态（0，表示成功，非0表示失败）
    public List<model_data_kaoji> resList { get; set; }
}
