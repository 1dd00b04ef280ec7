// Stands in for the game server's database: users, codes and presents, kept as one JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
	public class User
	{
		public int Id;
		public string Uuid = "";
		public int Pocket, Stock, Crystal;
		public string InviteCode = "";
		public bool Invitee;
		public int InvitedCount;
		public string HandoverCode = "";
		public string SaveData = "";			// last `savedata` sent with main_status (JSON text)
		public string DailyDay = "";			// yyyyMMdd of the last daily wing (days turn at 04:00)
		public string LastChargeTime = "";
		public List<string> PresentCodes = new List<string>();	// present codes already received
		public List<Present> History = new List<Present>();
		public List<string> Txids = new List<string>();		// consume-queue transactions already applied
	}

	public class Present
	{
		public string Date = "", Message = "", ItemId = "100";	// "100" wings, "101" crystals
		public int Quantity;
	}

	public class ServerState
	{
		public int NextId = 1;
		public string Maintenance = "";	// the maintenance message every answer carries (empty: none)
		public string AppVersion = "";	// the lowest app version the server accepts (empty: any)
		public List<User> Users = new List<User>();

		public User FindById(int id) { return Users.Find(u => u.Id == id); }
		public User FindByUuid(string uuid) { return string.IsNullOrEmpty(uuid) ? null : Users.Find(u => u.Uuid == uuid); }

		static readonly JsonSerializerOptions Options = new JsonSerializerOptions {
			IncludeFields = true, WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static ServerState Load(string file)
		{
			if (!File.Exists(file)) return new ServerState();
			return JsonSerializer.Deserialize<ServerState>(File.ReadAllText(file), Options) ?? new ServerState();
		}

		public void Save(string file)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(this, Options));
			File.Move(file + ".tmp", file, true);
		}
	}
}
