/*
 * Finds groups of orthogonally adjacent cells that can match, either across the whole grid or
 * outward from one cell. FindAllPossibleMatchesBlockSpaces labels runs of equal component numbers
 * in scratch arrays and buckets the cells by label, while FindTouchingBlockSpaces flood-fills by
 * solid colour. The scratch arrays, dictionary and stack belong to the instance and are reset by
 * each call, so calls on one instance must not overlap.
 */
using System.Collections.Generic;
using System.Linq;
using WelleVo.Lorlabex.Core.Helpers;

namespace WelleVo.Lorlabex.Core.GameHandlers.Algorithms
{
    public class MatchCalculator
    {
        /// <summary>
        /// Holds the component numbers copied from the grid. All scratch arrays are 9 by 9, so
        /// every grid passed in must fit within that.
        /// </summary>
        private int[,] _m_matrix = new int[9, 9];
        /// <summary>
        /// Region label per cell, where 0 means unlabelled. Merges can leave gaps among the labels
        /// in use.
        /// </summary>
        private int[,] _m_region = new int[9, 9];
        /// <summary>
        /// Maps a region label to its cells. It is cleared at the start of each
        /// FindAllPossibleMatchesBlockSpaces call, while the lists that call returns are new each
        /// time.
        /// </summary>
        private Dictionary<int, List<BlockSpace>> _m_hashAllPossibleMatches = new Dictionary<int, List<BlockSpace>>(20);
        /// <summary>
        /// Shared by both single-cell searches, and each of them clears it before pushing its start
        /// cell.
        /// </summary>
        private Stack<BlockSpace> _m_stack = new Stack<BlockSpace>();
        private bool[,] _m_blockSpaceVisitMatrix = new bool[9, 9];

        /// <summary>
        /// Only the first block's CanBeMatchedWithSameColor is checked, so the argument order
        /// matters. Past that check, two blocks match when their solid colours are equal.
        /// </summary>
        public static bool MatchBlocks(Block blockToBeChecked, Block touchedBlock)
        {
            if (!blockToBeChecked.CanBeMatchedWithSameColor())
            {
                return false;
            }

            return blockToBeChecked.BlockType.AsSolidColor() == touchedBlock.BlockType.AsSolidColor();
        }

        /// <summary>
        /// Stops at the first non-null cell whose matchable block has a matchable direct neighbour
        /// of the same colour. A grid with no such cell gives false.
        /// </summary>
        public bool HasTouchingBlockSpaces(BlockSpaceGrid grid)
        {
            for (int i = 0; i < grid.XLength; i++)
            {
                for (int j = 0; j < grid.YLength; j++)
                {
                    if (grid[i, j] != null && HasTouchingBlockSpaces(grid[i, j], grid))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Zeroes both scratch arrays within the given bounds, which must not exceed 9 by 9.
        /// </summary>
        private void TmpArrayClear(int xLength, int yLength)
        {
            for (int i = 0; i < xLength; i++)
            {
                for (int j = 0; j < yLength; j++)
                {
                    _m_matrix[i, j] = 0;
                    _m_region[i, j] = 0;
                }
            }
        }

        /// <summary>
        /// Two-pass connected-component labelling: a cell joins the region of its left (x-1) or top
        /// (y-1) neighbour when their component numbers are equal. Labels are always handed to two
        /// cells at once, so a cell with no equal neighbour stays at 0 and every returned list has
        /// at least two cells.
        /// </summary>
        public List<List<BlockSpace>> FindAllPossibleMatchesBlockSpaces(BlockSpaceGrid grid)
        {
            _m_hashAllPossibleMatches.Clear();
            // New labels are ++lastRegion, so they start at 1 and 0 keeps meaning unlabelled.
            int lastRegion = 0;
            int maxX = grid.XLength;
            int maxY = grid.YLength;

            for (int x = 0; x < maxX; x++)
            {
                for (int y = 0; y < maxY; y++)
                {
                    // Each cell is dereferenced without a null check, so every grid position must
                    // hold a BlockSpace.
                    _m_matrix[x, y] = grid[x, y].ComponentNo();
                    _m_region[x, y] = 0;
                }
            }

            for (int x = 0; x < maxX; x++)
            {
                for (int y = 0; y < maxY; y++)
                {
                    int currentComponentNumber = _m_matrix[x, y];
                    // Out-of-range neighbours read as 0, which can never equal the positive number
                    // held here.
                    if (currentComponentNumber <= 0) continue;

                    int leftComponentNumber = x > 0 ? _m_matrix[x - 1, y] : 0;
                    int topComponentNumber = y > 0 ? _m_matrix[x, y - 1] : 0;
                    int leftRegion = 0;
                    // Example: (0,0) and (1,0) both hold 3. At x=1 the left cell matches and is
                    // unlabelled, so lastRegion becomes 1 and both cells get region 1.
                    if (leftComponentNumber == currentComponentNumber)
                    {
                        leftRegion = _m_region[x - 1, y];
                        if (leftRegion == 0)
                        {
                            leftRegion = ++lastRegion;
                            _m_region[x - 1, y] = leftRegion;
                        }
                        _m_region[x, y] = leftRegion;
                    }

                    if (topComponentNumber == currentComponentNumber)
                    {
                        int topRegion = _m_region[x, y - 1];
                        // An unlabelled top cell joins the current cell's left region if the cell
                        // has one; otherwise both cells get a new label.
                        if (topRegion == 0)
                        {
                            if (leftRegion != 0)
                            {
                                _m_region[x, y - 1] = leftRegion;
                            }
                            else
                            {
                                var newRegion = ++lastRegion;
                                _m_region[x, y - 1] = newRegion;
                                _m_region[x, y] = newRegion;
                            }
                        }
                        else
                        {
                            // Cell joins both a left and a top region; relabel the top one to the
                            // left one wherever it is already set.
                            if (leftRegion != 0)
                            {
                                // Example: left region 1 meeting top region 2 here turns every 2
                                // into 1, which merges groups that grew separately.
                                for (int i = 0; i < maxX; i++)
                                {
                                    for (int j = 0; j < maxY; j++)
                                    {
                                        if (_m_region[i, j] == topRegion)
                                        {
                                            _m_region[i, j] = leftRegion;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                _m_region[x, y] = topRegion;
                            }
                        }
                    }
                }
            }

            // Within each list, cells follow the scan order, x first and then y.
            for (int x = 0; x < maxX; x++)
            {
                for (int y = 0; y < maxY; y++)
                {
                    int region = _m_region[x,y];
                    if (region <= 0)
                        continue;

                    List<BlockSpace> regionList;
                    _m_hashAllPossibleMatches.TryGetValue(region, out regionList);
                    if (regionList == null)
                    {
                        regionList = new List<BlockSpace>(5);
                    }
                    _m_hashAllPossibleMatches[region] = regionList;
                    regionList.Add(grid[x,y]);
                }
            }

            // Builds a new outer list over the inner lists created above.
            return _m_hashAllPossibleMatches.Values.ToList();
        }

        /// <summary>
        /// True only for cells one step apart on one axis with the other coordinate equal. Diagonal
        /// cells, the same cell and null inputs give false.
        /// </summary>
        public static bool IsNeighbours(BlockSpace a, BlockSpace b)
        {
            return (a != null && b != null) && ((a.X == b.X && ((a.Y - b.Y == 1) || (a.Y - b.Y == -1))) ||
                                                (a.Y == b.Y && ((a.X - b.X == 1) || (a.X - b.X == -1))));
        }

        /// <summary>
        /// Returns null when the start cell cannot match. Otherwise it returns the start cell plus
        /// every cell reachable by orthogonal steps through matchable blocks of the start block's
        /// solid colour, so a lone block gives a one-element list.
        /// </summary>
        public List<BlockSpace> FindTouchingBlockSpaces(BlockSpace touchedBlockSpace, BlockSpaceGrid grid)
        {
            if (!touchedBlockSpace.HasBlock() || !touchedBlockSpace.CurrentBlock.CanBeMatchedWithSameColor())
            {
                return null;
            }

            if (_m_stack.Count != 0)
            {
                _m_stack.Clear();
            }

            List<BlockSpace> touchingBlockSpaces = new List<BlockSpace>(10);
            _m_stack.Push(touchedBlockSpace);

            // All 81 flags are reset whatever the grid size.
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    _m_blockSpaceVisitMatrix[i, j] = false;
                }
            }

            while (_m_stack.Count != 0)
            {
                BlockSpace checkBs = _m_stack.Pop();
                // A cell can be pushed by two neighbours before it is popped, and this check keeps
                // it from being added twice.
                if (_m_blockSpaceVisitMatrix[checkBs.X, checkBs.Y])
                {
                    continue;
                }

                touchingBlockSpaces.Add(checkBs);
                _m_blockSpaceVisitMatrix[checkBs.X, checkBs.Y] = true;

                // Colour is compared with the start block's colour. Pushes go Y+1, Y-1, X-1, X+1
                // in that order, so the X+1 neighbour is popped next.
                if (checkBs.Y + 1 < grid.YLength)
                {
                    // Neighbour cells are dereferenced at once, so every in-range position must
                    // hold a BlockSpace.
                    BlockSpace targetBs = grid[checkBs.X, checkBs.Y + 1];
                    if (!_m_blockSpaceVisitMatrix[targetBs.X, targetBs.Y] && targetBs.HasBlock() && targetBs.CurrentBlock.CanBeMatchedWithSameColor() &&
                        targetBs.CurrentBlock.BlockType.AsSolidColor() == touchedBlockSpace.CurrentBlock.BlockType.AsSolidColor())
                    {
                        _m_stack.Push(targetBs);
                    }
                }

                if (checkBs.Y - 1 >= 0)
                {
                    BlockSpace targetBs = grid[checkBs.X, checkBs.Y - 1];
                    if (!_m_blockSpaceVisitMatrix[targetBs.X, targetBs.Y] && targetBs.HasBlock() && targetBs.CurrentBlock.CanBeMatchedWithSameColor() &&
                        targetBs.CurrentBlock.BlockType.AsSolidColor() == touchedBlockSpace.CurrentBlock.BlockType.AsSolidColor())
                    {
                        _m_stack.Push(targetBs);
                    }
                }

                if (checkBs.X - 1 >= 0)
                {
                    BlockSpace targetBs = grid[checkBs.X - 1, checkBs.Y];
                    if (!_m_blockSpaceVisitMatrix[targetBs.X, targetBs.Y] && targetBs.HasBlock() && targetBs.CurrentBlock.CanBeMatchedWithSameColor() &&
                        targetBs.CurrentBlock.BlockType.AsSolidColor() == touchedBlockSpace.CurrentBlock.BlockType.AsSolidColor())
                    {
                        _m_stack.Push(targetBs);
                    }
                }

                if (checkBs.X + 1 < grid.XLength)
                {
                    BlockSpace targetBs = grid[checkBs.X + 1, checkBs.Y];
                    if (!_m_blockSpaceVisitMatrix[targetBs.X, targetBs.Y] && targetBs.HasBlock() && targetBs.CurrentBlock.CanBeMatchedWithSameColor() &&
                        targetBs.CurrentBlock.BlockType.AsSolidColor() == touchedBlockSpace.CurrentBlock.BlockType.AsSolidColor())
                    {
                        _m_stack.Push(targetBs);
                    }
                }


            }

            return touchingBlockSpaces;
        }

        /// <summary>
        /// Nothing besides the start cell is ever pushed, so the loop runs once. The result is
        /// whether any of its four direct neighbours holds a matchable block of the same solid
        /// colour.
        /// </summary>
        public bool HasTouchingBlockSpaces(BlockSpace touchedBlockSpace, BlockSpaceGrid grid)
        {
            if (!touchedBlockSpace.HasBlock() || !touchedBlockSpace.CurrentBlock.CanBeMatchedWithSameColor())
            {
                return false;
            }

            if (_m_stack.Count != 0)
            {
                _m_stack.Clear();
            }

            _m_stack.Push(touchedBlockSpace);

            while (_m_stack.Count != 0)
            {
                BlockSpace checkBs = _m_stack.Pop();

                if (checkBs.Y + 1 < grid.YLength)
                {
                    BlockSpace targetBs = grid[checkBs.X, checkBs.Y + 1];
                    if (targetBs.HasBlock() && targetBs.CurrentBlock.CanBeMatchedWithSameColor() &&
                        (targetBs.CurrentBlock.BlockType.AsSolidColor() == touchedBlockSpace.CurrentBlock.BlockType.AsSolidColor()))
                    {
                        return true;
                    }
                }
                if (checkBs.Y - 1 >= 0)
                {
                    BlockSpace targetBs = grid[checkBs.X, checkBs.Y - 1];
                    if (targetBs.HasBlock() && targetBs.CurrentBlock.CanBeMatchedWithSameColor() &&
                        (targetBs.CurrentBlock.BlockType.AsSolidColor() == touchedBlockSpace.CurrentBlock.BlockType.AsSolidColor()))
                    {
                        return true;
                    }
                }
                if (checkBs.X - 1 >= 0)
                {
                    BlockSpace targetBs = grid[checkBs.X - 1, checkBs.Y];
                    if (targetBs.HasBlock() && targetBs.CurrentBlock.CanBeMatchedWithSameColor() &&
                        (targetBs.CurrentBlock.BlockType.AsSolidColor() == touchedBlockSpace.CurrentBlock.BlockType.AsSolidColor()))
                    {
                        return true;
                    }
                }
                if (checkBs.X + 1 < grid.XLength)
                {
                    BlockSpace targetBs = grid[checkBs.X + 1, checkBs.Y];
                    if (targetBs.HasBlock() && targetBs.CurrentBlock.CanBeMatchedWithSameColor() &&
                        (targetBs.CurrentBlock.BlockType.AsSolidColor() == touchedBlockSpace.CurrentBlock.BlockType.AsSolidColor()))
                    {
                        return true;
                    }
                }

            }

            // Also reached at edges, where out-of-range neighbours are skipped.
            return false;
        }

    }

}
