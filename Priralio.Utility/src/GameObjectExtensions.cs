/*
 * Extension helpers on GameObject that fetch or add a component, turn destroyed Unity objects into
 * a real null, and destroy all children through the Transform extension.
 */
using UnityEngine;

namespace Priralio.Utility
{
    public static class GameObjectExtensions
    {
        public static T GetOrAdd<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            if (!component)
                component = gameObject.AddComponent<T>();
            return component;
        }

        public static T OrNull<T>(this T obj) where T : UnityEngine.Object
        {
            // Unity's bool check treats a destroyed object as false, so this returns a true null
            // that the ?. and ?? operators honour.
            return obj ? obj : null;
        }

        public static void DestroyChildren(this GameObject gameObject)
        {
            gameObject.transform.DestroyChildren();
        }
    }
}
