/*
 * Spawns image info points. A JPEG path is checked, its bytes are read and decoded into a texture,
 * and a prefab copy is placed at the position, turned away from the world origin, and given that
 * texture. Each point goes into the base list, so DeleteInfoPoints can destroy its texture and
 * material before the base removes the objects.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Priralio.VBook.InfoPoint
{
    public class ImageInfoPointCreator : InfoPointBaseImage, IInfoPointHandler
    {
        /// <summary>
        /// Nothing here is awaited, so the read and decode run on the calling thread and the
        /// returned task is already complete.
        /// </summary>
        public async Task CreateInfoPoint(string filePath, Vector3 position)
        {
            // Other extensions are skipped silently, and the task still completes.
            if (FileFormatValidator.IsFileFormat(filePath, new string[] { ".jpg",".jpeg" }))
            {
                byte[] imageData = FileReader.GetBytesFromFile(filePath);

                Texture2D texture = GetTexture2D(imageData);

                InstantiateInfoPoint(position, texture);

                imageData = null;
            }
        }

        private Texture2D GetTexture2D(byte[] imageData)
        {
            // The 2x2 size is a placeholder, because LoadImage resizes the texture to the decoded
            // image.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(imageData);

            return texture;
        }

        public override Task InstantiateInfoPoint(Vector3 position, Texture2D texture2D)
        {
            GameObject infoPoint = Instantiate(infoPointPrefab, infoPointParent);
            infoPoint.transform.position = position;
            RotateInfoPointTowards(Vector3.zero, infoPoint);
            Renderer renderer = infoPoint.GetComponentInChildren<Renderer>();
            infoPoints.Add(infoPoint);

            // Reading renderer.material gives this point its own material copy, so points never
            // overwrite each other's texture.
            renderer.material.mainTexture = texture2D;
            return Task.CompletedTask;
        }

        public override void DeleteInfoPoints()
        {
            // Each point's own material copy and its texture go with the point, or they would stay
            // in memory.
            for (int i = 0; i < infoPoints.Count; i++)
            {
                Material material = infoPoints[i].GetComponentInChildren<Renderer>().material;
                Destroy(material.mainTexture);
                Destroy(material);
            }
            base.DeleteInfoPoints();
        }
    }
}
