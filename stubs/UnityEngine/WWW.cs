// Stand-in for UnityEngine.WWW and WWWForm: real HTTP (GET, or a form POST) on a background task, polled through
// isDone as the game's coroutines do.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        readonly Task task;
        byte[] data;
        string errorText;
        static int open;
        public string url { get; }

        /// <summary>True while a request has not been answered (the host lets no game time pass then).</summary>
        public static bool AnyOpen { get { return open > 0; } }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            System.Threading.Interlocked.Increment(ref open);
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = form == null
                        ? await client.GetAsync(url)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception ex) { errorText = ex.GetBaseException().Message; data = new byte[0]; }
            });
            // Open until isDone is true, so no frame runs between the answer and the game seeing it.
            task.ContinueWith(t => System.Threading.Interlocked.Decrement(ref open), TaskContinuationOptions.ExecuteSynchronously);
        }

        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return isDone ? errorText : null; } }
        public byte[] bytes { get { return isDone ? data : new byte[0]; } }
        public string text { get { return isDone && data != null ? System.Text.Encoding.UTF8.GetString(data) : ""; } }
        public override bool keepWaiting { get { return !isDone; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }

        public void Dispose() { }
    }
}
