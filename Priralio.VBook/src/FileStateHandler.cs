/*
 * Holds the shared selected vbo path and a quick path taken once from the path handler in Start.
 * It reports whether a vbo is selected and whether its path has changed since the last check.
 */
using System;
using UnityEngine;

namespace Priralio.VBook
{
    public class FileStateHandler : MonoBehaviour
    {
        [Header("File")]
        [SerializeField] private StringVariableSO vboPath = null;
        [SerializeField] private FilePathHandler pathHandler = null;

        private string currentVboPath = string.Empty;

        private string quickPath = string.Empty;

        private void Start()
        {
            quickPath = pathHandler.HandlePath();
        }

        public bool IsQuickPathPresent()
        {
            if (string.IsNullOrEmpty(quickPath))
            {
                return false;
            }
            return true;
        }

        public string GetQuickPath()
        {
            return quickPath;
        }


        /// <summary>
        /// Not a pure query: on a change it records the new value, so a second call with no further
        /// change returns false.
        /// </summary>
        public bool IsVboPathChanged()
        {
            if (vboPath.value.Equals(currentVboPath, StringComparison.Ordinal))
            {
                return false;
            }
            currentVboPath = vboPath.value;
            return true;
        }

        public bool IsVboSelected()
        {
            // Only an exactly empty value counts as no selection.
            if (vboPath.value.Equals(string.Empty))
            {
                return false;
            }
            return true;
        }
    }
}
