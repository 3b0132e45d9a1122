// Stand-in for Unity (UnityEngine.Networking): UnityWebRequest as SentManager.SendPost uses it; there is no network, so a request finishes with an error.
namespace UnityEngine.Networking
{
    public class UploadHandler { }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { } }
    public class DownloadHandler { public virtual string text => ""; }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation { }

    public class UnityWebRequest
    {
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method) { }
        public void SetRequestHeader(string name, string value) { }
        /// <summary>
        /// Finishes at once with a fixed error and a response code of 0, unlike Unity, which sends
        /// the request; the URL, method, headers and body are ignored.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            isDone = true;
            error = "Cannot connect to destination host";
            return new UnityWebRequestAsyncOperation();
        }
    }
}
