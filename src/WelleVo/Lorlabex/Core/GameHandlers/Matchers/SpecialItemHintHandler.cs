/*
 * Raises hint events after the board changes. It asks the match calculator for every possible
 * match on the current grid and keeps those of five or more cells whose first block is not a gift.
 * It then raises special-item hint events for those matches and idle-hint events for all matches.
 * It runs only when the board was edited this turn, unless forced, and every path returns true.
 */
using System.Collections.Generic;
using WelleVo.Lorlabex.Core.GameHandlers;
using WelleVo.Lorlabex.Core.GameHandlers.Algorithms;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
    public class SpecialItemHintHandler : GameHandler
    {
        readonly MatchCalculator _matcher;

        public SpecialItemHintHandler(MatchCalculator matcher)
        {
            _matcher = matcher;
        }

        public override bool HandleGame(Board board, TurnSessionContext context)
        {
            return HandleSpecialItemHint(board, context);
        }

        public bool HandleSpecialItemHint(Board board, TurnSessionContext context, bool forceRun = false)
        {
            if (board.AIItemsGenerated || board.BucketComboItemsQueue.Count > 0) //ai board users half hinted. we wont give hint if moves are generated
            {
                return true;
            }

            // The nullable cast turns a missing BoardEdited value into null, so an unset flag
            // skips the hint the same way false does. forceRun skips only this check, not the AI
            // and bucket check above.
            if (!forceRun && (bool?)context[TurnSessionContextKeys.BoardEdited] != true)
            {
                return true;
            }

            List<List<BlockSpace>> allPossibleMatchesBlockSpaces = _matcher.FindAllPossibleMatchesBlockSpaces(board.CurrentBlockSpaceGrid);

            List<List<BlockSpace>> specialItemMatches = new List<List<BlockSpace>>();
            for (int i = 0; i < allPossibleMatchesBlockSpaces.Count; i++)
            {
                List<BlockSpace> itemBlockSpaces = allPossibleMatchesBlockSpaces[i];
                // Only the first cell's block is tested for gifts. For example, a five-cell group
                // whose first cell holds a GiftOpenedBlock is dropped whatever the other four
                // cells hold.
                if (itemBlockSpaces.Count >= 5 && !(itemBlockSpaces[0].CurrentBlock is GiftClosedBlock) && !(itemBlockSpaces[0].CurrentBlock is GiftOpenedBlock))
                {
                    specialItemMatches.Add(itemBlockSpaces);
                }
            }
            board.TriggerShowSpecialItemEvents(specialItemMatches);
            // Idle hints get the full list, including the special-item groups and the gift groups.
            board.TriggerShowIdleHintEvents(allPossibleMatchesBlockSpaces);
            return true;
        }
    }
}
