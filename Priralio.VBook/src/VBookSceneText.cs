/*
 * Serializable text content of a scene, with an audio book path and a canvas image path.
 */
using System;

namespace Priralio.VBook{
    [Serializable]
    public class VBookSceneText
    {
        public string sceneText = string.Empty;
        public string audioBookPath = string.Empty;

        //canvas image property
        public string canvasImage = string.Empty;
    }
}
