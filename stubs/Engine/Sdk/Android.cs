// Stand-in for UnityEngine's bridge to the phone's native side (AndroidJNI, AndroidJavaClass, AndroidJavaObject; no
// phone here): the activity's WeChat payment answers the game, by UnitySendMessage to "UnityReciveMsg" on a later
// frame, as not paid; other native calls do nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className)
        {
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "DoWeChatPay")
            {
                // The pay result as the activity reports it (WeChat's PayResp): errCode 0 paid, -2 not paid.
                Dictionary<string, object> result = new Dictionary<string, object>();
                result["errCode"] = -2;
                result["errStr"] = "not paid";
                result["extData"] = "";
                result["openId"] = "";
                result["prepayId"] = "";
                result["returnKey"] = "";
                result["transaction"] = "";
                NativeMessages.SendLater("UnityReciveMsg", "OnWeChatPayResult", LitJson.JsonMapper.ToJson(result));
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            }
            return default(T);
        }
    }

    // UnitySendMessage: the native side's messages reach the named object on a later frame.
    internal class NativeMessages : MonoBehaviour
    {
        static NativeMessages runner;

        public static void SendLater(string objectName, string method, string message)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("NativeMessages");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<NativeMessages>();
            }
            runner.StartCoroutine(Send(objectName, method, message));
        }

        static IEnumerator Send(string objectName, string method, string message)
        {
            yield return null;
            GameObject target = GameObject.Find(objectName);
            if (target != null)
            {
                target.SendMessage(method, message);
            }
        }
    }
}
