namespace WelleVo.Lorlabex.Core.GameHandlers
{
	/// <summary>
	/// The end-game play: once the level is won and its left-over moves have become pieces, it
	/// taps those pieces one after another. AILock holds it while the level screen shows the
	/// pieces being made.
	/// </summary>
	public class AiMoveHandler : GameHandler
	{
		public bool AILock;

		public override bool HandleGame(Board board, TurnSessionContext context)
		{
			if (AILock || !(context[TurnSessionContextKeys.GameEndAi] is bool) || !(bool)context[TurnSessionContextKeys.GameEndAi])
			{
				return true;
			}
			context[TurnSessionContextKeys.GameEndAi] = false;
			context[TurnSessionContextKeys.SelectedBlockSpace] = AiHelper.GetAiItem(board);
			return true;
		}
	}
}
