// Stand-in for Unity's WWW, WWWForm, UnityWebRequest and DownloadHandler: each request runs on the thread pool over HttpClient (every http(s) URL through Settings.MapUrl to the stand-in server) or reads a local file (file:// with forward slashes, as a URL must have).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    }

    // One transfer, shared by WWW and UnityWebRequest: bytes arrive on a pool thread, the main thread reads progress and the result.
    internal sealed class Transfer
    {
        static readonly HttpClient s_http = new HttpClient();
        readonly MemoryStream _buf = new MemoryStream();
        readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        long _got, _total = -1;
        volatile bool _done;
        internal long Code = -1;
        internal string Error, Status;
        internal bool NetworkError;

        internal Transfer(string url, string method, WWWForm form, Action finished = null)
        {
            Task.Run(async () =>
            {
                try { await Go(url, method, form); }
                catch (Exception e)
                {
                    NetworkError = true; Code = 0;
                    Error = _cancel.IsCancellationRequested ? "Request aborted" : e is FileNotFoundException || e is DirectoryNotFoundException || e is HttpRequestException ? "Cannot connect to destination host"
                        : e is TaskCanceledException ? "Request timeout" : e.Message;
                }
                _done = true;
                finished?.Invoke();
            });
        }

        async Task Go(string url, string method, WWWForm form)
        {
            bool file = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase);
            if (file || Path.IsPathRooted(url))
            {
                string p = url;
                if (file) { p = url.Substring(5).TrimStart('/'); if (!(p.Length > 1 && p[1] == ':')) p = "/" + p; }
                var fs = File.OpenRead(p);
                await Copy(fs, fs.Length);
                Code = 200;
                return;
            }
            if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase)) throw new Exception("Unsupported Protocol");
            if (Settings.Offline) throw new Exception("Cannot resolve destination host");
            using var req = new HttpRequestMessage(new HttpMethod(method), Settings.MapUrl(url));
            if (form != null) req.Content = new FormUrlEncodedContent(form._fields);
            using var resp = await s_http.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, _cancel.Token);
            Code = (int)resp.StatusCode;
            await Copy(await resp.Content.ReadAsStreamAsync(), resp.Content.Headers.ContentLength ?? -1);
            if (Code >= 400) { Status = Code + " " + resp.ReasonPhrase; Error = "HTTP/1.1 " + Status; }
        }

        async Task Copy(Stream s, long total)
        {
            _total = total;
            var b = new byte[65536];
            int n;
            using (s)
                while ((n = await s.ReadAsync(b, 0, b.Length, _cancel.Token)) > 0)
                {
                    lock (_buf) _buf.Write(b, 0, n);
                    Interlocked.Add(ref _got, n);
                }
        }

        internal bool Done => _done;
        internal float Progress => _done ? 1f : _total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref _got) / _total) : 0f;
        internal byte[] Bytes { get { lock (_buf) return _buf.ToArray(); } }
        internal void Abort() { if (!_done) _cancel.Cancel(); }
        internal static string Text(byte[] b) => b == null ? null : new StreamReader(new MemoryStream(b), Encoding.UTF8, true).ReadToEnd();
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Transfer _t;
        readonly string _url;
        byte[] _bytes;

        public WWW(string url) { _url = url; _t = new Transfer(url, "GET", null); }
        public override bool keepWaiting => !_t.Done;
        public bool isDone => _t.Done;
        public float progress => _t.Progress;
        public string error => !_t.Done ? null : _t.Status ?? _t.Error;
        public byte[] bytes => _t.Done ? _bytes ??= _t.Bytes : _t.Bytes;
        public string text => Transfer.Text(bytes);
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public AudioClip GetAudioClip() => GetAudioClip(true, false, AudioType.UNKNOWN);
        /// <summary>
        /// Unity decodes the clip according to the given audio type and the 3D and streaming flags,
        /// but this stub ignores all three arguments and passes only the name taken from the URL
        /// and the downloaded bytes.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) => AudioClip.FromBytes(Path.GetFileNameWithoutExtension(_url.Replace('\\', '/')), bytes);
        public void Dispose() => _t.Abort();
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        readonly UnityWebRequest _req;
        internal DownloadHandler(UnityWebRequest req) { _req = req; }
        public byte[] data => _req._t?.Bytes;
        public string text => Transfer.Text(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        readonly string _url, _method;
        readonly WWWForm _form;
        internal Transfer _t;

        UnityWebRequest(string url, string method, WWWForm form) { _url = url; _method = method; _form = form; downloadHandler = new DownloadHandler(this); }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", null);
        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, "POST", formData);

        public DownloadHandler downloadHandler { get; }
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_t != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its fields cannot be altered");
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            _t = new Transfer(_url, _method, _form, () => op._done = true);
            return op;
        }
        public AsyncOperation Send() => SendWebRequest();

        public bool isDone => _t != null && _t.Done;
        public bool isNetworkError => isDone && _t.NetworkError;
        public bool isHttpError => isDone && !_t.NetworkError && responseCode >= 400;
        public string error => isDone ? _t.Error : null;
        public long responseCode => _t == null ? -1 : _t.Code;
        public float downloadProgress => _t == null ? -1f : _t.Progress;
        public void Dispose() => _t?.Abort();
    }
}
