namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	/// <summary>
	/// The names the backend's request commands give a help type.
	/// </summary>
	public static class HelpTypeExtensions
	{
		public static string AsBackendCommand(this HelpType type)
		{
			switch (type)
			{
				case HelpType.AskLife:
					return "ask_life";
				case HelpType.SendLife:
					return "send_life";
				default:
					return "invite";
			}
		}
	}
}
