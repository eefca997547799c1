/*
 * Contract for a yes/no test applied to a given GameObject.
 */
using UnityEngine;

namespace Priralio.Utility
{
    public interface ICondition
    {
        bool EvaluateCondition(GameObject gameObject);
    }
}
