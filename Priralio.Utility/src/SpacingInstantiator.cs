using UnityEngine;

namespace Priralio.Utility
{
    /// <summary>
    /// Places instances in a line along X, starting at startPosition, parented under this
    /// transform.
    /// </summary>
    public class SpacingInstantiator : MonoBehaviour
    {
        /// <summary>
        /// Instantiates a specified number of GameObjects of the given prefab with spacing between them on the X-axis.
        /// </summary>
        public GameObject[] GenerateInstancesWithSpacing(GameObject prefab, int prefabsCount, Vector3 startPosition, float spacing = 1f)
        {
            // A count of zero returns an empty array and creates nothing.
            GameObject[] gameObjects = new GameObject[prefabsCount];

            // Loop to instantiate the specified number of instances with spacing
            for (int i = 0; i < prefabsCount; i++)
            {
                // Calculate the position with spacing on the X-axis
                Vector3 instantiatePosition = new Vector3(i * spacing, 0, 0) + startPosition;

                // Instantiate the prefab with the calculated position
                var gameObject = Instantiate(prefab, instantiatePosition, Quaternion.identity, this.transform);

                gameObjects[i] = gameObject;
            }

            return gameObjects;
        }
    }
}
