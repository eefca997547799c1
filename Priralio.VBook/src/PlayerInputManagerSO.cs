using UnityEngine;
using UnityEngine.InputSystem;

namespace Priralio.LocalPlayerMovement
{
    /// <summary>
    /// Holds the avatar's locomotion actions, so scenes can switch movement input on and off.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerInputManager", menuName = "Input/Player Input Manager")]
    public class PlayerInputManagerSO : ScriptableObject
    {
        [Header("Locomotion")]
        [SerializeField] private InputActionMap playerLocomotionActions;

        public void EnablePlayerLocomotionActions()
        {
            playerLocomotionActions.Enable();
        }

        public void DisablePlayerLocomotionActions()
        {
            playerLocomotionActions.Disable();
        }
    }
}
