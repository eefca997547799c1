/*
 * Turns player locomotion input on or off through the input manager asset, either directly or from
 * the current scene's avatarMovement setting.
 */
using Priralio.LocalPlayerMovement;
using UnityEngine;

namespace Priralio.VBook
{
    public class InputStateHandler :MonoBehaviour
    {
        [Header("Input")]
        [SerializeField] private PlayerInputManagerSO playerInput;
        [Header("VBook")]
        [SerializeField] private VBookSceneSO vbookSceneSO = null;

        public void EnablePlayerInput()
        {
            playerInput.EnablePlayerLocomotionActions();
        }

        public void DisablePlayerInput()
        {
            playerInput.DisablePlayerLocomotionActions();
        }

        public void SetPlayerInputOnSceneSettings()
        {
            // Uses the scene the shared scene asset holds at call time, so the result follows
            // whatever scene was last set.
            if (vbookSceneSO.scene.Value.avatarMovement)
            {
                EnablePlayerInput();
                return;
            }
            DisablePlayerInput();
        }
    }
}
