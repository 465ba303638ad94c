// Stand-in for UnityEngine.WWW and WWWForm (the engine cannot be had here): real HTTP through HttpClient, finished on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public sealed class WWW
    {
        static readonly HttpClient s_Client = new HttpClient();
        readonly Task<string[]> m_Task;
        bool m_Done;
        string m_Text = "", m_Error;
        Texture2D m_Texture;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            m_Task = Fetch(url, form);
        }

        public string url { get; private set; }

        static async Task<string[]> Fetch(string url, WWWForm form)
        {
            try
            {
                using (HttpResponseMessage r = form == null ? await s_Client.GetAsync(url)
                    : await s_Client.PostAsync(url, new FormUrlEncodedContent(form.Fields)))
                {
                    string body = await r.Content.ReadAsStringAsync();
                    int code = (int)r.StatusCode;
                    return code >= 400 ? new[] { "", code + " " + r.ReasonPhrase } : new[] { body, null };
                }
            }
            catch (Exception e)
            {
                Exception inner = e.InnerException ?? e;
                return new[] { "", inner.Message };
            }
        }

        public bool isDone
        {
            get
            {
                if (!m_Done && m_Task.IsCompleted)
                {
                    m_Text = m_Task.Result[0];
                    m_Error = m_Task.Result[1];
                    m_Done = true;
                }
                return m_Done;
            }
        }

        public string text
        {
            get { return isDone ? m_Text : ""; }
        }

        public string error
        {
            get { return isDone ? m_Error : null; }
        }

        public Texture2D texture
        {
            get { return m_Texture ?? (m_Texture = new Texture2D(8, 8)); }
        }
    }
}
