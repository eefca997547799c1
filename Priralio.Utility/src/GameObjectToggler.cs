/*
 * Flips the active state of each GameObject in a serialized array whenever ToggleGameObjects is
 * called.
 */
using UnityEngine;

namespace Priralio.Utility
{
    public class GameObjectToggler : MonoBehaviour
    {
        [SerializeField] private GameObject[] gameObjects;

        public void ToggleGameObjects()
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                // activeSelf is the object's own flag, so a child under an inactive parent still
                // flips by its own state.
                if (gameObjects[i].activeSelf)
                {
                    gameObjects[i].SetActive(false);
                }
                else
                {
                    gameObjects[i].SetActive(true);
                }
            }
        }
    }
}
