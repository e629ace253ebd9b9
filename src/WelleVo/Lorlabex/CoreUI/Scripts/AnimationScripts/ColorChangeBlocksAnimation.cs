/*
 * Updates a block's visuals after its model block type has taken a new color, in one of two ways.
 * OnColorChangeCubePaint queues a fade item on the level's animation queue. When that item starts,
 * it copies the current sprite onto the front decor overlay, repaints the block underneath, and
 * plays particles and a sound. When it ends, it hides the overlay. OnColorChangeBlocks instead
 * spawns a paintbrush or skill prefab and repaints from its callback. Both paths end in
 * PaintCubeToNewColor, which picks a helper by block type family; the helpers swap sprites and
 * colors taken from BoardUi tables indexed by color number.
 */
using System.Collections;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    public class ColorChangeBlocksAnimation
    {
        /// <summary>
        /// Every method reads its board UI, animation queue, booster UI and audio manager through
        /// this level manager.
        /// </summary>
        public LevelManager CurrentLevelManager;

        public ColorChangeBlocksAnimation(LevelManager levelManager)
        {
            CurrentLevelManager = levelManager;
        }

        /// <summary>
        /// Queues the animated repaint of one block. Nothing on screen changes until the queue
        /// starts the item.
        /// </summary>
        public void OnColorChangeCubePaint(BlockSpace blockSpace)
        {
            var boardUi = CurrentLevelManager.CurrentBoardUi;
            var blockSpaceUiGrid = boardUi.CurrentBlockSpaceUiGrid;
            // The block UI is captured now, but both callbacks re-read its model's current space
            // when they run, so a block that moved in the meantime is repainted where it is.
            var currentBlockUi = blockSpaceUiGrid[blockSpace.X, blockSpace.Y].CurrentBlockUi;

            // Shared by both callbacks. It is set when the item starts, after the repaint, and
            // compared when it ends.
            var finalSpriteName = string.Empty;

            // The item is named from the block UI's name, and it animates the front decor overlay.
            var animationItem = AnimationItemFactory.CreateStopBasedAnimation(currentBlockUi.name + "cpp1", WelleVo.MatchEngine.Libs.AutoMotion.Scripts.Auto.FadeTo(currentBlockUi.FrontBlockDecor, 1, 0, 0.8f, WelleVo.MatchEngine.Libs.AutoMotion.Scripts.EaseType.SineOut));
            animationItem.OnAnimationStarted += () =>
            {
                // The block may have left the board between queueing and starting; in that case
                // nothing is shown or repainted.
                if (currentBlockUi.BlockObject.CurrentBlockSpace == null)
                    return;
                // The overlay takes the old sprite at full white before the repaint. The new
                // sprite is then drawn beneath it while the overlay fades.
                currentBlockUi.FrontBlockDecor.sprite = currentBlockUi.BlockSprite.sprite;
                currentBlockUi.FrontBlockDecor.gameObject.SetActive(true);
                currentBlockUi.FrontBlockDecor.color = UnityEngine.Color.white;
                // Uses the block's current space rather than the method's parameter, because the
                // block may have moved.
                PaintCubeToNewColor(currentBlockUi.BlockObject.CurrentBlockSpace, blockSpaceUiGrid, boardUi);
                finalSpriteName = currentBlockUi.BlockSprite.sprite.name;
                currentBlockUi.CreateParticleUi(true);
                currentBlockUi.CurrentParticleUi.InitCCCParticles().ColorChangeParticle.Play();
                CurrentLevelManager.CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ItemColorChangingCubeClip);
            };
            animationItem.OnAnimationEnded += () =>
            {
                // Same guard as at start. A removed block's overlay and particles are left
                // untouched.
                if (currentBlockUi.BlockObject.CurrentBlockSpace == null)
                    return;
                // If the sprite changed again after this item's repaint, its name no longer
                // matches, and the overlay is left as it is instead of being hidden.
                if (finalSpriteName == currentBlockUi.BlockSprite.sprite.name)
                {
                    currentBlockUi.FrontBlockDecor.color = UnityEngine.Color.white;
                    currentBlockUi.FrontBlockDecor.gameObject.SetActive(false);
                }
                if (currentBlockUi.CurrentParticleUi != null)
                    currentBlockUi.CurrentParticleUi.StopCCCParticles();

            };
            animationItem.AnimationItemType = AnimationItemType.MoveDown;
            CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationItem);
        }


        /// <summary>
        /// Coroutine that hides the front decor overlay after a random wait. For example, when
        /// NextFloat returns 0.5, the wait is 1 + 0.5 × 2 = 2 seconds.
        /// </summary>
        public IEnumerator DeactivateDelayer(BlockUi currentBlockUi)
        {
            yield return new UnityEngine.WaitForSeconds(1 + Statistics.NextFloat() * 2f);
            if (currentBlockUi != null)
            {
                currentBlockUi.FrontBlockDecor.color = UnityEngine.Color.white;
                currentBlockUi.FrontBlockDecor.gameObject.SetActive(false);
            }
            yield return null;
        }

        /// <summary>
        /// Repaints a block's UI to match the block type now stored in the model at that space. The
        /// model must therefore be updated before this runs. Types not listed in the switch fall
        /// through without any visual change.
        /// </summary>
        private static void PaintCubeToNewColor(BlockSpace blockSpace, BlockSpaceUiGrid currentBlockSpaceUiGrid, BoardUi currentBoardUi)
        {
            var blockUi = currentBlockSpaceUiGrid[blockSpace.X, blockSpace.Y].CurrentBlockUi;
            var blockType = blockSpace.CurrentBlock.BlockType;
            switch (blockType)
            {
                case BlockType.SolidColor1:
                case BlockType.SolidColor2:
                case BlockType.SolidColor3:
                case BlockType.SolidColor4:
                case BlockType.SolidColor5:
                case BlockType.SolidColor6:
                    // AsColorNo turns the type into the color index that the helpers use to index
                    // the BoardUi sprite and color tables.
                    UpdateColor(blockUi, blockType.AsColorNo(), currentBoardUi);
                    break;

                case BlockType.YellowLegoBlock:
                case BlockType.YellowLegoBlock2:
                case BlockType.YellowLegoBlock3:
                case BlockType.YellowLegoBlock4:
                case BlockType.YellowLegoBlock5:
                case BlockType.RedLegoBlock:
                case BlockType.RedLegoBlock2:
                case BlockType.RedLegoBlock3:
                case BlockType.RedLegoBlock4:
                case BlockType.RedLegoBlock5:
                case BlockType.BlueLegoBlock:
                case BlockType.BlueLegoBlock2:
                case BlockType.BlueLegoBlock3:
                case BlockType.BlueLegoBlock4:
                case BlockType.BlueLegoBlock5:
                case BlockType.GreenLegoBlock:
                case BlockType.GreenLegoBlock2:
                case BlockType.GreenLegoBlock3:
                case BlockType.GreenLegoBlock4:
                case BlockType.GreenLegoBlock5:
                case BlockType.PurpleLegoBlock:
                case BlockType.PurpleLegoBlock2:
                case BlockType.PurpleLegoBlock3:
                case BlockType.PurpleLegoBlock4:
                case BlockType.PurpleLegoBlock5:
                case BlockType.OrangeLegoBlock:
                case BlockType.OrangeLegoBlock2:
                case BlockType.OrangeLegoBlock3:
                case BlockType.OrangeLegoBlock4:
                case BlockType.OrangeLegoBlock5:
                    // Lego blocks pass the full type, because the numbered variant, not just the
                    // color, selects the sprite.
                    UpdateColorLegoColor(blockUi, blockType, currentBoardUi);
                    break;

                case BlockType.YellowCandyJarBlock:
                case BlockType.RedCandyJarBlock:
                case BlockType.BlueCandyJarBlock:
                case BlockType.GreenCandyJarBlock:
                case BlockType.PurpleCandyJarBlock:
                case BlockType.OrangeCandyJarBlock:
                    UpdateCandyJarColor(blockUi, blockType, currentBoardUi);
                    break;

                case BlockType.TempMoveBombBlock1:
                case BlockType.TempMoveBombBlock2:
                case BlockType.TempMoveBombBlock3:
                case BlockType.TempMoveBombBlock4:
                case BlockType.TempMoveBombBlock5:
                case BlockType.TempMoveBombBlock6:
                    // The move bomb helper casts the block object to MoveBombBlock, so it is
                    // reached only for the move bomb types listed here.
                    UpdateMoveBombColor(blockUi, blockType.AsColorNo(), currentBoardUi);
                    break;

                case BlockType.MagicHat1:
                case BlockType.MagicHat2:
                case BlockType.MagicHat3:
                case BlockType.MagicHat4:
                case BlockType.MagicHat5:
                case BlockType.MagicHat6:
                    UpdateMagicHatColor(blockUi, blockType.AsColorNo(), currentBoardUi);
                    break;

                case BlockType.ColorChangingCube1:
                case BlockType.ColorChangingCube2:
                case BlockType.ColorChangingCube3:
                case BlockType.ColorChangingCube4:
                case BlockType.ColorChangingCube5:
                case BlockType.ColorChangingCube6:
                    UpdateColorChaningBlock(blockUi, blockType.AsColorNo(), currentBoardUi);
                    break;
            }
        }

        /// <summary>
        /// Repaints through the paintbrush effect without using the animation queue. The skill
        /// prefab is used when the booster UI is in skill mode, and the paintbrush prefab
        /// otherwise. The prefab is spawned at the world origin.
        /// </summary>
        public void OnColorChangeBlocks(BlockSpace blockSpace)
        {
            var boardUi = CurrentLevelManager.CurrentBoardUi;
            var blockSpaceUiGrid = boardUi.CurrentBlockSpaceUiGrid;
            var prefab = CurrentLevelManager.CurrentBoosterManagerUi.IsSkill ? CurrentLevelManager.CurrentBoosterManagerUi.ShinSkillPrefab : CurrentLevelManager.CurrentBoosterManagerUi.PaintbrushAnimationPrefab;
            var anim = UnityEngine.Object.Instantiate(prefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
            var paintbrush = new PaintbrushAnimation(CurrentLevelManager.CurrentBoosterManagerUi, anim, blockSpace);
            // The grid and board UI passed to the repaint were read when this method was called,
            // not when the callback runs.
            paintbrush.Play(() => { PaintCubeToNewColor(blockSpace, blockSpaceUiGrid, boardUi); });
        }

        /// <summary>
        /// Swaps in the magic hat front sprite for the color and sets the matching soft explosion
        /// color.
        /// </summary>
        private static void UpdateMagicHatColor(BlockUi target, int colorNo, BoardUi currentBoardUi)
        {
            target.BlockSprite.sprite = currentBoardUi.MagicHatFronts[colorNo];
            target.SoftExplosionColor = currentBoardUi.ExplosionColors[colorNo];
        }

        private static void UpdateCandyJarColor(BlockUi target, BlockType blockType, BoardUi currentBoardUi)
        {

        }

        /// <summary>
        /// Sets the move bomb sprite and colors, then redraws the remaining move count in the newly
        /// picked score color.
        /// </summary>
        private static void UpdateMoveBombColor(BlockUi target, int colorNo, BoardUi currentBoardUi)
        {
            target.BlockSprite.sprite = currentBoardUi.MoveBombs[colorNo];
            target.SoftExplosionColor = currentBoardUi.ExplosionColors[colorNo];
            target.ScoreColor = currentBoardUi.GetRandomCharColor(colorNo);

            // The count is read from the model, so the number shown is unchanged; only its color
            // follows the new color.
            var moveCount = ((MoveBombBlock)target.BlockObject).MoveCountToExplode;
            target.CurrentNumberDisplayer.UpdateText(moveCount.AsString(), target.ScoreColor, 1f);
        }

        /// <summary>
        /// Maps a Lego type to its color's sprite array. The unsuffixed type uses index 0 and
        /// suffix n uses index n − 1, so RedLegoBlock3 maps to RedLego[2].
        /// </summary>
        private static void UpdateColorLegoColor(BlockUi target, BlockType blockType, BoardUi currentBoardUi)
        {
            switch (blockType)
            {
                case BlockType.YellowLegoBlock:
                    target.BlockSprite.sprite = currentBoardUi.YellowLego[0];
                    break;
                case BlockType.YellowLegoBlock2:
                    target.BlockSprite.sprite = currentBoardUi.YellowLego[1];
                    break;
                case BlockType.YellowLegoBlock3:
                    target.BlockSprite.sprite = currentBoardUi.YellowLego[2];
                    break;
                case BlockType.YellowLegoBlock4:
                    target.BlockSprite.sprite = currentBoardUi.YellowLego[3];
                    break;
                case BlockType.YellowLegoBlock5:
                    target.BlockSprite.sprite = currentBoardUi.YellowLego[4];
                    break;
                case BlockType.RedLegoBlock:
                    target.BlockSprite.sprite = currentBoardUi.RedLego[0];
                    break;
                case BlockType.RedLegoBlock2:
                    target.BlockSprite.sprite = currentBoardUi.RedLego[1];
                    break;
                case BlockType.RedLegoBlock3:
                    target.BlockSprite.sprite = currentBoardUi.RedLego[2];
                    break;
                case BlockType.RedLegoBlock4:
                    target.BlockSprite.sprite = currentBoardUi.RedLego[3];
                    break;
                case BlockType.RedLegoBlock5:
                    target.BlockSprite.sprite = currentBoardUi.RedLego[4];
                    break;
                case BlockType.BlueLegoBlock:
                    target.BlockSprite.sprite = currentBoardUi.BlueLego[0];
                    break;
                case BlockType.BlueLegoBlock2:
                    target.BlockSprite.sprite = currentBoardUi.BlueLego[1];
                    break;
                case BlockType.BlueLegoBlock3:
                    target.BlockSprite.sprite = currentBoardUi.BlueLego[2];
                    break;
                case BlockType.BlueLegoBlock4:
                    target.BlockSprite.sprite = currentBoardUi.BlueLego[3];
                    break;
                case BlockType.BlueLegoBlock5:
                    target.BlockSprite.sprite = currentBoardUi.BlueLego[4];
                    break;
                case BlockType.GreenLegoBlock:
                    target.BlockSprite.sprite = currentBoardUi.GreenLego[0];
                    break;
                case BlockType.GreenLegoBlock2:
                    target.BlockSprite.sprite = currentBoardUi.GreenLego[1];
                    break;
                case BlockType.GreenLegoBlock3:
                    target.BlockSprite.sprite = currentBoardUi.GreenLego[2];
                    break;
                case BlockType.GreenLegoBlock4:
                    target.BlockSprite.sprite = currentBoardUi.GreenLego[3];
                    break;
                case BlockType.GreenLegoBlock5:
                    target.BlockSprite.sprite = currentBoardUi.GreenLego[4];
                    break;
                case BlockType.PurpleLegoBlock:
                    target.BlockSprite.sprite = currentBoardUi.PurpleLego[0];
                    break;
                case BlockType.PurpleLegoBlock2:
                    target.BlockSprite.sprite = currentBoardUi.PurpleLego[1];
                    break;
                case BlockType.PurpleLegoBlock3:
                    target.BlockSprite.sprite = currentBoardUi.PurpleLego[2];
                    break;
                case BlockType.PurpleLegoBlock4:
                    target.BlockSprite.sprite = currentBoardUi.PurpleLego[3];
                    break;
                case BlockType.PurpleLegoBlock5:
                    target.BlockSprite.sprite = currentBoardUi.PurpleLego[4];
                    break;
                case BlockType.OrangeLegoBlock:
                    target.BlockSprite.sprite = currentBoardUi.OrangeLego[0];
                    break;
                case BlockType.OrangeLegoBlock2:
                    target.BlockSprite.sprite = currentBoardUi.OrangeLego[1];
                    break;
                case BlockType.OrangeLegoBlock3:
                    target.BlockSprite.sprite = currentBoardUi.OrangeLego[2];
                    break;
                case BlockType.OrangeLegoBlock4:
                    target.BlockSprite.sprite = currentBoardUi.OrangeLego[3];
                    break;
                case BlockType.OrangeLegoBlock5:
                    target.BlockSprite.sprite = currentBoardUi.OrangeLego[4];
                    break;
            }
            // Runs for every type passed in, even one the switch does not match, whose sprite is
            // then left unchanged.
            target.SoftExplosionColor = currentBoardUi.ExplosionColors[blockType.AsColorNo()];
        }

        /// <summary>
        /// Plain color block repaint. The sprite is a random variant for the color, and it is also
        /// stored as OldBlockSprite. The cube explosion color and the score color are random picks
        /// for the color, so two repaints to the same color can look different.
        /// </summary>
        public static void UpdateColor(BlockUi target, int colorNo, BoardUi currentBoardUi)
        {
            target.BlockSprite.sprite = currentBoardUi.GetRandomBlockColorSprite(colorNo);
            target.OldBlockSprite = target.BlockSprite.sprite;
            target.SoftExplosionColor = currentBoardUi.ExplosionColors[colorNo];
            target.CubeExplosionColor = currentBoardUi.GetRandomCubeExplodeColor(colorNo);
            target.ScoreColor = currentBoardUi.GetRandomCharColor(colorNo);
        }

        /// <summary>
        /// Like UpdateColor, but it takes the dedicated changing-block sprite for the color and
        /// leaves OldBlockSprite as it was.
        /// </summary>
        public static void UpdateColorChaningBlock(BlockUi target, int colorNo, BoardUi currentBoardUi)
        {
            target.BlockSprite.sprite = currentBoardUi.GetChangingBlockColorSprite(colorNo);
            target.SoftExplosionColor = currentBoardUi.ExplosionColors[colorNo];
            target.CubeExplosionColor = currentBoardUi.GetRandomCubeExplodeColor(colorNo);
            target.ScoreColor = currentBoardUi.GetRandomCharColor(colorNo);
        }
    }
}
