/*
 * Contract for spawning one media point from a file at a position, and for removing every spawned
 * point.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Priralio.VBook.InfoPoint
{
    public interface IInfoPointHandler
    {
        public Task CreateInfoPoint(string filePath, Vector3 position);
        public void DeleteInfoPoints();
    }
}
