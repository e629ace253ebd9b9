namespace net.Domain
{
	/// <summary>
	/// A prop's configuration as the server gives it.
	/// </summary>
	public class PropConfig
	{
	}
}
