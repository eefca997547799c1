/*
 * Opens and force-closes a file browser wrapper and points its start folder at the directory saved
 * under "filePath" in player prefs. It also keeps an open flag that callers change only through
 * ToggleFileBrowser and SetFileBrowser.
 */
using UnityEngine;

namespace Priralio.VBook
{
    public class FileBrowserStateHandler :MonoBehaviour
    {
        [Header("File Browser")]
        [SerializeField] private FileBrowserWrapper fileBrowserWrapper;

        private bool isFileBrowserOpen = false;

        public void OpenFileBrowser()
        {
            LoadSavedFilePath();
            fileBrowserWrapper.Open();
        }

        public void CloseFileBrowser()
        {
            fileBrowserWrapper.ForceClose();
        }

        /// <summary>
        /// Flips the flag only; the browser itself opens and closes through OpenFileBrowser and
        /// CloseFileBrowser.
        /// </summary>
        public void ToggleFileBrowser()
        {
            if (isFileBrowserOpen)
            {
                SetFileBrowser(false);
                return;
            }
            SetFileBrowser(true);
        }

        public void SetFileBrowser(bool state)
        {
            isFileBrowserOpen = state;
        }

        public bool IsFileBrowserOpen() { return isFileBrowserOpen; }

        private void LoadSavedFilePath()
        {
            string saveFilePath = PlayerPrefs.GetString("filePath");
            // With no saved folder, the wrapper keeps its own start path.
            if (string.IsNullOrEmpty(saveFilePath))
            {
                return;
            }
            fileBrowserWrapper._startPath = saveFilePath;
        }
    }
}
