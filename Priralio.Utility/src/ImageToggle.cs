/*
 * Swaps an Image between two sprites and tracks the shown one in a private flag; ToggleImage flips
 * the flag and then picks the sprite, while SetInitialToggle and SetActiveToggle set both
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Priralio.Utility
{
    public class ImageToggle : MonoBehaviour
    {
        public Image image;
        public Sprite initial;
        public Sprite active;

        private bool isActive = false;

        public void ToggleImage()
        {
            isActive = !isActive;

            if (isActive)
            {
                image.sprite = active;
            } else
            {
                image.sprite = initial;
            }
        }

        public bool IsActive()
        {
            return isActive;
        }

        /// <summary>
        /// Only the sprite is reset and isActive keeps its value, so after an active state the next
        /// ToggleImage sets it false and shows the initial sprite again.
        /// </summary>
        public void ResetToggle()
        {
            image.sprite = initial;
        }

        public void SetInitialToggle()
        {
            image.sprite = initial;
            isActive = false;
        }

        public void SetActiveToggle()
        {
            image.sprite = active;
            isActive = true;
        }
    }
}
