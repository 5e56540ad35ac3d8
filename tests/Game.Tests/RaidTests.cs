// Oil raids (yours and those on you while away), artifacts and crew progress reported, a civ of the other game linked
// and delivered to, and the server time re-checked on resume, against the game server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;
using static ServerFixture;

/// <summary>
/// xUnit makes one ServerFixture for the whole class, and its constructor sets GAME_SERVER before
/// any test here launches a game; Post is imported statically from it.
/// </summary>
public class RaidTests : IClassFixture<ServerFixture>
{
	// Another device, with its names, that has made a crew: an opponent to raid.
	static void Opponent()
	{
		// Post takes its fields as alternating name and value pairs; the random DeviceID makes a
		// new second player, with a crew, on each call.
		Post("/CrewCreate.php", "DeviceID", Guid.NewGuid().ToString("N"), "PlayerName", "Bob", "CivName", "Bobland", "CrewName", "Bobs", "CrewTag", "bob");
	}

	// This device's member entry in its crew (made here through the server): "ID,Name,Skulls,Trophies,Arts".
	static string[] Member()
	{
		// The check answer is split on ';' and its fifth field on ','; if the answer has fewer
		// than five fields, this indexing throws.
		return Post("/CrewCheck.php", "DeviceID", Settings.DeviceID).Split(';')[4].Split(',');
	}

	static void Frames(int most, Func<bool> until)
	{
		// The condition is checked before each frame, so no frame runs if it already holds; the
		// loop stops after at most `most` frames, and callers assert the condition afterwards.
		for (int i = 0; i < most && !until(); i++)
			Engine.Frame();
	}

	// The oil field, open to a player in a crew (its check a minute in) for the rows' 25000 stone each.
	static Play OilField()
	{
		var play = Play.Fresh();
		// The crew is created on the server for this device, so the game's later crew check finds
		// it.
		Post("/CrewCreate.php", "DeviceID", Settings.DeviceID, "CrewName", "Diggers", "CrewTag", "DIG");
		// 50000 stone pays exactly for the crew and oil rows at 25000 each, and the wait of 61
		// seconds lets the crew check pass before the oil upgrade is bought.
		play.Do("press AddStone 50000", "wait 1", "press GainedCrewUpgrade", "wait 61", "press paneSelect crew", "wait 1", "press GainedOilUpgrade");
		Assert.True(Saver.GetBoolean("UnlockedOil"));
		return play;
	}

	static Play Raid()
	{
		Opponent();
		// The opponent is made first so that the raid search finds someone to raid.
		var play = OilField();
		play.Do("press RaidButtonEvent");
		// Waits up to 400 frames for the raid to open.
		Frames(400, () => play.Game.ConquestRaidMenu.activeSelf);
		Assert.True(play.Game.ConquestRaidMenu.activeSelf);
		return play;
	}

	[Fact]
	public void PumpedRaidWinsOilAndSendsIt()
	{
		Opponent();
		var play = OilField();
		var shown = play.Do("press RaidButtonEvent", "wait 12");
		// After 12 seconds the raid screen names the opponent's civ, and the line begins with the
		// civ description keys.
		Assert.Contains(shown, line => line.StartsWith("ConquestRaidCivName: CivDescription_1 Civ CivDescription_2 "));
		// Pumps once per frame until the raid menu closes, for at most 3000 frames.
		Frames(3000, () =>
		{
			play.Game.OilPumpButtonPressed();
			return !play.Game.ConquestRaidMenu.activeSelf;
		});
		play.Do("wait 2");
		Assert.Equal("VICTORY", play.Game.PlunderTitle.text);
		// The won oil is stored as Skulls and shown with a leading '+'.
		int oil = Saver.GetInt("Skulls");
		Assert.True(oil > 0);
		Assert.Equal("+" + oil, play.Game.PlunderOil.text);
		Assert.Equal(1, Saver.GetInt("OilWins"));
		// The member entry's third field carries the same oil count, so the win reached the
		// server.
		Assert.Equal(oil.ToString(), Member()[2]);
		// The raid button then shows a cooldown in m:ss form, below four minutes.
		Assert.Matches("^[0-3]:[0-5][0-9]$", play.Game.OilRaidButtonText.text);
	}

	[Fact]
	public void UnpumpedRaidIsLost()
	{
		var play = Raid();
		// 125 seconds without pumping is long enough for the raid to end in defeat.
		play.Do("wait 125");
		Assert.Equal("DEFEAT", play.Game.PlunderTitle.text);
		play.Do("press PlunderExitButton");
		Assert.False(play.Game.PlunderMenu.activeSelf);
		Assert.Equal(1, Saver.GetInt("OilLosses"));
		Assert.True(Saver.GetInt("OilGainedCareer") < 0);
		// The oil count stays at zero after the loss.
		Assert.Equal(0, Saver.GetInt("Skulls"));
	}

	[Fact]
	public void RaidBeforeTheServerCooldownIsRefused()
	{
		var play = Raid();
		// The raid ends and the phone's clock moves on an hour: the game's own wait has passed, the server's has not.
		play.Do("wait 125");
		// Moving LastRaidTime back an hour lets the game's own check pass, so the refusal can only
		// come from the server's answer.
		Saver.Set("LastRaidTime", DateTime.Now.AddHours(-1).ToString());
		play.Do("wait 1", "press RaidButtonEvent");
		// Waits up to 400 frames for the loading menu to close before reading the popup.
		Frames(400, () => !Menus.LoadingMenu.activeSelf);
		Assert.Equal("It has not been long enough since your last raid. Please try again later.", play.Game.PopupText.text);
	}

	[Fact]
	public void LeavingMidRaidLosesIt()
	{
		var play = Raid();
		// With 100 oil stored, a loss has something to take.
		Saver.Set("Skulls", 100);
		play.Do("wait 3", "pause");
		Assert.Equal("You quit in the middle of a raid", play.Game.PopupText.text);
		play.Do("wait 2");
		Assert.Equal("DEFEAT", play.Game.PlunderTitle.text);
		int lost = Saver.GetInt("OilGainedCareer");
		Assert.True(lost < 0);
		// The loss is taken once.
		Assert.Equal(100 + lost, Saver.GetInt("Skulls"));
	}

	[Fact]
	public void RaidWhileAwayPlunders()
	{
		Opponent();
		var play = OilField();
		// Within 47 seconds the game fetches a raid on itself, prints "grabit" and saves five
		// backtick-separated fields.
		play.Do("wait 47");
		Assert.Contains("Debug: grabit", play.Output.ToString());
		Assert.Equal(5, Saver.Get("NextRaidData").Split('`').Length);
		// The raid was scheduled a day or more ahead; that time has passed, longer ago than a raid lasts.
		Saver.Set("NextRaidTime", DateTime.Now.AddHours(-1).ToString());
		Saver.Set("Skulls", 20);
		var raider = Saver.Get("NextRaidData").Split('`');
		play.Do("wait 1");
		// The popup names the raider from field 1, with or without field 3 in upper case as a tag
		// in parentheses.
		Assert.Contains(play.Game.PopupText.text, new[] { "You were raided by " + raider[1] + "!", "You were raided by (" + raider[3].ToUpper() + ")" + raider[1] + "!" });
		// From 20 oil, between 3 and 9 are taken, leaving 11 to 17.
		Assert.InRange(Saver.GetInt("Skulls"), 11, 17);
		// The raid data is cleared once it has been settled.
		Assert.Equal("", Saver.Get("NextRaidData"));
	}

	[Fact]
	public void RaidWhileAwayStillOnIsFoughtForTheTimeLeft()
	{
		var play = Play.Fresh();
		Saver.Set("UnlockedOil", true);
		// The raid data is written directly in the same five-field form, with no server call.
		Saver.Set("NextRaidData", "7`Bob`Bobland`dig`0");
		// The raid started 30 seconds ago, so it is still running at launch.
		Saver.Set("NextRaidTime", DateTime.Now.AddSeconds(-30).ToString());
		play.Do("wait 1");
		Assert.Equal("Your oil field is being raided!", play.Game.PopupText.text);
		Assert.True(play.Game.ConquestRaidMenu.activeSelf);
		var left = play.Game.OilTimer.text.Split(':').Select(int.Parse).ToArray();
		// The timer reads m:ss; for example "1:28" gives 1 × 60 + 28 = 88, and the total must lie
		// from 85 to 90.
		Assert.InRange(left[0] * 60 + left[1], 85, 90);
	}

	[Fact]
	public void ExcavatedArtifactIsReported()
	{
		var play = Play.Fresh();
		Post("/CrewCreate.php", "DeviceID", Settings.DeviceID, "CrewName", "Diggers", "CrewTag", "DIG");
		// 100 rubies are stored so the excavation can be paid for.
		Saver.Set("Currency", 100);
		play.Do("wait 2", "press ArtifactExcavate", "wait 3", "press CloseExcavate", "wait 3");
		Assert.Contains("addArt", play.Output.ToString());
		string reported = Member()[4];
		// The reported value holds the artifact index in its last two digits and a value of 100 or
		// more for level 2; for example 107 means Artifact7 at level 2.
		int index = int.Parse(reported) % 100;
		Assert.Equal(int.Parse(reported) >= 100 ? 2 : 1, Saver.GetInt("Artifact" + index));
		Assert.NotEqual("", Saver.Get("Secret"));
	}

	[Fact]
	public void PickupSendsCrewProgress()
	{
		var play = Play.Fresh();
		Post("/CrewCreate.php", "DeviceID", Settings.DeviceID, "CrewName", "Diggers", "CrewTag", "DIG");
		// Two fossils picked up appear a second later as "2" in the member entry's fourth field.
		play.Do("press AddFossil 2", "wait 1");
		Assert.Equal("2", Member()[3]);
	}

	[Fact]
	public void LinkedCivGetsTheDelivery()
	{
		// The admin path puts a civ on the server under a friend code, without any game.
		Post("/admin/AddCiv", "PlayerName", "Carol", "CivName", "Caroland", "FriendCode", "CAR123");
		var play = Play.Fresh();
		Saver.Set("Stone", 500);
		Saver.Set("GoldStored", 3);
		// The friend code is typed in lower case and still matches the code stored in upper case.
		play.Do("press paneSelect profile", "press ShowCivLink", "type CivLinkInput car123", "press CivLinkCheck", "press CivLinkSubmit", "wait 1");
		// Linking replaces the saved player and civ names with those of the linked civ.
		Assert.Equal("Carol", Menus.PlayerName);
		Assert.Equal("Caroland", Saver.Get("CivName"));
		Assert.True(play.Game.ProfileCivDeliverMenu.activeSelf);
		play.Do("press ProfileCivDeliver", "wait 1");
		Assert.StartsWith("Delivery successful!", play.Game.PopupText.text);
		Assert.Equal(0, Saver.GetInt("Stone"));
		// The delivery sends all 500 stone and 3 gold, and the server's link answer ends with both
		// counts.
		Assert.EndsWith(":500:3", Post("/LinkAccount.php", "DeviceID", Settings.DeviceID, "CivFriend", "CAR123"));
		play.Do("press CivUnlink");
		// Unlinking shows the link menu again.
		Assert.True(play.Game.ProfileLinkCivCrafterMenu.activeSelf);
	}

	[Fact]
	public void UnknownFriendCodeIsRefused()
	{
		var play = Play.Fresh();
		play.Do("press paneSelect profile", "press ShowCivLink", "type CivLinkInput nobody", "press CivLinkCheck", "press CivLinkSubmit", "wait 1");
		Assert.StartsWith("This friend code does not exist.", play.Game.PopupText.text);
		// A failed link leaves CivID empty.
		Assert.Equal("", Saver.Get("CivID"));
	}

	[Fact]
	public void DeliveryWithoutALinkedCivFails()
	{
		var play = Play.Fresh();
		Saver.Set("Stone", 500);
		play.Do("press ProfileCivDeliver", "wait 1");
		Assert.Equal("Delivery failed. Please try again in a few minutes.", play.Game.PopupText.text);
		// Without a link the delivery fails and the stone is kept.
		Assert.Equal(500, Saver.GetInt("Stone"));
	}

	[Fact]
	public void ResumeRechecksTheServerTime()
	{
		var play = Play.Fresh();
		play.Do("wait 1");
		Assert.True(Splash.Verified);
		play.Do("pause");
		// An hour in the background.
		PlayerPrefs.SetString("LPTime", DateTime.Now.AddHours(-1).ToString());
		Splash.TheTime = default(DateTime);
		play.Do("resume", "wait 1");
		// After the resume, the fetched time lies within 5 seconds of UTC now.
		Assert.InRange((DateTime.UtcNow - Splash.TheTime).TotalSeconds, -5, 5);
		Assert.False(Splash.PlayOffline);

		var server = Environment.GetEnvironmentVariable("GAME_SERVER");
		// Nothing listens on port 1, so the resume check cannot reach a server.
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:1");
		play.Do("pause");
		PlayerPrefs.SetString("LPTime", DateTime.Now.AddHours(-1).ToString());
		play.Do("resume", "wait 1");
		// GAME_SERVER is restored before the asserts, so a failing assert does not leave later
		// tests in this class without their server.
		Environment.SetEnvironmentVariable("GAME_SERVER", server);
		Assert.True(Splash.PlayOffline);
		Assert.False(Splash.Verified);
		Assert.StartsWith("The server connection has been lost", play.Game.PopupText.text);
	}
}
