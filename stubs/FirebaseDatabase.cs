// Stand-in for the Firebase Realtime Database SDK (not the SDK, and no server): one JSON tree kept
// in firebase.json under Application.persistentDataPath, read and written at once; the tasks it
// returns are already completed.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Database
{
	public class FirebaseDatabase
	{
		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
		public DatabaseReference GetReference(string path) => new DatabaseReference(path.Split('/'));

		internal static string File_ => Path.Combine(Application.persistentDataPath, "firebase.json");
		internal static JsonObject Load() => File.Exists(File_) ? (JsonObject)JsonNode.Parse(File.ReadAllText(File_)) : new JsonObject();
	}

	public class DatabaseReference
	{
		readonly string[] path;
		internal DatabaseReference(string[] path) { this.path = path; }

		public DatabaseReference Child(string p) => new DatabaseReference(path.Concat(p.Split('/')).ToArray());

		/// <summary>A string, number, bool, or a dictionary of those; null removes the node.</summary>
		public Task SetValueAsync(object value)
		{
			JsonObject root = FirebaseDatabase.Load(), node = root;
			foreach (string key in path.Take(path.Length - 1))
			{
				if (!(node[key] is JsonObject next)) node[key] = next = new JsonObject();
				node = next;
			}
			node[path.Last()] = ToJson(value);
			File.WriteAllText(FirebaseDatabase.File_, root.ToJsonString());
			// The write is finished before the task is returned; the real SDK completes the task
			// only after the server has accepted the write.
			return Task.CompletedTask;
		}

		static JsonNode ToJson(object value)
		{
			if (value is IDictionary<string, object> d)
			{
				var o = new JsonObject();
				foreach (var pair in d) o[pair.Key] = ToJson(pair.Value);
				return o;
			}
			return value == null ? null : JsonValue.Create(value);
		}

		public Task<DataSnapshot> GetValueAsync()
		{
			JsonNode node = FirebaseDatabase.Load();
			foreach (string key in path) node = (node as JsonObject)?[key];
			return Task.FromResult(new DataSnapshot(path.Last(), node));
		}
	}

	public class DataSnapshot
	{
		readonly JsonNode node;
		internal DataSnapshot(string key, JsonNode node) { Key = key; this.node = node; }

		public string Key { get; }
		internal bool Exists => node != null;
		/// <summary>
		/// A JSON object or array gives null here; the real SDK returns a dictionary or a list for
		/// those.
		/// </summary>
		public object Value => node is JsonValue v ? (v.TryGetValue(out long l) ? l : v.TryGetValue(out double f) ? f : v.TryGetValue(out bool b) ? (object)b : v.ToString()) : null;
		public IEnumerable<DataSnapshot> Children => (node as JsonObject)?.Select(p => new DataSnapshot(p.Key, p.Value)).ToList() ?? new List<DataSnapshot>();
		public DataSnapshot Child(string path)
		{
			JsonNode n = node;
			foreach (string key in path.Split('/')) n = (n as JsonObject)?[key];
			return new DataSnapshot(path.Split('/').Last(), n);
		}
		public bool HasChild(string path) => Child(path).Exists;
	}
}
