/*
 * Moves each object in one list to the world position and rotation of the transform at the same
 * index in a second list.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPlacer : MonoBehaviour
{
    public List<GameObject> objectsToPlace;
    public List<Transform> positionsList;

    public void PlaceObjects()
    {
        // If either list is null or empty, nothing moves.
        if (objectsToPlace == null || objectsToPlace.Count == 0 || positionsList == null || positionsList.Count == 0)
        {
            Debug.LogWarning("Please provide both a list of objects to place and a list of transforms.");
            return;
        }

        // Pairs stop at the shorter list, so 5 objects and 3 transforms place only the first 3
        // objects.
        int count = Mathf.Min(objectsToPlace.Count, positionsList.Count);

        for (int i = 0; i < count; i++)
        {
            objectsToPlace[i].transform.position = positionsList[i].position;
            objectsToPlace[i].transform.rotation = positionsList[i].rotation;
        }

        Debug.Log("Placed " + count + " objects.");
    }
}
