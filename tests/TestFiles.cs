/*
 * Builds the tests' inputs: fresh temporary folders, black JPEG and silent MP3 bytes made in
 * memory, .vbo zip books, components set up before activation, and a local HTTP server that serves
 * those same images and sounds. NewDataFolder moves Application.persistentDataPath through a
 * process-wide environment variable, so the assembly attribute below makes the tests run one at a
 * time.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Priralio.Tests
{
    /// <summary>
    /// Makes the tests' own folders, images, MP3s, books and components.
    /// </summary>
    public static class TestFiles
    {
        public static string NewFolder()
        {
            // A new GUID per call, in N form without dashes, gives each folder its own name under
            // priralio-tests.
            string folder = Path.Combine(Path.GetTempPath(), "priralio-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Points Application.persistentDataPath at a new empty folder.
        /// </summary>
        public static string NewDataFolder()
        {
            string folder = NewFolder();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
            return folder;
        }

        public static byte[] Jpeg(int width, int height)
        {
            using var stream = new MemoryStream();
            // The buffer holds 3 bytes per pixel, all zero, so the picture is black; 20 × 10 gives
            // 600 bytes, encoded at quality 90.
            new ImageWriter().WriteJpg(new byte[width * height * 3], width, height, ColorComponents.RedGreenBlue, stream, 90);
            return stream.ToArray();
        }

        /// <summary>
        /// Silent MPEG-1 layer III frames, 128 kbit/s mono at 44.1 kHz: 1152 samples each.
        /// </summary>
        public static byte[] Mp3(int frames)
        {
            // Each frame takes 417 bytes, its 4-byte header first and zeros after; 40 frames give
            // 40 × 1152 = 46080 samples, about 1.04 s.
            var data = new byte[417 * frames];
            for (int i = 0; i < frames; i++)
            {
                data[417 * i] = 0xFF;
                data[417 * i + 1] = 0xFB;
                data[417 * i + 2] = 0x90;
                data[417 * i + 3] = 0xC0;
            }
            return data;
        }

        /// <summary>
        /// Writes folder/name.vbo holding name/ with the structure (when given) and the media.
        /// </summary>
        public static string Book(string folder, string name, string structure, params (string file, byte[] data)[] media)
        {
            // The archive is closed by the using declaration only as the method returns, so the
            // file is complete once the caller gets the path.
            string path = Path.Combine(folder, name + ".vbo");
            using ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create);
            if (structure != null)
            {
                // The structure goes in as the last entry; the spread builds a new array, so the
                // caller's array is left as it was.
                media = [.. media, ("_VboStructure.json", Encoding.UTF8.GetBytes(structure))];
            }
            foreach (var (file, data) in media)
            {
                using Stream entry = zip.CreateEntry(name + "/" + file).Open();
                entry.Write(data);
            }
            return path;
        }

        /// <summary>
        /// A component on a new object, its fields set by name before the object is activated.
        /// </summary>
        public static T Make<T>(params object[] fields) where T : Component
        {
            var gameObject = new GameObject(typeof(T).Name);
            // Deactivated first, so adding the component runs none of its enable steps before its
            // fields are set.
            gameObject.SetActive(false);
            T component = gameObject.AddComponent<T>();
            // Arguments come as name, value pairs; an odd count makes fields[i + 1] run past the
            // end and throw.
            for (int i = 0; i < fields.Length; i += 2)
            {
                component.SetSerialized((string)fields[i], fields[i + 1]);
            }
            gameObject.SetActive(true);
            return component;
        }

        public static int ClosedPort()
        {
            // Port 0 lets the system pick a free port; once the listener stops, nothing answers on
            // it until something binds it again.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>
    /// An HTTP server on 127.0.0.1: /text, /echo (POST body back), /image.jpg (20x10), /audio.mp3
    /// (40 frames), /slow (answers after 3 s); anything else is 404.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public TestServer()
        {
            Url = $"http://127.0.0.1:{TestFiles.ClosedPort()}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = await listener.GetContextAsync();
                    // Each request gets its own task, so the 3 s wait on /slow holds up no other
                    // answer.
                    _ = Task.Run(() => Answer(context));
                }
            });
        }

        public string Url { get; }

        private static async Task Answer(HttpListenerContext context)
        {
            // Only the path picks the answer; the method is not checked, so a GET to /echo gets an
            // empty body back.
            byte[] body = context.Request.Url.AbsolutePath switch
            {
                "/text" => Encoding.UTF8.GetBytes("hello"),
                "/echo" => Encoding.UTF8.GetBytes(await new StreamReader(context.Request.InputStream).ReadToEndAsync()),
                "/image.jpg" => TestFiles.Jpeg(20, 10),
                "/audio.mp3" => TestFiles.Mp3(40),
                "/slow" => await Task.Delay(3000).ContinueWith(_ => Encoding.UTF8.GetBytes("late")),
                _ => null
            };
            context.Response.StatusCode = body == null ? 404 : 200;
            await context.Response.OutputStream.WriteAsync(body ?? Array.Empty<byte>());
            context.Response.Close();
        }

        public void Dispose() => listener.Close();
    }
}
