// Stand-in for Unity's web requests (UnityWebRequest and its download handlers, WWWForm). A request
// runs in the background, http(s) through HttpClient and file:// from disk, and isDone flips when it
// is over; result and error report connection and protocol errors as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using NLayer;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new();

        public void AddField(string fieldName, string value) => fields.Add(new(fieldName, value));
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        private static readonly HttpClient client = new();
        private readonly string url;
        private readonly WWWForm form;

        internal UnityWebRequest(string url, WWWForm form, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.form = form;
            this.downloadHandler = downloadHandler;
        }

        public DownloadHandler downloadHandler { get; }
        public Result result { get; private set; }
        public string error { get; private set; }

        public static UnityWebRequest Get(string url) => new(url, null, new DownloadHandler());

        public static UnityWebRequest Post(string url, WWWForm form) => new(url, form, new DownloadHandler());

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    var uri = new Uri(url);
                    if (uri.IsFile)
                    {
                        downloadHandler.data = await File.ReadAllBytesAsync(uri.LocalPath);
                    }
                    else
                    {
                        using HttpResponseMessage response = form == null
                            ? await client.GetAsync(uri)
                            : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
                        downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                            result = Result.ProtocolError;
                        }
                    }
                }
                catch (Exception e)
                {
                    error = "Cannot connect to destination host: " + e.Message;
                    result = Result.ConnectionError;
                }
                if (result == Result.InProgress)
                {
                    result = Result.Success;
                }
                // This flips on a worker thread at any moment, not between frames as in Unity;
                // result, error and data are all written before it.
                operation.isDone = true;
            });
            return operation;
        }

        /// <summary>
        /// Empty here; Unity's Dispose frees the request and its handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation
    {
        private volatile bool done;

        public bool isDone
        {
            get => done;
            internal set => done = value;
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// The downloaded image as a texture; null when it can't be decoded.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var texture = new Texture2D(2, 2);
            // The texture gets only the image's size and no pixels, whereas Unity decodes the
            // pixels too.
            return texture.LoadImage(www.downloadHandler.data) ? texture : null;
        }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        /// <summary>
        /// The downloaded MP3 as a clip of its length; null when it holds no MPEG frame.
        /// </summary>
        public static AudioClip GetContent(UnityWebRequest www)
        {
            using var mpeg = new MpegFile(new MemoryStream(www.downloadHandler.data));
            double seconds = mpeg.Duration.TotalSeconds;
            return seconds > 0 ? new AudioClip { length = (float)seconds } : null;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new(uri, null, new DownloadHandlerTexture());
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// audioType is ignored and any data is read as MP3, while Unity decodes by the given type.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new(uri, null, new DownloadHandlerAudioClip());
    }
}
