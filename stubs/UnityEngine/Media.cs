// Stand-in for Unity's audio and video components (AudioClip, AudioSource, VideoPlayer). No sound
// or picture is played: a clip has the length that NLayer reads from the MP3, an AudioSource's time
// advances by the fixed step each frame while it plays, and a VideoPlayer is prepared on a later
// frame when its url names a file that exists, else reports an error then; a destroyed one does
// neither.
using System.IO;
using UnityEngine.Video;

namespace UnityEngine
{
    public enum AudioType
    {
        MPEG = 13
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Component
    {
        private AudioClip currentClip;

        /// <summary>
        /// Setting a clip stops the source and rewinds it.
        /// </summary>
        public AudioClip clip
        {
            get => currentClip;
            set
            {
                currentClip = value;
                Stop();
            }
        }

        public float time { get; private set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = currentClip != null;

        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        /// <summary>
        /// A clip that reaches its end stops there.
        /// </summary>
        private void FixedUpdate()
        {
            if (!isPlaying)
            {
                return;
            }
            time += Time.deltaTime;
            if (time >= currentClip.length)
            {
                time = currentClip.length;
                isPlaying = false;
            }
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Component
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event ErrorEventHandler errorReceived;

        public string url { get; set; }

        public void Prepare()
        {
            bool found = File.Exists(url);
            Engine.Post(() =>
            {
                if (this && found)
                {
                    prepareCompleted?.Invoke(this);
                }
                else if (this)
                {
                    errorReceived?.Invoke(this, "Can't open " + url);
                }
            });
        }
    }
}
