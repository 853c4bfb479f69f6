// Stand-in for the game's GameSparks server, run in-process: device sign-in, image uploads into
// the server's folder (file:// URLs), and the game's events (SaveTifo, SearchTifos, LoadTifo,
// RateTifo, RegisterTifoView, ShouldRateTifo) worked out for real over what was uploaded. Answers
// and messages are delivered on a later frame, as the SDK does. Its records, uploads and the
// device's sign-in are kept in its folder under the data folder, so a later launch finds them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks
{
	internal static class Server
	{
		sealed class Record
		{
			public string id;
			public JObject fields;
			public Dictionary<string, int> ratings = new Dictionary<string, int>();
			public long views;

			[Newtonsoft.Json.JsonIgnore]
			public double Average
			{
				get { return ratings.Count == 0 ? 0 : ratings.Values.Average(); }
			}

			public JObject ToResult()
			{
				return new JObject
				{
					["_id"] = new JObject { ["$oid"] = id },
					["uploadId"] = fields["uploadId"],
					["league"] = fields["league"],
					["caption"] = fields["caption"],
					["weekAvailable"] = fields["weekAvailable"],
					["ratingAverage"] = Average,
					["views"] = views
				};
			}
		}

		static List<Record> records;
		static Dictionary<string, string> uploads;
		static readonly List<string> pendingUploads = new List<string>();
		static readonly List<KeyValuePair<int, Action>> deliveries = new List<KeyValuePair<int, Action>>();
		static string playerId;
		static string loadedFolder;
		static bool unsaved;
		static Pump pump;

		/// <summary>Whether this device signed in, on this launch or an earlier one.</summary>
		internal static bool Authenticated
		{
			get
			{
				Load();
				return playerId != null;
			}
		}

		/// <summary>A new launch: what the server keeps is read again from the data folder.</summary>
		internal static void ResetState()
		{
			if (unsaved)
			{
				Save();
			}
			loadedFolder = null;
			pendingUploads.Clear();
			deliveries.Clear();
			UploadCompleteMessage.Listener = null;
		}

		static string Folder
		{
			get { return Path.Combine(Application.persistentDataPath, "GameSparksServer"); }
		}

		static string StateFile
		{
			get { return Path.Combine(Folder, "server.json"); }
		}

		/// <summary>Reads the records, uploads and signed-in device of the current data folder, once.</summary>
		static void Load()
		{
			if (loadedFolder == Folder)
			{
				return;
			}
			loadedFolder = Folder;
			JObject state = File.Exists(StateFile) ? JObject.Parse(File.ReadAllText(StateFile)) : new JObject();
			playerId = (string)state["playerId"];
			records = state["records"]?.ToObject<List<Record>>() ?? new List<Record>();
			uploads = state["uploads"]?.ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>();
		}

		static void Save()
		{
			unsaved = false;
			Directory.CreateDirectory(Folder);
			JObject state = new JObject { ["playerId"] = playerId, ["records"] = JArray.FromObject(records), ["uploads"] = JObject.FromObject(uploads) };
			File.WriteAllText(StateFile, state.ToString());
		}

		static string NewId()
		{
			return Guid.NewGuid().ToString("N").Substring(0, 24);
		}

		internal static void Send(JObject request, Action<JObject> callback)
		{
			Load();
			JObject answer = Answer(request);
			unsaved = true;
			Deliver(() => callback(answer));
		}

		static void Deliver(Action delivery)
		{
			deliveries.Add(new KeyValuePair<int, Action>(Time.frameCount, delivery));
			if (pump == null)
			{
				GameObject go = new GameObject("GameSparks");
				UnityEngine.Object.DontDestroyOnLoad(go);
				pump = go.AddComponent<Pump>();
			}
		}

		static JObject Error(string message)
		{
			return new JObject { ["error"] = new JObject { ["message"] = message } };
		}

		static JObject Script(JObject scriptData)
		{
			return new JObject { ["scriptData"] = scriptData };
		}

		static JObject Answer(JObject request)
		{
			string type = (string)request["@class"];
			if (type == ".DeviceAuthenticationRequest")
			{
				playerId = playerId ?? NewId();
				return new JObject { ["userId"] = playerId };
			}
			if (!Authenticated)
			{
				return Error("NOTAUTHORIZED");
			}
			switch (type)
			{
				case ".GetUploadUrlRequest":
					string uploadId = NewId();
					string path = Path.Combine(Folder, uploadId + ".png");
					uploads[uploadId] = path;
					pendingUploads.Add(uploadId);
					return new JObject { ["url"] = new Uri(path).AbsoluteUri };
				case ".GetUploadedRequest":
					string id = (string)request["uploadId"];
					return id != null && uploads.TryGetValue(id, out string file) && File.Exists(file)
						? new JObject { ["url"] = new Uri(file).AbsoluteUri }
						: Error("UNKNOWN_UPLOAD");
				case ".LogEventRequest":
					return Event((string)request["eventKey"], request);
				default:
					return Error("UNKNOWN_REQUEST");
			}
		}

		static Record Find(JObject request)
		{
			string id = (string)request["tifoId"];
			return records.FirstOrDefault(r => r.id == id);
		}

		static JObject Event(string eventKey, JObject request)
		{
			Record record = Find(request);
			switch (eventKey)
			{
				case "SaveTifo":
					string uploadId = (string)request["uploadId"];
					if (uploadId == null || !uploads.ContainsKey(uploadId) || !(request["tifoData"] is JObject))
					{
						return Error("INVALID_TIFO");
					}
					Record saved = new Record { id = NewId(), fields = (JObject)request.DeepClone() };
					records.Add(saved);
					return Script(new JObject { ["tifoId"] = saved.id });
				case "SearchTifos":
					return Script(Search(request));
				case "LoadTifo":
					return record == null ? Error("UNKNOWN_TIFO") : Script(new JObject { ["tifoData"] = record.fields["tifoData"].DeepClone() });
				case "RateTifo":
					if (record == null)
					{
						return Error("UNKNOWN_TIFO");
					}
					record.ratings[playerId] = (int)request["rating"];
					return Script(new JObject { ["ratingAverage"] = record.Average });
				case "RegisterTifoView":
					if (record == null)
					{
						return Error("UNKNOWN_TIFO");
					}
					record.views++;
					return Script(new JObject { ["views"] = record.views });
				case "ShouldRateTifo":
					return record == null ? Error("UNKNOWN_TIFO") : Script(new JObject { ["shouldRateTifo"] = !record.ratings.ContainsKey(playerId) });
				default:
					return Error("UNKNOWN_EVENT");
			}
		}

		/// <summary>Filters by text in the caption, league and week; sorts by average rating or views (1 up, -1 down).</summary>
		static JObject Search(JObject request)
		{
			string text = (string)request["searchString"] ?? string.Empty;
			string league = (string)request["league"] ?? string.Empty;
			long week = (long?)request["week"] ?? 0;
			long sortRatings = (long?)request["sortRatings"] ?? 0;
			long sortViews = (long?)request["sortViews"] ?? 0;
			IEnumerable<Record> found = records.Where(r =>
				((string)r.fields["caption"]).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
				&& (league.Length == 0 || (string)r.fields["league"] == league)
				&& (week == 0 || (long)r.fields["weekAvailable"] == week));
			if (sortRatings != 0)
			{
				found = sortRatings > 0 ? found.OrderBy(r => r.Average) : found.OrderByDescending(r => r.Average);
			}
			else if (sortViews != 0)
			{
				found = sortViews > 0 ? found.OrderBy(r => r.views) : found.OrderByDescending(r => r.views);
			}
			JObject result = new JObject { ["tifoSearchResults"] = new JArray(found.Select(r => r.ToResult())) };
			if ((long?)request["requestLeagueList"] == 1)
			{
				result["leagueList"] = new JArray(records.Select(r => (string)r.fields["league"]).Distinct());
			}
			return result;
		}

		/// <summary>Runs each frame: saves what changed, delivers answers and reports uploads whose file has been written.</summary>
		sealed class Pump : MonoBehaviour
		{
			void Update()
			{
				if (unsaved)
				{
					Save();
				}
				foreach (string uploadId in pendingUploads.ToList())
				{
					if (File.Exists(uploads[uploadId]))
					{
						pendingUploads.Remove(uploadId);
						UploadCompleteMessage message = new UploadCompleteMessage { BaseData = new GSData(new JObject { ["uploadId"] = uploadId }) };
						Deliver(() => UploadCompleteMessage.Listener?.Invoke(message));
					}
				}
				List<KeyValuePair<int, Action>> due = deliveries.Where(d => d.Key < Time.frameCount).ToList();
				deliveries.RemoveAll(due.Contains);
				foreach (KeyValuePair<int, Action> delivery in due)
				{
					delivery.Value();
				}
			}
		}
	}
}
