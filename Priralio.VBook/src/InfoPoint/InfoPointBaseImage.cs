/*
 * Base for spawners that place a point from an already decoded texture.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Priralio.VBook.InfoPoint
{
    public abstract class InfoPointBaseImage : InfoPointBase
    {
        public abstract Task InstantiateInfoPoint(Vector3 position, Texture2D texture2D);
    }
}
