// Stand-in for ShareSDK's WeChat sign-in (cn.sharesdk.unity3d) and its MiniJSON: it answers as the user in Settings.SignInUser.
using System;
using System.Collections;
using LitJson;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    /// <summary>
    /// Only WeChat is listed here, while the library's PlatformType names many more platforms.
    /// </summary>
    public enum PlatformType { Unknown = 0, WeChat = 22 }
    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);
        public EventHandler authHandler, showUserHandler;
        int _reqID;

        public int Authorize(PlatformType platform) => Answer(platform, false);
        public int GetUserInfo(PlatformType platform) => Answer(platform, true);

        // Answers on the main thread next frame, as the WeChat app would call back: Settings.SignInUser is
        // "unionid;nickname;headimgurl[;openid]"; empty means the user cancelled; no network fails.
        int Answer(PlatformType platform, bool userInfo)
        {
            int id = ++_reqID;
            string[] u = (Settings.SignInUser ?? "").Split(';');
            ResponseState state; Hashtable data;
            if (Settings.Offline || platform != PlatformType.WeChat)
            {
                state = ResponseState.Fail;
                data = new Hashtable { ["stack"] = "cn.sharesdk.framework.PlatformActionError", ["msg"] = Settings.Offline ? "network unavailable" : "platform " + platform + " not configured" };
            }
            else if (u[0].Length == 0) { state = ResponseState.Cancel; data = null; }
            else
            {
                state = ResponseState.Success;
                string openid = u.Length > 3 && u[3].Length > 0 ? u[3] : u[0];
                data = new Hashtable { ["unionid"] = u[0], ["openid"] = openid };
                if (userInfo) { data["nickname"] = u.Length > 1 ? u[1] : ""; data["headimgurl"] = u.Length > 2 ? u[2] : ""; }
            }
            Engine.Post(() =>
            {
                var h = userInfo ? showUserHandler : authHandler;
                if (this) h?.Invoke(id, state, platform, data);
            });
            return id;
        }
    }
}

public class MiniJSON
{
    public static string jsonEncode(object json) => JsonMapper.ToJson(json);
}
