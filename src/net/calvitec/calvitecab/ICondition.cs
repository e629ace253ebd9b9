//! namespace
namespace net.calvitec.calvitecab
{
	/// <summary>
	/// I condition.
	/// </summary>
	public interface ICondition
	{
	    /// <summary>
	    /// Determines if n condition is met.
	    /// </summary>
	    /// <returns><c>true</c> if n condition is met; otherwise, <c>false</c>.</returns>
	    bool IsConditionMet();
	}
}
