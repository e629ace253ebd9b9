using System.Linq;
using FendeNor.Lorlabex.Core.BoosterOperations;
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Boosters
{
    /// <summary>
    /// The paintbrush booster (or the skill that works like it): once chosen, the next touch on
    /// a cube picks the cube to paint (its first step); the paintbrush dialog then offers the
    /// board's other colours (its second step), and the colour chosen paints the cube.
    /// </summary>
    public class PaintbrushBooster
    {
        public LevelManager CurrentLevelManager;

        private GameObject _dialog;
        private BlockSpacePoint _cube;

        /// <summary>
        /// As the other boosters, none in stock opens the buy dialog; a skill needs none.
        /// </summary>
        public void PaintbrushBoosterButtonTapped(bool isSkill)
        {
            if (isSkill || CurrentLevelManager.CurrentBoosterManagerUi.BoosterCountCheckAndOpenBuyWindow(BoosterType.Paintbrush))
            {
                CurrentLevelManager.CurrentBoosterManagerUi.EnterBoosterUseState(BoosterType.Paintbrush, isSkill);
            }
        }

        /// <summary>
        /// A touch that is not on a plain cube is let go.
        /// </summary>
        public void CubeChosen(BlockSpacePoint point)
        {
            BlockSpaceGrid grid = CurrentLevelManager.CurrentLevel.CurrentBoard.CurrentBlockSpaceGrid;
            BlockType own = grid[point].HasBlock() ? grid[point].CurrentBlock.BlockType : BlockType.Empty;
            if (own < BlockType.SolidColor1 || own > BlockType.SolidColor6)
            {
                return;
            }
            _cube = point;
            BoosterManagerUi boosters = CurrentLevelManager.CurrentBoosterManagerUi;
            if (_dialog != null)
            {
                Object.Destroy(_dialog);
            }
            _dialog = new GameObject("PaintbrushDialog");
            _dialog.transform.SetParent(boosters.transform, false);
            var colours = Enumerable.Range(0, grid.XLength).SelectMany(x => Enumerable.Range(0, grid.YLength).Select(y => grid[x, y]))
                .Where(bs => bs.HasBlock() && bs.CurrentBlock.BlockType >= BlockType.SolidColor1 && bs.CurrentBlock.BlockType <= BlockType.SolidColor6)
                .Select(bs => bs.CurrentBlock.BlockType).Where(type => type != own).Distinct().OrderBy(type => type);
            foreach (BlockType colour in colours)
            {
                var button = new GameObject("Paint " + colour).AddComponent<Button>();
                button.transform.SetParent(_dialog.transform, false);
                button.image.sprite = CurrentLevelManager.CurrentBoardUi.GetRandomBlockColorSprite(colour.AsColorNo());
                BlockType paint = colour;
                button.onClick.AddListener(() => Paint(paint));
            }
            boosters.CurrentBoosterDescriptor.Show(BoosterType.PaintbrushStep2);
            boosters.ShowPaintbrushDialog(_dialog);
        }

        private void Paint(BlockType colour)
        {
            Object.Destroy(_dialog);
            BoosterManagerUi boosters = CurrentLevelManager.CurrentBoosterManagerUi;
            Board board = CurrentLevelManager.CurrentLevel.CurrentBoard;
            if (board.CurrentBoosterManager.BoosterUsedAt(BoosterType.Paintbrush, _cube, colour))
            {
                boosters.ExitBoosterUseState();
                boosters.UpdateBoosterCounts();
                new ColorChangeBlocksAnimation(CurrentLevelManager).OnColorChangeBlocks(board.CurrentBlockSpaceGrid[_cube]);
            }
        }
    }
}
