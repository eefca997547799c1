/*
 * Asset holding one shared string, which several components use for the selected vbo path.
 */
using UnityEngine;

namespace Priralio.VBook
{
    [CreateAssetMenu(fileName = "StringVariable", menuName = "Variables/String")]
    public class StringVariableSO : ScriptableObject
    {
        public string value = string.Empty;
    }
}
