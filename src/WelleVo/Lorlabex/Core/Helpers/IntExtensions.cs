namespace WelleVo.Lorlabex.Core.Helpers
{
	public static class IntExtensions
	{
		private static readonly string[] _small = new string[100];

		/// <summary>
		/// The number as text; small counts reuse the same strings.
		/// </summary>
		public static string AsString(this int value)
		{
			if (value < 0 || value >= _small.Length)
			{
				return value.ToString();
			}
			return _small[value] ?? (_small[value] = value.ToString());
		}
	}
}
