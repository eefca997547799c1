/*
 * Holds the prefab, its parent and the list of spawned points that subclasses fill. It gives them
 * a way to orient a point and to destroy every tracked point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Priralio.VBook.InfoPoint{
    public class InfoPointBase : MonoBehaviour
    {
        [Header("VBook")]
        [SerializeField] protected StringVariableSO vboPath;

        [Header("Prefab")]
        [SerializeField] protected GameObject infoPointPrefab;
        [SerializeField] protected Transform infoPointParent;

        protected List<GameObject> infoPoints = new List<GameObject>();

        public void RotateInfoPointTowards(Vector3 targetPoint, GameObject infoPoint)
        {
            // The direction is negated so the point's forward axis faces away from the target:
            // with the origin as target, a point at (0,0,5) gets forward (0,0,5), i.e. +z.
            Quaternion rotation = Quaternion.LookRotation(-(targetPoint-infoPoint.transform.position));
            infoPoint.transform.rotation = rotation;
        }

        public virtual void DeleteInfoPoints(){
            for (int i = 0; i < infoPoints.Count; i++)
            {
                Destroy(infoPoints[i]);
            }
            // Clearing after the loop keeps the list from holding destroyed objects.
            infoPoints.Clear();
        }
    }
}
