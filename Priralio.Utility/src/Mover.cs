/*
 * Places one transform onto the pose of another, using either the target's pose captured at Awake
 * or its pose at the time of the call.
 */
using UnityEngine;

namespace Priralio.Utility
{
    public class Mover : MonoBehaviour
    {
        [SerializeField] private Transform positionToMove;
        [SerializeField] private Transform objectToMove;

        private Vector3 awakePosition;
        private Quaternion awakeRotation;

        private void Awake()
        {
            // The world position and rotation are copied here, so later moves of positionToMove
            // leave MoveToAwakePosition unaffected.
            awakePosition = positionToMove.position;
            awakeRotation = positionToMove.rotation;
        }

        public void MoveToAwakePosition()
        {
            objectToMove.position = awakePosition;
            objectToMove.rotation = awakeRotation;
        }

        public void MoveToObjectCurrentPosition()
        {
            objectToMove.position = positionToMove.position;
            objectToMove.rotation = positionToMove.rotation;
        }
    }
}
