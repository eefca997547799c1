/*
 * Spawns video info points. An MP4 path gets a prefab copy, placed and turned like image points,
 * and its child VideoPlayer is pointed at the file and prepared. Creation waits until the player
 * reports that it is prepared or that an error occurred, so callers spawning in order wait for
 * each video. The pending wait is kept in a field so that deleting the points can end it.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Video;

namespace Priralio.VBook.InfoPoint
{
    public class VideoInfoPointCreator : InfoPointBaseVideo, IInfoPointHandler
    {
        /// <summary>
        /// Only the latest wait is kept, and each call to WaitUntilPrepared replaces it.
        /// </summary>
        private TaskCompletionSource<bool> preparing;

        public async Task CreateInfoPoint(string filePath, Vector3 position)
        {
            if (FileFormatValidator.IsFileFormat(filePath, new string[] { ".mp4" }))
            {
                await InstantiateInfoPoint(position, filePath);
            }
        }

        public override async Task InstantiateInfoPoint(Vector3 position, string filePath)
        {
            GameObject infoPoint = Instantiate(infoPointPrefab, infoPointParent);
            VideoPlayer player = infoPoint.GetComponentInChildren<VideoPlayer>();

            infoPoint.transform.position = position;
            RotateInfoPointTowards(Vector3.zero, infoPoint);

            infoPoints.Add(infoPoint);
            
            // The player streams from this path rather than from a clip asset, so the absolute
            // path from the caller is used as given.
            player.url = filePath;
            player.Prepare();

            await WaitUntilPrepared(player);
        }

        public override void DeleteInfoPoints()
        {
            base.DeleteInfoPoints();
            // A destroyed player reports nothing, so the wait for the point being prepared ends here.
            preparing?.TrySetResult(false);
        }

        private Task WaitUntilPrepared(VideoPlayer videoPlayer)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            preparing = tcs;

            VideoPlayer.EventHandler onPrepared = null;
            onPrepared = (source) =>
            {
                // The handler removes itself so it runs at most once per wait.
                videoPlayer.prepareCompleted -= onPrepared;
                tcs.SetResult(true);
            };
            videoPlayer.prepareCompleted += onPrepared;
            // A file that can't be prepared ends the wait too, so the points after it still spawn.
            videoPlayer.errorReceived += (source, message) => tcs.TrySetResult(false);

            return tcs.Task;
        }
    }
}
