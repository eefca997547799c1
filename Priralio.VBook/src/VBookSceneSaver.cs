/*
 * Stores a book's scene index in player prefs under its id, where VBookSceneLoader reads it back.
 */
using UnityEngine;

namespace Priralio.VBook
{
    public class VBookSceneSaver :MonoBehaviour, IVBookSceneSaver
    {
        public void SaveScene(string vbookID, int sceneIndex)
        {
            PlayerPrefs.SetInt(vbookID, sceneIndex);
        }
    }
}
