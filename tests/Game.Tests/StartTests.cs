/*
 * Checks the start of the game, the naming popups, how the mine is built and saved, and digging,
 * drops and pickups. TapAt turns a world point into the "tap x y" command that lands on it, by
 * projecting through the main camera; TapBlock aims it at a block's top face and Collect at each
 * active pickup. Block reads Game.TargetDictionary, which is keyed by VoxPos, and returns null for
 * a position that holds no block, so a null means the block was dug out. Named gives each test a
 * game whose two first-launch popups have been answered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	// A touch on the screen point where the main camera sees that world point.
	static string TapAt(Vector3 world)
	{
		var camera = Camera.main;
		// Moves the point into camera space; the point must lie in front of the camera (z greater
		// than 0) for the division below.
		var seen = Quaternion.Inverse(camera.transform.rotation) * (world - camera.transform.position);
		// The field of view is vertical and in degrees, so multiplying by π/360 gives half the
		// angle in radians; a point straight ahead (x = y = 0) lands at the centre of the screen.
		double tangent = Math.Tan(camera.fieldOfView * Math.PI / 360), aspect = (double)Screen.width / Screen.height;
		// The invariant culture writes '.' as the decimal mark whatever the machine's locale.
		return string.Format(CultureInfo.InvariantCulture, "tap {0} {1}",
			Screen.width / 2.0 * (1 + seen.x / (seen.z * tangent * aspect)), Screen.height / 2.0 * (1 + seen.y / (seen.z * tangent)));
	}

	// The middle of the block's top face.
	static string TapBlock(int x, int y, int z)
	{
		return TapAt(new Vector3(x, y + 0.5f, z));
	}

	static Voxel Block(int x, int y, int z)
	{
		Voxel block;
		// TryGetValue leaves block null when there is no entry.
		Game.TargetDictionary.TryGetValue(new VoxPos(x, y, z), out block);
		return block;
	}

	// Taps each pickup that lies in the mine, once it has landed.
	static List<string> Collect(Play play)
	{
		// The wait lets new pickups land, and only the active ones are tapped.
		play.Do("wait 1");
		return play.Do(Game.Pickups.Where(p => p.activeSelf).Select(p => TapAt(p.transform.position)).ToArray());
	}

	static Play Named()
	{
		var play = Play.Fresh();
		play.Named("Alice", "Rome");
		return play;
	}

	[Fact]
	public void AFirstLaunchAsksBothNamesBuildsTheMineAndAutosaves()
	{
		var play = Play.Fresh();
		Assert.Equal("Welcome, traveler! Pleased to meet you. Would you kindly tell me your name?", play.Game.PopupText.text);
		// Before the popups are answered, the ruler and civ names are already picked from the name
		// lists.
		Assert.Contains(Menus.PlayerName, RulerNames.Names);
		Assert.Contains(Saver.Get("CivName"), TownNames.Names);
		play.Named("Alice", "Rome");
		Assert.Equal("Alice", Menus.PlayerName);
		Assert.Equal("Rome", Saver.Get("CivName"));
		Assert.Equal("Rome", play.Field("CivName"));
		Assert.Equal("Time to begin your journey. Tap the ground to start mining!", play.Game.PopupText.text);
		// Layers from the surface down past the fog, and the shop's boost and ruby rows.
		Assert.NotNull(Block(0, -1, 0));
		// The mine already reaches y = -8, below the surface layer.
		Assert.NotNull(Block(2, -8, 2));
		var rows = play.Game.Rows;
		Assert.Contains("Boosts4", rows.Keys);
		Assert.Contains("Rubies4", rows.Keys);
		// The tick wrote the camera's height to the save file.
		Assert.Contains("CameraHeight", File.ReadAllText(play.Prefs));
	}

	[Fact]
	public void ANameUnderThreeLettersIsRefused()
	{
		var play = Play.Fresh();
		var ruler = Menus.PlayerName;
		// "Al" has two letters: the confirm press is refused, the entry stays open and the ruler
		// name is unchanged.
		play.Do("wait 2", "press PopupYes", "type PopupNameEntry Al", "wait 1", "press PopupYes");
		Assert.Contains("PopupButton2 is not interactable", play.Output.ToString());
		Assert.True(play.Game.PopupNameEntry.gameObject.activeSelf);
		Assert.Equal(ruler, Menus.PlayerName);
		play.Do("type PopupNameEntry Ali", "wait 1", "press PopupYes");
		Assert.Equal("Ali", Menus.PlayerName);
	}

	[Fact]
	public void DecliningTheNamesKeepsThePickedOnes()
	{
		var play = Play.Fresh();
		var ruler = Menus.PlayerName;
		var civ = Saver.Get("CivName");
		// The first No keeps the picked ruler name and moves on to the civ popup, whose text ends
		// with the picked civ name.
		play.Do("wait 2", "press PopupNo", "wait 2");
		Assert.Equal("Tut2 " + civ, play.Game.PopupText.text);
		play.Do("press PopupNo");
		Assert.Equal(ruler, Menus.PlayerName);
		Assert.Equal(civ, Saver.Get("CivName"));
		Assert.True(Saver.GetBoolean("LaunchStartMining"));
	}

	[Fact]
	public void ASecondLaunchReadsTheNamesTheDepthTheDugBlocksAndTheTool()
	{
		var play = Named();
		play.Do(TapBlock(0, -1, 0));
		Saver.Set("ActiveTool", 1);
		// The 3-second wait lets the camera sink and its height be saved below 4.
		play.Do("wait 3");
		var height = Saver.GetFloat("CameraHeight");
		Assert.True(height < 4f);
		var again = play.Again();
		Assert.Equal("Alice", Menus.PlayerName);
		Assert.Equal("Rome", again.Field("CivName"));
		// After the relaunch the camera starts at the saved height, to 1 decimal place, and the
		// dug block stays gone.
		Assert.Equal(height, again.Game.transform.position.y, 1);
		Assert.Null(Block(0, -1, 0));
		Assert.NotNull(Block(1, -1, 0));
		Assert.Equal(again.Game.ToolPower(1, 0, 0), again.Game.ToolPowerCached());
		// On a second launch no popup shows; the popup text is passed as the failure message.
		Assert.False(again.Game.PopupMenu.activeSelf, again.Game.PopupText.text);
	}

	[Fact]
	public void ATapTakesTheToolsPowerOverTheBlocksToughnessAndBreakingBuildsACombo()
	{
		var play = Named();
		// The surface layer breaks at the first tap, and the broken block is saved.
		var shown = play.Do(TapBlock(0, -1, 0));
		Assert.Null(Block(0, -1, 0));
		Assert.Contains("TapCombo: 1.1x combo", shown);
		// Broken blocks are saved as "x,y,z" entries joined by ';'.
		Assert.Equal("0,-1,0", Saver.Get("DestroyedBlockList"));
		Collect(play);
		var below = Block(0, -2, 0);
		var toughness = Game.TypeDictionary[below.TypeIndex].Toughness;
		shown = play.Do(TapBlock(0, -2, 0));
		Assert.Contains("Plus: 1.1", shown);
		// Each hit takes tool power × combo / toughness from a health of 1; with power 1, combo
		// 1.1 and toughness 10, 0.89 is left.
		Assert.Equal(1 - play.Game.ToolPowerCached() * 1.1f / toughness, below.Health, 4);
		// Taps at most 20 times until the block breaks; the second break raises the combo to 1.2.
		for (int i = 0; i < 20 && Block(0, -2, 0) != null; i++)
			shown = play.Do(TapBlock(0, -2, 0));
		Assert.Contains("TapCombo: 1.2x combo", shown);
		Assert.Equal("0,-1,0;0,-2,0", Saver.Get("DestroyedBlockList"));
	}

	[Fact]
	public void DiggingOutTheShaftSinksTheCameraAndTheNextLayerAppears()
	{
		var play = Named();
		var deepest = Game.TargetDictionary.Keys.Min(k => k.y);
		// Clears the required rectangle one layer at a time, up to 60 taps a block, until a deeper
		// layer appears or y = -5 has been cleared.
		for (int y = -1; Game.TargetDictionary.Keys.Min(k => k.y) == deepest && y > -6; y--)
		{
			for (int x = Game.ReqXStart; x <= Game.ReqXEnd; x++)
				for (int z = Game.ReqZStart; z <= Game.ReqZEnd; z++)
					for (int i = 0; i < 60 && Block(x, y, z) != null; i++)
						play.Do(TapBlock(x, y, z));
			play.Do("wait 2");
		}
		Assert.True(play.Game.transform.position.y < 2f);
		Assert.True(Game.TargetDictionary.Keys.Min(k => k.y) < deepest);
	}

	[Fact]
	public void TheMinesNoiseChangesSmoothlyAcrossItsCells()
	{
		Play.Fresh();
		float before = Game.noise(-2f, -1.3f, 0.7f);
		for (float t = -2f; t < 2f; t += 0.001f)
		{
			// The samples run along (t, 0.65t, -0.35t), whose start at t = -2 is the point sampled
			// first; each step of 0.001 may change the value by at most 0.01.
			float now = Game.noise(t, t * 0.65f, t * -0.35f);
			Assert.InRange(now - before, -0.01f, 0.01f);
			before = now;
		}
	}

	[Fact]
	public void LargeStoneCountsShowRoundedThousandsAndMillions()
	{
		var play = Named();
		Assert.Contains("TapStoneValue: 200k", play.Do("press AddStone 199960"));
		// The count is cumulative: 199960 + 299760040 = 299960000, which shows as "300m", just as
		// 199960 shows as "200k".
		Assert.Contains("TapStoneValue: 300m", play.Do("press AddStone 299760040"));
	}

	[Fact]
	public void TheFirstGoldLiesTwentySixRowsIntoLevelTwo()
	{
		var play = Named();
		var spot = new GameObject("Block");
		// The point lies 26 rows below the depth that completes level 1, so it falls in level 2
		// and gives type -2.
		spot.transform.position = new Vector3(0, -play.Game.DepthForCompletingLevel(1) - 26, 1);
		Assert.Equal(2, play.Game.DepthLevel(spot.transform.position.y));
		Assert.Equal(-2, Game.DepthToType(spot));
	}

	[Theory]
	[InlineData(0, "Stone")]
	[InlineData(-2, "GoldStored")]
	[InlineData(-3, "Currency")]
	[InlineData(-5, "Trophies")]
	[InlineData(-8, "Boosts4")]
	[InlineData(-4, "Artifact0")]
	public void ABrokenBlockDropsWhatItsTypeGivesAndATapCollectsIt(int type, string count)
	{
		var play = Named();
		Block(0, -1, 0).TypeIndex = type;
		// The block's type is set first and its resources prepared, so the break drops that type.
		play.Game.ResourceSetup(type);
		play.Do(TapBlock(0, -1, 0));
		// Breaking alone counts nothing; only tapping the pickup adds one.
		Assert.Equal(0, Saver.GetInt(count));
		Collect(play);
		Assert.Equal(1, Saver.GetInt(count));
		Assert.Empty(Game.Pickups);
	}

	[Fact]
	public void OilIsKeptOnlyInAClan()
	{
		var play = Named();
		Block(0, -1, 0).TypeIndex = -6;
		Block(1, -1, 0).TypeIndex = -6;
		play.Game.ResourceSetup(-6);
		play.Do(TapBlock(0, -1, 0));
		Collect(play);
		// With no CrewID the oil is not kept and a popup says so; once a CrewID is saved, the next
		// oil counts.
		Assert.Equal(0, Saver.GetInt("Skulls"));
		Assert.StartsWith("You found oil, but you could not store it", play.Game.PopupText.text);
		Saver.Set("CrewID", 7);
		play.Do(TapBlock(1, -1, 0));
		Collect(play);
		Assert.Equal(1, Saver.GetInt("Skulls"));
	}

	[Fact]
	public void RenamingChangesTheSavedNamesAndTheBanner()
	{
		var play = Named();
		// Rename asks for the ruler's name first and then for the civ's, each confirmed after its
		// wait.
		play.Do("press Rename", "type PopupNameEntry Brutus", "wait 1", "press PopupYes");
		var shown = play.Do("type PopupNameEntry Carthage", "wait 1", "press PopupYes");
		Assert.Equal("Brutus", Menus.PlayerName);
		Assert.Equal("Carthage", Saver.Get("CivName"));
		Assert.Contains("TapBannerTitle: CivDescription_1 Civ CivDescription_2 Carthage", shown);
		Assert.Contains("TapBannerRuler: CivRuler_1 Brutus", shown);
	}
}
