/*
 * Asset holding the current scene as an observable, so listeners react when it is replaced.
 */
using Priralio.Utility;
using UnityEngine;

namespace Priralio.VBook
{
    [CreateAssetMenu(fileName ="VBookScene",menuName = "VBook/Scene")]
    public class VBookSceneSO : ScriptableObject
    {
        public Observable<VBookScene> scene;
    }
}
