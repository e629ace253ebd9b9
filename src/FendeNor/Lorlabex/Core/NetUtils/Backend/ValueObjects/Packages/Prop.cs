using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace FendeNor.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
	/// <summary>
	/// An amount of one prop (a SaleItemType by its id), as a shop offer or an attachment gives it.
	/// </summary>
	public class Prop
	{
		public int PropId;
		public int PropNumber;

		/// <summary>
		/// The props of an attachment from the server: a JSON array of objects that map prop ids
		/// to amounts, e.g. [{"5":2,"100":30}]. Entries before the given index are skipped.
		/// </summary>
		public static List<Prop> AttachmentProps(int from, string attachment)
		{
			var props = new List<Prop>();
			JArray entries = JArray.Parse(attachment);
			for (int i = from; i < entries.Count; i++)
			{
				foreach (KeyValuePair<string, JToken> pair in (JObject)entries[i])
				{
					props.Add(new Prop { PropId = int.Parse(pair.Key), PropNumber = (int)pair.Value });
				}
			}
			return props;
		}
	}
}
