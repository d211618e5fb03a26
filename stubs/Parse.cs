// Stand-in for the Parse SDK and the game's Parse server: an object store (ParseObject, ParseQuery,
// ParseUser, ParseFacebookUtils, ParseCloud with the three cloud functions the game calls) kept in the
// JSON file parse-store.json in Application.persistentDataPath. Tasks come back already completed.
//
// The file: { "currentUser": "<objectId of the logged-in _User>" or null,
//             "classes": { "<className>": { "<objectId>": { "createdAt": date, "updatedAt": date, "<key>": value } } } }
// A value is a string, number, true/false, array or object; a date is {"__type":"Date","iso":"2014-01-31T12:00:00Z"};
// a pointer to a row is {"__type":"Pointer","className":"_User","objectId":"0000000001"}.
// Friends are "_User" rows with "Name" and "fbid", each with a "Progress" row whose "player" points to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public class ParseException : Exception
	{
		public ParseException(int code, string message) : base(message)
		{
			Code = code;
		}

		public int Code { get; private set; }
	}

	// Sits on the remote-connection object; the server is local, so there is nothing to set up.
	public class ParseInitializeBehaviour : MonoBehaviour
	{
	}

	public class ParseObject
	{
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		internal DateTime createdAt;

		public ParseObject(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }

		// Given by the first save.
		public string ObjectId { get; internal set; }

		public object this[string key]
		{
			set { lock (ParseStore.sync) fields[key] = Normalize(value); }
		}

		public bool ContainsKey(string key)
		{
			lock (ParseStore.sync) return fields.ContainsKey(key);
		}

		public T Get<T>(string key)
		{
			lock (ParseStore.sync) return (T)ConvertTo(fields[key], typeof(T));
		}

		public bool TryGetValue<T>(string key, out T result)
		{
			lock (ParseStore.sync)
			{
				object value;
				if (fields.TryGetValue(key, out value))
				{
					try
					{
						result = (T)ConvertTo(value, typeof(T));
						return true;
					}
					catch (InvalidCastException)
					{
					}
				}
			}
			result = default(T);
			return false;
		}

		public Task SaveAsync()
		{
			return ParseStore.Run(() => { Save(); return this; });
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		// Writes the set keys into the object's row (made on the first save) and the file.
		internal void Save()
		{
			JsonObject rows = ParseStore.Rows(ClassName);
			JsonNode now = ParseStore.Encode(DateTime.UtcNow);
			if (ObjectId == null)
			{
				ObjectId = ParseStore.NewId(rows);
				createdAt = DateTime.UtcNow;
				rows[ObjectId] = new JsonObject { ["createdAt"] = now.DeepClone() };
			}
			JsonObject row = rows[ObjectId] as JsonObject;
			if (row == null)
				rows[ObjectId] = row = new JsonObject();
			foreach (KeyValuePair<string, object> field in fields)
				row[field.Key] = ParseStore.Encode(field.Value);
			row["updatedAt"] = now;
			ParseStore.Write();
		}

		internal static ParseObject Create(string className)
		{
			return className == "_User" ? new ParseUser() : new ParseObject(className);
		}

		// Values are kept as string, long, double, bool, DateTime, List<object>,
		// Dictionary<string, object> or ParseObject.
		internal static object Normalize(object value)
		{
			if (value == null || value is string || value is bool || value is DateTime || value is ParseObject)
				return value;
			if (value is int || value is long || value is short || value is byte || value is uint)
				return Convert.ToInt64(value);
			if (value is float || value is double || value is decimal)
				return Convert.ToDouble(value);
			IDictionary dictionary = value as IDictionary;
			if (dictionary != null)
			{
				Dictionary<string, object> result = new Dictionary<string, object>();
				foreach (DictionaryEntry entry in dictionary)
					result[entry.Key.ToString()] = Normalize(entry.Value);
				return result;
			}
			IEnumerable list = value as IEnumerable;
			if (list != null)
				return list.Cast<object>().Select(Normalize).ToList();
			throw new ArgumentException("Parse cannot store a " + value.GetType());
		}

		// Turns a kept value into the type the caller asks for: numbers into any number type,
		// lists into IList<T>/List<T>, dictionaries into IDictionary<string, T>.
		internal static object ConvertTo(object value, Type type)
		{
			if (value == null && !type.IsValueType)
				return null;
			if (type.IsInstanceOfType(value))
				return value;
			if ((value is long || value is double) && type.IsPrimitive && type != typeof(bool) && type != typeof(char))
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			Type[] arguments = type.IsGenericType ? type.GetGenericArguments() : new Type[0];
			List<object> list = value as List<object>;
			if (list != null && arguments.Length == 1)
			{
				IList result = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(arguments[0]));
				if (type.IsInstanceOfType(result))
				{
					foreach (object item in list)
						result.Add(ConvertTo(item, arguments[0]));
					return result;
				}
			}
			Dictionary<string, object> dictionary = value as Dictionary<string, object>;
			if (dictionary != null && arguments.Length == 2 && arguments[0] == typeof(string))
			{
				IDictionary result = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(arguments));
				if (type.IsInstanceOfType(result))
				{
					foreach (KeyValuePair<string, object> entry in dictionary)
						result[entry.Key] = ConvertTo(entry.Value, arguments[1]);
					return result;
				}
			}
			throw new InvalidCastException(string.Format("Parse value {0} is not a {1}", value ?? "null", type));
		}
	}

	public class ParseUser : ParseObject
	{
		public ParseUser() : base("_User")
		{
		}

		// Kept in the store file, so a second run starts logged in.
		public static ParseUser CurrentUser
		{
			get
			{
				lock (ParseStore.sync)
				{
					ParseStore.Load();
					return ParseStore.currentUser;
				}
			}
		}

		public string Username
		{
			set { this["username"] = value; }
		}

		public string Password
		{
			set { this["password"] = value; }
		}

		public bool IsAuthenticated
		{
			get { return this == CurrentUser; }
		}

		public Task SignUpAsync()
		{
			return ParseStore.Run(() =>
			{
				Save();
				ParseStore.SetCurrentUser(this);
				return this;
			});
		}

		public static void LogOut()
		{
			lock (ParseStore.sync)
			{
				ParseStore.Load();
				ParseStore.SetCurrentUser(null);
			}
		}
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<Func<ParseObject, bool>> conditions = new List<Func<ParseObject, bool>>();
		readonly List<string> includes = new List<string>();

		internal ParseQuery(string className)
		{
			this.className = className;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			object wanted = ParseObject.Normalize(value);
			conditions.Add(obj => ParseStore.Same(ParseStore.Field(obj, key), wanted));
			return this;
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<object> wanted = values.Select(value => ParseObject.Normalize(value)).ToList();
			conditions.Add(obj => wanted.Any(value => ParseStore.Same(ParseStore.Field(obj, key), value)));
			return this;
		}

		// The pointer in this key comes back as the whole pointed object.
		public ParseQuery<T> Include(string key)
		{
			includes.Add(key);
			return this;
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return ParseStore.Run<IEnumerable<T>>(Find);
		}

		internal List<T> Find()
		{
			List<T> result = new List<T>();
			foreach (string objectId in ParseStore.Rows(className).Select(row => row.Key).ToList())
			{
				ParseObject obj = ParseStore.Materialize(className, objectId, includes);
				if (conditions.All(condition => condition(obj)))
					result.Add((T)obj);
			}
			return result;
		}
	}

	public static class ParseFacebookUtils
	{
		// Finds the user linked to this Facebook id (authData.facebook.id in its row) or makes one.
		public static Task<ParseUser> LogInAsync(string facebookId, string accessToken, DateTime expiration)
		{
			return ParseStore.Run(() =>
			{
				// The game sends "ERROR" when Facebook gave it no id or token.
				if (string.IsNullOrEmpty(facebookId) || string.IsNullOrEmpty(accessToken) || facebookId == "ERROR" || accessToken == "ERROR")
					throw new ParseException(251, "Invalid Facebook session.");
				ParseUser user = null;
				foreach (KeyValuePair<string, JsonNode> row in ParseStore.Rows("_User"))
				{
					if ((string)row.Value["authData"]?["facebook"]?["id"] == facebookId)
						user = (ParseUser)ParseStore.Materialize("_User", row.Key, null);
				}
				if (user == null)
					user = new ParseUser();
				user["authData"] = new Dictionary<string, object> { { "facebook", new Dictionary<string, object> {
					{ "id", facebookId }, { "access_token", accessToken }, { "expiration_date", expiration } } } };
				user.Save();
				ParseStore.SetCurrentUser(user);
				return user;
			});
		}
	}

	public static class ParseCloud
	{
		enum GiftResult { Sent, OnCooldown, Error }

		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			return ParseStore.Run(() => (T)ParseObject.ConvertTo(Call(name, parameters), typeof(T)));
		}

		static object Call(string name, IDictionary<string, object> parameters)
		{
			switch (name)
			{
				case "GetFriendsWithProgress":
				{
					// The users whose "fbid" is among "ids" and who have a Progress row.
					List<ParseObject> users = new ParseQuery<ParseObject>("_User").WhereContainedIn("fbid", Ids(parameters["ids"])).Find();
					List<ParseObject> progress = new ParseQuery<ParseObject>("Progress").WhereContainedIn("player", users).Find();
					return users.Where(user => progress.Any(row => ParseStore.Same(ParseStore.Field(row, "player"), user))).ToList<object>();
				}
				case "SendGiftsV2":
					return new Dictionary<string, object> { { "sent", SendGift(parameters["fbId"].ToString()) == GiftResult.Sent } };
				case "SendGiftToAllTheseGuysV2":
				{
					List<GiftResult> results = Ids(parameters["ids"]).Select(SendGift).ToList();
					return new Dictionary<string, object> {
						{ "successCount", (long)results.Count(result => result == GiftResult.Sent) },
						{ "onCooldownCount", (long)results.Count(result => result == GiftResult.OnCooldown) },
						{ "errorCount", (long)results.Count(result => result == GiftResult.Error) } };
				}
				default:
					throw new ParseException(141, "Function not found: " + name);
			}
		}

		static List<string> Ids(object ids)
		{
			return ((IEnumerable)ids).Cast<object>().Select(id => id.ToString()).ToList();
		}

		// Stores a GiftRelation (From, To, Gift, Used) from the current user to the user with this fbid.
		static GiftResult SendGift(string fbId)
		{
			ParseUser from = ParseStore.currentUser;
			if (from == null)
				throw new ParseException(209, "No user is logged in.");
			ParseObject to = new ParseQuery<ParseObject>("_User").WhereEqualTo("fbid", fbId).Find().FirstOrDefault();
			if (to == null)
				return GiftResult.Error;
			// A player gets at most one gift an hour.
			List<ParseObject> relations = new ParseQuery<ParseObject>("GiftRelation").Find();
			if (relations.Any(relation => ParseStore.Same(ParseStore.Field(relation, "To"), to) && relation.createdAt > DateTime.UtcNow.AddHours(-1)))
				return GiftResult.OnCooldown;
			// The server picks the gift: the six kinds (the game's GiftType, by "Index") take turns.
			long index = relations.Count % 6;
			ParseObject gift = new ParseQuery<ParseObject>("Gift").WhereEqualTo("Index", index).Find().FirstOrDefault();
			if (gift == null)
			{
				gift = new ParseObject("Gift");
				gift["Index"] = index;
				gift.Save();
			}
			ParseObject sent = new ParseObject("GiftRelation");
			sent["From"] = from;
			sent["To"] = to;
			sent["Gift"] = gift;
			sent["Used"] = false;
			sent.Save();
			return GiftResult.Sent;
		}
	}

	// The server's side: the rows in memory as JSON, written to the file on every change.
	static class ParseStore
	{
		internal static readonly object sync = new object();
		internal static ParseUser currentUser;
		static JsonObject root;
		static string path;

		// Runs the work at once and hands back a completed task, or a faulted one holding the exception.
		internal static Task<TResult> Run<TResult>(Func<TResult> work)
		{
			try
			{
				lock (sync)
				{
					Load();
					return Task.FromResult(work());
				}
			}
			catch (Exception exception)
			{
				return Task.FromException<TResult>(exception);
			}
		}

		// Reads the file on first use, and again when the host points persistentDataPath elsewhere.
		internal static void Load()
		{
			string file = Path.Combine(Application.persistentDataPath, "parse-store.json");
			if (root != null && file == path)
				return;
			path = file;
			root = File.Exists(path) ? (JsonObject)JsonNode.Parse(File.ReadAllText(path)) : new JsonObject();
			root["classes"] ??= new JsonObject();
			currentUser = null;
			string userId = (string)root["currentUser"];
			if (userId != null)
				currentUser = (ParseUser)Materialize("_User", userId, null);
		}

		internal static void Write()
		{
			string folder = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(folder))
				Directory.CreateDirectory(folder);
			File.WriteAllText(path, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}

		internal static void SetCurrentUser(ParseUser user)
		{
			currentUser = user;
			root["currentUser"] = user == null ? null : user.ObjectId;
			Write();
		}

		internal static JsonObject Rows(string className)
		{
			JsonObject classes = (JsonObject)root["classes"];
			return (JsonObject)(classes[className] ??= new JsonObject());
		}

		// Ids count up over the whole store: 0000000001, 0000000002...
		internal static string NewId(JsonObject rows)
		{
			int number = ((JsonObject)root["classes"]).Sum(entry => ((JsonObject)entry.Value).Count);
			string id;
			do
				id = (++number).ToString("D10");
			while (rows.ContainsKey(id));
			return id;
		}

		// A fresh object from its row; pointers in the included keys come back whole, others hold only the id.
		internal static ParseObject Materialize(string className, string objectId, ICollection<string> includes)
		{
			ParseObject obj = ParseObject.Create(className);
			obj.ObjectId = objectId;
			JsonObject row = Rows(className)[objectId] as JsonObject;
			if (row == null)
				return obj;
			foreach (KeyValuePair<string, JsonNode> field in row)
			{
				if (field.Key == "createdAt")
					obj.createdAt = Decode(field.Value, false) as DateTime? ?? default(DateTime);
				else if (field.Key != "updatedAt")
					obj.fields[field.Key] = Decode(field.Value, includes != null && includes.Contains(field.Key));
			}
			return obj;
		}

		internal static object Field(ParseObject obj, string key)
		{
			object value;
			obj.fields.TryGetValue(key, out value);
			return value;
		}

		// Objects are the same row; numbers the same number.
		internal static bool Same(object a, object b)
		{
			ParseObject objectA = a as ParseObject, objectB = b as ParseObject;
			if (objectA != null && objectB != null)
				return objectA.ObjectId != null && objectA.ClassName == objectB.ClassName && objectA.ObjectId == objectB.ObjectId;
			if ((a is long || a is double) && (b is long || b is double))
				return Convert.ToDouble(a) == Convert.ToDouble(b);
			return Equals(a, b);
		}

		internal static JsonNode Encode(object value)
		{
			if (value == null)
				return null;
			if (value is string)
				return JsonValue.Create((string)value);
			if (value is bool)
				return JsonValue.Create((bool)value);
			if (value is long)
				return JsonValue.Create((long)value);
			if (value is double)
				return JsonValue.Create((double)value);
			if (value is DateTime)
				return new JsonObject { ["__type"] = "Date", ["iso"] = ((DateTime)value).ToUniversalTime().ToString("o", CultureInfo.InvariantCulture) };
			ParseObject obj = value as ParseObject;
			if (obj != null)
			{
				// A pointed object that was never saved is saved first.
				if (obj.ObjectId == null)
					obj.Save();
				return new JsonObject { ["__type"] = "Pointer", ["className"] = obj.ClassName, ["objectId"] = obj.ObjectId };
			}
			Dictionary<string, object> dictionary = value as Dictionary<string, object>;
			if (dictionary != null)
			{
				JsonObject result = new JsonObject();
				foreach (KeyValuePair<string, object> entry in dictionary)
					result[entry.Key] = Encode(entry.Value);
				return result;
			}
			return new JsonArray(((List<object>)value).Select(Encode).ToArray());
		}

		static object Decode(JsonNode node, bool include)
		{
			if (node == null)
				return null;
			JsonArray array = node as JsonArray;
			if (array != null)
				return array.Select(item => Decode(item, false)).ToList();
			JsonObject obj = node as JsonObject;
			if (obj != null)
			{
				string type = (string)obj["__type"];
				if (type == "Pointer")
				{
					string className = (string)obj["className"], objectId = (string)obj["objectId"];
					if (include)
						return Materialize(className, objectId, null);
					ParseObject pointer = ParseObject.Create(className);
					pointer.ObjectId = objectId;
					return pointer;
				}
				if (type == "Date")
					return DateTime.Parse((string)obj["iso"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				return obj.ToDictionary(entry => entry.Key, entry => Decode(entry.Value, false));
			}
			JsonValue value = (JsonValue)node;
			switch (value.GetValueKind())
			{
				case JsonValueKind.String:
					return value.GetValue<string>();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					long number;
					if (value.TryGetValue(out number))
						return number;
					return value.GetValue<double>();
			}
		}
	}
}
