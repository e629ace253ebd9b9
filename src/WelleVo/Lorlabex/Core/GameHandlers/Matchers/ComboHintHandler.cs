using System.Collections.Generic;

namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
	/// <summary>
	/// Runs when combo checker finishes and board edited
	/// Calculates and display combos of special items on board
	/// </summary>
	public class ComboHintHandler : GameHandler
	{
		public ComboHintHandler ()
		{
		}

        public override bool HandleGame(Board board, TurnSessionContext context)
        {
            return HandleComboHint(board, context);
        }
        
        /// <summary>
        /// Finds groups of tappable special items that would combine and triggers a hint for each
        /// group. It skips the work unless the board was edited or forceRun is set.
        /// </summary>
        public bool HandleComboHint (Board board, TurnSessionContext context, bool forceRun = false)
		{
			// No hints are shown while AI items exist or bucket combos are still queued.
			if (board.AIItemsGenerated || board.BucketComboItemsQueue.Count > 0) 
			{
				return true;
			}
			
			if(!forceRun && !(context[TurnSessionContextKeys.BoardEdited] is bool &&
			   (bool)context[TurnSessionContextKeys.BoardEdited]))
			{
				return true;             
			}
            
			List<BlockSpace> completedBlockSpaces = new List<BlockSpace>(20);
			List<List<BlockSpace>> combos = new List<List<BlockSpace>>(20);
			BlockSpaceGrid grid = board.CurrentBlockSpaceGrid;
			
			for (int y = 0; y < grid.YLength; y++)
			{
				for (int x = 0; x < grid.XLength; x++)
				{
					BlockSpace blockSpace = grid[x, y];
					if (ComboHandler.IsTappableSpecialItem(blockSpace, board))//if it is a eligible block for combo creation
					{
						// A space that is already in a group is not scanned again, so each group
						// is reported once.
						if (!completedBlockSpaces.Contains(blockSpace))
						{
							// Populates effected blockspaces if it is an item that can create combo
							List<BlockSpace> effectedBlockSpaces = new List<BlockSpace>(10);
							ComboHandler.PopulateSpecialItems(blockSpace, effectedBlockSpaces, board, context);
							
							// A single item on its own is not a combo.
							if (effectedBlockSpaces.Count > 1)
							{
								combos.Add(effectedBlockSpaces);
								
								for (int i = 0; i < effectedBlockSpaces.Count; i++)
								{
									BlockSpace effectedBlockSpace = effectedBlockSpaces[i];
									completedBlockSpaces.Add(effectedBlockSpace);
								}
							}
						}
					}
				}
			}
			
			// Triggers ProcessComboHintEvent for each blockspace in combos list that can create combos if combined
			board.TriggerComboHintEvents(combos);
			
			 return true;
		}
	}
}
