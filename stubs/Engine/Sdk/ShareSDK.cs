// Stand-in for the ShareSDK Unity plugin (cn.sharesdk.unity3d; the SDK and the chat app cannot be had here): sign-in
// answers with a stand-in user of this program's data folder, sharing reports success and sends nothing anywhere.
// Answers come on a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChat,
        WeChatMoments
    }

    public enum ResponseState
    {
        Success,
        Fail,
        Cancel
    }

    public enum ContentType
    {
        Image,
        Webpage
    }

    public delegate void ResponseHandler(int reqID, ResponseState state, PlatformType type, Hashtable result);

    public class ShareContent
    {
        public string Text { get; private set; }
        public string Title { get; private set; }
        public string Url { get; private set; }
        public string ImageUrl { get; private set; }
        public string ImagePath { get; private set; }
        public ContentType ShareType { get; private set; }

        public void SetText(string text) { Text = text; }
        public void SetTitle(string title) { Title = title; }
        public void SetUrl(string url) { Url = url; }
        public void SetImageUrl(string imageUrl) { ImageUrl = imageUrl; }
        public void SetImagePath(string imagePath) { ImagePath = imagePath; }
        public void SetShareType(ContentType type) { ShareType = type; }

        public Hashtable ToTable()
        {
            Hashtable t = new Hashtable();
            t["text"] = Text;
            t["title"] = Title;
            t["url"] = Url;
            t["imageUrl"] = ImageUrl;
            t["imagePath"] = ImagePath;
            t["type"] = ShareType.ToString();
            return t;
        }
    }

    public class ShareSDK : MonoBehaviour
    {
        // The chat-app profile of this program's stand-in user; GameBridge maps exactly these keys onto its
        // WechatAuthInfo. Each data folder (each phone) is its own chat-app user, its ids and nickname taken from it.
        static Hashtable s_User;

        public static Hashtable StandInUser
        {
            get
            {
                if (s_User == null)
                {
                    string code = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(
                        System.Text.Encoding.UTF8.GetBytes(EngineHost.DataPath))).Substring(0, 8).ToLowerInvariant();
                    s_User = new Hashtable
                    {
                        { "openid", "standin-" + code },
                        { "unionid", "standin-union-" + code },
                        { "nickname", "微信玩家" + code.Substring(0, 4) },
                        { "sex", 1 },
                        { "headimgurl", "" },
                        { "country", "CN" },
                        { "province", "Guangdong" },
                        { "city", "Shenzhen" },
                        { "language", "zh_CN" }
                    };
                }
                return s_User;
            }
        }

        public ResponseHandler authHandler;
        public ResponseHandler showUserHandler;
        public ResponseHandler shareHandler;

        readonly HashSet<PlatformType> authorized = new HashSet<PlatformType>();
        int lastReqID;

        public bool IsAuthorized(PlatformType type)
        {
            return authorized.Contains(type);
        }

        public void CancelAuthorize(PlatformType type)
        {
            authorized.Remove(type);
        }

        // Not yet authorized: the user grants access in the chat app and authHandler answers (the caller then asks
        // again). Authorized: showUserHandler answers with the profile.
        public int GetUserInfo(PlatformType type)
        {
            int reqID = ++lastReqID;
            if (!authorized.Contains(type))
            {
                Answer(() =>
                {
                    authorized.Add(type);
                    Hashtable grant = new Hashtable();
                    grant["openid"] = StandInUser["openid"];
                    grant["unionid"] = StandInUser["unionid"];
                    return grant;
                }, reqID, type, () => authHandler);
            }
            else
            {
                Answer(() => new Hashtable(StandInUser), reqID, type, () => showUserHandler);
            }
            return reqID;
        }

        public int ShareContent(PlatformType type, ShareContent content)
        {
            int reqID = ++lastReqID;
            // On standard error for the log, and on standard output where the screen goes, as the share sheet would show.
            string line = "share: " + type + " " + content.Title + " " + content.Text + " " + content.Url + " "
                + (content.ImagePath ?? content.ImageUrl);
            Console.Error.WriteLine(line);
            Console.WriteLine(line);
            Answer(() => content.ToTable(), reqID, type, () => shareHandler);
            return reqID;
        }

        void Answer(Func<Hashtable> result, int reqID, PlatformType type, Func<ResponseHandler> handler)
        {
            StartCoroutine(AnswerLater(result, reqID, type, handler));
        }

        IEnumerator AnswerLater(Func<Hashtable> result, int reqID, PlatformType type, Func<ResponseHandler> handler)
        {
            yield return null;
            Hashtable table = result();
            ResponseHandler h = handler();
            if (h != null)
            {
                h(reqID, ResponseState.Success, type, table);
            }
        }
    }
}
