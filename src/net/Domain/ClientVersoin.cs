namespace net.Domain
{
	/// <summary>
	/// The client release the server names: the current and the lowest playable version, and where
	/// to download it.
	/// </summary>
	public class ClientVersoin
	{
		public string currentVersion;
		public string minVersion;
		public string name;
		public string downloadUrl;
		public string desc;
		public string tag;
	}
}
