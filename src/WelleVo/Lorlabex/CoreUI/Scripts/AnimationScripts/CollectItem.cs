/*
 * Bundles a collect goal with the board space it refers to, two integer distances that default to
 * zero, and a block type that defaults to Blocking, into one value that can be passed around
 * whole.
 */
using WelleVo.Lorlabex.Core;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    public struct CollectItem
    {
        public CollectGoal Goal;
        public BlockSpace BlockSpace;
        public int XDist;
        public int YDist;
        public BlockType BlockType;

        public CollectItem(CollectGoal goal, BlockSpace blockSpace, int xDist = 0, int yDist = 0, BlockType blockType = BlockType.Blocking)
        {
            Goal = goal;
            BlockSpace = blockSpace;
            XDist = xDist;
            YDist = yDist;
            BlockType = blockType;
        }
    }
}
