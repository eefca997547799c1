/*
 * Writes the build version, prefixed with "Version ", into a TextMeshPro label once at Start.
 */
using UnityEngine;
using TMPro;

namespace Priralio.Utility
{
    public class BuildVersionVisualizer : MonoBehaviour
    {
        [SerializeField] private TMP_Text version;

        void Start()
        {
            version.text = "Version " + Application.version;
        }
    }
}
