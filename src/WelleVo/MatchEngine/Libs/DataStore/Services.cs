namespace WelleVo.MatchEngine.Libs.DataStore{
	/// <summary>
	/// Hands out the game's services.
	/// </summary>
	public static class Services
	{
		public static IDataService GetDataService()
		{
			return DataService.GetInstance();
		}
	}
}
