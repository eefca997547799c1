/*
 * On each scene change, loads the scene's 360 image from the app's persistent data folder and puts
 * it on the renderer's material as the main texture. The path from the scene data is joined to
 * that folder and must resolve inside it and end in .jpg or .jpeg; otherwise the texture stays as
 * it was. After loading, the byte buffer is dropped, and a garbage collection and an unload of
 * unused assets are requested.
 */
using System;
using System.IO;
using UnityEngine;

namespace Priralio.VBook
{
    public class VBookPanoramicImageSetter : MonoBehaviour
    {
        [Header("Model")]
        [SerializeField] private VBookSceneSO vbookScene = null;
        [SerializeField] private StringVariableSO vboPath = null;

        [Header("View")]
        [SerializeField] private Renderer panoramicImageMaterial = null;

        private void OnEnable()
        {
            vbookScene.scene.AddListener(OnSceneChanged);
        }

        private void OnDisable()
        {
            vbookScene.scene.RemoveListener(OnSceneChanged);
        }

        private void OnSceneChanged(VBookScene _)
        {
            SetPanoramicImageTexture();
        }

        private void SetPanoramicImageTexture()
        {
            string panoramicImagePath = Path.Combine(Application.persistentDataPath, vbookScene.scene.Value.image360Path);
            
            if (string.IsNullOrEmpty(panoramicImagePath))
            {
                return;
            }

            // Path.Combine returns the second path unchanged when it is rooted, and ".." segments
            // can climb out of the folder, so the resolved path is checked against the folder
            // before any read.
            if (!IsInsideFolder(panoramicImagePath, Application.persistentDataPath))
            {
                return;
            }

            if (FileFormatValidator.IsFileFormat(panoramicImagePath, new[] { ".jpg", ".jpeg" }))
            {
                byte[] imageData = FileReader.GetBytesFromFile(panoramicImagePath);
                if (imageData != null)
                {
                    panoramicImageMaterial.material.mainTexture = GetTexture2D(imageData);
                }
                else
                {
                    Debug.LogError("Image not found in zip file.");
                }

                imageData = null;
                GC.Collect();
                Resources.UnloadUnusedAssets();
            }
        }

        private static bool IsInsideFolder(string path, string baseFolder)
        {
            // The base gets exactly one trailing separator so that a sibling such as "data2" is
            // not taken as inside "data"; the ordinal comparison is case-sensitive.
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }

        private Texture2D GetTexture2D(byte[] imageData)
        {
            // The 2x2 size is only initial; LoadImage resizes the texture to the decoded image's
            // dimensions.
            Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            texture.LoadImage(imageData);
            
            return texture;
        }
    }
}
