// What the game's server stand-in keeps in memory: devices, crews and their chat, named stones and the
// Civs of the other game that devices link to and deliver stuff to.
using System.Collections.Generic;

namespace GameServer
{
	// One device (DeviceID), as the requests report it. Names are kept as the game sent them (escaped).
	public class Player
	{
		public int Id;
		public string DeviceID;
		public string Secret;
		public string PlayerName = "";
		public string CivName = "";
		public string Arts = "";
		public int Skulls;
		public long SkullsWeek;
		public long LastRaid;
		public int Trophies;
		public Crew Crew;
		public Civ Civ;
	}

	public class Crew
	{
		public int Id;
		public string Name, Tag, Motto, InviteCode, Founded;
		public int Icon;
		public bool Private;
		public Player Admin;
		public List<Player> Members = new List<Player>();
		public List<Message> Chat = new List<Message>();
	}

	public class Message
	{
		public int Id;
		public string Name, Text;
	}

	public class Stone
	{
		public int Order;
		public string DeviceID, PlayerName, Name, Date;
	}

	// A civ of the other game that a device links to by friend code; Stuff is what was
	// delivered to it, by stuff id (1 stone, 2 gold).
	public class Civ
	{
		public int Id;
		public string FriendCode, PlayerName, CivName;
		public Dictionary<string, long> Stuff = new Dictionary<string, long>();
	}
}
