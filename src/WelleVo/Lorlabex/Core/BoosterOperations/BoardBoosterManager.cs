using FendeNor.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.CoreUI.Scripts;

namespace WelleVo.Lorlabex.Core.BoosterOperations
{
    /// <summary>
    /// Uses the player's boosters on a board: a booster used at a cell is spent from the store,
    /// counted among the level's used boosters and handed to the turn under its key (the cell,
    /// or the column for the vacuum). Boosters without a turn handler (drill, paintbrush) are
    /// not used here.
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
        /// cannot start now.
        /// </summary>
        public bool BoosterUsedAt(BoosterType type, BlockSpacePoint point)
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
                default:
                    return false;
            }
            if (!blockSpace.HasBlock() || BoosterManager.GetBoosterStoreItem(BoosterManager.GetBoosterLimitItemType(type)).BoosterCount <= 0
                || !LevelManager.Instance.UseBooster(key, at))
            {
                return false;
            }
            BoosterManager.UseBooster(type);
            int used;
            _board.UesBootserInGame.TryGetValue(type, out used);
            _board.UesBootserInGame[type] = used + 1;
            return true;
        }
    }
}
