// The boss at the end of each level (the fight, its win and loss, quitting, the developer's skip), the artifacts
// (excavating, viewing, their power) and the stones found.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests
{
	/// <summary>A second launch of a named player's game, on a save holding these values as well.</summary>
	static Play Returning(params (string Key, object Value)[] save)
	{
		var first = Play.Fresh();
		first.Named("Ada", "Rome");
		first.Do("press PopupYes");
		foreach (var pair in save)
			Saver.Set(pair.Key, pair.Value);
		return first.Again();
	}

	/// <summary>A save made as the player digs out the last rows of a level: the camera rests at Height
	/// with the shaft below it dug out, so on the next launch the camera sinks past the level's end.</summary>
	static Play AtLevelEnd(float height)
	{
		var dug = new List<string>();
		for (int y = (int)height + 1; y > height - 8; y--)
			for (int x = -1; x <= 1; x++)
				for (int z = -1; z <= 1; z++)
					dug.Add(x + "," + y + "," + z);
		return Returning(("CameraHeight", height), ("DestroyedBlockList", string.Join(";", dug)));
	}

	[Fact]
	public void DiggingToTheLevelsEndStartsABossThatTapsDefeat()
	{
		var play = AtLevelEnd(-2.5f);
		var shown = play.Do("wait 6");
		Assert.Contains("opened: TapBossMenu", shown);
		Assert.Contains("BossName: Toothtear The Rotten", shown);
		Assert.Contains("TapBossHP: 50 hp", shown);
		// The first boss can't be given up.
		play.Do("press BossQuit");
		Assert.Contains("BossQuitButton is not interactable", play.Output.ToString());
		for (int i = 0; i < 200 && !shown.Contains("TapBossHP: 0 hp"); i++)
			shown = play.Do("tap");
		Assert.Contains("TapBossHP: 0 hp", shown);
		// Its ten rubies and a fossil fall into the shaft, for the player to tap up.
		var drops = Game.Pickups.Select(p => p.name).ToList();
		Assert.Equal(10, drops.Count(n => n == "-3"));
		Assert.Equal(1, drops.Count(n => n == "-5"));
		for (int i = 0; i < 20 && Saver.GetInt("Currency") == 0; i++)
			play.Do("wait 0.3", "tap");
		Assert.True(Saver.GetInt("Currency") > 0);
		play.Do("wait 3");
		Assert.DoesNotContain("Exception", play.Output.ToString());
		Assert.False((bool)play.Field("AtBoss"));
		Assert.True(play.Game.TapDigMenu.activeSelf);
		Assert.Equal("2", play.Game.TapLevel.text);
	}

	[Fact]
	public void RunningOutOfTimeDiesAndRespawnsUpTheLevelAbove()
	{
		var play = AtLevelEnd(-2.5f);
		var shown = play.Do("wait 40");
		Assert.Contains("PopupText: You were defeated! Collect some more rubies to upgrade your tool and take that boss down!", shown);
		Assert.False(play.Game.TapBossMenu.activeSelf);
		Assert.False((bool)play.Field("AtBoss"));
		Assert.Equal(1, Saver.GetInt("PlaysOfLevel1"));
		// Respawned 30% of the way down the level above (from 6 to -5: 2.7), the rows regrown below.
		Assert.Equal(1, play.Game.DepthLevel());
		Assert.True(play.Game.transform.position.y > 2f);
	}

	[Fact]
	public void LaterBossesTakeTheTunedHealthAndCanBeQuit()
	{
		var play = AtLevelEnd(-27.5f);
		var shown = play.Do("wait 6");
		// 0 + 125 * 2^1.5
		Assert.Contains("TapBossHP: 354 hp", shown);
		Assert.True(play.Game.BossQuitButton.activeSelf);
		shown = play.Do("press BossQuit", "wait 1.5");
		Assert.Contains("PopupText: Are you sure you want to give up on this boss?", shown);
		play.Do("press PopupNo", "wait 1");
		Assert.True((bool)play.Field("AtBoss"));
		play.Do("press BossQuit", "wait 1.5", "press PopupYes", "wait 2");
		Assert.False((bool)play.Field("AtBoss"));
		Assert.Equal(1, Saver.GetInt("PlaysOfLevel2"));
	}

	[Fact]
	public void BossSkipGoesStraightToTheBoss()
	{
		var play = Play.Fresh();
		play.Named("Ada", "Rome");
		var shown = play.Do("press PopupYes", "press BossSkip", "wait 5");
		Assert.True((bool)play.Field("AtBoss"));
		Assert.Contains("TapBossHP: 50 hp", shown);
	}

	[Fact]
	public void ALaunchInsideALevelStartsNoBoss()
	{
		var play = Returning(("CameraHeight", -10f));
		play.Do("wait 3");
		Assert.Equal(2, play.Game.DepthLevel());
		Assert.False((bool)play.Field("AtBoss"));
	}

	[Fact]
	public void ALaunchCutOffInAFightRestartsAtTheLevelBefore()
	{
		var play = AtLevelEnd(-27.5f);
		play.Do("wait 3");
		Assert.True(Saver.GetBoolean("InBossFight"));
		Saver.Set("CameraHeight", play.Game.transform.position.y);
		play = play.Again();
		// The fight was at level 3's start: the player is put back at level 2's start, 5 deep.
		Assert.False(Saver.GetBoolean("InBossFight"));
		Assert.Equal("", Saver.Get("DestroyedBlockList"));
		Assert.Equal(-5f, play.Game.transform.position.y, 0);
		Assert.False((bool)play.Field("AtBoss"));
	}

	[Fact]
	public void ExcavatingAnArtifactCostsRubiesAndRaisesToolPower()
	{
		var play = Returning(("Currency", 150));
		play.Do("press paneSelect upgrades", "press ChangeArtifactCategory 2", "press ArtifactExcavate", "wait 3");
		Assert.Equal(50, Saver.GetInt("Currency"));
		var shown = play.Do("press CloseExcavate", "wait 3");
		int found = Enumerable.Range(0, 10).Single(i => Saver.GetInt("Artifact" + i) != 0);
		Assert.Contains("ArtifactSoloBackdropName: RELIC " + (found + 1), shown);
		Assert.Contains("ArtifactSoloBackdropOwners: Owned by: " + Menus.PlayerName, shown);
		shown = play.Do("press HideArtifactSolo", "tap", "press ChangeArtifactCategory 0");
		Assert.DoesNotContain("Exception", play.Output.ToString());
		Assert.Contains("closed: ArtifactSoloBackdrop", shown);
		Assert.Contains("ArtifactsCollectedRegular: 1/10", shown);
		Assert.Contains("ArtifactsPower: +5%", shown);
		Assert.Equal(1.05f, play.Game.ToolPowerCached(), 3);
	}

	[Fact]
	public void TooFewRubiesLeaveTheExcavateButtonOff()
	{
		var play = Returning(("Currency", 99));
		play.Do("press paneSelect upgrades", "press ChangeArtifactCategory 2", "press ArtifactExcavate", "wait 3");
		Assert.Contains("ArtifactExcavateButton is not interactable", play.Output.ToString());
		Assert.Equal(99, Saver.GetInt("Currency"));
		Assert.False(play.Game.ExcavateCrate.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheClansArtifactsShowTheirOwnersAndCountTowardsPower()
	{
		// Ann holds artifact 3 and the shiny form of 5 (5 + 100), Bo holds 7; the player holds 3.
		var play = Returning(("CrewArtifacts", "Ann,3,105~Bo,7"), ("Artifact3", 1));
		var shown = play.Do("press paneSelect upgrades", "press ChangeArtifactCategory 1");
		Assert.Contains("ArtifactsCollectedRegular: 3/10", shown);
		Assert.Contains("ArtifactsCollectedShiny: 1/10", shown);
		Assert.Contains("ArtifactsPower: +20%", shown);
		Assert.Contains("ArtifactSoloBackdropOwners: Owned by: " + Menus.PlayerName + ", Ann", play.Do("press ShowArtifactSolo 3"));
		play.Do("press HideArtifactSolo");
		Assert.Contains("ArtifactSoloBackdropOwners: Owned by: ★Ann", play.Do("press ShowArtifactSolo 5"));
		play.Do("press HideArtifactSolo");
		shown = play.Do("press ChangeArtifactCategory 0");
		Assert.Contains("ArtifactsCollectedRegular: 1/10", shown);
		Assert.Contains("ArtifactsCollectedShiny: 0/10", shown);
	}

	[Fact]
	public void TheStonesFoundShowWithTheirFinders()
	{
		var play = Returning(("ResourcesOwned", "0,1"));
		var shown = play.Do("press paneSelect buildings");
		Assert.Contains("StoneCollectedValue: 2", shown);
		Assert.Contains("StoneName: CRUMBLE", shown);
		Assert.Contains("StoneDescription: Discovered 6/15/2015 by Miner02", shown);
		// The next stone to find shows as a placeholder, which tells nothing when pressed.
		Assert.Contains("StoneName: ???", shown);
		Assert.DoesNotContain(play.Do("press StoneButtonPressed 2"), l => l.StartsWith("PopupText"));
		Assert.Contains("PopupText: ResourceDiscovery Crumble Miner01 6/15/2015", play.Do("press StoneButtonPressed 0"));
		shown = play.Do("press ShowStoneSolo 1");
		Assert.Contains("ArtifactSoloBackdropName: SPRAK", shown);
		Assert.Contains("closed: Stone3DPanel", shown);
		// Closing the solo view puts the stone's icon back on its button.
		Assert.Contains("opened: Stone3DPanel", play.Do("press HideArtifactSolo"));
		Assert.Contains("opened: StoneStatueMenu", play.Do("press ChangeStoneCategory 1"));
		var button = play.Game.Stone3DPanel.transform.Cast<Transform>().Single(t => t.name == "Stone,1");
		Assert.Contains(button.Cast<Transform>(), t => t.name == "StoneIcon");
	}
}
