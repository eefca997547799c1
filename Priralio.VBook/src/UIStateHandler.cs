/*
 * Drives the reader's UI controls. It turns a group of buttons on or off and sets the movement,
 * audiobook and music buttons from the current scene's settings. It switches icon toggles between
 * their initial and active images, scrolls the text back to the top, and shows or hides the text
 * canvas. The scene-based setters read the shared scene asset at call time, so they reflect a
 * scene only when called after it has been set.
 */
using Priralio.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Priralio.VBook
{
    public class UIStateHandler :MonoBehaviour
    {
        [Header("Buttons Enabling")]
        [SerializeField] private Button[] buttons;
        [SerializeField] private Button movementButton;
        [SerializeField] private Button audiobookButton;
        [SerializeField] private Button musicButton;

        [Header("Buttons Icons")]
        [SerializeField] private ImageToggle audiobookImageToggle;
        [SerializeField] private ImageToggle musicImageToggle;
        [SerializeField] private ImageToggle readerImageToggle;
        [SerializeField] private ImageToggle movementImageToggle;

        [Header("Canvas")]
        [SerializeField] private Canvas textCanvas;

        [Header("Scroll Bar")]
        [SerializeField] private ScrollRect scrollrect;

        [Header("VBook")]
        [SerializeField] private VBookSceneSO vbookSceneSO = null;

        public void ResetScrollbarPosition()
        {
            // In a ScrollRect, a vertical normalized position of 1 is the top and 0 is the bottom.
            scrollrect.verticalNormalizedPosition = 1;
        }

        public void EnableButtons()
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].interactable = true;
            }
        }

        public void DisableButtons()
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].interactable = false;
            }
        }

        public void SetMovementButtonOnSceneSettings()
        {
            // The movement button is usable only in scenes that allow avatar movement.
            if (vbookSceneSO.scene.Value.avatarMovement)
            {
                movementButton.interactable = true;
                return;
            }
            movementButton.interactable = false;
        }

        public void SetAudiobookButtonOnSceneSettings()
        {
            // A null or empty audiobook path means the scene has no narration, so the button is
            // disabled.
            if (string.IsNullOrEmpty(vbookSceneSO.scene.Value.sceneText.audioBookPath))
            {
                audiobookButton.interactable = false;
                return;
            }
            audiobookButton.interactable = true;
        }

        public void SetMusicButtonOnSceneSettings()
        {
            // The same rule applies to music: with no music path, the music button is disabled.
            if (string.IsNullOrEmpty(vbookSceneSO.scene.Value.sceneMusic.musicPath))
            {
                musicButton.interactable = false;
                return;
            }
            musicButton.interactable = true;
        }

        /// <summary>
        /// Sets the audiobook button directly, without looking at the scene; a later
        /// SetAudiobookButtonOnSceneSettings call can override it.
        /// </summary>
        public void SetAudiobookButtonState(bool state)
        {
            if (state)
            {
                audiobookButton.interactable = true;
                return;
            }
            audiobookButton.interactable = false;
        }

        /// <summary>
        /// True selects the active image and false the initial one.
        /// </summary>
        public void SetMovementImageState(bool activeImage)
        {
            if (activeImage)
            {
                movementImageToggle.SetActiveToggle();
                return;
            }
            movementImageToggle.SetInitialToggle();
        }

        /// <summary>
        /// True shows the active image.
        /// </summary>
        public void SetAudiobookImageState(bool activeImage)
        {
            if (activeImage)
            {
                audiobookImageToggle.SetActiveToggle();
                return;
            }
            audiobookImageToggle.SetInitialToggle();
        }

        /// <summary>
        /// True shows the active image.
        /// </summary>
        public void SetMusicImageState(bool activeImage)
        {
            if (activeImage)
            {
                musicImageToggle.SetActiveToggle();
                return;
            }
            musicImageToggle.SetInitialToggle();
        }

        /// <summary>
        /// True shows the active image.
        /// </summary>
        public void SetReaderImageToggle(bool activeImage)
        {
            if (activeImage)
            {
                readerImageToggle.SetActiveToggle();
                return;
            }
            readerImageToggle.SetInitialToggle();
        }

        public void SetTextCanvasState(bool state)
        {
            // Activates or deactivates the canvas's whole game object, and with it all of its
            // children.
            textCanvas.gameObject.SetActive(state);
        }
    }
}
