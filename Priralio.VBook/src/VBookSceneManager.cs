/*
 * Tracks the current scene index of the loaded book and publishes that scene to the shared scene
 * asset. When a new model is set, it restores the saved index for the book's id and publishes that
 * scene. Next and previous moves stay within the scene list, publish the new scene and save the
 * index; the initial move publishes scene 0 without saving.
 */
using KBCore.Refs;
using UnityEngine;

namespace Priralio.VBook
{
    public class VBookSceneManager : MonoBehaviour
    {
        [Header("VBook")]
        [SerializeField] private VBookModelSO vbookModelSO;
        [SerializeField] private VBookSceneSO vbookSceneSO;

        [Header("Storage")]
        [SerializeField,Self] private InterfaceRef<IVBookSceneLoader> vbookSceneLoader;
        [SerializeField, Self] private InterfaceRef<IVBookSceneSaver> vbookSceneSaver;

        int currentSceneIndex;

        private void OnValidate()
        {
            // Fills the Self-marked loader and saver references from components on this same game
            // object, so both interfaces must be implemented there.
            this.ValidateRefs();
        }

        private void OnEnable()
        {
            vbookModelSO.model.AddListener(OnModelChanged);
        }

        private void OnDisable()
        {
            vbookModelSO.model.RemoveListener(OnModelChanged);
        }

        private void OnModelChanged(VBookModel _)
        {
            LoadVbookSceneFromFile();
        }

        private void LoadVbookSceneFromFile()
        {
            LoadVbookScene();
            SetVbookScene();
        }

        private void LoadVbookScene()
        {
            currentSceneIndex = vbookSceneLoader.Value.LoadScene(vbookModelSO.model.Value.vbookID);
        }

        private void SaveVbookScene()
        {
            vbookSceneSaver.Value.SaveScene(vbookModelSO.model.Value.vbookID, currentSceneIndex);
        }

        private void SetVbookScene()
        {
            // The index must lie within the model's scene list for this lookup.
            vbookSceneSO.scene.Set(vbookModelSO.model.Value.data.vbookScenes[currentSceneIndex]);
        }

        public void NextVbookScene()
        {
            // With 5 scenes and index 3, 3 + 1 < 5, so the index moves to 4; at index 4 the call
            // does nothing.
            if ((currentSceneIndex + 1) < vbookModelSO.model.Value.data.vbookScenes.Count)
            {
                currentSceneIndex++;
                SetVbookScene();
                SaveVbookScene();
            }
        }

        public void PreviousVbookScene()
        {
            // At index 0 the call does nothing, so the index never goes negative here.
            if (currentSceneIndex > 0)
            {
                currentSceneIndex--;
                SetVbookScene();
                SaveVbookScene();
            }
        }

        public bool HasReachedLastScene()
        {
            return currentSceneIndex + 1 == vbookModelSO.model.Value.data.vbookScenes.Count;
        }

        public void InitialVBookScene()
        {
            currentSceneIndex = 0;
            // Not saved, so the stored index stays until the next next or previous move.
            SetVbookScene();
        }
    }
}
