/*
 * Serializable record that places one media file at a position in a scene.
 */
using System;
using UnityEngine;

namespace Priralio.VBook{
    [Serializable]
    public class VBookInfoPoint
    {
        public Vector3 position = Vector3.zero;
        public string multimediaPath = string.Empty;
    }
}
