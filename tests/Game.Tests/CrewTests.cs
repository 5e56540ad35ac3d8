// Naming a new stone and the stone names loaded from the server; crews: unlock, create, search and join, motto,
// boards, chat, kick, leave, link and invite, against the game server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ServerFixture;

/// <summary>
/// Each test launches a fresh Play, drives it with presses, typing and waits, and then checks three
/// things: what was shown, the save through Saver, and the server's own replies read back with
/// Post. Devices made by Device are new GUIDs, so crews and members set up directly on the server
/// are kept apart from the player's own Settings.DeviceID.
/// </summary>
public class CrewTests : IClassFixture<ServerFixture>
{
	// A crew made on the server by a device, its lord: "ID;Name;IndexYou;IndexAdmin;Members;InviteCode;...".
	static string[] Crew(string device, string lord, string name)
	{
		// The reply's first two characters are dropped before it is split on semicolons. Index 0
		// is then the crew ID and index 5 the invite code, as the tests use them. Tag "OTH", icon
		// "1" and privacy "0" are the same for every crew made this way.
		return Post("CrewCreate.php", "DeviceID", device, "PlayerName", lord, "CrewName", name, "CrewTag", "OTH", "CrewIcon", "1", "CrewPrivacy", "0").Substring(2).Split(';');
	}

	/// <summary>
	/// The join is sent straight to the server for a device that runs no game, so only the crew's
	/// ID, crew[0], is needed.
	/// </summary>
	static void Join(string device, string name, string[] crew)
	{
		Post("CrewJoin.php", "DeviceID", device, "PlayerName", name, "CrewID", crew[0]);
	}

	static string Device()
	{
		// The "N" format gives 32 hex digits with no dashes, and each call gives a new value.
		return Guid.NewGuid().ToString("N");
	}

	static Play Player(string name)
	{
		var play = Play.Fresh();
		play.Named(name, "Ebla");
		return play;
	}

	// The crew pane opened a minute into the game, when the crew check may ask the server again; crews are
	// unlocked with the row's 25000 stone.
	static List<string> CrewPane(Play play)
	{
		// The order matters: stone is added before GainedCrewUpgrade is pressed. The 61-second
		// wait passes the minute after which the crew check may ask the server again, so the pane
		// shows whatever was set on the server beforehand.
		return play.Do("press AddStone 25000", "wait 1", "press GainedCrewUpgrade", "wait 61", "press paneSelect crew", "wait 1");
	}

	// Half a minute in, the blocks of a type bring the stone names of the world (GetStoneInfo).
	static void LoadStoneNames(Play play, int type)
	{
		// The 31-second wait runs first so that the type's setup comes after the half minute. The
		// last wait gives the reply time to land in the save.
		play.Do("wait 31", "press ResourceSetup " + type, "press ResourceInitialized " + type, "wait 1");
	}

	static List<string> NameStone(Play play, int type, string name)
	{
		// Owning the stone opens a popup. The first PopupYes leads to the name entry, the name is
		// typed, and the second PopupYes submits it.
		return play.Do("press ResourceOwned " + type, "wait 2", "press PopupYes", "type PopupNameEntry " + name, "wait 1", "press PopupYes", "wait 1");
	}

	[Fact]
	public void FirstStoneOfATypeIsNamedAndKept()
	{
		var play = Player("Carol");
		LoadStoneNames(play, 10);
		// "x" is what the save holds for a type nobody has named yet, as the tests also check for
		// Res13 and Res15.
		Assert.Equal("x", Saver.Get("Res10"));
		NameStone(play, 10, "Granite");
		// The saved value begins with the namer, then the name, separated by semicolons.
		Assert.StartsWith("Carol;Granite;", Saver.Get("Res10"));
		Assert.Equal("Granite", Game.TypeDictionary[10].ResourceName);
		Assert.True(Saver.GetBoolean("NamedAStone"));
		Assert.Contains("10", Saver.Get("ResourcesOwned").Split(','));
	}

	[Fact]
	public void EmptyStoneNameIsRefused()
	{
		var play = Player("Ivy");
		LoadStoneNames(play, 13);
		// With "42" typed, the confirm button PopupButton2 is not interactable, so the press
		// changes nothing. A name of letters then goes through.
		play.Do("press ResourceOwned 13", "wait 2", "press PopupYes", "type PopupNameEntry 42", "wait 1", "press PopupYes");
		Assert.Contains("PopupButton2 is not interactable", play.Output.ToString());
		Assert.Equal("x", Saver.Get("Res13"));
		play.Do("type PopupNameEntry Jade", "wait 1", "press PopupYes", "wait 1");
		Assert.StartsWith("Ivy;Jade;", Saver.Get("Res13"));
	}

	[Fact]
	public void StoneNamedByAnotherWhileTypingIsShownInstead()
	{
		var play = Player("Dave");
		LoadStoneNames(play, 11);
		// Erin names server ResourceID 12, which the game keeps as Res11. The same offset shows
		// below, where ID 15 is kept as Res14.
		Post("SetResource.php", "DeviceID", Device(), "PlayerName", "Erin", "ResourceName", "Basalt", "ResourceID", "12");
		var shown = NameStone(play, 11, "Slate");
		// The other player's name replaces the one typed, and NamedAStone stays false.
		Assert.Contains("PopupText: Oh no, someone named this resource while you were typing. Try to get to the next one quickly!", shown);
		Assert.StartsWith("Erin;Basalt;", Saver.Get("Res11"));
		Assert.Equal("Basalt", Game.TypeDictionary[11].ResourceName);
		Assert.False(Saver.GetBoolean("NamedAStone"));
	}

	[Fact]
	public void StoneNamesLoadForTheBlocksInView()
	{
		Post("SetResource.php", "DeviceID", Device(), "PlayerName", "Finn", "ResourceName", "Marble", "ResourceID", "15");
		var play = Player("Gus");
		LoadStoneNames(play, 14);
		// The name posted before launch arrives with type 14's blocks. Res15 stays unnamed because
		// only type 14 was set up.
		Assert.StartsWith("Finn;Marble;", Saver.Get("Res14"));
		Assert.Equal("x", Saver.Get("Res15"));
		var shown = play.Do("press ResourceOwned 14", "wait 2");
		// The shown lines are joined, so the expected text may span more than one line.
		Assert.Contains("PopupText: FoundStone ResourceDiscovery", string.Join("\n", shown));
	}

	[Fact]
	public void CrewIsUnlockedCreatedAndOpened()
	{
		var play = Player("Alice");
		play.Do("press AddStone 15000");
		CrewPane(play);
		Assert.True(Saver.GetBoolean("UnlockedCrew"));
		// The tag is typed in lower case and comes back as "ROC" both on screen and on the server.
		var shown = play.Do("press ChangeNotInCrewCategory 1", "type CreateCrewName Rock Lords", "press CrewCheckName", "type CreateCrewTag roc",
			"press CrewCheckTag", "press CrewChooseIcon", "press CrewChooseIconSelect 2", "wait 1", "press CrewCreateButtonEvent", "wait 1");
		Assert.Contains("MyCrewName: Rock Lords", shown);
		Assert.Contains("MyCrewTag: ROC", shown);
		Assert.Contains("MyCrewMembersValue: 1/11", shown);
		// 15000 added here plus 25000 in CrewPane is 40000. The unlock takes 25000 and creating
		// the crew 10000, which leaves 5000.
		Assert.Equal(40000 - 25000 - 10000, Saver.GetInt("Stone"));
		var crew = Post("CrewCheck.php", "DeviceID", Settings.DeviceID).Split(';');
		// The server keeps the crew name URL-encoded, with %20 for the space.
		Assert.Equal(new[] { "Rock%20Lords", "2", "ROC" }, new[] { crew[1], crew[7], crew[8] });
	}

	[Fact]
	public void CrewCostsItsStoneOnceAndIsNotMadeWithout()
	{
		var play = Player("Bea");
		play.Do("press AddStone 5000");
		CrewPane(play);
		play.Do("press ChangeNotInCrewCategory 1", "type CreateCrewName Poor Lords", "press CrewCheckName", "type CreateCrewTag poo", "press CrewCheckTag", "wait 1",
			"press CrewCreateButtonEvent", "wait 1");
		// 5000 plus CrewPane's 25000 is 30000. The unlock spends 25000, and the 5000 left is below
		// the 10000 a crew costs, so the create button stays off and the server holds no crew.
		Assert.Contains("CrewCreateButton is not interactable", play.Output.ToString());
		Assert.StartsWith("-1:", Post("CrewCheck.php", "DeviceID", Settings.DeviceID));
		// With 10000 more the crew is made and 5000 is left. The later pane, a minute on, shows
		// the crew with the stone unchanged, so it was charged only once.
		play.Do("press AddStone 10000", "wait 1", "press CrewCreateButtonEvent", "wait 1");
		Assert.Equal(5000, Saver.GetInt("Stone"));
		play.Do("wait 61", "press paneSelect crew", "wait 1");
		Assert.True(play.Game.CrewInMenu.activeSelf);
		Assert.Equal(5000, Saver.GetInt("Stone"));
	}

	[Fact]
	public void CrewIsListedFoundByItsInviteCodeAndJoined()
	{
		var crew = Crew(Device(), "Olga", "Far Diggers");
		var play = Player("Hal");
		Assert.Contains("PurchaseCenterValue: Far Diggers", CrewPane(play));
		// The code without its first character leaves the search button off.
		play.Do("type CrewSearchInput " + crew[5].Substring(1), "press CrewCheckSearchCode", "press SearchCrewButton");
		Assert.Contains("CrewSearchButton is not interactable", play.Output.ToString());
		var shown = play.Do("type CrewSearchInput NOSUCH99", "press CrewCheckSearchCode", "press SearchCrewButton", "wait 1");
		Assert.Contains("PopupText: NoCode", shown);
		play.Do("type CrewSearchInput " + crew[5], "press CrewCheckSearchCode", "press SearchCrewButton", "wait 1");
		// Row 0 is the single crew the search found.
		shown = play.Do("press JoinCrewButton 0", "wait 1");
		Assert.Contains("MyCrewName: Far Diggers", shown);
		Assert.Contains("MyCrewMembersValue: 2/11", shown);
		Assert.Equal(crew[0], Saver.Get("CrewID"));
	}

	[Fact]
	public void ACrewFoundFullIsRefusedAndTheOpenCrewsShowAgain()
	{
		var crew = Crew(Device(), "Ada", "Packed");
		var play = Player("Ben");
		CrewPane(play);
		play.Do("type CrewSearchInput " + crew[5], "press CrewCheckSearchCode", "press SearchCrewButton", "wait 1");
		// Nineteen more members join on the server after the search, well past the 11 places the
		// pane shows as "/11".
		for (int i = 1; i < 20; i++)
			Join(Device(), "Digger" + i, crew);
		var shown = play.Do("press JoinCrewButton 0", "wait 1");
		Assert.Contains("PopupText: This clan is full", shown);
		Assert.True(play.Game.CrewOutMenu.activeInHierarchy);
		Assert.False(play.Game.CrewLoadingWheel.activeSelf);
	}

	[Fact]
	public void EachListedCrewsJoinButtonJoinsThatCrew()
	{
		for (int i = 0; i < 8; i++)
			Crew(Device(), "Lord" + i, "Row" + i);
		var play = Player("Cid");
		CrewPane(play);
		// The private fields are read through play.Field: row 5 of the join rows and crew 5 of the
		// listed crews. The test then presses that row's Buy button by invoking its onClick.
		var row = ((GameObject[])play.Field("JoinCrewRows"))[5];
		var crew = ((List<Crew>)play.Field("ListedCrews"))[5];
		Scene.Buy(row).onClick.Invoke();
		play.Do("wait 1");
		Assert.Equal(crew.ID, Saver.GetInt("CrewID"));
	}

	[Fact]
	public void LordKicksAMember()
	{
		var play = Player("Lara");
		var crew = Crew(Settings.DeviceID, "Lara", "Kickers");
		var other = Device();
		Join(other, "Moe", crew);
		// Moe's trophies rank him above his lord.
		Post("CrewAdvance.php", "DeviceID", other, "Progress", "0", "Progress2", "5");
		var shown = CrewPane(play);
		Assert.Contains("Name: 1. Moe", shown);
		Assert.Contains("Name: 2. [Lord] Lara", shown);
		// CrewKickButton0 acts on the first member listed, who is Moe.
		shown = play.Do("press ShowKickCrew", "press CrewKickButton0", "wait 1");
		Assert.Contains("MyCrewMembersValue: 1/11", shown);
		// A reply starting "-1:" means the device is in no crew; "1:", as checked for the lord
		// below, means it is in one.
		Assert.StartsWith("-1:", Post("CrewCheck.php", "DeviceID", other));
	}

	[Fact]
	public void OnlyTheLordMayKick()
	{
		var lord = Device();
		var crew = Crew(lord, "Nia", "Nias Band");
		var play = Player("Omar");
		Join(Settings.DeviceID, "Omar", crew);
		CrewPane(play);
		play.Do("press ShowKickCrew");
		Assert.Contains("MyCrewKickButton is not interactable", play.Output.ToString());
		var shown = play.Do("press CrewKickButton0", "wait 1");
		Assert.Contains("PopupText: You are not the admin of this clan.", shown);
		Assert.StartsWith("1:", Post("CrewCheck.php", "DeviceID", lord));
		// The member's reply still holds the lord's name, so the kick did not happen.
		Assert.Contains(",Nia,", Post("CrewCheck.php", "DeviceID", Settings.DeviceID));
	}

	[Fact]
	public void LordSetsTheMotto()
	{
		var play = Player("Pia");
		Crew(Settings.DeviceID, "Pia", "Mottoed");
		CrewPane(play);
		var shown = play.Do("press CrewShowMotto", "type CrewMottoSubmitBox Dig deep", "press CrewMottoSubmit", "wait 1");
		Assert.Contains("MyCrewMessage: [Lord] Pia - \"Dig deep\"", shown);
		// The motto is the tenth field of the check reply and is stored URL-encoded.
		Assert.Equal("Dig%20deep", Post("CrewCheck.php", "DeviceID", Settings.DeviceID).Split(';')[9]);
	}

	[Fact]
	public void BoardsRankTheCrews()
	{
		var play = Player("Quinn");
		Crew(Settings.DeviceID, "Quinn", "Ranked");
		CrewPane(play);
		var shown = play.Do("press ChangeInCrewCategory 1", "wait 1");
		Assert.True(play.Game.CrewBoardsConquestBanner.activeSelf);
		Assert.Contains("CrewBoardsName: Ranked", shown);
		play.Do("press ChangeInCrewCategory 2", "wait 1");
		Assert.True(play.Game.CrewBoardsCareerBanner.activeSelf);
		Assert.False(play.Game.CrewBoardsConquestBanner.activeSelf);
	}

	[Fact]
	public void ChatShowsTheCrewsMessages()
	{
		var play = Player("Rex");
		var crew = Crew(Settings.DeviceID, "Rex", "Talkers");
		var other = Device();
		Join(other, "Sue", crew);
		// The message is posted URL-encoded and shows decoded in the chat.
		Post("SendMessage.php", "DeviceID", other, "CrewID", crew[0], "PlayerName", "Sue", "Message", "Hi%20all", "LastMID", "0");
		CrewPane(play);
		var shown = play.Do("press ChangeInCrewCategory 3", "wait 1");
		Assert.Contains(shown, line => line.EndsWith("<b>Sue</b></color> <color=#fff2dd>Hi all</color>"));
		shown = play.Do("type CrewChatInput Hello crew", "press CrewSendMessagePressed", "wait 1");
		Assert.Contains(shown, line => line.EndsWith("<b>Rex</b></color> <color=#fff2dd>Hello crew</color>"));
		// Sending empties the chat input.
		Assert.Equal("", play.Game.CrewChatInput.text);
	}

	[Fact]
	public void LeavingTheCrewShowsTheOpenCrews()
	{
		var play = Player("Tess");
		var crew = Crew(Device(), "Uma", "Leavers");
		Join(Settings.DeviceID, "Tess", crew);
		CrewPane(play);
		var shown = play.Do("press CrewLeaveButtonEvent", "press PopupYes", "wait 1");
		Assert.Contains("opened: CrewOutMenu", shown);
		Assert.Equal(0, Saver.GetInt("CrewID"));
		Assert.StartsWith("-1:", Post("CrewCheck.php", "DeviceID", Settings.DeviceID));
	}

	[Fact]
	public void LinkedCivJoinsTheCrewOfItsLord()
	{
		// The admin call returns a civ code. The lord's device is linked to it before its crew is
		// made, and the player then links to the same code.
		var code = Post("/admin/AddCiv", "PlayerName", "Vic", "CivName", "Atlantis");
		var lord = Device();
		Post("LinkAccount.php", "DeviceID", lord, "CivFriend", code);
		Crew(lord, "Vic", "Linked");
		var play = Player("Wes");
		play.Do("press ShowCivLink", "type CivLinkInput " + code, "press CivLinkCheck", "press CivLinkSubmit", "wait 2");
		CrewPane(play);
		var shown = play.Do("press ChangeNotInCrewCategory 2", "press CrewCivLinkWasPressed", "wait 1");
		Assert.Contains("MyCrewName: Linked", shown);
	}

	[Fact]
	public void CivWithoutALordsCrewIsNotLinked()
	{
		var code = Post("/admin/AddCiv", "PlayerName", "Xan", "CivName", "Lemuria");
		var play = Player("Yul");
		play.Do("press ShowCivLink", "type CivLinkInput " + code, "press CivLinkCheck", "press CivLinkSubmit", "wait 2");
		CrewPane(play);
		var shown = play.Do("press ChangeNotInCrewCategory 2", "press CrewCivLinkWasPressed", "wait 1");
		Assert.Contains("PopupText: You are not the lord of this clan. Why not create your own clan instead?", shown);
		Assert.False(play.Game.CrewInMenu.activeSelf);
	}

	[Fact]
	public void InviteCarriesTheInviteCode()
	{
		var play = Player("Zoe");
		var crew = Crew(Settings.DeviceID, "Zoe", "Inviters");
		CrewPane(play);
		play.Do("press CrewInvite Email", "press CrewInvite Text", "press CrewInvite Tweet", "press CrewInvite Share");
		// Each invite route writes an OpenURL line. Only the first three routes are checked for
		// the invite code; the share link is checked for its own path instead.
		var urls = play.Output.ToString().Split('\n').Where(line => line.StartsWith("OpenURL: ")).ToList();
		Assert.Equal(4, urls.Count);
		Assert.StartsWith("OpenURL: mailto:", urls[0]);
		Assert.All(urls.Take(3), url => Assert.Contains("invite%20code%20" + crew[5], url));
		Assert.Contains("%2Fexampleminer", urls[3]);
	}
}
