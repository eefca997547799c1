/*
 * Forwards next, previous and initial scene moves to the scene manager, and separately holds three
 * request flags. Each flag is raised on its own but is only cleared, together with the others, by
 * ResetSceneRequests. A raised request therefore stays raised until a reset, and several can be
 * raised at once.
 */
using UnityEngine;

namespace Priralio.VBook
{
    public class SceneStateHandler :MonoBehaviour
    {
        [Header("Scene")]
        [SerializeField] private VBookSceneManager vbookSceneManager = null;

        private bool requireInitialScene = false;
        private bool requireNextScene = false;
        private bool requirePreviousScene = false;

        public void NextScene()
        {
            vbookSceneManager.NextVbookScene();
        }

        public void PreviousScene()
        {
            vbookSceneManager.PreviousVbookScene();
        }

        public void InitialScene()
        {
            vbookSceneManager.InitialVBookScene();
        }

        /// <summary>
        /// True when the manager's current index points at the final scene of the loaded book.
        /// </summary>
        public bool IsLastScene()
        {
            return vbookSceneManager.HasReachedLastScene();
        }

        public bool IsNextSceneRequested() { return requireNextScene; }

        public bool IsPreviousSceneRequested() { return requirePreviousScene; }

        public bool IsInitialSceneRequested() { return requireInitialScene; }

        public void RequireNextScene()
        {
            requireNextScene = true;
        }

        public void RequirePreviousScene()
        {
            requirePreviousScene = true;
        }

        public void RequireInitialScene()
        {
            requireInitialScene = true;
        }

        /// <summary>
        /// Clears all three at once, so a caller handling one request also drops any other pending
        /// ones.
        /// </summary>
        public void ResetSceneRequests()
        {
            requireNextScene = false;
            requirePreviousScene = false;
            requireInitialScene = false;
        }
    }
}
