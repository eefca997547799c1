/*
 * Tests WebRequestHandler and SkyboxDownloader against a local TestServer. Each handler call
 * returns a Task that completes only as Engine runs frames, so results are read through Await.
 * Every failing case here, whether a missing page, a closed port or a cancelled call, yields null
 * rather than an exception. Each test resets Engine before starting.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Priralio.Library;
using Priralio.Utility;
using UnityEngine;
using Xunit;

namespace Priralio.Tests
{
    public class WebRequestTests
    {
        /// <summary>
        /// Runs frames until the task finishes, failing the test if it never does, and then reads
        /// its result.
        /// </summary>
        private static T Await<T>(Task<T> task)
        {
            Assert.True(Engine.RunUntil(() => task.IsCompleted));
            return task.Result;
        }

        [Fact]
        public void CallsReturnTheBodyTextureAndClip()
        {
            Engine.Reset();
            using var server = new TestServer();
            var handler = TestFiles.Make<WebRequestHandler>();
            var form = new WWWForm();
            form.AddField("name", "tale");
            string mp3 = Path.Combine(TestFiles.NewFolder(), "a.mp3");
            File.WriteAllBytes(mp3, TestFiles.Mp3(80));

            Assert.Equal("hello", Await(handler.CallGetWebRequest(server.Url + "text")));
            // The form field arrives encoded as name=tale.
            Assert.Equal("name=tale", Await(handler.CallPostWebRequest(server.Url + "echo", form)));
            Texture2D texture = Await(handler.CallTextureWebRequest(server.Url + "image.jpg"));
            Assert.Equal((20, 10), (texture.width, texture.height));
            Assert.Equal(1.045f, Await(handler.CallAudioclipWebRequest(server.Url + "audio.mp3")).length, 3);
            Assert.Equal(2.090f, Await(handler.CallAudioclipWebRequest("file://" + mp3)).length, 3);
        }

        [Fact]
        public void MissingPagesRefusedConnectionsAndCancelledCallsGiveNull()
        {
            Engine.Reset();
            using var server = new TestServer();
            var handler = TestFiles.Make<WebRequestHandler>();
            Assert.Null(Await(handler.CallGetWebRequest(server.Url + "missing")));
            // A port with nothing listening also gives null.
            Assert.Null(Await(handler.CallTextureWebRequest($"http://127.0.0.1:{TestFiles.ClosedPort()}/image.jpg")));

            Task<string> slow = handler.CallGetWebRequest(server.Url + "slow");
            // The predicate never holds, so this only runs the engine for the bounded time given,
            // which lets the slow request get under way.
            Engine.RunUntil(() => false, 0.2);
            // The poll's delay ends between frames, so its next pass waits for the main thread;
            // enough pool threads let the delay's timer fire during the sleep.
            ThreadPool.SetMinThreads(16, 16);
            Thread.Sleep(100);
            // Cancelling ends the pending call with null and does not stop later calls.
            handler.CancelWebRequests();
            Assert.Null(Await(slow));
            Assert.Equal("hello", Await(handler.CallGetWebRequest(server.Url + "text")));
        }

        [Fact]
        public void SkyboxGetsTheImageAtTheAddressOrTheDefault()
        {
            Engine.Reset();
            using var server = new TestServer();
            var fallback = new Texture2D(4, 4);
            // A valid image address gives the 20-pixel image, while an unparsable address or a
            // missing page leaves the 4-pixel default.
            foreach (var (address, width) in new[] { (server.Url + "image.jpg", 20), ("not an address", 4), (server.Url + "missing", 4) })
            {
                var uri = ScriptableObject.CreateInstance<StringSO>();
                uri.value = address;
                var material = new Material();
                TestFiles.Make<SkyboxDownloader>("skyboxUri", uri, "skyboxMaterial", material, "skyboxDefault", fallback);
                // Waits until the download started by the component has finished.
                Engine.RunUntil(() => Engine.PendingOperations == 0);
                Assert.Equal(width, material.mainTexture.width);
            }
        }
    }
}
