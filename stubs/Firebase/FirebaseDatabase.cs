// Stand-in for Firebase Realtime Database (Firebase.Database): the server is replaced by a JSON
// document file (DocumentPath, a stand-in-only setting); a reference path "a/b/c" is looked up in it.
// A missing file is an empty database; a document that cannot be read gives a faulted task.
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase.Database
{
	public class FirebaseDatabase
	{
		static readonly FirebaseDatabase defaultInstance = new FirebaseDatabase();
		static string documentPath;

		public static FirebaseDatabase DefaultInstance
		{
			get { return defaultInstance; }
		}

		// Stand-in only: the JSON file that holds the database document.
		public static string DocumentPath
		{
			get { return documentPath ?? Path.Combine(AppContext.BaseDirectory, "Data", "firebase-database.json"); }
			set { documentPath = value; }
		}

		public DatabaseReference GetReference(string path)
		{
			return new DatabaseReference(path);
		}
	}

	public class DatabaseReference
	{
		readonly string[] segments;

		internal DatabaseReference(string path)
		{
			segments = (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public Task<DataSnapshot> GetValueAsync()
		{
			try
			{
				string file = FirebaseDatabase.DocumentPath;
				JsonNode node = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) : null;
				foreach (string segment in segments)
				{
					JsonObject obj = node as JsonObject;
					JsonArray array = node as JsonArray;
					int index;
					if (obj != null)
					{
						obj.TryGetPropertyValue(segment, out node);
					}
					else if (array != null && int.TryParse(segment, out index) && index >= 0 && index < array.Count)
					{
						node = array[index];
					}
					else
					{
						node = null;
					}
				}
				return Task.FromResult(new DataSnapshot(node));
			}
			catch (Exception e)
			{
				return Task.FromException<DataSnapshot>(e);
			}
		}
	}

	public class DataSnapshot
	{
		readonly JsonNode node;

		internal DataSnapshot(JsonNode node)
		{
			this.node = node;
		}

		public bool Exists
		{
			get { return node != null; }
		}

		public string GetRawJsonValue()
		{
			return node == null ? null : node.ToJsonString();
		}
	}
}
