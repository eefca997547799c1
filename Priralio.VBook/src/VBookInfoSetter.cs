/*
 * Shows the book title, the current scene's title and a "current/total" scene index, and refreshes
 * all three whenever the shared scene value changes. OnDisable removes the handler that OnEnable
 * added, so scene changes made while the component is disabled are not applied here.
 */
using TMPro;
using UnityEngine;

namespace Priralio.VBook
{
    public class VBookInfoSetter :MonoBehaviour
    {
        [Header("VBook")]
        [SerializeField] private VBookModelSO vbookModelSO;
        [SerializeField] private VBookSceneSO vbookSceneSO;

        [Header("UI")]
        [SerializeField] private TMP_Text vbookTitle;
        [SerializeField] private TMP_Text sceneTitle;
        [SerializeField] private TMP_Text sceneIndex;

        private int sceneNumber;
        private int maxSceneNumber;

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
            SetVBookInfo();
        }

        private void SetVBookInfo()
        {
            // Both numbers are read before SetSceneIndex formats them; scene 3 of 12 shows "3/12".
            SetVbookTitle();
            GetMaxSceneNumber();
            SetSceneTitle();
            GetSceneNumber();
            SetSceneIndex();
        }

        private void SetSceneTitle()
        {
            sceneTitle.text = vbookSceneSO.scene.Value.sceneTitle;
        }

        private void SetVbookTitle()
        {
            vbookTitle.text = vbookModelSO.model.Value.vbookTitle;
        }

        private void GetMaxSceneNumber()
        {
            maxSceneNumber = vbookModelSO.model.Value.maxSceneNumber;
        }

        private void GetSceneNumber()
        {
            sceneNumber = vbookSceneSO.scene.Value.sceneNumber;
        }

        private void SetSceneIndex()
        {
            // The scene number comes as stored in the scene data, not from the scene manager's
            // zero-based index.
            sceneIndex.text = $"{sceneNumber}/{maxSceneNumber}";
        }
    }
}
