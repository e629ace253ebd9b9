using System.Collections;
using UnityEngine;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    /// <summary>
    /// The rotor booster's train: it runs along the row from its first cell while the row's cubes
    /// burst as it passes, a step for each column it moves on (the board's train blocking events).
    /// When it has left the row, the touch comes back.
    /// </summary>
    public class TrainAnimation
    {
        private const float ColumnDuration = 0.05f;

        public LevelManager CurrentLevelManager;

        public TrainAnimation(LevelManager levelManager)
        {
            CurrentLevelManager = levelManager;
        }

        public void OnPlayTrainAnimation(BlockSpace first)
        {
            AnimationItem train = AnimationItemFactory.CreateEmptyAnimation();
            train.Name = "Train";
            train.DelayedCoroutine = Run(first);
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(train);
        }

        public void OnTrainBlocking(int columns)
        {
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(AnimationItemFactory.CreateBlockingAnimation(columns * ColumnDuration));
        }

        private IEnumerator Run(BlockSpace first)
        {
            BlockSpaceUiGrid grid = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
            Vector3 start = grid[first.X, first.Y].transform.position;
            Vector3 end = grid[grid.XLength - 1, first.Y].transform.position;
            GameObject train = Object.Instantiate(CurrentLevelManager.CurrentBoosterManagerUi.TrainBoosterPrefab, start, Quaternion.identity);
            // The run ends three columns past the row, as the board's last blocking step does.
            yield return train.transform.MoveTo(end + (end - start) / (grid.XLength - 1) * 3, (grid.XLength + 2) * ColumnDuration, EaseType.Linear);
            Object.Destroy(train);
            CurrentLevelManager.CurrentLevel.CurrentBoard.IsUserInteractionEnabled = true;
        }
    }
}
