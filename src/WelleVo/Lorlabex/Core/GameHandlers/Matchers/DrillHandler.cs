/*
 * Runs the drill booster's turn step on the cell stored in the turn context. Explosive blocks
 * (bucket, TNT, rotor) are handed to their own handlers, which clear them. Other blocks are
 * removed with the drill as the reason, collected for their goal and scored as one block. Touch is
 * switched off before any change, and the step returns true on every path.
 */
using System.Collections.Generic;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts;

namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
    /// <summary>
    /// Turn step for the drill booster, which breaks the block of one cell: a cube is collected,
    /// a rotor, TNT or bucket goes off. The touch comes back when the drill's animation ends.
    /// </summary>
    public class DrillHandler : GameHandler
    {
        public override bool HandleGame(Board board, TurnSessionContext context)
        {
            // The as cast gives null when the key holds something other than a BlockSpace.
            BlockSpace blockSpace = context[TurnSessionContextKeys.DrillBoosterUsedAt] as BlockSpace;
            if (blockSpace == null || !blockSpace.HasBlock())
            {
                // With no target, nothing changes, touch is left as it was, and the step still
                // reports true.
                return true;
            }
            BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
            var point = new BlockSpacePoint(blockSpace, grid);
            board.IsUserInteractionEnabled = false;
            Block block = blockSpace.CurrentBlock;
            if (block is BucketBlock || block is TntBlock || block is RotorBlock)
            {
                // Reported as not removed, since the block's own handler clears it rather than
                // RemoveBlock.
                board.TriggerExplodeDrillBlockEvents(point, false);
                if (block is BucketBlock)
                {
                    BucketBlockHandler.CollectToBucket(blockSpace, board, context, false, true);
                }
                else if (block is TntBlock)
                {
                    TntBlockHandler.ExplodeTntBlockSpace(new List<BlockSpace> { blockSpace }, board, context, false, true, true);
                }
                else
                {
                    RotorHandler.ExplodeRotor(blockSpace, board, context, false, true);
                }
                // No score is added on this path, unlike the ordinary blocks below.
                return true;
            }
            // Goal and type are read before RemoveBlock runs, so the collect item describes the
            // block as it was drilled.
            CollectGoal collectGoal = block.AsCollectGoal();
            BlockType blockType = block.AsBlockType();
            bool removed = block.RemoveBlock(context, grid, board, ExplodeReason.Drill);
            board.TriggerExplodeDrillBlockEvents(point, removed);
            // A magic hat is collected even when RemoveBlock returns false; a block with no goal
            // is never collected.
            if ((removed || block is MagicHatBlock) && collectGoal != CollectGoal.None)
            {
                board.TriggerCollectEvents(context, new List<CollectItem> { new CollectItem(collectGoal, blockSpace, 0, 0, blockType) }, true);
            }
            // Score for a single block is added even when RemoveBlock removed nothing.
            board.TriggerAddScore(Algorithms.ScoreCalculator.Calculate(1), point, true);
            return true;
        }
    }
}
