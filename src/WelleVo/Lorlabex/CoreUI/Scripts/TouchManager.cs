using FendeNor.Lorlabex.Core.BoosterOperations;
using UnityEngine;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// Turns a touch on the board into a move: in the normal state a touch on a cell selects it,
	/// in a booster's state it is handed to the booster bar as where the booster is used (the
	/// paintbrush's, as the cube it paints). Touches
	/// wait while the board or its animations are busy.
	/// </summary>
	public class TouchManager : MonoBehaviour
	{
		public enum TouchState
		{
			Normal,
			RotorBooster,
			BucketBooster,
			VacuumBooster,
			DrillBooster,
			PaintbrushBooster
		}

		[HideInInspector] public LevelManager CurrentLevelManager;

		public TouchState CurrentTouchState { get; private set; }

		public void SwitchBooster(TouchState touchState)
		{
			CurrentTouchState = touchState;
		}

		private void Update()
		{
			if (!Input.GetMouseButtonDown(0) || CurrentLevelManager == null || CurrentLevelManager.CurrentLevel == null || !IsTouchable())
			{
				return;
			}
			BlockSpaceUi cell = CurrentLevelManager.CurrentBoardUi.CellAt(Input.mousePosition);
			if (cell != null)
			{
				Touched(cell.BlockSpaceObject);
			}
		}

		private bool IsTouchable()
		{
			Board board = CurrentLevelManager.CurrentLevel.CurrentBoard;
			return board.IsUserInteractionEnabled && !CurrentLevelManager.CurrentAnimationQueueManager.IsBusy
				&& CurrentLevelManager.CurrentLevel.CurrentItemGeneratorHandler.InputBlockerCount <= 0;
		}

		private void Touched(BlockSpace blockSpace)
		{
			var point = new BlockSpacePoint(blockSpace.X, blockSpace.Y, blockSpace.CurrentBlockSpaceGrid);
			BoosterManagerUi boosters = CurrentLevelManager.CurrentBoosterManagerUi;
			switch (CurrentTouchState)
			{
				case TouchState.Normal:
					CurrentLevelManager.SelectBlockSpace(blockSpace);
					break;
				case TouchState.RotorBooster:
					boosters.RotorBoosterUsedAt(point);
					break;
				case TouchState.BucketBooster:
					boosters.BucketBoosterUsedAt(point);
					break;
				case TouchState.DrillBooster:
					boosters.DrillBoosterUsedAt(point);
					break;
				case TouchState.VacuumBooster:
					boosters.BoosterUsedAt(point, BoosterType.Vacuum);
					break;
				case TouchState.PaintbrushBooster:
					boosters.PaintbrushBooster.CubeChosen(point);
					break;
			}
		}
	}
}
