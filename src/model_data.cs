/*
 * Serializable records for per-resource scores: model_data holds a resource ID, a fill-in flag and
 * three best scores, and model_data_list wraps a list of them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class model_data
{
    public string RES_ID { get; set; }//资源ID
    public string ISSTORE { get; set; }//是否填报资源（0：无，1：有）
    public int HIGHEST_SCORE_K { get; set; }//科教最高分
    public int HIGHEST_SCORE_P { get; set; }//拍子最高分
    public int HIGHEST_SCORE_J { get; set; }//节奏最高分
}
[System.Serializable]
public class model_data_list
{
    public List<model_data> resList { get; set; }
}
