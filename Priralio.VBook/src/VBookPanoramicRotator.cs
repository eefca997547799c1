/*
 * On each scene change, resets the attached rotator and turns its rotation on or off from the new
 * scene's isRotating flag, so each scene starts from the reset orientation.
 */
using Priralio.Utility;
using UnityEngine;

namespace Priralio.VBook
{
    [RequireComponent(typeof(Rotator))]
    public class VBookPanoramicRotator :MonoBehaviour
    {
        [SerializeField] private VBookSceneSO vbookSceneSO = null;

        private Rotator rotator;

        private void Awake()
        {
            // RequireComponent ensures a Rotator is present, and Awake runs before OnEnable, so
            // the rotator is found before any scene change can arrive.
            rotator = GetComponent<Rotator>();
        }

        private void OnEnable()
        {
            vbookSceneSO.scene.AddListener(OnSceneChanged);
        }

        private void OnDisable()
        {
            vbookSceneSO.scene.RemoveListener(OnSceneChanged);
        }

        private void OnSceneChanged(VBookScene _)
        {
            InitializeVbookSceneRotation();
        }

        private void InitializeVbookSceneRotation()
        {
            rotator.ResetRotation();
            rotator.SetIsRotating(vbookSceneSO.scene.Value.isRotating);
        }
    }
}
