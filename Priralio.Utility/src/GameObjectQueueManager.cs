using System.Collections.Generic;
using UnityEngine;

namespace Priralio.Utility
{
    /// <summary>
    /// Keeps at most maxGameObjects objects in arrival order, fed by gameObjectEventSO. The queue
    /// and the set always hold the same objects.
    /// </summary>
    public class GameObjectQueueManager : MonoBehaviour
    {
        [Header("Settings")]
        [SerializeField] private int maxGameObjects = 5; // Maximum number of GameObjects allowed

        [Header("Event")]
        [SerializeField] private GameObjectEventSO gameObjectEventSO;

        private Queue<GameObject> gameObjectQueue = new();
        private HashSet<GameObject> gameObjectSet = new();

        private void OnEnable()
        {
            // Subscribe and unsubscribe in pairs so a disabled manager never receives objects.
            gameObjectEventSO.OnEventRaised += AddGameObject;
        }

        private void OnDisable()
        {
            gameObjectEventSO.OnEventRaised -= AddGameObject;
        }

        /// <summary>
        /// Adds a new GameObject to the queue. If the maximum number of GameObjects
        /// is exceeded, remove the first GameObject (FIFO approach).
        /// </summary>
        /// <param name="newGameObject">The GameObject to add to the queue.</param>
        public void AddGameObject(GameObject newGameObject)
        {
            // If the new GameObject already exists in the set, skip adding it
            if (gameObjectSet.Contains(newGameObject))
            {
                // A duplicate neither refreshes the object's place nor evicts anything.
                return;
            }

            // If we have reached the max count, remove the first GameObject
            if (gameObjectQueue.Count >= maxGameObjects)
            {
                // The evicted object is only removed from tracking, not destroyed. With a maximum
                // of zero or less, one object is still kept.
                RemoveFirstGameObject();
            }

            // Enqueue the new GameObject
            gameObjectQueue.Enqueue(newGameObject);
            // Keeps the set in step with the queue so the duplicate check stays O(1).
            gameObjectSet.Add(newGameObject);
        }

        /// <summary>
        /// Removes the first GameObject from the queue and returns it.
        /// </summary>
        /// <returns>The first GameObject in the queue, or null if the queue is empty.</returns>
        public virtual GameObject RemoveFirstGameObject()
        {
            if (gameObjectQueue.Count > 0)
            {
                GameObject firstGameObject = gameObjectQueue.Dequeue();
                // Removed from the set as well, so the same object can be added again later.
                gameObjectSet.Remove(firstGameObject);
                return firstGameObject;
            }

            return null;
        }
    }
}
