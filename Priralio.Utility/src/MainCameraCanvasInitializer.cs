/*
 * On Awake, makes the scene's main camera, found by the MainCamera tag, the canvas's world camera.
 */
using UnityEngine;

namespace Priralio.Utility
{
    public class MainCameraCanvasInitializer : MonoBehaviour
    {
        [SerializeField] private Canvas canvas;

        void Awake()
        {
            canvas.worldCamera = Camera.main;
        }
    }
}
