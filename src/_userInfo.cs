/*
 * Shows the signed-in user's profile panel. _init reads a stored JSON file through pTool, maps it
 * with LitJson to model_wx_userinfo and fills the text fields. It then starts a coroutine that
 * downloads the avatar, sets it as img_head's sprite and writes a PNG copy under the persistent
 * data folder. btn_close only hides the panel's GameObject.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using LitJson;

public class _userInfo : MonoBehaviour
{
    public Text txt_userName, txt_vipTime, txt_jigou, txt_banji, txt_regTime;
    public Image img_head, img_vip;
    public string path
    {
        get
        {
            return Application.persistentDataPath + "/ImageCache/";
        }
    }
    public void _init()
    {
        bind_info();
    }

    IEnumerator loadHead(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            Texture2D t2d = www.texture;
            byte[] bytes = t2d.EncodeToPNG();
            if (!Directory.Exists(Application.persistentDataPath + "/ImageCache/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/ImageCache/");
            }
            // The cache file is named by the URL's hash code with no extension, so loading one URL
            // again overwrites the one file.
            File.WriteAllBytes(path + url.GetHashCode(), bytes);
            Sprite sprit = Sprite.Create(t2d, new Rect(0, 0, t2d.width, t2d.height), new Vector2(0.5f, 0.5f));
            img_head.sprite = sprit;
        }
        // Dispose runs whether or not the request failed.
        www.Dispose();
    }
    void bind_info()
    {
        string json = pTool.tReadFileContent(p_Config.data_wx_userinfo);
        model_wx_userinfo _model = JsonMapper.ToObject<model_wx_userinfo>(json);
        txt_userName.text = _model.wx_nickName;
        // Only the value 1 counts as VIP; any other value hides img_vip. Both VIP dates go through
        // Convert.ToDateTime, so a string it cannot parse throws here before the other fields are
        // set.
        if (_model.wx_isVip == 1)
        {
            txt_vipTime.text = "VIP时间：" + System.Convert.ToDateTime(_model.wx_vipStartTime).ToString("yyyy-MM-dd") + "至" + System.Convert.ToDateTime(_model.wx_vipEndTime).ToString("yyyy-MM-dd");
        }
        else
        {
            txt_vipTime.text = "您还未开通VIP";
            img_vip.gameObject.SetActive(false);
        }
        txt_jigou.text = "所属机构：" + _model.wx_userOrgName;
        txt_banji.text = "所属班级：" + _model.wx_userClassName;
        txt_regTime.text = "加入时间：" + _model.wx_userJoinTime;
        StartCoroutine(loadHead(_model.wx_nickHead));

    }

    public void btn_close()
    {
        this.transform.gameObject.SetActive(false);
    }
}
