/*
 * Wraps a two-dimensional array of cell views so they can be read and written by coordinates or by
 * a BlockSpacePoint. The array reference itself is stored, so writes through either indexer change
 * the caller's array, and the lengths are read once at construction.
 */
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class BlockSpaceUiGrid
    {
        public readonly int XLength;
        public readonly int YLength;
        private readonly BlockSpaceUi[,] _blockSpaceUiGrid;

        public BlockSpaceUiGrid(BlockSpaceUi[,] blockSpaceUiGrid)
        {
            _blockSpaceUiGrid = blockSpaceUiGrid;
            XLength = blockSpaceUiGrid.GetLength(0);
            YLength = blockSpaceUiGrid.GetLength(1);
        }

        public BlockSpaceUi this[int x, int y]
        {
            get { return _blockSpaceUiGrid[x, y]; }
            set { _blockSpaceUiGrid[x, y] = value; }
        }
        public BlockSpaceUi this[BlockSpacePoint node]
        {
            get { return _blockSpaceUiGrid[node.X, node.Y]; }
            set { _blockSpaceUiGrid[node.X, node.Y] = value; }
        }
        
    }
}
