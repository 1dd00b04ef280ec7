// Stands in for the game's web server: the MobaFramework API (POST /index.php?f=<api>) and the resource host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Json = MiniJSON.Json;

namespace GameServer
{
	public class Server : IDisposable
	{
		// Users are told apart by the UUID: `opensocial_viewer_id` in the query or body, else this header
		// (the MobaFramework stand-in's MakeHeaders sends it, since MFRequest puts no UUID in the URL).
		public const string UuidHeader = "X-Opensocial-Viewer-Id";
		public const int StartPocket = 4, DailyPocket = 5, InviteWings = 1;

		public string Url { get; private set; }
		public ServerState State { get; private set; }
		public string StateFile { get; private set; }
		// Resources for the downloader: any path other than /index.php is a file under ResourceFolder (GET or POST),
		// the list that ApplicationInfo.ResourceFiles names among them.
		public string ResourceFolder { get; set; }
		// Clock of the daily wing and dates (tests may move it).
		public Func<DateTime> Clock = () => DateTime.Now;
		// Present codes (upper case) → the present; Expired ones answer 4163.
		public Dictionary<string, PresentCode> PresentCodes = new Dictionary<string, PresentCode> {
			{ "WING3", new PresentCode { ItemId = "100", Quantity = 3 } },
			{ "CRYSTAL100", new PresentCode { ItemId = "101", Quantity = 100 } },
			{ "OLDCODE", new PresentCode { ItemId = "100", Quantity = 1, Expired = true } },
		};
		// Login-bonus reel prizes ("100" wings / "101" crystals), the reel's table in the LoginBonus prefab; empty: login_bonus is -1 (plain daily popup).
		public List<PresentCode> LoginBonus = new List<PresentCode> {
			new PresentCode { ItemId = "100", Quantity = 1 }, new PresentCode { ItemId = "101", Quantity = 10 },
			new PresentCode { ItemId = "100", Quantity = 2 }, new PresentCode { ItemId = "101", Quantity = 30 },
			new PresentCode { ItemId = "100", Quantity = 3 }, new PresentCode { ItemId = "101", Quantity = 100 },
		};
		HttpListener listener;
		Thread thread;
		readonly Random random = new Random();

		public Server(string dataFolder)
		{
			StateFile = Path.Combine(dataFolder, "server_state.json");
			State = ServerState.Load(StateFile);
		}

		public void Start()
		{
			for (int tries = 0; listener == null; tries++)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				var l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try { l.Start(); listener = l; Url = "http://127.0.0.1:" + port; }
				catch (HttpListenerException) { if (tries > 5) throw; }
			}
			thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null) return;
			try { listener.Close(); } catch (ObjectDisposedException) { }
			listener = null;
			thread.Join(2000);
			lock (State) State.Save(StateFile);
		}

		public void Dispose() { Stop(); }

		void Loop()
		{
			HttpListener l = listener;
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); }
				catch (Exception) { return; }	// closed
				try { Handle(ctx); }
				catch (Exception e) { Console.Error.WriteLine("GameServer: " + e); try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { } }
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
			byte[] body;
			string type = "application/octet-stream";
			if (path.EndsWith("/index.php"))
			{
				var args = ParseArgs(ctx.Request.Url.Query.TrimStart('?'));
				string form = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				foreach (var kv in ParseArgs(form)) args[kv.Key] = kv.Value;
				if (!args.ContainsKey("opensocial_viewer_id")) args["opensocial_viewer_id"] = ctx.Request.Headers[UuidHeader] ?? "";
				string answer;
				lock (State) { answer = Json.Serialize(Api(args)); State.Save(StateFile); }
				body = Encoding.UTF8.GetBytes(answer);
				type = "application/json; charset=utf-8";
			}
			else
			{
				body = Resource(path.TrimStart('/'));
				if (body == null) ctx.Response.StatusCode = 404;
			}
			ctx.Response.ContentType = type;
			if (body != null) { ctx.Response.ContentLength64 = body.Length; ctx.Response.OutputStream.Write(body, 0, body.Length); }
			ctx.Response.Close();
		}

		static Dictionary<string, string> ParseArgs(string text)
		{
			var d = new Dictionary<string, string>();
			foreach (string part in text.Split('&'))
			{
				if (part.Length == 0) continue;
				int eq = part.IndexOf('=');
				string k = WebUtility.UrlDecode(eq < 0 ? part : part.Substring(0, eq));
				d[k] = eq < 0 ? "" : WebUtility.UrlDecode(part.Substring(eq + 1));
			}
			return d;
		}

		byte[] Resource(string rel)
		{
			if (string.IsNullOrEmpty(ResourceFolder) || rel.Split('/').Contains("..")) return null;
			string file = Path.Combine(ResourceFolder, rel);
			return File.Exists(file) ? File.ReadAllBytes(file) : null;
		}

		// ---- the API ----

		Dictionary<string, object> Api(Dictionary<string, string> a)
		{
			string f = Arg(a, "f");
			User u = State.FindByUuid(Arg(a, "opensocial_viewer_id"));
			string code = "2000", message = null;
			object data = null;
			var ans = new Dictionary<string, object>();
			if (u == null && f != "main_status" && f != "user_regist" && f != "main_news" && f != "shop_list" && f != "handover_regist")
				code = "4100";
			else switch (f)
			{
			case "user_regist":
				if (u == null) u = NewUser(Arg(a, "opensocial_viewer_id"));
				data = UserData(u);
				break;
			case "main_status":
				if (u == null) break;	// 2000 without data: not registered
				var queue = new Dictionary<string, object>();
				foreach (var q in (Json.Deserialize(Arg(a, "queue")) as List<object>) ?? new List<object>())
					if (q is Dictionary<string, object> e) queue[(e.GetValueOrDefault("transaction_id") ?? "").ToString()] = Consume(u, e);
				if (a.ContainsKey("savedata")) u.SaveData = a["savedata"];
				var d = UserData(u);
				string day = Clock().AddHours(-4).ToString("yyyyMMdd");
				if (u.DailyDay != day)
				{
					u.DailyDay = day;
					u.LastChargeTime = Clock().ToString("yyyy-MM-dd HH:mm:ss");
					u.Pocket = Math.Max(u.Pocket, DailyPocket);
					int bonus = -1;
					if (LoginBonus.Count > 0) { bonus = (u.Id + int.Parse(day)) % LoginBonus.Count; Give(u, LoginBonus[bonus], "Login Bonus"); }
					d = UserData(u);
					d["gain_daily_wing"] = 1;
					d["login_bonus"] = bonus;
				}
				d["consume_queue"] = queue;
				data = d;
				break;
			case "main_news":
				data = new Dictionary<string, object> { { "0", new Dictionary<string, object> {
					{ "release_time", "201501010000" }, { "subject", "歡迎" }, { "message", "本地伺服器運作中" } } } };
				break;
			case "handover_code":
				u.HandoverCode = NewCode(10, c => State.Users.Any(x => x.HandoverCode == c));
				data = new Dictionary<string, object> { { "handover_code", u.HandoverCode } };
				break;
			case "handover_regist":
				string hc = Arg(a, "handover_code").Trim().ToUpperInvariant();
				User from = hc.Length == 0 ? null : State.Users.Find(x => x.HandoverCode == hc);
				if (from == null) { code = "4141"; message = "handover code not found"; break; }
				if (u != null && u != from) State.Users.Remove(u);
				from.Uuid = Arg(a, "opensocial_viewer_id");
				from.HandoverCode = "";
				data = UserData(from);
				if (from.SaveData.Contains("\"auto_savedata\"") && from.SaveData.Contains("\"gameroot_data\""))
					((Dictionary<string, object>)data)["restore_savedata"] = Uri.EscapeDataString(from.SaveData);
				break;
			case "main_invite":
				User inviter = State.Users.Find(x => x.InviteCode == Arg(a, "invite_code").Trim().ToUpperInvariant());
				if (u.Invitee) { code = "4121"; message = "已經招待過了"; }
				else if (inviter == null) code = "4122";
				else if (inviter == u) code = "4124";
				else
				{
					u.Invitee = true;
					inviter.InvitedCount++;
					var gift = new PresentCode { ItemId = "100", Quantity = InviteWings };
					Give(u, gift, "招待");
					Give(inviter, gift, "招待");
				}
				break;
			case "present_registcode":
				var pc = Json.Deserialize(Arg(a, "presentcode")) as Dictionary<string, object>;
				string key = pc == null ? "" : (pc.GetValueOrDefault("code") ?? "").ToString().Trim().ToUpperInvariant();
				PresentCode present;
				if (pc == null || (pc.GetValueOrDefault("campaign") ?? "").ToString() != "1") code = "4162";
				else if (!PresentCodes.TryGetValue(key, out present)) code = "4161";
				else if (present.Expired) code = "4163";
				else if (u.PresentCodes.Contains(key)) code = "4164";
				else { u.PresentCodes.Add(key); Give(u, present, "禮物代碼 " + key); }
				break;
			case "present_history":
				var h = new Dictionary<string, object>();
				for (int i = 0; i < u.History.Count; i++)
					h[i.ToString()] = new Dictionary<string, object> { { "date", u.History[i].Date }, { "message", u.History[i].Message },
						{ "item_id", u.History[i].ItemId }, { "quantity", u.History[i].Quantity } };
				data = h;
				break;
			case "user_inquirycode":
				data = new Dictionary<string, object> { { "inquirycode", "Q" + u.Id.ToString("D8") } };
				break;
			case "shop_list":
				var s = new Dictionary<string, object>();
				for (int i = 0; i < Shop.Products.Count; i++) s[i.ToString()] = Shop.Row(Shop.Products[i]);
				data = s;
				break;
			case "shop_ispurchase":
				Product p = Shop.ByItemId(Arg(a, "item_id"));
				if (p == null) code = "4170";
				else if (p.Display == 0) code = "4171";
				else data = new Dictionary<string, object> { { "is_purchase", 1 } };
				break;
			case "shop_purchase":	// not a game API: the billing stand-in's receipt, when a test makes the store pay
				Product bought = Shop.ByProductId(Arg(a, "product_id"));
				if (bought == null || !MobaFramework.StorePaysForTests) { code = "4170"; break; }
				u.Stock += bought.Wing;
				u.Crystal += bought.Crystal;
				data = UserData(u);
				break;
			case "debug_cleardaily":
				u.DailyDay = "";
				break;
			case "debug_status":
				if (a.ContainsKey("crystal")) u.Crystal = ToInt(a["crystal"]);
				if (a.ContainsKey("wing")) u.Stock = ToInt(a["wing"]);
				data = UserData(u);
				break;
			default:
				code = "4000";
				message = "unknown api " + f;
				break;
			}
			ans["request"] = f;
			ans["response"] = code;
			if (data != null) ans["data"] = data;
			if (message != null) ans["message"] = message;
			ans["system"] = 0;
			ans["app_version_result"] = Older(Arg(a, "current_appversion"), State.AppVersion) ? "ng" : "ok";
			if (!string.IsNullOrEmpty(State.Maintenance)) ans["maintenance"] = new Dictionary<string, object> { { "mode", 1 }, { "message", State.Maintenance } };
			return ans;
		}

		static string Arg(Dictionary<string, string> a, string k) { string v; return a.TryGetValue(k, out v) ? v : ""; }
		static int ToInt(object o) { int n; return o != null && int.TryParse(o.ToString(), out n) ? n : 0; }
		// The app's version is below the lowest one the server accepts (none set: any is accepted).
		static bool Older(string version, string lowest)
		{
			Version v, min;
			return Version.TryParse(lowest, out min) && (!Version.TryParse(version, out v) || v < min);
		}

		User NewUser(string uuid)
		{
			var u = new User { Id = State.NextId++, Uuid = uuid, Pocket = StartPocket,
				DailyDay = Clock().AddHours(-4).ToString("yyyyMMdd") };
			u.InviteCode = NewCode(8, c => State.Users.Any(x => x.InviteCode == c));
			State.Users.Add(u);
			return u;
		}

		string NewCode(int length, Func<string, bool> taken)
		{
			const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			string c;
			do c = new string(Enumerable.Range(0, length).Select(i => chars[random.Next(chars.Length)]).ToArray());
			while (taken(c));
			return c;
		}

		// One consume-queue entry: "2000" when applied (or applied before), "4150" when the user lacks the items.
		string Consume(User u, Dictionary<string, object> e)
		{
			string tx = (e.GetValueOrDefault("transaction_id") ?? "").ToString();
			if (u.Txids.Contains(tx)) return "2000";
			bool ok = true;
			switch ((e.GetValueOrDefault("type") ?? "").ToString())
			{
			case "pocket_wing":
				if (u.Pocket > 0) u.Pocket--; else if (u.Stock > 0) u.Stock--; else ok = false;
				break;
			case "move_stock_wing_to_pocket":
				int n = Math.Min(u.Stock, 5);
				if (n <= 0) ok = false; else { u.Stock -= n; u.Pocket += n; }
				break;
			case "use_crystal_mission": ok = Spend(u, ToInt(e.GetValueOrDefault("num"))); break;
			case "use_crystal_still": ok = Spend(u, 60); break;
			case "use_crystal_jump": ok = Spend(u, 150); break;
			default: ok = false; break;
			}
			if (!ok) return "4150";
			u.Txids.Add(tx);
			if (u.Txids.Count > 500) u.Txids.RemoveAt(0);
			return "2000";
		}

		static bool Spend(User u, int n)
		{
			if (n < 0 || u.Crystal < n) return false;
			u.Crystal -= n;
			return true;
		}

		void Give(User u, PresentCode p, string message)
		{
			if (p.ItemId == "101") u.Crystal += p.Quantity; else u.Stock += p.Quantity;
			u.History.Add(new Present { Date = Clock().ToString("yyyyMMddHHmm"), Message = message, ItemId = p.ItemId, Quantity = p.Quantity });
		}

		static Dictionary<string, object> UserData(User u)
		{
			return new Dictionary<string, object> {
				{ "member", u.Id }, { "pocket", u.Pocket }, { "stock", u.Stock }, { "crystal", u.Crystal },
				{ "invite_code", u.InviteCode }, { "invitee", u.Invitee ? 1 : 0 }, { "invited_count", u.InvitedCount },
				{ "restore_savedata", "" }, { "gain_daily_wing", 0 }, { "last_charge_time", u.LastChargeTime }, { "login_bonus", -1 } };
		}
	}

	public class PresentCode
	{
		public string ItemId = "100";	// "100" wings (to stock), "101" crystals
		public int Quantity;
		public bool Expired;
	}
}
