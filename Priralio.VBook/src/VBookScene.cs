/*
 * Serializable description of one scene: number, title, 360 image path, rotation and avatar flags,
 * text and music settings, and info points.
 */
using System;
using System.Collections.Generic;

namespace Priralio.VBook
{
    [Serializable]
    public class VBookScene
    {
        public int sceneNumber;
        public string sceneTitle = string.Empty;
        public string image360Path = string.Empty;
        public bool isRotating = false;
        public bool avatarMovement = false;
        public VBookSceneText sceneText;
        public VBookSceneMusic sceneMusic;
        /// <summary>
        /// Starts empty, so a scene with no entries spawns no points.
        /// </summary>
        public List<VBookInfoPoint> infoPoints = new List<VBookInfoPoint>();
    }
}
