/*
 * Rebuilds the info points whenever the observed scene changes. It listens only while enabled,
 * clears the handler's points, then creates one point per entry in the new scene, with each media
 * path under the app's persistent data folder. Points are created in order, each awaited before
 * the next. A counter of scene changes lets a running spawn loop see that a newer change has
 * begun.
 */
using System.IO;
using System.Threading.Tasks;
using KBCore.Refs;
using UnityEngine;

namespace Priralio.VBook.InfoPoint{
    public class InfoPointsInitializer: MonoBehaviour
    {
        [SerializeField] VBookSceneSO vbookSceneSO;
        [SerializeField] StringVariableSO vboPath;

        /// <summary>
        /// The handler is taken from this same object, so an image or video creator must sit beside
        /// this component.
        /// </summary>
        [SerializeField, Self] private InterfaceRef<IInfoPointHandler> infoPointHandler;

        private int sceneChanges;

        private void OnValidate() {
            SceneRefAttributeValidator.ValidateRefs(this);
        }

        void OnEnable()
        {
            vbookSceneSO.scene.AddListener(OnSceneChanged);
        }
        
        void OnDisable(){
            vbookSceneSO.scene.RemoveListener(OnSceneChanged);
        }

        /// <summary>
        /// The counter goes up before points are deleted, so an older loop stops at its next check
        /// instead of adding points after this clear.
        /// </summary>
        private async void OnSceneChanged(VBookScene _){
            sceneChanges++;
            infoPointHandler.Value.DeleteInfoPoints();
            await SpawnInfoPoints();
        }

        private async Task SpawnInfoPoints(){
            // A later scene change ends this loop, so it never goes on over the next scene's list.
            int sceneChange = sceneChanges;
            for (int i = 0; i < vbookSceneSO.scene.Value.infoPoints.Count && sceneChange == sceneChanges; i++)
            {
                await infoPointHandler.Value.CreateInfoPoint(Path.Combine(Application.persistentDataPath, vbookSceneSO.scene.Value.infoPoints[i].multimediaPath), vbookSceneSO.scene.Value.infoPoints[i].position);
            }
        }
    }
}
