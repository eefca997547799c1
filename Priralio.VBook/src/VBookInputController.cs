/*
 * On each scene change, sets player locomotion input and the movement toggle button together from
 * the new scene's avatarMovement flag. Both are enabled when the scene allows movement and
 * disabled when it does not.
 */
using Priralio.LocalPlayerMovement;
using UnityEngine;
using UnityEngine.UI;

namespace Priralio.VBook
{
    public class VBookInputController :MonoBehaviour
    {
        [Header("VBook")]
        [SerializeField] private VBookSceneSO vbookSceneSO;

        [Header("Input")]
        [SerializeField] private PlayerInputManagerSO playerInputManagerSO;

        [Header("UI")]
        [SerializeField] private Button movementToggleButton;

        private void OnEnable()
        {
            vbookSceneSO.scene.AddListener(OnSceneChanged);
        }

        private void OnDisable()
        {
            vbookSceneSO.scene.RemoveListener(OnSceneChanged);
        }

        private void OnSceneChanged(VBookScene _)
        {
            SetMovementInput();
        }

        /// <summary>
        /// Input and button are set in the same branch, so after a scene change the button is
        /// clickable exactly when movement input is on.
        /// </summary>
        private void SetMovementInput()
        {
            if (vbookSceneSO.scene.Value.avatarMovement)
            {
                playerInputManagerSO.EnablePlayerLocomotionActions();
                movementToggleButton.interactable = true;
                return;
            }
            playerInputManagerSO.DisablePlayerLocomotionActions();
            movementToggleButton.interactable = false;
        }
    }
}
