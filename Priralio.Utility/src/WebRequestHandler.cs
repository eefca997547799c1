using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

namespace Priralio.Utility
{
    /// <summary>
    /// Base for async web calls. All calls share one cancellation source, so CancelWebRequests
    /// stops every pending request at once. Each call returns null on failure or cancellation and
    /// logs the reason instead of throwing.
    /// </summary>
    public class WebRequestHandler : MonoBehaviour
    {
        /// <summary>
        /// Polling interval while a request runs, so the await frees the main thread between
        /// checks.
        /// </summary>
        private const int DELAY_IN_MILLISECONDS = 10;
        private CancellationTokenSource cancellationTokenSource;

        public WebRequestHandler()
        {
            // Created in the constructor so a call made before Awake still has a token.
            InitializeCancellationToken();
        }

        public async Task<string> CallGetWebRequest(string url)
        {
            try
            {
                // Create a UnityWebRequest for the API call
                using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
                {
                    // Start a stopwatch to measure the execution time
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();

                    // SendWebRequest is polled rather than awaited directly because the operation
                    // is not a Task.
                    var operation = webRequest.SendWebRequest();
                    // The token is taken once, so a pass that runs after CancelWebRequests still
                    // checks the cancelled source, not the fresh one.
                    var cancellationToken = cancellationTokenSource.Token;

                    // Wait for the request to complete
                    while (!operation.isDone)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        // Cancelling also ends this delay early with OperationCanceledException.
                        await Task.Delay(DELAY_IN_MILLISECONDS, cancellationToken);
                    }

                    // Stop the stopwatch when the request completes
                    stopwatch.Stop();

                    Debug.Log(string.Format("API Request Completed in {0}", stopwatch.Elapsed.TotalSeconds));

                    // Check the result of the request
                    if (webRequest.result == UnityWebRequest.Result.ConnectionError ||
                        webRequest.result == UnityWebRequest.Result.ProtocolError)
                    {
                        // Thrown so the general catch below logs the error and returns null.
                        throw new System.Exception(webRequest.error);
                    }

                    // Handle the success result
                    return webRequest.downloadHandler.text;
                }
            }
            catch (OperationCanceledException)
            {
                Debug.Log($"The API {url} was cancelled.");
                return null;
            }
            catch (Exception error)
            {
                Debug.LogError($"Error calling API: {url} \n With error:  {error.Message}");
                return null;
            }
        }

        public async Task<string> CallPostWebRequest(string url, WWWForm form)
        {
            try
            {
                // Create a UnityWebRequest for the API call
                using (UnityWebRequest webRequest = UnityWebRequest.Post(url, form))
                {
                    // Start a stopwatch to measure the execution time
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();

                    var operation = webRequest.SendWebRequest();
                    var cancellationToken = cancellationTokenSource.Token;

                    // Wait for the request to complete
                    while (!operation.isDone)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        await Task.Delay(DELAY_IN_MILLISECONDS, cancellationToken);
                    }

                    // Stop the stopwatch when the request completes
                    stopwatch.Stop();

                    Debug.Log(string.Format("{0} API Request Completed in {1}", url, stopwatch.Elapsed.TotalSeconds));

                    // Check the result of the request
                    if (webRequest.result == UnityWebRequest.Result.ConnectionError ||
                        webRequest.result == UnityWebRequest.Result.ProtocolError)
                    {
                        throw new System.Exception(webRequest.error);
                    }

                    // Handle the success result
                    return webRequest.downloadHandler.text;
                }
            }
            catch (OperationCanceledException)
            {
                Debug.Log($"The API {url} was cancelled.");
                return null;
            }
            catch (Exception error)
            {
                Debug.LogError($"Error calling API: {url} \n With error:  {error.Message}");
                return null;
            }
        }

        public async Task<AudioClip> CallAudioclipWebRequest(string url, AudioType audioType = AudioType.MPEG)
        {
            try
            {
                // Create a UnityWebRequest for the API call
                using (UnityWebRequest webRequest = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
                {
                    // Start a stopwatch to measure the execution time
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();

                    var operation = webRequest.SendWebRequest();
                    var cancellationToken = cancellationTokenSource.Token;

                    // Wait for the request to complete
                    while (!operation.isDone)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        await Task.Delay(DELAY_IN_MILLISECONDS, cancellationToken);
                    }

                    // Stop the stopwatch when the request completes
                    stopwatch.Stop();

                    Debug.Log(string.Format("{0} API Request Completed in {1}", url, stopwatch.Elapsed.TotalSeconds));

                    // Check the result of the request
                    if (webRequest.result == UnityWebRequest.Result.ConnectionError ||
                        webRequest.result == UnityWebRequest.Result.ProtocolError)
                    {
                        throw new System.Exception(webRequest.error);
                    }

                    // Handle the success result
                    return DownloadHandlerAudioClip.GetContent(webRequest);
                }
            }
            catch (OperationCanceledException)
            {
                Debug.Log($"The API {url} was cancelled.");
                return null;
            }
            catch (Exception error)
            {
                Debug.LogError($"Error calling API: {url} \n With error:  {error.Message}");
                return null;
            }
        }

        public async Task<Texture2D> CallTextureWebRequest(string url)
        {
            try
            {
                // Uses a texture download handler so the result is decoded into a Texture2D.
                using (UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(url))
                {
                    // Start a stopwatch to measure the execution time
                    Stopwatch stopwatch = new Stopwatch();
                    stopwatch.Start();

                    var operation = webRequest.SendWebRequest();
                    var cancellationToken = cancellationTokenSource.Token;

                    // Wait for the request to complete
                    while (!operation.isDone)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        await Task.Delay(DELAY_IN_MILLISECONDS, cancellationToken);
                    }

                    // Stop the stopwatch when the request completes
                    stopwatch.Stop();

                    Debug.Log(string.Format("API Request {0} Completed in {1}", url, stopwatch.Elapsed.TotalSeconds));

                    // Check the result of the request
                    if (webRequest.result == UnityWebRequest.Result.ConnectionError ||
                        webRequest.result == UnityWebRequest.Result.ProtocolError)
                    {
                        throw new System.Exception(webRequest.error);
                    }

                    // Handle the success result
                    return DownloadHandlerTexture.GetContent(webRequest);
                }
            }
            catch (OperationCanceledException)
            {
                Debug.Log($"The API {url} was cancelled.");
                return null;
            }
            catch (Exception error)
            {
                Debug.LogError($"Error calling API: {url} \n With error:  {error.Message}");
                return null;
            }
        }


        /// <summary>
        /// A fresh source is created right after cancelling, so requests started later are not
        /// cancelled at once.
        /// </summary>
        public void CancelWebRequests()
        {
            CancelAndDisposeCancellationToken();
            InitializeCancellationToken();
        }

        private void CancelAndDisposeCancellationToken()
        {
            // Cancel comes before Dispose so waiting requests are still signalled.
            cancellationTokenSource?.Cancel();
            cancellationTokenSource?.Dispose();
        }

        private void InitializeCancellationToken()
        {
            cancellationTokenSource = new CancellationTokenSource();
        }

        private void OnDestroy()
        {
            // Stops pending requests when the object is destroyed so their loops don't keep
            // polling.
            CancelAndDisposeCancellationToken();
        }
    }
}
