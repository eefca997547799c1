/*
 * Accepts a GameObject only when its layer is included in the serialized LayerMask.
 */
using UnityEngine;

namespace Priralio.Utility
{
    public class LayerCondition : MonoBehaviour, ICondition
    {
        [SerializeField]
        private LayerMask layerMask = 0;

        public bool EvaluateCondition(GameObject gameObject)
        {
            // Layer 8 tests bit 256; the default mask 0 rejects every layer.
            if ((layerMask.value & (1 << gameObject.layer)) != 0)
            {
                return true;
            }

            return false;
        }
    }
}
