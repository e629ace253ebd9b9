using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace WelleVo.MatchEngine.Libs.DataStore{
	/// <summary>
	/// The player's store: values by key, kept in memory and written to a file in
	/// Application.persistentDataPath on Save. Each value keeps its type, so it reads back as the
	/// type it was stored as (an int as an int, a struct as that struct).
	/// </summary>
	public class DataService : IDataService
	{
		private static DataService _instance;

		private static readonly JsonSerializer _serializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.Auto
		});

		private readonly Dictionary<DataStoreKey, object> _values = new Dictionary<DataStoreKey, object>();

		/// <summary>
		/// The one store, loaded from its file on first use.
		/// </summary>
		public static DataService GetInstance()
		{
			if (_instance == null)
			{
				_instance = new DataService();
				_instance.Load();
			}
			return _instance;
		}

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "DataStore.json"); }
		}

		public void Save()
		{
			var entries = new List<Entry>();
			foreach (KeyValuePair<DataStoreKey, object> pair in _values)
			{
				entries.Add(new Entry
				{
					Key = pair.Key,
					Type = pair.Value == null ? null : pair.Value.GetType().AssemblyQualifiedName,
					Value = pair.Value == null ? null : JToken.FromObject(pair.Value, _serializer)
				});
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(entries, Formatting.Indented));
		}

		public void Load()
		{
			_values.Clear();
			if (!File.Exists(FilePath))
			{
				return;
			}
			foreach (Entry entry in JsonConvert.DeserializeObject<List<Entry>>(File.ReadAllText(FilePath)))
			{
				Type type = entry.Type == null ? null : Type.GetType(entry.Type);
				_values[entry.Key] = type == null || entry.Value == null ? null : entry.Value.ToObject(type, _serializer);
			}
		}

		public void SetValue(DataStoreKey key, object value)
		{
			_values[key] = value;
		}

		public object GetValue(DataStoreKey key)
		{
			object value;
			return _values.TryGetValue(key, out value) ? value : null;
		}

		public void RemoveAllData()
		{
			_values.Clear();
			Save();
		}

		public void Remove(DataStoreKey key)
		{
			_values.Remove(key);
		}

		private class Entry
		{
			public DataStoreKey Key;
			public string Type;
			public JToken Value;
		}
	}
}
