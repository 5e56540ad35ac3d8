// The boss at the end of each level: the fight, its win and loss, quitting and the developer's skip.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BossTests
{
	/// <summary>A save made as the player digs out the last rows of a level: the camera rests at Height
	/// with the shaft below it dug out, so on the next launch the camera sinks past the level's end.</summary>
	static Play AtLevelEnd(float height)
	{
		var first = Play.Fresh();
		first.Named("Al", "Civ");
		first.Do("press PopupYes");
		var dug = new List<string>();
		for (int y = (int)height + 1; y > height - 8; y--)
			for (int x = -1; x <= 1; x++)
				for (int z = -1; z <= 1; z++)
					dug.Add(x + "," + y + "," + z);
		Saver.Set("CameraHeight", height);
		Saver.Set("DestroyedBlockList", string.Join(";", dug));
		return first.Again();
	}

	static bool AtBoss(Play play)
	{
		return (bool)typeof(Game).GetField("AtBoss", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(play.Game);
	}

	[Fact]
	public void DiggingToTheLevelsEndStartsABossThatTapsDefeat()
	{
		var play = AtLevelEnd(-2.5f);
		var shown = play.Do("wait 5");
		Assert.Contains("opened: TapBossMenu", shown);
		Assert.Contains("BossName: Toothtear The Rotten", shown);
		Assert.Contains("TapBossHP: 50 hp", shown);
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
		Assert.False(AtBoss(play));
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
		Assert.False(AtBoss(play));
		Assert.Equal(1, Saver.GetInt("PlaysOfLevel1"));
		// Respawned 30% of the way down the level above (from 6 to -5: 2.7), the rows regrown below.
		Assert.Equal(1, play.Game.DepthLevel());
		Assert.True(play.Game.transform.position.y > 2f);
	}

	[Fact]
	public void LaterBossesTakeTheTunedHealthAndCanBeQuit()
	{
		var play = AtLevelEnd(-27.5f);
		var shown = play.Do("wait 5");
		// 0 + 125 * 2^1.5
		Assert.Contains("TapBossHP: 354 hp", shown);
		Assert.True(play.Game.BossQuitButton.activeSelf);
		shown = play.Do("press BossQuit", "wait 1.5");
		Assert.Contains("PopupText: Are you sure you want to give up on this boss?", shown);
		play.Do("press PopupNo", "wait 1");
		Assert.True(AtBoss(play));
		play.Do("press BossQuit", "wait 1.5", "press PopupYes", "wait 2");
		Assert.False(AtBoss(play));
		Assert.Equal(1, Saver.GetInt("PlaysOfLevel2"));
	}

	[Fact]
	public void BossSkipGoesStraightToTheBoss()
	{
		var play = Play.Fresh();
		play.Named("Al", "Civ");
		var shown = play.Do("press PopupYes", "press BossSkip", "wait 5");
		Assert.True(AtBoss(play));
		Assert.Contains("TapBossHP: 50 hp", shown);
	}

	[Fact]
	public void ALaunchInsideALevelStartsNoBoss()
	{
		var first = Play.Fresh();
		first.Named("Al", "Civ");
		Saver.Set("CameraHeight", -10f);
		var play = first.Again();
		play.Do("wait 3");
		Assert.Equal(2, play.Game.DepthLevel());
		Assert.False(AtBoss(play));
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
		Assert.False(AtBoss(play));
	}
}
