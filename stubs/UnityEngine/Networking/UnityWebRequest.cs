// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: a GET over the WWW download, waited on by coroutines.
namespace UnityEngine.Networking {
    public class DownloadHandler {
        internal WWW www;
        public string text => www != null ? www.text : "";
    }

    public class UnityWebRequest {
        public string url { get; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
        public WWW SendWebRequest() => downloadHandler.www ?? (downloadHandler.www = new WWW(url));
        public bool isDone => downloadHandler.www != null && downloadHandler.www.isDone;
        public string error => downloadHandler.www?.error;
    }
}
