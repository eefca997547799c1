/*
 * Wraps two audio sources, one for the audiobook and one for music, and keeps a playing flag for
 * each. Callers set or flip the flags themselves; nothing here reads them from the sources or
 * writes them to the sources, so they only match playback if callers keep them in step. The end
 * checks and the play methods share one tolerance. A position within offset seconds of the clip
 * length counts as finished, and playing from there starts the clip over.
 */
using UnityEngine;

namespace Priralio.VBook
{
    public class AudioStateHandler :MonoBehaviour
    {
        [Header("Audio")]
        [SerializeField] private AudioSource audiobookSource;
        [SerializeField] private AudioSource musicSource;

        private bool isAudiobookPlaying = false;
        private bool isMusicPlaying = false;

        /// <summary>
        /// Tolerance in seconds before the clip end: with a 60 s clip, any time of 59.9 s or more
        /// counts as ended.
        /// </summary>
        private float offset = 0.1f;

        public bool HasAudiobookEnded()
        {
            // With no clip loaded the audiobook is reported as not ended, so a caller waiting for
            // the end keeps waiting.
            if (audiobookSource.clip == null)
            {
                return false;
            }
            if (audiobookSource.time >= audiobookSource.clip.length - offset)
            {
                return true;
            }
            return false;
        }

        public bool HasMusicEnded()
        {
            if (musicSource.clip == null)
            {
                return false;
            }
            if (musicSource.time >= musicSource.clip.length - offset)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Flips only the flag; the music source itself is neither started nor paused.
        /// </summary>
        public void MusicToogle()
        {
            if (isMusicPlaying)
            {
                isMusicPlaying = false;
                return;
            }
            isMusicPlaying = true;
        }

        public void AudiobookToggle()
        {
            if (isAudiobookPlaying)
            {
                isAudiobookPlaying = false;
                return;
            }
            isAudiobookPlaying = true;
        }

        public void PlayAudiobook()
        {
            if (audiobookSource.clip == null)
            {
                return;
            }
            // Stop rewinds a finished clip, so the following Play starts from the beginning;
            // otherwise Play continues from the current or paused position.
            if (audiobookSource.time >= audiobookSource.clip.length - offset)
            {
                audiobookSource.Stop();
            }
            audiobookSource.Play();
        }

        public void PlayMusic()
        {
            if (musicSource.clip == null)
            {
                return;
            }
            if (musicSource.time >= musicSource.clip.length - offset)
            {
                musicSource.Stop();
            }
            musicSource.Play();
        }

        public void PauseAudiobook()
        {
            audiobookSource.Pause();
        }

        public void PauseMusic()
        {
            musicSource.Pause();
        }

        public bool IsAudiobookPlaying() { return isAudiobookPlaying; }
        public bool IsMusicPlaying() { return isMusicPlaying; }
        
        public void SetMusicState(bool state)
        {
            isMusicPlaying = state;
        }

        public void SetAudiobookState(bool state)
        {
            isAudiobookPlaying = state;
        }
    }
}
