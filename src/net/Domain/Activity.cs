namespace net.Domain
{
	/// <summary>
	/// The running activity the server has told of.
	/// </summary>
	public class Activity
	{
	}
}
