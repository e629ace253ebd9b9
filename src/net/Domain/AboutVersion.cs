namespace net.Domain
{
	/// <summary>
	/// What the about page shows: the version, the operator's contacts and what is new.
	/// </summary>
	public class AboutVersion
	{
		public string Version;
		public string QQ;
		public string Telephone;
		public string CompanyName;
		public string CompanyDesc;
		public string UpdateDesc;
		public string AndroidUpdateDesc;
	}
}
