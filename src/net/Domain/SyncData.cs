using System.Collections.Generic;

namespace net.Domain
{
	/// <summary>
	/// A level result in the shape the server syncs: the level, stars and score, and the props
	/// gained or spent, by name.
	/// </summary>
	public class SyncData
	{
		public string level_id;
		public string star;
		public string score;
		public Dictionary<string, object> props = new Dictionary<string, object>();
	}
}
