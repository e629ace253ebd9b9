using System;

namespace net.Domain
{
	/// <summary>
	/// An announcement of the game's operator.
	/// </summary>
	public class Notice
	{
		public int Id;
		public string Content;
		public string Subject;
		public DateTime CreateTime;
		public DateTime UpdateTime;
	}
}
