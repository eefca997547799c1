/*
 * Defines two ScriptableObject assets: a shared string value, and a GameObject event channel whose
 * RaiseEvent passes the object to every subscribed UnityAction, doing nothing when none are
 * subscribed.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Priralio.Utility
{
    [CreateAssetMenu(fileName = "StringSO", menuName = "DataPrimitives/String")]
    public class StringSO : ScriptableObject
    {
        public string value = string.Empty;
    }

    [CreateAssetMenu(fileName = "Event", menuName = "Events/GameObject Event")]
    public class GameObjectEventSO : ScriptableObject
    {
        public UnityAction<GameObject> OnEventRaised;

        public void RaiseEvent(GameObject gameObject)
        {
            OnEventRaised?.Invoke(gameObject);
        }
    }
}
