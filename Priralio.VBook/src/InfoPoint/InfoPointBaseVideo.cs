/*
 * Base for spawners that place a point from a video file path.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Priralio.VBook.InfoPoint{
    public abstract class InfoPointBaseVideo : InfoPointBase
    {
        public abstract Task InstantiateInfoPoint(Vector3 position, string filePath);

    }
}
