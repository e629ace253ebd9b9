/*
 * Moves a brush object over 0.3 seconds, with quad-out easing, to the screen position of one board
 * cell. It then runs the caller's callback and destroys the brush. The coroutine is started on the
 * booster manager UI, which also supplies the cell grid.
 */
using System;
using System.Collections;
using UnityEngine;
using WelleVo.Lorlabex.Core;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    /// <summary>
    /// The paintbrush flying to the cell it paints; when it gets there the painting runs and the
    /// brush goes.
    /// </summary>
    public class PaintbrushAnimation
    {
        private readonly BoosterManagerUi _boosterManagerUi;
        private readonly GameObject _brush;
        private readonly BlockSpace _blockSpace;

        public PaintbrushAnimation(BoosterManagerUi boosterManagerUi, GameObject brush, BlockSpace blockSpace)
        {
            _boosterManagerUi = boosterManagerUi;
            _brush = brush;
            _blockSpace = blockSpace;
        }

        public void Play(Action onPainted)
        {
            // The coroutine runs on the booster manager UI's StartCoroutine, so it lives only as
            // long as that object.
            _boosterManagerUi.StartCoroutine(Fly(onPainted));
        }

        private IEnumerator Fly(Action onPainted)
        {
            // The target is read once, at the start, from the UI cell at the block space's X and
            // Y.
            Vector3 target = _boosterManagerUi.CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[_blockSpace.X, _blockSpace.Y].transform.position;
            yield return _brush.transform.MoveTo(target, 0.3f, EaseType.QuadOut);
            // The painting callback runs before the brush is destroyed, and only after the move
            // completes.
            onPainted();
            UnityEngine.Object.Destroy(_brush);
        }
    }
}
