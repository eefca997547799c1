/*
 * Extension helpers over a Transform's direct children only. They enumerate the children lazily,
 * and destroy, enable or disable each one through a shared loop that walks the children by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Priralio.Utility
{
    public static class TransformExtensions
    {
        public static IEnumerable<Transform> Children(this Transform parent)
        {
            foreach (Transform child in parent)
            {
                yield return child;
            }
        }

        public static void DestroyChildren(this Transform parent)
        {
            parent.PerformActionOnChildren(child => Object.Destroy(child.gameObject));
        }

        public static void EnableChildren(this Transform parent)
        {
            parent.PerformActionOnChildren(child => child.gameObject.SetActive(true));
        }

        public static void DisableChildren(this Transform parent)
        {
            parent.PerformActionOnChildren(child => child.gameObject.SetActive(false));
        }

        private static void PerformActionOnChildren(this Transform parent, System.Action<Transform> action)
        {
            // Going from the last index down keeps the remaining indices valid if an action
            // detaches a child while the loop runs.
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                action.Invoke(parent.GetChild(i));
            }
        }
    }
}
