/*
 * On each scene change, clears the audiobook and music clips, then loads the scene's mp3 files
 * from the persistent data folder through the web request handler, using file URLs. The two loads
 * run as separate listeners and finish independently. Each path must resolve inside the persistent
 * folder and end in .mp3, or its source stays without a clip. Each load remembers the scene it
 * started for and keeps its clip only if that scene is still current when the request returns.
 */
using Priralio.Utility;
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Priralio.VBook
{
    [RequireComponent(typeof(WebRequestHandler))]
    public class VBookSceneAudioInitializer :MonoBehaviour
    {
        [Header("VBook")]
        [SerializeField] private VBookSceneSO vbookSceneSO = null;
        [SerializeField] private StringVariableSO vboPath = null;

        [Header("Audio")]
        [SerializeField] private AudioSource audiobookSource;
        [SerializeField] private AudioSource musicSource;

        private WebRequestHandler webRequestHandler = null;

        private void OnEnable()
        {
            // The handler is looked up on the first enable and reused on later enables.
            if (webRequestHandler == null)
            {
                webRequestHandler = GetComponent<WebRequestHandler>();
            }
            vbookSceneSO.scene.AddListener(OnSceneAudiobook);
            vbookSceneSO.scene.AddListener(OnSceneMusic);
        }

        private void OnDisable()
        {
            vbookSceneSO.scene.RemoveListener(OnSceneAudiobook);
            vbookSceneSO.scene.RemoveListener(OnSceneMusic);
        }

        /// <summary>
        /// Listeners return void, so this is async void; the scene change carries on without
        /// waiting for the clip to load.
        /// </summary>
        private async void OnSceneAudiobook(VBookScene _)
        {
            await LoadAudiobook();
        }

        private async void OnSceneMusic(VBookScene _)
        {
            await LoadMusic();
        }

        private async Task LoadAudiobook()
        {
            // Clearing first means a scene without an audiobook, or one whose path fails a check,
            // is not left with the previous scene's clip.
            audiobookSource.clip = null;
            // Captured before the await so the result can be compared with the scene that is
            // current afterwards.
            VBookScene scene = vbookSceneSO.scene.Value;

            string audioBookPath = Path.Combine(Application.persistentDataPath, vbookSceneSO.scene.Value.sceneText.audioBookPath);
            if (string.IsNullOrEmpty(audioBookPath))
            {
                return;
            }
            if (!IsInsideFolder(audioBookPath, Application.persistentDataPath))
            {
                return;
            }
            if (FileFormatValidator.IsFileFormat(audioBookPath, new[] { ".mp3" }))
            {
                // With quick scene changes, an older load may finish last: its clip is dropped
                // unless its scene is still the current one.
                AudioClip clip = await webRequestHandler.CallAudioclipWebRequest("file://" + audioBookPath, AudioType.MPEG);
                if (scene == vbookSceneSO.scene.Value)
                {
                    audiobookSource.clip = clip;
                }
            }
        }

        private async Task LoadMusic()
        {
            // Cleared for the same reason as the audiobook clip.
            musicSource.clip = null;
            VBookScene scene = vbookSceneSO.scene.Value;
            string musicPath = Path.Combine(Application.persistentDataPath, vbookSceneSO.scene.Value.sceneMusic.musicPath);
            if (string.IsNullOrEmpty(musicPath))
            {
                return;
            }
            if (!IsInsideFolder(musicPath, Application.persistentDataPath))
            {
                return;
            }
            if (FileFormatValidator.IsFileFormat(musicPath, new[] { ".mp3" }))
            {
                // As for the audiobook, a load for a scene that is no longer current is dropped.
                AudioClip clip = await webRequestHandler.CallAudioclipWebRequest("file://" + musicPath, AudioType.MPEG);
                if (scene == vbookSceneSO.scene.Value)
                {
                    musicSource.clip = clip;
                }
            }
        }

        private static bool IsInsideFolder(string path, string baseFolder)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }
    }
}
