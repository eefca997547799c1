/*
 * Reads a book's saved scene index from player prefs by the book's id, or returns 0 if none is
 * saved.
 */
using UnityEngine;

namespace Priralio.VBook
{
    public class VBookSceneLoader : MonoBehaviour, IVBookSceneLoader
    {
        int IVBookSceneLoader.LoadScene(string vbookID)
        {
            return PlayerPrefs.GetInt(vbookID, 0);
        }
    }
}
