// Stand-in for the game's own server (not rebuilt): a plain HTTP server on 127.0.0.1 that answers the
// requests of the game's client from what it was sent and what it holds. GameServerAPI posts JSON to
// "v2/<op>", Assets.Scripts.Server.Server sends "api/?op=<op>", and the bundle loader downloads
// "v2-bundles/<platform>/gv<major>/v<version>/<name>.bundle". Answers are {"status": "ok", "data": ...}
// or {"status": "error", "message": ..., "code": n}. It holds the players (found by the credentials of
// the Authorization header: "Bearer <token>", "Session <session>", "Device <id>", "Facebook <token>"),
// their saves, tracked events and queued notifications, the tournaments (a day, a week and a month of the
// calendar, UTC) with each player's score, the special offers it lists (HoldOffer), the push-notification rewards
// that its file gives, the daily challenges of Backend/events.json (through the server's day), and lists the folders under Bundles/. A
// purchase is valid when the store stand-in took its payment. Given a file, it keeps what it holds there from
// one run to the next.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
	public static class GameBackend
	{
		private class Player
		{
			public string Id;
			public string Token;
			public JToken State;
			public long Date;
			public List<JToken> Events = new List<JToken>();
			public List<JToken> Notifications = new List<JToken>();
			public HashSet<string> FinishedTournaments = new HashSet<string>();
		}

		private class Tournament
		{
			public string Id;
			public int Type;
			public long End;
			public Dictionary<string, int> Scores = new Dictionary<string, int>(); // by player id
		}

		private class Holdings
		{
			public List<Player> Players = new List<Player>();
			public Dictionary<string, string> Credentials = new Dictionary<string, string>(); // the player id of each
			public Dictionary<string, Tournament> Tournaments = new Dictionary<string, Tournament>();
			public JArray PushRewards = new JArray(); // the rewards of push notifications by their token key, as the file gives them
			public JArray Offers = new JArray(); // the special offers it lists
			public long LastDate;
		}

		// Error codes of the answers; 4 is the one the client reads (a purchase that isn't valid).
		private const int NotAuthorized = 1, UnknownOp = 2, OldSave = 3, InvalidPurchase = 4, NoTournament = 5;

		private static readonly object Lock = new object();
		private static HttpListener _listener;
		private static string _bundlesPath;
		private static Holdings _held;
		private static string _file;
		private static JArray _events;

		// The lowest build the server accepts (the "versions" answer): every build.
		private const int MinBuild = 0;

		/// <summary>Listens on 127.0.0.1 at the port (a free one for 0), holding what the file holds (nothing without one); returns the base URL.</summary>
		public static string Start(int port, string bundlesPath = null, string file = null)
		{
			Stop();
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}

			_bundlesPath = bundlesPath ?? Path.Combine(AppContext.BaseDirectory, "Bundles");
			_file = file;
			_held = file != null && File.Exists(file) ? JsonConvert.DeserializeObject<Holdings>(File.ReadAllText(file)) : new Holdings();
			// The daily challenges the server runs, as its team sets them.
			string events = Path.Combine(AppContext.BaseDirectory, "Backend", "events.json");
			_events = File.Exists(events) ? JArray.Parse(File.ReadAllText(events)) : new JArray();
			string url = "http://127.0.0.1:" + port + "/";
			_listener = new HttpListener();
			_listener.Prefixes.Add(url);
			_listener.Start();
			_listener.BeginGetContext(OnRequest, _listener);
			return url;
		}

		/// <summary>Holds a special offer, as the server's admin sets one up; the game lists it from its next start.</summary>
		public static void HoldOffer(JObject offer)
		{
			lock (Lock)
				_held.Offers.Add(offer);
		}

		public static void Stop()
		{
			if (_listener == null)
				return;
			lock (Lock) // once an answer in the making is done
			{
				_listener.Close();
				_listener = null;
			}
		}

		private static void OnRequest(IAsyncResult result)
		{
			var listener = (HttpListener)result.AsyncState;
			HttpListenerContext context;
			try
			{
				context = listener.EndGetContext(result);
				listener.BeginGetContext(OnRequest, listener);
			}
			catch (Exception)
			{
				return; // stopped
			}

			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath.TrimStart('/');
			string auth = request.Headers["Authorization"];
			string body;
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();

			byte[] answer = null;
			string type = "application/json";
			try
			{
				lock (Lock)
				{
					if (!listener.IsListening)
						return; // stopped: what it holds is no longer touched
					if (path.StartsWith("v2-bundles/"))
					{
						answer = ZipBundle(Path.GetFileNameWithoutExtension(path));
						type = "application/octet-stream";
					}
					else if (path.StartsWith("v2/"))
						answer = Encode(AnswerV2(path.Substring(3), auth, Parse(body)));
					else if (path == "api/")
						answer = Encode(AnswerApi(request.QueryString["op"], auth, Parse(body)));
					if (_file != null)
					{
						// Written whole, so that a reader never finds it half written.
						File.WriteAllText(_file + ".new", JsonConvert.SerializeObject(_held));
						File.Move(_file + ".new", _file, true);
					}
				}
				context.Response.StatusCode = answer == null ? 404 : 200;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Game server stand-in: " + path + ": " + e.Message);
				context.Response.StatusCode = 500;
			}

			context.Response.ContentType = type;
			if (answer != null)
				context.Response.OutputStream.Write(answer, 0, answer.Length);
			context.Response.Close();
		}

		// "v2/<op>": the game server client's posts.
		private static JObject AnswerV2(string op, string auth, JObject body)
		{
			switch (op)
			{
				case "link.login":
					return Login(auth, body);
				case "pnrewards":
					return Ok(_held.PushRewards);
			}

			Player player = Find(auth);
			if (player == null)
				return Error(NotAuthorized, "Not authorized");

			switch (op)
			{
				case "state.check":
					return Ok(new JObject { ["ts"] = Now(), ["payments"] = new JArray(), ["requests"] = 0, ["gifts"] = 0, ["m3Tournaments"] = Tournaments(player) });
				case "state.save":
					return SaveState(player, body);
				case "track":
					player.Events.Add(body);
					return Ok(new JObject());
				case "track.offline":
					foreach (JToken action in body["actions"] ?? new JArray())
						player.Events.Add(action);
					return Ok(new JObject { ["session"] = auth.Substring(auth.IndexOf(' ') + 1) });
				case "track.deposit":
					return Deposit(body);
				case "notifications.enqueue":
					player.Notifications.Add(body);
					return Ok(new JObject());
				case "tournament.get":
					return Ok(new JObject { ["m3TournamentsData"] = Tournaments(player) });
				case "tournament.list":
					return Ok(Tournaments(player));
				case "tournament.score":
					for (int type = 0; type < 3; type++)
					{
						Tournament current = CurrentTournament(type);
						int score;
						current.Scores.TryGetValue(player.Id, out score);
						current.Scores[player.Id] = score + body.Value<int>("add");
					}
					return Ok(Tournaments(player));
				case "tournament.lb":
					return Ok(new JArray(Enumerable.Range(0, 3).Select(x => Leaderboard(CurrentTournament(x), player))));
				case "tournament.finish":
					Tournament ended;
					string id = body.Value<string>("id") ?? "";
					if (!_held.Tournaments.TryGetValue(id, out ended) || ended.End > Now() / 1000 || !ended.Scores.ContainsKey(player.Id)
						|| !player.FinishedTournaments.Add(id))
						return Error(NoTournament, "No tournament to finish");
					return Ok(TournamentOf(ended, player));
			}

			return Error(UnknownOp, "Unknown op " + op);
		}

		// "api/?op=<op>": the older client's requests; the player is found, or made, by its credentials.
		private static JObject AnswerApi(string op, string auth, JObject body)
		{
			switch (op)
			{
				case "versions":
					return Ok(new JObject { ["min"] = MinBuild });
				case "bundles":
					return Ok(BundleVersions());
				case "offers.list":
					return Ok(new JObject { ["segments"] = new JArray(), ["list"] = _held.Offers });
				case "events":
					return Ok(Challenges());
				case "advertising":
					return Ok(new JArray());
			}

			if (string.IsNullOrEmpty(auth))
				return Error(NotAuthorized, "Not authorized");
			Player player = Find(auth) ?? Register(NewPlayer(), auth);

			switch (op)
			{
				case "state.load":
					return Ok(player.State == null ? new JObject() : new JObject { ["state"] = player.State, ["date"] = player.Date });
				case "state.save":
					return SaveState(player, body);
				case "track.deposit":
					return Deposit(body);
			}

			return Error(UnknownOp, "Unknown op " + op);
		}

		// The player of the token (Bearer or Facebook), else of the device, else a new one; each login opens a new session.
		private static JObject Login(string auth, JObject body)
		{
			string device = "Device " + body.Value<string>("device");
			Player player = (auth != null ? Find(auth) : null) ?? Find(device) ?? NewPlayer();
			if (auth != null && !auth.StartsWith("Session "))
				Register(player, auth);
			Register(player, device);
			string session = Guid.NewGuid().ToString("N");
			Register(player, "Session " + session);
			return Ok(new JObject { ["id"] = player.Id, ["token"] = player.Token, ["session"] = session, ["ab"] = new JArray(), ["m3Tournaments"] = Tournaments(player) });
		}

		// A purchase is valid when the store took its payment (the order of its Google Play payload); the store
		// stand-in answers unpaid, so none is unless a test set the store to paid.
		private static JObject Deposit(JObject body)
		{
			string order = null;
			try
			{
				order = (string)JObject.Parse((string)JObject.Parse((string)body["payload"])["json"])["orderId"];
			}
			catch (Exception)
			{
			}
			if (!UnityEngine.Purchasing.UnityPurchasing.IsPaidOrder(order))
				return Error(InvalidPurchase, "The purchase can't be validated");
			return Ok(new JObject { ["id"] = body["txn"], ["test"] = false });
		}

		// Takes the save unless it follows another save than the one the server holds.
		private static JObject SaveState(Player player, JObject body)
		{
			long previous = body.Value<long?>("previous") ?? 0;
			if (player.State != null && previous > 0 && previous != player.Date)
				return Error(OldSave, "The server holds other saves than the ones this one follows");

			player.State = body["state"];
			player.Date = _held.LastDate = Math.Max(Now(), _held.LastDate + 1);
			return Ok(new JObject { ["date"] = player.Date });
		}

		private static Player NewPlayer()
		{
			var player = new Player { Id = (_held.Players.Count + 1).ToString(), Token = Guid.NewGuid().ToString("N") };
			_held.Players.Add(player);
			return Register(player, "Bearer " + player.Token);
		}

		private static Player Register(Player player, string credentials)
		{
			_held.Credentials[credentials] = player.Id;
			return player;
		}

		private static Player Find(string credentials)
		{
			string id;
			return credentials != null && _held.Credentials.TryGetValue(credentials, out id) ? _held.Players.Find(x => x.Id == id) : null;
		}

		// The tournament of the type (0 day, 1 week, 2 month) that runs now.
		private static Tournament CurrentTournament(int type)
		{
			DateTime today = DateTime.UtcNow.Date;
			DateTime start = type == 0 ? today
				: type == 1 ? today.AddDays(-(((int)today.DayOfWeek + 6) % 7))
				: today.AddDays(1 - today.Day);
			string id = "dwm"[type] + start.ToString("yyyyMMdd");
			Tournament tournament;
			if (!_held.Tournaments.TryGetValue(id, out tournament))
			{
				DateTime end = type == 0 ? start.AddDays(1) : type == 1 ? start.AddDays(7) : start.AddMonths(1);
				tournament = new Tournament { Id = id, Type = type, End = new DateTimeOffset(end, TimeSpan.Zero).ToUnixTimeSeconds() };
				_held.Tournaments[id] = tournament;
			}
			return tournament;
		}

		// The daily challenges of its content; one with no dates runs through the server's day (UTC), to the next day's start.
		private static JArray Challenges()
		{
			DateTime today = DateTime.UtcNow.Date;
			var challenges = (JArray)_events.DeepClone();
			foreach (JObject challenge in challenges.Where(x => x["end"] == null))
			{
				challenge["start"] = today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				challenge["end"] = today.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			}
			return challenges;
		}

		// The player's tournaments: those that run now, and those that ended with a score of the player's not yet finished.
		private static JArray Tournaments(Player player)
		{
			for (int type = 0; type < 3; type++)
				CurrentTournament(type);
			return new JArray(_held.Tournaments.Values
				.Where(x => x.End > Now() / 1000 || (x.Scores.ContainsKey(player.Id) && !player.FinishedTournaments.Contains(x.Id)))
				.Select(x => TournamentOf(x, player)));
		}

		private static JObject TournamentOf(Tournament tournament, Player player)
		{
			int score;
			tournament.Scores.TryGetValue(player.Id, out score);
			return new JObject
			{
				["id"] = tournament.Id, ["type"] = tournament.Type, ["st"] = tournament.End > Now() / 1000 ? 0 : 1,
				["n"] = 1 + tournament.Scores.Values.Count(x => x > score), ["s"] = score, ["et"] = tournament.End
			};
		}

		private static JObject Leaderboard(Tournament tournament, Player player)
		{
			var list = tournament.Scores.OrderByDescending(x => x.Value).Select((x, i) => new JObject
			{
				["rank"] = i + 1, ["id"] = x.Key, ["score"] = x.Value, ["name"] = "Player " + x.Key, ["mine"] = x.Key == player.Id
			});
			return new JObject { ["id"] = tournament.Id, ["type"] = tournament.Type, ["totalCount"] = tournament.Scores.Count, ["list"] = new JArray(list) };
		}

		// Each folder under Bundles/ with a version that changes with its files.
		private static JObject BundleVersions()
		{
			var list = new JObject();
			if (!Directory.Exists(_bundlesPath))
				return list;
			foreach (string folder in Directory.GetDirectories(_bundlesPath).OrderBy(x => x, StringComparer.Ordinal))
			{
				int hash = 17;
				foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
					foreach (byte b in Encoding.UTF8.GetBytes(Path.GetRelativePath(folder, file)).Concat(File.ReadAllBytes(file)))
						hash = unchecked(hash * 31 + b);
				list[Path.GetFileName(folder)] = 1 + (int)((uint)hash % 9999);
			}
			return list;
		}

		private static byte[] ZipBundle(string name)
		{
			string folder = Path.Combine(_bundlesPath, name);
			if (name.Length == 0 || name.Contains("..") || !Directory.Exists(folder))
				return null;
			using (var zip = new MemoryStream())
			{
				ZipFile.CreateFromDirectory(folder, zip);
				return zip.ToArray();
			}
		}

		private static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		private static JObject Parse(string body)
		{
			return string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
		}

		private static JObject Ok(JToken data)
		{
			return new JObject { ["status"] = "ok", ["data"] = data };
		}

		private static JObject Error(int code, string message)
		{
			return new JObject { ["status"] = "error", ["message"] = message, ["code"] = code };
		}

		private static byte[] Encode(JObject answer)
		{
			return Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
		}
	}
}
