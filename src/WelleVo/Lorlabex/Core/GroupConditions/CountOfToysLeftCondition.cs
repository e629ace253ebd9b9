namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Compares the number of toys still to rescue for the level's toy goals.
	/// </summary>
	public class CountOfToysLeftCondition : CountCondition
	{
		public CountOfToysLeftCondition(string conditionText) : base(conditionText)
		{
		}

		protected override int Count(Board board)
		{
			int count = 0;
			foreach (int left in board.CurrentLevel.ToyGoals.Values)
			{
				count += left;
			}
			return count;
		}
	}
}
