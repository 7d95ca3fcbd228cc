using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Root of the teacher list response. The nesting runs teacher, then classes, then students.
/// </summary>
[System.Serializable]
public class model_teaList
{
    /// <summary>
    /// A string compared as text. "0" means success and anything else is a failure.
    /// </summary>
    public string result { get; set; }//响应状态（0，表示成功，非0表示失败）
    public List<model_teacher> teaList { get; set; }
}
/// <summary>
/// 老师列表
/// </summary>
[System.Serializable]
public class model_teacher
{
    /// <summary>
    /// 工号
    /// </summary>
    public string TEA_ID { get; set; } 
    /// <summary>
    /// 姓名
    /// </summary>
    public string TEA_NAME { get; set; } 
    /// <summary>
    /// 班级列表
    /// </summary>
    public List<model_class> classList { get; set; } 
}
/// <summary>
/// 班级列表
/// </summary>
[System.Serializable]
public class model_class
{
    /// <summary>
    /// 班级ID
    /// </summary>
    public string CLASS_ID { get; set; } 
    /// <summary>
    /// 班级名称
    /// </summary>
    public string CLASS_NAME { get; set; } 
    /// <summary>
    /// 学生列表
    /// </summary>
    public List<model_student> stuList { get; set; } 
}
/// <summary>
/// 学生列表
/// </summary>
[System.Serializable]
public class model_student
{
    /// <summary>
    /// 学生ID
    /// </summary>
    public string STU_ID { get; set; } 
    /// <summary>
    /// 学生姓名
    /// </summary>
    public string STU_NAME { get; set; } 
    /// <summary>
    ///学生是否有可以使用的账号（0：无，1：有）
    /// </summary>
    public int STU_ACTIVE { get; set; } 
}
