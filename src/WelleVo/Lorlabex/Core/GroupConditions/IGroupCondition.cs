namespace WelleVo.Lorlabex.Core.GroupConditions
{
	/// <summary>
	/// Each game element group can have group conditions
	/// That checks if the allowed operation can be triggered according to the condition
	/// </summary>
	public interface IGroupCondition
	{
		/// <summary>
		/// Reports whether items may fall from column colNo of the given board.
		/// </summary>
		bool CanFallFromColumn (Board board,int colNo);
	}
}
