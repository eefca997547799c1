using UnityEngine;

namespace Priralio.Utility
{
    public class BuildVersionChecker
    {
        /// <summary>
        /// Returns true when the running build is the same as or newer than version, and false when
        /// it is older or either string can't be parsed.
        /// </summary>
        public bool IsSameVersion(string version, bool debug = false)
        {
            string actualVersion = Application.version;

            try
            {
                // System.Version compares part by part as numbers, so 1.2.0 is older than 1.10 (2
                // < 10). A single part such as "1" throws ArgumentException, a part such as "a" or one
                // too large for an int throws FormatException or OverflowException.
                System.Version currentVersion = new System.Version(actualVersion);
                System.Version specifiedVersion = new System.Version(version);

                if (currentVersion.CompareTo(specifiedVersion) < 0)
                {
                    if (debug)
                    {
                        Debug.Log($"Current version ({actualVersion}) is older than the specified version ({version}).");
                    }

                    return false;
                }
                else
                {
                    if (debug)
                    {
                        Debug.Log($"Current version ({actualVersion}) is the same as the specified version ({version}).");
                    }

                    return true;
                }
            }
            catch (System.Exception e) when (e is System.ArgumentException || e is System.FormatException || e is System.OverflowException)
            {
                if (debug)
                {
                    Debug.LogError("Invalid version format: " + e.Message);
                }

                return false;
            }
        }
    }
}
