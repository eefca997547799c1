/*
 * Base asset that supplies a file path on request. The null variant returns an empty string, which
 * FileStateHandler treats as no quick path.
 */
using UnityEngine;

namespace Priralio.VBook
{
    public abstract class FilePathHandler : ScriptableObject
    {
        public abstract string HandlePath();
    }

    [CreateAssetMenu(fileName = "NullFilePath", menuName = "FilePath/NullFilePath")]
    public class NullFilePathHandler : FilePathHandler
    {
        public override string HandlePath()
        {
            return string.Empty;
        }
    }
}
