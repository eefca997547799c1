/*
 * Serializable music settings for a scene: start at once, stopping allowed, and the file path.
 */
using System;

namespace Priralio.VBook{
    
    [Serializable]
    public class VBookSceneMusic
    {
        public bool musicAtStart = false;
        public bool musicStopAllowed = false;
        public string musicPath = string.Empty;
    }
}
