using FendeNor.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts;

namespace WelleVo.Lorlabex.Core.BoosterOperations
{
    /// <summary>
    /// Uses the player's boosters on a board: a booster used at a cell is spent from the store,
    /// counted among the level's used boosters and handed to the turn under its key (the cell,
    /// or the column for the vacuum). The paintbrush paints its cube at once, and its turn is a
    /// board edited. A role's skill works as its booster and spends none.
    /// </summary>
    public class BoardBoosterManager
    {
        private readonly Board _board;

        public BoardBoosterManager(Board board)
        {
            _board = board;
        }

        /// <summary>
        /// True when the booster was used; false when none is left, the cell is empty or the turn
        /// cannot start now. paint is the paintbrush's colour.
        /// </summary>
        public bool BoosterUsedAt(BoosterType type, BlockSpacePoint point, BlockType paint = BlockType.Empty)
        {
            BlockSpace blockSpace = _board.CurrentBlockSpaceGrid[point];
            object at = blockSpace;
            TurnSessionContextKeys key;
            switch (type)
            {
                case BoosterType.Rotor:
                    key = TurnSessionContextKeys.RotorBoosterUsedAt;
                    break;
                case BoosterType.Bucket:
                    key = TurnSessionContextKeys.BucketBoosterUsedAt;
                    break;
                case BoosterType.Tnt:
                    key = TurnSessionContextKeys.TntBoosterUsedAt;
                    break;
                case BoosterType.Vacuum:
                    key = TurnSessionContextKeys.VacuumBoosterUsedAt;
                    at = point.X;
                    break;
                case BoosterType.Drill:
                    key = TurnSessionContextKeys.DrillBoosterUsedAt;
                    break;
                case BoosterType.Paintbrush:
                    key = TurnSessionContextKeys.BoardEdited;
                    at = true;
                    break;
                default:
                    return false;
            }
            bool isSkill = LevelManager.Instance.CurrentBoosterManagerUi.IsSkill;
            if (!blockSpace.HasBlock() || (!isSkill && BoosterManager.GetBoosterStoreItem(BoosterManager.GetBoosterLimitItemType(type)).BoosterCount <= 0)
                || !LevelManager.Instance.UseBooster(key, at))
            {
                return false;
            }
            if (type == BoosterType.Paintbrush)
            {
                blockSpace.CurrentBlock.BlockType = paint;
            }
            if (isSkill)
            {
                return true;
            }
            BoosterManager.UseBooster(type);
            int used;
            _board.UesBootserInGame.TryGetValue(type, out used);
            _board.UesBootserInGame[type] = used + 1;
            return true;
        }
    }
}
