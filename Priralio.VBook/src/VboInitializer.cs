/*
 * Loads a book file. It clears the previously loaded copy and its extracted folder, copies the new
 * file into the persistent data folder and saves the source folder in player prefs. It then unzips
 * the copy and reads the model from the extracted structure file. Setting the model notifies the
 * model's listeners, such as the scene manager. The vbo path asset holds the path of the
 * persistent copy, and the loaded book is cleared again on quit.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace Priralio.VBook
{
    public class VboInitializer :MonoBehaviour
    {
        [Header("Data")]
        [SerializeField] private VBookModelSO vbookModel = null;
        [SerializeField] private StringVariableSO vboPath = null;

        public void InitializeVbo(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // Picking the book that is already loaded does nothing, so its extracted files and
            // model are kept.
            if (vboPath.value.Equals(PersistentFilePath(filePath), StringComparison.Ordinal))
            {
                return;
            }

            // Order matters: ClearVbo must read the old path before SetVboPath replaces it, and
            // unzipping needs the copy that SetVboPath makes.
            ClearVbo();
            SetVboPath(filePath);
            SaveFilePath(filePath);
            // Extraction goes into the persistent folder itself, so the archive must hold a
            // top-level folder named like the file; "story.vbo" has to yield
            // "story/_VboStructure.json" for the reader to find it.
            UnzipFile(vboPath.value, Application.persistentDataPath);
            ReadModelFromVbo();
        }

        private void SaveFilePath(string filePath)
        {
            // The folder is saved rather than the file; FileBrowserStateHandler uses it as the
            // browser's start path.
            PlayerPrefs.SetString("filePath", Path.GetDirectoryName(filePath));
        }

        private string PersistentFilePath(string filePath)
        {
            return Path.Combine(Application.persistentDataPath, Path.GetFileName(filePath));
        }

        private void ClearVbo()
        {
            string vboPath = this.vboPath.value;

            if (string.IsNullOrEmpty(vboPath))
            {
                return;
            }

            if (File.Exists(PersistentFilePath(vboPath)))
            {
                File.Delete(vboPath);
            }

            // Removing the old extracted folder also matters because ExtractToDirectory throws
            // when a file it would write already exists.
            string extractPath = Path.Combine(Application.persistentDataPath, Path.GetFileNameWithoutExtension(vboPath));
            if (Directory.Exists(extractPath))
            {
                Directory.Delete(extractPath, true);
            }
        }

        private void SetVboPath(string filePath)
        {
            string persistentFilePath = PersistentFilePath(filePath);
            if (File.Exists(persistentFilePath))
            {
                vboPath.value = persistentFilePath;
                return;
            }

            // A file of the same name already in the persistent folder is reused rather than
            // copied over.
            File.Copy(filePath, persistentFilePath);
            vboPath.value = persistentFilePath;
        }

        private void ReadModelFromVbo()
        {
            string fileName = Path.GetFileNameWithoutExtension(vboPath.value);
            // A missing or unreadable structure file leaves the previous model in place and raises
            // no change event.
            if (!VboReader.VboFileExists(fileName))
            {
                return;
            }
            VBookModel model = VboReader.ReadJsonFile<VBookModel>(fileName);
            if (model != null)
            {
                vbookModel.model.Set(model);
            }
        }

        private void UnzipFile(string zipPath, string extractPath)
        {
            try
            {
                if (!Directory.Exists(extractPath))
                {
                    Directory.CreateDirectory(extractPath);
                }

                ZipFile.ExtractToDirectory(zipPath, extractPath);
            }
            catch (IOException ex)
            {
                Debug.LogError("IO Exception: " + ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                Debug.LogError("Unauthorized Access Exception: " + ex.Message);
            }
            catch (Exception ex)
            {
                Debug.LogError("General Exception: " + ex.Message);
            }
        }

        private void OnApplicationQuit()
        {
            ClearVbo();
        }
    }
}
