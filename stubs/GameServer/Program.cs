// Stand-in of the game's server. It answers each PHP path that the
// running game code calls, matched on the path's last segment, in the reply format that code parses, from
// what it was sent and keeps in memory. The `scra` signature fields are ignored.
// Start: dotnet run --project stubs/GameServer -- 8085   then run the game with GAME_SERVER=http://127.0.0.1:8085
// Nothing in the game registers a civ of the other game, so a plain admin path does: POST /admin/AddCiv with
// PlayerName, CivName (and FriendCode, else one is made); it answers the friend code that LinkAccount.php takes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace GameServer
{
	public static class Program
	{
		const int CrewSize = 20;
		const long Week = 7 * 86400, WeekStart = 4 * 86400; // conquest weeks start on Monday 00:00 UTC
		const long RaidCooldown = 180; // seconds between a device's own raids, as the game's TuneTimeBetweenRaids

		static readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
		static readonly List<Crew> Crews = new List<Crew>();
		static readonly List<Civ> Civs = new List<Civ>();
		static readonly Dictionary<int, Stone> Stones = new Dictionary<int, Stone>();
		static int lastCrewId, lastMessageId;

		static readonly Dictionary<string, Func<Dictionary<string, string>, string>> Paths = new Dictionary<string, Func<Dictionary<string, string>, string>>
		{
			["firstScriptAndroid.php"] = ServerTime,
			["SetResource.php"] = SetResource,
			["GetResources.php"] = GetResources,
			["LinkAccount.php"] = LinkAccount,
			["AddStuff.php"] = AddStuff,
			["AddArtifacts.php"] = AddArtifacts,
			["CrewAdvance.php"] = CrewAdvance,
			["CrewCheck.php"] = CrewCheck,
			["CrewUnfilled.php"] = CrewUnfilled,
			["CrewSearch.php"] = CrewSearch,
			["CrewJoin.php"] = CrewJoin,
			["CrewCreate.php"] = CrewCreate,
			["LinkCrew.php"] = LinkCrew,
			["CrewCivLink.php"] = CrewCivLink,
			["CrewLeave.php"] = CrewLeave,
			["CrewKick.php"] = CrewKick,
			["CrewMottoP.php"] = CrewMottoP,
			["GetMessages.php"] = GetMessages,
			["SendMessage.php"] = SendMessage,
			["CrewBoards.php"] = CrewBoards,
			["Raid.php"] = Raid,
			["AddCiv"] = AddCiv,
		};

		public static void Main(string[] args)
		{
			string port = args.Length > 0 ? args[0] : "8085";
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("listening on http://127.0.0.1:" + port);
			Console.Out.Flush();
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				string path = context.Request.Url.AbsolutePath;
				Func<Dictionary<string, string>, string> handler;
				string reply = null;
				if (Paths.TryGetValue(path.Substring(path.LastIndexOf('/') + 1), out handler)) reply = handler(ReadForm(context.Request));
				Console.WriteLine(context.Request.HttpMethod + " " + path + " -> " + (reply ?? "404"));
				Console.Out.Flush();
				byte[] body = Encoding.UTF8.GetBytes(reply ?? "");
				context.Response.StatusCode = reply == null ? 404 : 200;
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		// The query's and the form-urlencoded body's fields; a query part without "=" is a key with an empty value.
		static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			string text = request.Url.Query.TrimStart('?');
			if (request.HasEntityBody)
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) text += "&" + reader.ReadToEnd();
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int equals = pair.IndexOf('=');
				if (equals < 0) form[WebUtility.UrlDecode(pair)] = "";
				else form[WebUtility.UrlDecode(pair.Substring(0, equals))] = WebUtility.UrlDecode(pair.Substring(equals + 1));
			}
			return form;
		}

		static string Get(Dictionary<string, string> form, string key)
		{
			string value;
			return form.TryGetValue(key, out value) ? value : "";
		}

		static int Int(Dictionary<string, string> form, string key)
		{
			int value;
			int.TryParse(Get(form, key), out value);
			return value;
		}

		// Shown by the game as it comes (raid opponents): unescaped, without the reply's separator.
		static string Plain(string text)
		{
			return WebUtility.UrlDecode(text).Replace("`", "");
		}

		static string NewCode(int length)
		{
			const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
			char[] code = new char[length];
			for (int i = 0; i < length; i++) code[i] = letters[Random.Shared.Next(letters.Length)];
			return new string(code);
		}

		static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		static long ConquestWeek()
		{
			return (Now() - WeekStart) / Week;
		}

		static long ConquestSecondsLeft()
		{
			return (ConquestWeek() + 1) * Week + WeekStart - Now();
		}

		static string Today()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-dd");
		}

		// The device that sent the request, made on first sight; the player and civ names it sent are kept.
		static Player See(Dictionary<string, string> form)
		{
			string deviceId = Get(form, "DeviceID");
			Player player;
			if (!Players.TryGetValue(deviceId, out player))
			{
				player = new Player { Id = Players.Count + 1, DeviceID = deviceId, Secret = NewCode(16) };
				Players[deviceId] = player;
			}
			if (Get(form, "PlayerName") != "") player.PlayerName = Get(form, "PlayerName");
			if (Get(form, "CivName") != "") player.CivName = Get(form, "CivName");
			return player;
		}

		static int Skulls(Player player)
		{
			return player.SkullsWeek == ConquestWeek() ? player.Skulls : 0;
		}

		// Game.CurrenciesAndCrew ParseYourCrew: ID;Name;IndexYou;IndexAdmin;Members;InviteCode;OilStored;Icon;Tag;Motto;Private;FoundingDate;ConquestSecondsLeft,
		// Members "ID,Name,Skulls,Trophies,Arts^...".
		static string CrewData(Player player)
		{
			Crew crew = player.Crew;
			string members = string.Join("^", crew.Members.Select(m => m.Id + "," + m.PlayerName + "," + Skulls(m) + "," + m.Trophies + "," + m.Arts));
			return string.Join(";", crew.Id, crew.Name, crew.Members.IndexOf(player), crew.Members.IndexOf(crew.Admin), members, crew.InviteCode,
				crew.Members.Sum(Skulls), crew.Icon, crew.Tag, crew.Motto, crew.Private ? 1 : 0, crew.Founded, ConquestSecondsLeft());
		}

		// Game.CurrenciesAndCrew ParseUnfilled, one crew: AdminName;Name;MemberCount;Icon;Tag;Motto;ID;Private;Skulls,Trophies ("0" stands for no crew).
		static string CrewEntry(Crew crew)
		{
			if (crew == null) return "0";
			return string.Join(";", crew.Admin.PlayerName, crew.Name, crew.Members.Count, crew.Icon, crew.Tag, crew.Motto, crew.Id,
				crew.Private ? 1 : 0, crew.Members.Sum(Skulls) + "," + crew.Members.Sum(m => m.Trophies));
		}

		static void Join(Player player, Crew crew)
		{
			if (player.Crew == crew) return;
			Leave(player);
			crew.Members.Add(player);
			player.Crew = crew;
		}

		// As the game does on leaving, the conquest skulls go; an emptied crew goes, a crew without its lord gets the next member.
		static void Leave(Player player)
		{
			Crew crew = player.Crew;
			if (crew == null) return;
			crew.Members.Remove(player);
			player.Crew = null;
			player.Skulls = 0;
			if (crew.Members.Count == 0) Crews.Remove(crew);
			else if (crew.Admin == player) crew.Admin = crew.Members[0];
		}

		static bool InCrew(Player player, Dictionary<string, string> form)
		{
			return player.Crew != null && player.Crew.Id == Int(form, "CrewID");
		}

		// Game.CivCoroutines OnApplicationPauseGenerator: "1:<unix seconds>".
		static string ServerTime(Dictionary<string, string> form)
		{
			return "1:" + Now();
		}

		// Game.StonesAndBossAppear SendResource: "1" when stored; "-1:player:name:date" when another device named the stone first.
		static string SetResource(Dictionary<string, string> form)
		{
			Player player = See(form);
			int id = Int(form, "ResourceID");
			Stone stone;
			if (Stones.TryGetValue(id, out stone) && stone.DeviceID != player.DeviceID)
				return "-1:" + stone.PlayerName + ":" + stone.Name + ":" + stone.Date;
			if (stone == null) Stones[id] = stone = new Stone { Order = Stones.Count + 1 };
			stone.DeviceID = player.DeviceID;
			stone.PlayerName = player.PlayerName;
			stone.Name = Get(form, "ResourceName");
			stone.Date = Today();
			return "1";
		}

		// Game.StonesAndBossAppear GetStoneInfo: "1:<stones named in the world>:id;order;player;name;date:..." for the asked ids that are named.
		static string GetResources(Dictionary<string, string> form)
		{
			StringBuilder reply = new StringBuilder("1:" + Stones.Count);
			foreach (string id in Get(form, "rIDs").Split(','))
			{
				int number;
				Stone stone;
				if (int.TryParse(id, out number) && Stones.TryGetValue(number, out stone))
					reply.Append(":" + number + ";" + stone.Order + ";" + stone.PlayerName + ";" + stone.Name + ";" + stone.Date);
			}
			return reply.ToString();
		}

		// Admin path (nothing in the game makes a civ of the other game): answers the civ's friend code.
		static string AddCiv(Dictionary<string, string> form)
		{
			string code = Get(form, "FriendCode") != "" ? Get(form, "FriendCode").ToUpperInvariant() : NewCode(6);
			Civ civ = new Civ { Id = Civs.Count + 1, FriendCode = code, PlayerName = Uri.EscapeDataString(Get(form, "PlayerName")), CivName = Uri.EscapeDataString(Get(form, "CivName")) };
			Civs.Add(civ);
			return code;
		}

		// Game.CivCoroutines CivLinkSubmitGenerator: "1:CivID:PlayerName:CivName:<stone delivered>:<gold delivered>", "-1" for an unknown friend code.
		static string LinkAccount(Dictionary<string, string> form)
		{
			Player player = See(form);
			Civ civ = Civs.Find(c => c.FriendCode == Get(form, "CivFriend"));
			if (civ == null) return "-1";
			player.Civ = civ;
			long stone, gold;
			civ.Stuff.TryGetValue("1", out stone);
			civ.Stuff.TryGetValue("2", out gold);
			return "1:" + civ.Id + ":" + civ.PlayerName + ":" + civ.CivName + ":" + stone + ":" + gold;
		}

		// Game.CivCoroutines AddStuffGenerator: adds StuffAmt of StuffID (and StuffAmt2 of StuffID2) to the linked civ: "1:secret", "-1:secret" when no civ is linked.
		static string AddStuff(Dictionary<string, string> form)
		{
			Player player = See(form);
			if (player.Civ == null) return "-1:" + player.Secret;
			foreach (string n in new[] { "", "2" })
			{
				long had;
				player.Civ.Stuff.TryGetValue(Get(form, "StuffID" + n), out had);
				player.Civ.Stuff[Get(form, "StuffID" + n)] = had + Int(form, "StuffAmt" + n);
			}
			return "1:" + player.Secret;
		}

		// Game.PickupCoroutines AddArtifactsGenerator: keeps the artifact string; "1:secret".
		static string AddArtifacts(Dictionary<string, string> form)
		{
			Player player = See(form);
			player.Arts = Get(form, "ArtString");
			return "1:" + player.Secret;
		}

		// Game.BossAndCrewCoroutines CrewAdvanceGenerator: adds Progress (skulls, this conquest week) and Progress2 (trophies); "1:secret".
		static string CrewAdvance(Dictionary<string, string> form)
		{
			Player player = See(form);
			player.Arts = Get(form, "ArtString");
			player.Skulls = Math.Max(0, Skulls(player) + Int(form, "Progress"));
			player.SkullsWeek = ConquestWeek();
			player.Trophies = Math.Max(0, player.Trophies + Int(form, "Progress2"));
			return "1:" + player.Secret;
		}

		// Game.BossAndCrewCoroutines CrewCheckGenerator: "1:<crew>:secret", "-1:secret" when in no crew.
		static string CrewCheck(Dictionary<string, string> form)
		{
			Player player = See(form);
			if (player.Crew == null) return "-1:" + player.Secret;
			return "1:" + CrewData(player) + ":" + player.Secret;
		}

		// Game.CurrenciesAndCrew CrewUnfilled / Game.CrewServer CrewSearch: public crews with room, "~"-joined; "" when none.
		static string CrewUnfilled(Dictionary<string, string> form)
		{
			return string.Join("~", Crews.Where(c => !c.Private && c.Members.Count < CrewSize).Select(CrewEntry));
		}

		// Game.CurrenciesAndCrew SearchCrew / Game.CrewServer CrewSearch2: the crew with that invite code, "0" when none.
		static string CrewSearch(Dictionary<string, string> form)
		{
			Crew crew = Crews.Find(c => string.Equals(c.InviteCode, Get(form, "InviteCode"), StringComparison.OrdinalIgnoreCase));
			return CrewEntry(crew);
		}

		// Game.CurrenciesAndCrew JoinCrew / Game.CrewServer JoinCrew2: "<crew>", "-1" for no such crew (or a private one without its code), "-2" when full.
		static string CrewJoin(Dictionary<string, string> form)
		{
			Player player = See(form);
			Crew crew = Crews.Find(c => c.Id == Int(form, "CrewID"));
			if (crew == null || crew.Private && !string.Equals(crew.InviteCode, Get(form, "InviteCode"), StringComparison.OrdinalIgnoreCase)) return "-1";
			if (crew.Members.Count >= CrewSize && player.Crew != crew) return "-2";
			Join(player, crew);
			return CrewData(player);
		}

		// Game.CrewServer CreateCrew: "1:<crew>".
		static string CrewCreate(Dictionary<string, string> form)
		{
			Player player = See(form);
			string code;
			do code = NewCode(8); while (Crews.Any(c => c.InviteCode == code));
			Crew crew = new Crew
			{
				Id = ++lastCrewId,
				Name = Get(form, "CrewName"),
				Tag = Get(form, "CrewTag"),
				Motto = Get(form, "CrewMotto"),
				Icon = Int(form, "CrewIcon"),
				Private = Get(form, "CrewPrivacy") == "1",
				InviteCode = code,
				Founded = Today(),
				Admin = player,
			};
			Crews.Add(crew);
			Join(player, crew);
			return "1:" + CrewData(player);
		}

		// Game.CrewServer LinkCrew: joins the crew whose lord is linked to the same civ of the other game: "1:<crew>", "-1" when there is none.
		static string LinkCrew(Dictionary<string, string> form)
		{
			Player player = See(form);
			Crew crew = Crews.Find(c => c.Admin.Civ != null && c.Admin.Civ.Id.ToString() == Get(form, "CivID"));
			if (crew == null) return "-1";
			Join(player, crew);
			return "1:" + CrewData(player);
		}

		// Game.CurrenciesAndCrew CrewCivLink: the reply is not read; answers the crew's invite code, "-1" when in no crew.
		static string CrewCivLink(Dictionary<string, string> form)
		{
			Player player = See(form);
			return player.Crew == null ? "-1" : player.Crew.InviteCode;
		}

		// Game.CurrenciesAndCrew / Game.CrewServer CrewLeave: the reply is not read.
		static string CrewLeave(Dictionary<string, string> form)
		{
			Leave(See(form));
			return "1";
		}

		// Game.CurrenciesAndCrew CrewKick / Game.CrewServer KickCrew: "<crew>", "-1" when not the lord of CrewID, "-2" when KickNum is no other member.
		static string CrewKick(Dictionary<string, string> form)
		{
			Player player = See(form);
			if (!InCrew(player, form) || player.Crew.Admin != player) return "-1";
			Player kicked = player.Crew.Members.Find(m => m.Id == Int(form, "KickNum"));
			if (kicked == null || kicked == player) return "-2";
			Leave(kicked);
			return CrewData(player);
		}

		// Game.CrewChat CrewMottoSubmitExecute: the reply is only printed; "1", "-1" when not the lord of CrewID.
		static string CrewMottoP(Dictionary<string, string> form)
		{
			Player player = See(form);
			if (!InCrew(player, form) || player.Crew.Admin != player) return "-1";
			player.Crew.Motto = Get(form, "CrewMotto");
			player.Crew.Private = Get(form, "CrewPrivacy") == "1";
			return "1";
		}

		// Game.CrewServer CheckChat, Game.CrewChatCoroutines CrewSendMessageGenerator: "1:<last message id>:name,message;...:secret" (the messages after LastMID),
		// "-1:secret" when not in crew CrewID.
		static string Chat(Player player, Dictionary<string, string> form)
		{
			int last = Int(form, "LastMID");
			List<Message> chat = player.Crew.Chat.Where(m => m.Id > last).ToList();
			if (chat.Count > 0) last = chat[chat.Count - 1].Id;
			return "1:" + last + ":" + string.Join(";", chat.Select(m => m.Name + "," + m.Text)) + ":" + player.Secret;
		}

		static string GetMessages(Dictionary<string, string> form)
		{
			Player player = See(form);
			return InCrew(player, form) ? Chat(player, form) : "-1:" + player.Secret;
		}

		static string SendMessage(Dictionary<string, string> form)
		{
			Player player = See(form);
			if (!InCrew(player, form)) return "-1:" + player.Secret;
			if (Get(form, "Message") != "") player.Crew.Chat.Add(new Message { Id = ++lastMessageId, Name = player.PlayerName, Text = Get(form, "Message") });
			return Chat(player, form);
		}

		// Game.CrewChatCoroutines fd: "top ten`you,above,below`your rank`conquest seconds left`crews ranked", crews ranked by
		// this week's skulls (IsCareer 0) or trophies; "0" fills empty places.
		static string CrewBoards(Dictionary<string, string> form)
		{
			Player player = See(form);
			bool career = Get(form, "IsCareer") != "0";
			List<Crew> ranked = Crews.OrderByDescending(c => career ? c.Members.Sum(m => m.Trophies) : c.Members.Sum(Skulls)).ThenBy(c => c.Id).ToList();
			List<string> top = ranked.Take(10).Select(CrewEntry).ToList();
			while (top.Count < 10) top.Add("0");
			int index = player.Crew == null ? -1 : ranked.IndexOf(player.Crew);
			Func<int, string> at = i => index >= 0 && i >= 0 && i < ranked.Count ? CrewEntry(ranked[i]) : "0";
			return string.Join("~", top) + "`" + at(index) + "~" + at(index - 1) + "~" + at(index + 1) + "`" + (index + 1) + "`" + ConquestSecondsLeft() + "`" + ranked.Count;
		}

		// Game.RaidCoroutines StartRaidGenerator, Game.BossAndCrewCoroutines CheckAsyncRaidGenerator: "id`PlayerName`CivName`Tag`Icon" of another civ that has
		// reported in, in another crew (the oil conquest is between crews, Game.ShowOil; the game shows the
		// opponent's tag and icon); "0" (read as no match) when there is none. A raid of your own (StartRaidGenerator
		// sends no CrewID) answers "x" until RaidCooldown seconds have passed since your last one.
		static string Raid(Dictionary<string, string> form)
		{
			Player player = See(form);
			bool own = !form.ContainsKey("CrewID");
			if (own && Now() - player.LastRaid < RaidCooldown) return "x";
			List<Player> civs = Players.Values.Where(p => p != player && p.CivName != "" && p.Crew != null && p.Crew != player.Crew).ToList();
			if (civs.Count == 0) return "0";
			Player other = civs[Random.Shared.Next(civs.Count)];
			if (own) player.LastRaid = Now();
			return other.Id + "`" + Plain(other.PlayerName) + "`" + Plain(other.CivName) + "`" + Plain(other.Crew.Tag) + "`" + other.Crew.Icon;
		}
	}
}
