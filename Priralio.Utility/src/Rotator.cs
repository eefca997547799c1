/*
 * Spins a transform about a serialized axis while an externally set flag is on, with rotationSpeed
 * in degrees per second.
 */
using UnityEngine;

namespace Priralio.Utility
{
    public class Rotator : MonoBehaviour
    {
        [Header("Rotation")]
        [SerializeField] private float rotationSpeed = 0.1f;
        [SerializeField] private Vector3 rotationAxis = Vector3.zero;
        [SerializeField] private Space rotationRelativeTo = Space.Self;

        [Header("Element")]
        [SerializeField] private Transform elementToRotate;

        private bool isRotating = false;

        private void FixedUpdate()
        {
            if (isRotating)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so a speed of 0.1
                // with a 0.02 s step turns 0.002 degrees per call.
                elementToRotate.Rotate(rotationAxis, rotationSpeed * Time.deltaTime, rotationRelativeTo);
            }
        }

        public bool IsRotating()
        {
            return isRotating;
        }

        public void SetIsRotating(bool state)
        {
            isRotating = state;
        }

        public void ResetRotation()
        {
            // Sets world rotation to identity whatever rotationRelativeTo is.
            elementToRotate.rotation = Quaternion.identity;
        }
    }
}
