/*
 * Serializable shapes for user profile data: model_wx_userinfo is the stored form that _userInfo
 * reads back, and callback_model_wx_userinfo is a separate flat shape with its own uppercase field
 * names.
 */
using UnityEngine;

[System.Serializable]
public class model_wx_userinfo
{
    public string wx_unionID { get; set; }
    public string wx_openID { get; set; }
    public string wx_nickName { get; set; }
    public string wx_nickHead { get; set; }
    /// <summary>
    /// _userInfo treats only 1 as VIP.
    /// </summary>
    public int wx_isVip { get; set; }
    /// <summary>
    /// _userInfo parses this and wx_vipEndTime with Convert.ToDateTime, but only when wx_isVip is
    /// 1.
    /// </summary>
    public string wx_vipStartTime { get; set; }
    public string wx_vipEndTime { get; set; }
    public string wx_userOrgName { get; set; }
    public string wx_userClassName { get; set; }
    public string wx_userJoinTime { get; set; }
}

[System.Serializable]
public class callback_model_wx_userinfo
{
    public string result { get; set; }
    public string WX_NICKNAME { get; set; }
    public string WX_HEADIMG { get; set; }
    public int ISVIP { get; set; }
    public string STARTTIME { get; set; }
    public string ENDTIME { get; set; }
    public string ORG_ID { get; set; }
    public string ORG_NAME { get; set; }
    public string CLASS_NAME { get; set; }
    public string JOIN_TIME { get; set; }
}
