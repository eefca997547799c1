/*
 * Grows or shrinks a text's font size by a fixed step on each call. The code sets no lower or
 * upper limit on the size.
 */
using TMPro;
using UnityEngine;

namespace Priralio.VBook
{
    public class TextResizer :MonoBehaviour
    {
        [Header("Text")]
        [SerializeField] private TMP_Text text;

        [Header("Resize")]
        [SerializeField] private float resizeAmount = 1;

        public void IncreaseTextSize()
        {
            text.fontSize += resizeAmount;
        }

        public void DecreaseTextSize()
        {
            text.fontSize -= resizeAmount;
        }
    }
}
