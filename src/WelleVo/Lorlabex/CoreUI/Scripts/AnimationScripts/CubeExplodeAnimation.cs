/*
 * Destroys the block views of a list of board cells and runs their destroy animations, either
 * through the animation queue or right away. The one-argument overload always takes the immediate
 * path. With queuing, items go to a caller-given queue if one is passed, or else to the level's
 * queue manager.
 */
namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    using WelleVo.Lorlabex.Core;
    using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
    using WelleVo.MatchEngine.Libs.Tasks;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Block explosion animations.
    /// </summary>
    public class CubeExplodeAnimation
    {
        /// <summary>
        /// current active levelManager
        /// </summary>
        public LevelManager CurrentLevelManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="levelManager"></param>
        public CubeExplodeAnimation(LevelManager levelManager)
        {
            this.CurrentLevelManager = levelManager;
        }

        #region Explode Block...

        /// <summary>
        /// Explode Blocks
        /// </summary>
        /// <param name="blocksToBeExploded">blocks to be exploded</param>
        public virtual void OnExplodeBlocks(List<BlockSpace> blocksToBeExploded)
        {
            // Passing false means these explosions play at once instead of waiting their turn in
            // the queue.
            this.OnExplodeBlocks(blocksToBeExploded, false);
        }

        /// <summary>
        /// Explode Blocks
        /// </summary>
        /// <param name="blocksToBeExploded">blocks to be exploded</param>
        /// <param name="queue">a boolean to queue.</param>
	    public virtual void OnExplodeBlocks(List<BlockSpace> blocksToBeExploded, bool queue, Queue<AnimationItem> optionalQueue = null)
	    {
	        // A null or empty list does nothing.
	        if (blocksToBeExploded == null || blocksToBeExploded.Count == 0)
	        {
	            return;
	        }

			var grid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
            for (var i = 0; i < blocksToBeExploded.Count; i++)
            {
                var bs = blocksToBeExploded[i];
				var element = grid [bs.X, bs.Y];

				if (queue) 
				{
					// The returned destroy item is tagged as Explode. A given optionalQueue
					// receives it instead of the main queue, so the caller can start that queue
					// later.
					var animationItem = element.DestroyCurrentBlockUi(true, true);
					animationItem.AnimationItemType = AnimationItemType.Explode;
					if (optionalQueue != null)
					{
						optionalQueue.Enqueue(animationItem);
					}
					else
					{
						CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationItem);
					}
				}
				else
				{
					var currentAnimationItem = element.DestroyCurrentBlockUi(true, true);
					// Here the item is played in a scene-lifetime task outside the queue. Its
					// ended events are fired from the task's Finished handler, whether or not the
					// task was stopped manually.
					var task = new Task (currentAnimationItem.Play (), false, WelleVo.MatchEngine.Libs.Tasks.LifeTime.Scene);
					task.Finished += (bool manual, Task finishedTask) => 
					{
						currentAnimationItem.TriggerAnimationEndedEvents ();
					};
					task.Start ();
				}
            }
        }

        #endregion
    }
}
