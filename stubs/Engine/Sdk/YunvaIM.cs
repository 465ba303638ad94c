// Stand-in for the Yunva IM voice SDK (namespace YunvaIM; the SDK and its voice service cannot be had here): login,
// channels, recording (a small silent AMR file), upload/download and playback (silent, lasts the clip's length), all
// answered through the SDK's callbacks on later frames. The voice service is a folder that every program on this
// machine reaches (<temp>/yunva-im): uploads go to its files/, a clip sent to a channel is a file in its folder for
// that channel, and each program logged into the channel picks up the others' clips from there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

// Global on purpose: Voice.cs names it without `using YunvaIM;`.
public class ImThirdLoginResp
{
    public int result;
    public string msg;
    public string thirdUserId;
}

namespace YunvaIM
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T inst;

        public static T instance
        {
            get
            {
                if (inst == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    inst = go.AddComponent<T>();
                }
                return inst;
            }
        }
    }

    public enum ProtocolEnum
    {
        IM_NET_STATE_NOTIFY,
        IM_RECONNECTION_NOTIFY,
        IM_CHANNEL_MESSAGE_NOTIFY
    }

    public enum YvNetState
    {
        YV_NET_NORMAL,
        YV_NET_ANORMAL
    }

    public static class YvImNetstate
    {
        public const YvNetState YVIM_NET_DISCONNECTION = YvNetState.YV_NET_ANORMAL;
    }

    public class ImChannelLoginResp
    {
    }

    public class ImChannelMotifyResp
    {
        public int result;
    }

    public class ImRecordStopResp
    {
        public string strfilepath;
        public int time;
    }

    public class ImRecordFinishPlayResp
    {
        public int result;
        public string ext;
        public string describe;
    }

    public class ImChannelSendMsgResp
    {
        public int result;
        public string url;
        public int voiceDurationTime;
    }

    public class ImDownLoadFileResp
    {
        public int result;
    }

    public class ImReconnectionNotify
    {
    }

    public class ImNetStateNotify
    {
        public YvNetState netState;
    }

    public class ImChannelMessageNotify
    {
        public int messageType;
        public int userId;
        public string nickname;
        public string ext1;
        public string ext2;
        public string messageBody;
        public int voiceDuration;
        public string attach;
        public int channel;
        public int shield;
        public string wildcard;
    }

    public static class EventListenerManager
    {
        static readonly Dictionary<ProtocolEnum, List<Action<object>>> listeners = new Dictionary<ProtocolEnum, List<Action<object>>>();

        public static void AddListener(ProtocolEnum id, Action<object> handler)
        {
            List<Action<object>> list;
            if (!listeners.TryGetValue(id, out list))
            {
                list = new List<Action<object>>();
                listeners[id] = list;
            }
            list.Add(handler);
        }

        public static void RemoveListener(ProtocolEnum id, Action<object> handler)
        {
            List<Action<object>> list;
            if (listeners.TryGetValue(id, out list))
            {
                list.Remove(handler);
            }
        }

        public static void RemoveAllByType(Type type)
        {
            foreach (List<Action<object>> list in listeners.Values)
            {
                list.RemoveAll(h => h.Target != null && h.Target.GetType() == type);
            }
        }

        // Hands a notify to every listener of that id (the SDK does this for what its service pushes).
        public static void Invoke(ProtocolEnum id, object payload)
        {
            List<Action<object>> list;
            if (listeners.TryGetValue(id, out list))
            {
                foreach (Action<object> h in list.ToArray())
                {
                    h(payload);
                }
            }
        }
    }

    public class YunVaImSDK : MonoSingleton<YunVaImSDK>
    {
        static readonly string Service = Path.Combine(Path.GetTempPath(), "yunva-im");

        const int AmrFrameBytes = 32;
        const int AmrFrameMs = 20;
        static readonly byte[] AmrHeader = { 0x23, 0x21, 0x41, 0x4D, 0x52, 0x0A };

        string dataPath;
        bool initialized;
        string userId;
        string nickname;
        public bool IsLoggedIn { get; private set; }
        public string ChannelWildcard { get; private set; }
        public string RecordingPath { get; private set; }
        public string PlayingPath { get; private set; }
        float recordStart;
        int playToken;
        string lastRead;
        float nextPoll;

        public void YvLog_setLogLevel(int level)
        {
        }

        public int YunVa_Init(int context, uint appId, string path, bool isTest = false, bool oversea = false)
        {
            dataPath = string.IsNullOrEmpty(path) ? Application.persistentDataPath : path;
            initialized = true;
            return 0;
        }

        // ttJson carries the game's user as {"nickname":..,"uid":..}; the channels named by wildcards are joined on login.
        public int YunVaOnLogin(string ttJson, string gameServerId, string[] wildcards, int readStatus,
            Action<ImThirdLoginResp> onLogin, Action<ImChannelLoginResp> onChannelLogin)
        {
            ImThirdLoginResp resp = new ImThirdLoginResp();
            try
            {
                LitJson.JsonData tt = LitJson.JsonMapper.ToObject(ttJson);
                resp.thirdUserId = (string)tt["uid"];
                nickname = (string)tt["nickname"];
            }
            catch (Exception e)
            {
                resp.result = -1;
                resp.msg = "bad tt: " + e.Message;
            }
            if (!initialized)
            {
                resp.result = -1;
                resp.msg = "not initialised";
            }
            Later(() =>
            {
                IsLoggedIn = resp.result == 0;
                if (IsLoggedIn)
                {
                    userId = resp.thirdUserId;
                }
                onLogin(resp);
                if (IsLoggedIn && onChannelLogin != null)
                {
                    onChannelLogin(new ImChannelLoginResp());
                }
            });
            return 0;
        }

        public void LoginChannel(int channel, string wildcard, Action<ImChannelMotifyResp> cb)
        {
            Later(() =>
            {
                ImChannelMotifyResp resp = new ImChannelMotifyResp();
                resp.result = IsLoggedIn ? 0 : 1;
                if (resp.result == 0 && ChannelWildcard != wildcard)
                {
                    ChannelWildcard = wildcard;
                    // Joining a new wildcard sets the read mark to the current time, in the same
                    // 19-digit tick form as clip file names, so clips posted before the join are
                    // never delivered. Rejoining the same wildcard keeps the old mark.
                    lastRead = DateTime.UtcNow.Ticks.ToString("D19");
                }
                cb(resp);
            });
        }

        public void RecordStartRequest(string filePath, int flag, string ext)
        {
            RecordingPath = string.IsNullOrEmpty(filePath)
                ? Path.Combine(DataPath(), "record_" + DateTime.Now.Ticks + ".amr") : filePath;
            recordStart = Time.realtimeSinceStartup;
        }

        // Writes the recording as a silent AMR file: one 32-byte frame per 20 ms, so its length gives its duration.
        public void RecordStopRequest(Action<ImRecordStopResp> cb, string ext1 = null, string ext2 = null)
        {
            ImRecordStopResp resp = new ImRecordStopResp();
            if (RecordingPath != null)
            {
                resp.time = (int)((Time.realtimeSinceStartup - recordStart) * 1000);
                resp.strfilepath = RecordingPath;
                // A recording of 1000 ms gives 1000 / 20 = 50 frames of 32 bytes, plus the 6-byte
                // header: 1606 bytes. Anything under 20 ms gives the header alone, which plays for
                // 0 seconds.
                byte[] data = new byte[AmrHeader.Length + resp.time / AmrFrameMs * AmrFrameBytes];
                Array.Copy(AmrHeader, data, AmrHeader.Length);
                for (int i = AmrHeader.Length; i < data.Length; i += AmrFrameBytes)
                {
                    data[i] = 0x3C;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(RecordingPath)));
                File.WriteAllBytes(RecordingPath, data);
                RecordingPath = null;
            }
            Later(() => cb(resp));
        }

        // Uploads the clip (a copy in the local store; the url names that copy) and sends it to the channel.
        public void SendChannelVoiceMessage(string voicePath, int durationMs, string wildcard, string text,
            Action<ImChannelSendMsgResp> cb, string ext1, string ext2)
        {
            ImChannelSendMsgResp resp = new ImChannelSendMsgResp();
            resp.voiceDurationTime = durationMs;
            if (IsLoggedIn && File.Exists(voicePath))
            {
                string store = Path.Combine(Service, "files");
                Directory.CreateDirectory(store);
                string stored = Path.Combine(store, Guid.NewGuid().ToString("N") + ".amr");
                File.Copy(voicePath, stored);
                resp.url = new Uri(stored).AbsoluteUri;
            }
            else
            {
                resp.result = 1;
            }
            Later(() =>
            {
                cb(resp);
                if (resp.result == 0)
                {
                    ImChannelMessageNotify clip = new ImChannelMessageNotify();
                    clip.messageType = 1;
                    clip.userId = NumericId(userId);
                    clip.nickname = nickname;
                    clip.ext1 = ext1;
                    clip.ext2 = ext2;
                    clip.messageBody = resp.url;
                    clip.voiceDuration = durationMs;
                    clip.attach = text;
                    clip.wildcard = wildcard;
                    SendClip(clip);
                }
            });
        }

        // Posts the clip to its channel: a file named by the send time (written whole, then renamed).
        void SendClip(ImChannelMessageNotify clip)
        {
            string channel = Path.Combine(Service, clip.wildcard);
            Directory.CreateDirectory(channel);
            // Ticks are zero-padded to 19 digits so that ordinal order of names is send order,
            // which Update relies on when it compares names with lastRead. The Guid keeps two
            // clips from the same tick apart.
            string name = DateTime.UtcNow.Ticks.ToString("D19") + "-" + Guid.NewGuid().ToString("N");
            File.WriteAllText(Path.Combine(channel, name + ".part"), JsonMapper.ToJson(clip));
            File.Move(Path.Combine(channel, name + ".part"), Path.Combine(channel, name + ".json"));
        }

        // Picks up, a few times a second, the clips that others sent to my channel since I joined it.
        void Update()
        {
            if (!IsLoggedIn || ChannelWildcard == null || Time.realtimeSinceStartup < nextPoll)
            {
                return;
            }
            nextPoll = Time.realtimeSinceStartup + 0.3f;
            string channel = Path.Combine(Service, ChannelWildcard);
            if (!Directory.Exists(channel))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(channel, "*.json").OrderBy(f => f, StringComparer.Ordinal))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                // Each clip is taken once per program, because the mark moves past it. This
                // player's own clips also move the mark, but they are dropped and not delivered.
                if (string.CompareOrdinal(name, lastRead) > 0)
                {
                    lastRead = name;
                    ImChannelMessageNotify clip = JsonMapper.ToObject<ImChannelMessageNotify>(File.ReadAllText(file));
                    if (clip.userId != NumericId(userId))
                    {
                        ReceiveClip(clip);
                    }
                }
            }
        }

        // A clip another player sent to a channel: it reaches the listeners on a later frame if this player is in it.
        void ReceiveClip(ImChannelMessageNotify clip)
        {
            Later(() =>
            {
                if (IsLoggedIn && clip.wildcard == ChannelWildcard)
                {
                    EventListenerManager.Invoke(ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, clip);
                }
            });
        }

        public void DownLoadFileRequest(string url, string filePath, string fileId, Action<ImDownLoadFileResp> cb)
        {
            ImDownLoadFileResp resp = new ImDownLoadFileResp();
            string source = LocalPath(url);
            if (source == null)
            {
                resp.result = 1;
            }
            else if (Path.GetFullPath(source) != Path.GetFullPath(filePath))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
                File.Copy(source, filePath, true);
            }
            Later(() => cb(resp));
        }

        // Plays nothing audible; the finish callback comes after the clip's length unless RecordStopPlayRequest stops it.
        public void RecordStartPlayRequest(string filePath, string url, string ext, Action<ImRecordFinishPlayResp> cb)
        {
            // A newer play or RecordStopPlayRequest raises playToken, so an earlier FinishPlay
            // finds a mismatch and never calls its callback.
            int token = ++playToken;
            string path = File.Exists(filePath) ? filePath : LocalPath(url);
            ImRecordFinishPlayResp resp = new ImRecordFinishPlayResp();
            resp.ext = ext;
            float seconds = 0;
            if (path == null)
            {
                resp.result = 1;
                resp.describe = "no file";
            }
            else
            {
                PlayingPath = path;
                // A 1606-byte file gives (1606 - 6) / 32 = 50 frames, which is 1.0 s. A file no
                // longer than the header gives 0 s, so the callback comes on the next frame.
                long frames = Math.Max(0, new FileInfo(path).Length - AmrHeader.Length) / AmrFrameBytes;
                seconds = frames * AmrFrameMs / 1000f;
                resp.describe = "played";
            }
            StartCoroutine(FinishPlay(token, seconds, resp, cb));
        }

        IEnumerator FinishPlay(int token, float seconds, ImRecordFinishPlayResp resp, Action<ImRecordFinishPlayResp> cb)
        {
            yield return null;
            if (seconds > 0)
            {
                yield return new WaitForSeconds(seconds);
            }
            if (token == playToken)
            {
                PlayingPath = null;
                cb(resp);
            }
        }

        public void RecordStopPlayRequest()
        {
            playToken++;
            PlayingPath = null;
        }

        string DataPath()
        {
            return dataPath ?? Application.persistentDataPath;
        }

        static string LocalPath(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            Uri uri;
            // Takes either a file URL, as made by SendChannelVoiceMessage, or a plain path.
            // Anything that is not an existing local file gives null, so download and playback
            // answer with result 1.
            string path = Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : url;
            return File.Exists(path) ? path : null;
        }

        static int NumericId(string id)
        {
            // Keeps only the id's trailing digits: "player42" gives 42, and an id with no trailing
            // digits gives 0.
            int start = id.Length;
            while (start > 0 && char.IsDigit(id[start - 1]))
            {
                start--;
            }
            int n;
            return int.TryParse(id.Substring(start), out n) ? n : 0;
        }

        void Later(Action action)
        {
            StartCoroutine(LaterRoutine(action));
        }

        IEnumerator LaterRoutine(Action action)
        {
            yield return null;
            action();
        }
    }
}
