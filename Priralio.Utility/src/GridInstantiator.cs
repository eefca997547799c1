using UnityEngine;

namespace Priralio.Utility
{
    /// <summary>
    /// Lays instances out on the XZ plane: columns along X, rows along Z, parented under this
    /// transform.
    /// </summary>
    public class GridInstantiator : MonoBehaviour
    {
        /// <summary>
        /// Generates a grid of GameObjects of the given prefab to fill the specified amount of prefabs.
        /// </summary>
        public GameObject[] GenerateGrid(GameObject prefab, int prefabsCount, Vector3 startPosition, float spacing = 0.7f)
        {
            // Sized to the requested count, not rows*columns, because the last row may be partly
            // filled.
            GameObject[] gameObjects = new GameObject[prefabsCount];

            // For 5 prefabs this gives 2 rows by 3 columns, and the sixth cell is left empty.
            var (rows, columns) = GridFormatter.GetOptimalGrid(prefabsCount);

            // Loop over the grid and instantiate the prefab
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < columns; j++)
                {
                    // Flatten the grid index to a single instantiation count
                    int flatIndex = i * columns + j;

                    // Ensure we don't instantiate more than the specified number of instances
                    if (flatIndex >= prefabsCount)
                        return gameObjects;

                    // Calculate position based on grid arrangement and offset
                    // i and j represent the row and column (spacing row/column apart)
                    Vector3 instantiatePosition = new Vector3(j * spacing, 0, i * spacing) + startPosition;

                    // Instantiate the prefab with the new offset position
                    var gameObject = Instantiate(prefab, instantiatePosition, Quaternion.identity, this.transform);

                    // Index i*columns+j matches creation order: the first row fills first.
                    gameObjects[flatIndex] = gameObject;
                }

            }

            return gameObjects;
        }
    }
}
