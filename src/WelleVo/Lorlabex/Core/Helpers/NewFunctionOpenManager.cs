using WelleVo.Lorlabex.Core.DataHelpers;

namespace WelleVo.Lorlabex.Core.Helpers
{
	/// <summary>
	/// How far the player's progress opens the game's features; worked out again once the
	/// player's state is pulled.
	/// </summary>
	public class NewFunctionOpenManager
	{
		private static NewFunctionOpenManager _instance;

		public static NewFunctionOpenManager Instance
		{
			get { return _instance ?? (_instance = new NewFunctionOpenManager()); }
		}

		/// <summary>
		/// The highest level open to the player when last worked out.
		/// </summary>
		public int OpenedLevel { get; private set; }

		public void Init()
		{
			OpenedLevel = UserLevelDataHelper.GetMaxReachedCoreLevel();
		}
	}
}
