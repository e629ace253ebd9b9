/*
 * Tapping the button fades the board and puts the touch manager in vacuum mode. OnVacuumExplode
 * receives the exploded points. It queues the vacuum's run down one column, hands the points'
 * cells to the cube explosion controller, then queues touch to be enabled again. Run creates the
 * vacuum prefab at the column's last row, moves it linearly to row 0 over half a second and
 * destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FendeNor.Lorlabex.Core.BoosterOperations;
using UnityEngine;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Boosters
{
    /// <summary>
    /// The vacuum booster: once chosen, the next touch on the board picks the column it empties.
    /// Its animation runs down the column, the cubes it takes burst, and then the touch comes back.
    /// </summary>
    public class VacuumBooster
    {
        private readonly BoosterManagerUi _boosterManagerUi;

        public VacuumBooster(BoosterManagerUi boosterManagerUi)
        {
            _boosterManagerUi = boosterManagerUi;
        }

        public void Init()
        {
        }

        public void VacuumBoosterButtonTapped()
        {
            _boosterManagerUi.FadeBoard(_boosterManagerUi.VacuumBoosterButton, BoosterType.Vacuum);
            _boosterManagerUi.CurrentLevelManager.CurrentTouchManager.SwitchBooster(TouchManager.TouchState.VacuumBooster);
        }

        public void OnVacuumExplode(List<BlockSpacePoint> points)
        {
            LevelManager levelManager = _boosterManagerUi.CurrentLevelManager;
            BlockSpaceGrid grid = levelManager.CurrentLevel.CurrentBoard.CurrentBlockSpaceGrid;
            // With no points, no vacuum is shown, but the explosion call still gets an empty list
            // and touch is still queued to come back.
            if (points.Count > 0)
            {
                // Only the first point's X picks the column that the animation runs down.
                levelManager.CurrentAnimationQueueManager.Queue(AnimationItemFactory.CreateStopBasedAnimation("Vacuum", Run(points[0].X)));
            }
            // Each point is turned into its grid cell before being handed to the explosion
            // controller.
            levelManager.CubeExplodeAnimationController.OnExplodeBlocks(points.Select(p => grid[p]).ToList(), true);
            // Queued after the vacuum run, so touch returns only once the items ahead of it in the
            // queue are done.
            levelManager.CurrentAnimationQueueManager.Queue(AnimationItemFactory.CreateTouchEnableAnimation(levelManager));
        }

        private IEnumerator Run(int column)
        {
            BlockSpaceUiGrid grid = _boosterManagerUi.CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid;
            // The vacuum starts at row YLength - 1; with YLength 9 it moves from row 8 to row 0.
            GameObject vacuum = Object.Instantiate(_boosterManagerUi.VacuumAnimationPrefab, grid[column, grid.YLength - 1].transform.position, Quaternion.identity);
            yield return vacuum.transform.MoveTo(grid[column, 0].transform.position, 0.5f, EaseType.Linear);
            Object.Destroy(vacuum);
        }
    }
}
