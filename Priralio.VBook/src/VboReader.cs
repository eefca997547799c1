/*
 * Locates and parses a book's structure file, "_VboStructure.json", inside the folder named after
 * the book in the persistent data folder. VboFileExists logs where it looked and whether the file
 * was found. ReadJsonFile parses the text with Unity's JsonUtility, and on any exception it logs
 * the error and returns null.
 */
using System;
using System.IO;
using UnityEngine;

namespace Priralio.VBook
{
    public class VboReader
    {
        private static string GetFullPath(string fileName)
        {
            // With the file name "story", the path is the persistent folder, then "story", then
            // "_VboStructure.json".
            return Path.Combine(Application.persistentDataPath, fileName, "_VboStructure.json");
        }

        public static bool VboFileExists(string fileName)
        {
            string fullPath = GetFullPath(fileName);
            if (string.IsNullOrEmpty(fullPath))
            {
                Debug.LogError("VBO file path is not set.");
                return false;
            }

            if (File.Exists(fullPath))
            {
                Debug.Log("VBO file found at: " + fullPath);
                return true;
            }

            Debug.LogError("VBO file not found at: " + fullPath);
            return false;
        }

        public static T ReadJsonFile<T>(string fileName) where T : class
        {
            string filePath = GetFullPath(fileName);

            try
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    string json = reader.ReadToEnd();
                    // JsonUtility fills only the serializable fields whose names match JSON keys
                    // and ignores any other keys.
                    return JsonUtility.FromJson<T>(json);
                }
            }
            catch (IOException ex)
            {
                Debug.LogError("IO Exception: " + ex.Message);
            }
            catch (Exception ex)
            {
                Debug.LogError("General Exception: " + ex.Message);
            }

            return null;
        }
    }
}
