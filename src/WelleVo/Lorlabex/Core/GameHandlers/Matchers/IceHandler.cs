using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.Lorlabex.Core.Helpers;
using System.Collections.Generic;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.GameHandlers.Matchers
{
    /// <summary>
    /// A possible ice spread from an ice or generator space to a neighbouring space.
    /// </summary>
    public struct ExpandPoint
    {
        public BlockSpace from;
        public BlockSpace to;

        public ExpandPoint(BlockSpace from, BlockSpace to)
        {
            this.from = from;
            this.to = to;
        }
    }
    
	public class IceHandler : GameHandler
	{
		public IceHandler ()
		{
		}

		//For every turn, this is working to see if the ice will expand or not.
		public override bool HandleGame (Board board, TurnSessionContext context)
		{
			// Ice does not spread once the game is won.
			if(board.AIItemsGenerated || board.GameWon)
			{
				return true; 
			}
			if(board.TempIceBlocks.Count == 0)
			{
				return true;
			}
			if(context[TurnSessionContextKeys.IceDestroyed] is bool && (bool)context[TurnSessionContextKeys.IceDestroyed])
			{
				return true;//If there is another ice explode triggered by other ice, this pass will cause the second ice generate without stronger trigger by specific reason
			}
			//if the user didn't move, skip ice expansion
			if(!(context[TurnSessionContextKeys.UserMakedAMove] is bool && (bool)context[TurnSessionContextKeys.UserMakedAMove]))
			{
				return true;
			}
			// Only one spread happens per turn, picked at random from every candidate pair.
			List<ExpandPoint> expandPoints = GetPossibleExpandPoints(board, context);
			if(expandPoints == null || expandPoints.Count == 0)
            {
                //No empty or ordinary points around ice blocks to expand so skip ice expansion
                return true;
            }
            
            ExpandPoint expandPoint = expandPoints[Statistics.Next(expandPoints.Count)];
			// If the random pick is a positive item, the first empty or ordinary target in list
			// order is used instead. If there is no such target, the positive item is still
			// frozen.
			if(expandPoint.to.HasBlock() && expandPoint.to.CurrentBlock.IsPositiveItem())
			{
				// Priority to empty and ordinary tiles
				for(int i = 0; i < expandPoints.Count; i++)
				{
					ExpandPoint ep = expandPoints[i];
					if(ep.to.IsEmpty() || (ep.to.HasBlock() && ep.to.CurrentBlock.CanBeRemovedByIce() && !ep.to.CurrentBlock.IsPositiveItem()))
					{
						expandPoint = ep;
						break;
					}
				}
			}
            
			// Any existing block is removed first, so the space can be initialised as ice.
			if(expandPoint.to != null)
			{
				//Adding the ice block into the newly generated place, ice.
				if(expandPoint.to.HasBlock() ) expandPoint.to.CurrentBlock.RemoveBlock(context, board.CurrentBlockSpaceGrid, board, ExplodeReason.Ice);
				LevelFactory.InitBlockSpace(board, BlockType.Ice, expandPoint.to);
                
				if( expandPoint.from.CurrentBlock.AsBlockType() == BlockType.IceGenerator )
					board.TriggerIceGeneratorAnimation(expandPoint.from, expandPoint.to);
                
				board.TriggerIceAnimationEvents(expandPoint.from, expandPoint.to);
				// Every spread raises the ice goal count.
				board.TriggerIncreaseCollectGoalEvents(CollectGoal.Ice);
			}
			return true;
		}
        
		//creates list of expandpoints, only condition is match with empty or ordinary item
		public List<ExpandPoint> GetPossibleExpandPoints (Board board, TurnSessionContext context)
		{
			List<ExpandPoint> expandPoints = new List<ExpandPoint>();
            
			foreach(BlockSpace iceBlockSpace in board.TempIceBlocks)
			{
				// Cinnamonned ice does not spread.
				if(iceBlockSpace.HasBlock() && iceBlockSpace.CurrentBlock.IsCinnamonned()) continue;//don't transit a cinnamonned ice;
                
				// Only edge neighbours are used, and a target next to two ice spaces appears
				// twice, which doubles its chance of being picked.
				foreach(BlockSpace around in board.CurrentBlockSpaceGrid.AroundWithoutCorners(new BlockSpacePoint(iceBlockSpace, board.CurrentBlockSpaceGrid)))
				{
					if(around.IsEmpty() || (around.HasBlock() && around.CurrentBlock.CanBeRemovedByIce()))
					{
						expandPoints.Add(new ExpandPoint(iceBlockSpace, around));
					}
				}
			}
            
			return expandPoints;
		}        
	}
}
