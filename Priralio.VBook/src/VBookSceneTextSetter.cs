/*
 * Writes the current scene's text into a text field each time the shared scene value changes.
 */
using TMPro;
using UnityEngine;

namespace Priralio.VBook
{
    public class VBookSceneTextSetter :MonoBehaviour
    {
        [SerializeField] private VBookSceneSO vbookSceneSO;
        [SerializeField] private TMP_Text sceneText;

        private void OnEnable()
        {
            // Subscribed in OnEnable and removed in OnDisable, so only an enabled instance updates
            // its text.
            vbookSceneSO.scene.AddListener(OnSceneChanged);
        }

        private void OnDisable()
        {
            vbookSceneSO.scene.RemoveListener(OnSceneChanged);
        }

        private void OnSceneChanged(VBookScene _)
        {
            SetVbookSceneText();
        }

        private void SetVbookSceneText()
        {
            sceneText.text = vbookSceneSO.scene.Value.sceneText.sceneText;
        }
    }
}
