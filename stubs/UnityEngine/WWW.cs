// Stand-in for Unity's WWW (UnityEngine): real http(s) and file downloads in the background; coroutines wait on it.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWW : CustomYieldInstruction, IDisposable {
        /// <summary>
        /// A request still running after 30 seconds fails with the exception's message as its
        /// error; Unity's WWW sets no timeout of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data;
        string err;

        public string url { get; }

        public WWW(string url) {
            this.url = url;
            Task.Run(Fetch);
        }

        async Task Fetch() {
            try {
                Uri uri = new Uri(url);
                if (uri.IsFile) data = await File.ReadAllBytesAsync(uri.LocalPath, cancel.Token);
                else {
                    HttpResponseMessage r = await client.GetAsync(uri, cancel.Token);
                    data = await r.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            } catch (Exception e) {
                err = e.Message;
            } finally { done = true; }
        }

        public bool isDone => done;
        public override bool keepWaiting => !done;
        public string error => done ? err : null;
        public byte[] bytes => done && data != null ? data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        // A PNG keeps its size from its header; anything else gives Unity's 8x8 error texture.
        public Texture2D texture { get { byte[] b = bytes; bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
            return png ? new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]) : new Texture2D(8, 8); } }
        public void Dispose() {
            if (done) return;
            cancel.Cancel();
            err = "Request aborted";
            done = true;
        }
    }
}
