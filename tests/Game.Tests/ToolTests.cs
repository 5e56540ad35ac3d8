/*
 * Checks tools, boosts, statues and the purchase rows on a fresh game, whose first tool is the old
 * shovel. Ruby and stone counts are added with commands and read back through Saver, while the
 * tool power comes from Game.ToolPower or ToolPowerCached. Blocks are read from
 * Game.TargetDictionary: Layer selects those at one height, and InShaft keeps those inside the
 * required rectangle under the camera. Boost tests wait 1.1 seconds after adding boosts so that
 * their buttons refresh before use.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests
{
	[Fact]
	public void BuyingASolidShovelSpendsRubiesAndRaisesToolPower()
	{
		var play = Play.Fresh();
		float before = play.Game.ToolPowerCached();
		var shown = play.Do("press paneSelect population", "press AddCurrency 100", "press ToolConditionPressed 1");
		// The first step costs 12 rubies, so 100 rubies become 88 once the step is bought.
		Assert.Contains("ToolUpgradeCost: -12", shown);
		shown = play.Do("press ToolUnlock");
		Assert.Contains("TapRubyValue: 88", shown);
		Assert.Contains("closed: ToolUpgradeButtonMenu", shown);
		Assert.Equal(1, play.Game.ToolHighestCondition(0, 0));
		// The shovel's step 1 raises tool power more than fourfold.
		Assert.True(play.Game.ToolPowerCached() > before * 4);
		// A tap deals the tool's power: 4.2 where the old shovel dealt 1.0.
		Assert.Contains("Plus: 4.2", play.Do("press paneSelect tap", "tap"));
	}

	[Fact]
	public void TooFewRubiesBuyNothingAndOfferTheTradePane()
	{
		var play = Play.Fresh();
		play.Do("press paneSelect population", "press AddCurrency 11", "press ToolConditionPressed 1");
		var shown = play.Do("press ToolUnlock");
		Assert.Contains("PopupText: Not enough Rubies. Would you like to get more now?", shown);
		// 11 rubies are short of 12, so nothing is spent, the step is not bought, and the popup's
		// Yes opens the trade pane.
		Assert.Equal(11, Saver.GetInt("Currency"));
		Assert.Equal(0, play.Game.ToolHighestCondition(0, 0));
		Assert.Contains("opened: TradePane", play.Do("press PopupYes"));
	}

	[Fact]
	public void TheNextToolCostsEveryStepLeftOnTheToolBelow()
	{
		var play = Play.Fresh();
		// Shovel steps 1..17 (12 + 23 + ... + 139 = 1349) and the hatchet's own first step, 146.
		Assert.Contains("ToolUpgradeCost: -1495", play.Do("press paneSelect population", "press ToolPressed 1"));
	}

	[Fact]
	public void ToolCategoriesSwitchBetweenToolsAndBoosts()
	{
		var play = Play.Fresh();
		// Category 1 holds the boosts and category 0 the tools; the chosen tab's button is off.
		var shown = play.Do("press paneSelect population", "press ChangeToolCategory 1");
		Assert.Contains("opened: ToolBoostsMenu", shown);
		Assert.Contains("closed: ToolToolsMenu", shown);
		Assert.False(play.Game.ToolCategoryTabs[1].interactable);
		shown = play.Do("press ChangeToolCategory 0");
		Assert.Contains("opened: ToolToolsMenu", shown);
		Assert.Contains("closed: ToolBoostsMenu", shown);
	}

	[Fact]
	public void AUsedBoostWaitsItsTimeThenIsReadyAgain()
	{
		var play = Play.Fresh();
		// Two boosts are added so that one remains after use, and the wait lets the button show
		// the count.
		play.Do("press AddBoosts 2", "press AddBoosts 2", "wait 1.1");
		Assert.Equal("2", play.Game.PowerupButtonTimers[2].text);
		Assert.True(play.Game.PowerupButtons[2].interactable);
		play.Do("press Powerup 2", "wait 7.5");
		Assert.Equal("1", play.Game.PowerupButtonTimers[2].text);
		Assert.False(play.Game.PowerupButtons[2].interactable);
		// 7.5 seconds after use the fill lies between 0.4 and 0.6; by 15.1 seconds the button is
		// back and the fill is 0.
		Assert.InRange(play.Game.PowerupButtonImages[2].fillAmount, 0.4f, 0.6f);
		play.Do("wait 7.6");
		Assert.True(play.Game.PowerupButtons[2].interactable);
		Assert.Equal(0f, play.Game.PowerupButtonImages[2].fillAmount);
	}

	[Fact]
	public void TheLastBoostShowsZeroWhileItRunsThenItsButtonIsOff()
	{
		var play = Play.Fresh();
		play.Do("press AddBoosts 4", "wait 1.1", "press Powerup 4");
		// The single boost shows "0" while it runs; after 15.1 seconds the count is blank, the
		// button is off and its base is at half alpha.
		Assert.Equal("0", play.Game.PowerupButtonTimers[4].text);
		play.Do("wait 15.1");
		Assert.Equal("", play.Game.PowerupButtonTimers[4].text);
		Assert.False(play.Game.PowerupButtons[4].interactable);
		Assert.Equal(0.5f, play.Game.PowerupButtonBases[4].color.a);
	}

	[Fact]
	public void SmashDoublesATapsDamage()
	{
		var play = Play.Fresh();
		play.Do("press AddBoosts 2", "wait 1.1", "press Powerup 2");
		// Smash doubles the old shovel's 1.0 to 2.0.
		Assert.Contains("Plus: 2.0", play.Do("tap"));
	}

	[Fact]
	public void SplashBreaksTheTopLayersNeighboursToo()
	{
		var play = Play.Fresh();
		play.Do("press AddBoosts 4", "wait 1.1", "press Powerup 4", "tap");
		// The top layer breaks on any hit: the tapped block and its 8 neighbours go.
		Assert.Equal(20 - 9, Layer(-1).Count());
	}

	[Fact]
	public void TheDrillFinishesTheTappedBlockAlone()
	{
		var play = Play.Fresh();
		// The two taps first clear the top, then the drill takes the block below; the block still
		// stands just after the tap and is gone half a second later.
		play.Do("tap", "tap", "press AddBoosts 0", "wait 1.1", "press Powerup 0", "tap");
		Assert.True(Game.TargetDictionary.ContainsKey(new VoxPos(0, -2, 0)));
		play.Do("wait 0.5");
		Assert.False(Game.TargetDictionary.ContainsKey(new VoxPos(0, -2, 0)));
	}

	[Fact]
	public void AutoMineDigsWhileATouchIsHeld()
	{
		var play = Play.Fresh();
		play.Do("press AddBoosts 1", "wait 1.1", "press Powerup 1");
		// A touch that begins at the screen centre leaves (0,-2,0) standing after its first frame,
		// and 20 more held frames dig it out.
		Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width / 2f, Screen.height / 2f) });
		Engine.Frame();
		Assert.True(Game.TargetDictionary.ContainsKey(new VoxPos(0, -2, 0)));
		for (int i = 0; i < 20; i++)
		{
			Input.SetTouches(new Touch { phase = TouchPhase.Stationary, position = new Vector2(Screen.width / 2f, Screen.height / 2f) });
			Engine.Frame();
		}
		Assert.False(Game.TargetDictionary.ContainsKey(new VoxPos(0, -2, 0)));
	}

	[Fact]
	public void DynamiteBlastsTheTopRowsAndIsReadyAgainAtOnce()
	{
		var play = Play.Fresh();
		// Dynamite clears rows -1 and -2 inside the shaft and leaves 6 blocks of row -4 there;
		// with a second boost left, the button stays on.
		play.Do("press AddBoosts 3", "press AddBoosts 3", "wait 1.1", "press Powerup 3");
		Assert.DoesNotContain(Layer(-1), InShaft);
		Assert.DoesNotContain(Layer(-2), InShaft);
		Assert.Equal(6, Layer(-4).Count(InShaft));
		Assert.True(play.Game.PowerupButtons[3].interactable);
	}

	[Fact]
	public void TheFirstBoostFoundIsExplainedWhenItsPopupCloses()
	{
		var play = Play.Fresh();
		// CountPickup is given a pickup object named "-8,3", and the count this adds is Boosts3.
		play.Game.StartCoroutine(play.Game.CountPickup(new GameObject("-8,3")));
		var shown = play.Do("wait 1.1");
		Assert.Contains("PopupText: You found a boost! Boosts give you special digging abilities.", shown);
		Assert.Contains("opened: TapPowerupsMenu", shown);
		Assert.Equal(1, Saver.GetInt("Boosts3"));
		// Closing the found-boost popup shows the instruction for that boost.
		Assert.Contains("PopupText: Dynamite damages multiple layers of resources.", play.Do("press PopupSpeechBubblePressed"));
	}

	[Fact]
	public void AFoundBoostsInstructionShowsOnce()
	{
		var play = Play.Fresh();
		Assert.Contains("PopupText: Dynamite damages multiple layers of resources.", play.Do("press BoostInstruction 3"));
		// After another popup, the same instruction does not show again.
		Assert.DoesNotContain("PopupText: Dynamite damages multiple layers of resources.", play.Do("press Popup Hello", "press BoostInstruction 3"));
	}

	[Fact]
	public void UpgradingABoostCostsMoreEachTime()
	{
		var play = Play.Fresh();
		// From 10 rubies, the first upgrade leaves 8 (it costs 2) and the second 5 (it costs 3).
		var shown = play.Do("press paneSelect population", "press AddCurrency 10", "press UpgradeBoostButton0");
		Assert.Contains("TapRubyValue: 8", shown);
		Assert.Contains("PopupText: The drill targets whichever block you tap first, and remains until that block is destroyed.", shown);
		Assert.Contains("opened: ToolBoostsMenu", shown);
		Assert.Contains("TapRubyValue: 5", play.Do("press UpgradeBoostButton0"));
		Assert.Equal(2, Saver.GetInt("BoostUpgrades0"));
	}

	[Fact]
	public void ResettingTheBoostTimersCostsRubies()
	{
		var play = Play.Fresh();
		play.Do("press AddBoosts 1", "wait 1.1", "press Powerup 1", "press AddCurrency 150", "press paneSelect population");
		Assert.True(play.Game.ToolResetButton.gameObject.activeSelf);
		Assert.True(play.Game.ToolResetButton.interactable);
		// The reset takes 100 rubies, leaving 50, and writes a fixed past time to BoostUsed1, so
		// the boost counts as ready.
		play.Do("press BoostReset", "wait 1.1");
		Assert.Equal(50, Saver.GetInt("Currency"));
		Assert.Equal("01/01/2011 01:01:01", Saver.Get("BoostUsed1"));
		Assert.False(play.Game.ToolResetButton.gameObject.activeSelf);
		play.Do("press paneSelect tap", "press paneSelect population");
		// Leaving and reopening the pane shows the reset button off once there is nothing to
		// reset.
		Assert.False(play.Game.ToolResetButton.interactable);
	}

	[Fact]
	public void SculptorsTurnStoneIntoAStatueThatRaisesToolPower()
	{
		var play = Play.Fresh();
		var shown = play.Do("press paneSelect buildings", "press AddStone 30000", "wait 1", "press GainedStatueUpgrade");
		Assert.Contains("opened: StoneStatuePanel", shown);
		// The statue unlock takes 25000 of the 30000 stone.
		Assert.Equal(5000, Saver.GetInt("Stone"));
		play.Do("press AddCurrency 100", "wait 1");
		for (int i = 0; i < 10; i++)
			play.Do("press AddSculptor");
		// 10 sculptors cost 1 + 2 + 3 + 4 + 5 + 7 + 8 + 9 + 10 + 11 rubies and move 100 stone a second.
		Assert.Equal(40, Saver.GetInt("Currency"));
		int progress = Saver.GetInt("StatueProgress");
		play.Do("press SculptorTogglePause", "wait 2");
		// While paused, the statue's progress does not move.
		Assert.Equal(progress, Saver.GetInt("StatueProgress"));
		shown = play.Do("press SculptorTogglePause", "press paneSelect tap", "wait 10.1");
		Assert.Contains("opened: StoneStatueCompleteButton", shown);
		Assert.Contains("opened: BuildingsNotification", shown);
		// In 10.1 seconds, 100 stone a second moves 1000 of the 5000 stone.
		Assert.Equal(4000, Saver.GetInt("Stone"));
		float before = play.Game.ToolPower(0, 0, 0);
		shown = play.Do("press StatueCompleteWasPressed");
		Assert.Contains("StoneStatueFormula: 1% x 1 statues", shown);
		Assert.Contains("StoneStatuePower: +1%", shown);
		// One statue adds 1%, so tool power grows by a factor of 1.01.
		Assert.Equal(before * 1.01f, play.Game.ToolPower(0, 0, 0), 4);
	}

	[Fact]
	public void PurchaseRowsOpenOnlyWhenTheirCostCanBePaid()
	{
		var play = Play.Fresh();
		play.Do("press paneSelect buildings", "wait 1.1");
		Assert.False(Scene.Buy(play.Game.StatueRow).interactable);
		Assert.False(Scene.Buy(play.Game.StoneSculptorRow).interactable);
		// An off button refuses its press: no statues without their stone, no boost without one left.
		play.Do("press GainedStatueUpgrade", "press Powerup 2");
		// Both refusals appear in Output, and the save counts show that nothing was bought.
		Assert.Contains("PurchaseButtonPositive is not interactable", play.Output.ToString());
		Assert.Contains("PowerupButtons[2] is not interactable", play.Output.ToString());
		Assert.False(Saver.GetBoolean("UnlockedStatues"));
		Assert.Equal(0, Saver.GetInt("Boosts2"));
		play.Do("press AddStone 25000", "press AddCurrency 1", "wait 1");
		Assert.True(Scene.Buy(play.Game.StatueRow).interactable);
		Assert.True(Scene.Buy(play.Game.StoneSculptorRow).interactable);
		// With 25000 stone and 1 ruby the statue and sculptor rows open, while the oil row stays
		// off.
		Assert.False(Scene.Buy(play.Game.OilRow).interactable);
	}

	[Fact]
	public void TheToolsPaneFlagsTheNextStepOnceItCanBePaid()
	{
		var play = Play.Fresh();
		play.Do("press AddCurrency 35", "press paneSelect population", "press ToolConditionPressed 1", "press ToolUnlock",
			"press ToolConditionPressed 2", "press ToolUnlock");
		// 35 rubies pay exactly for steps 1 and 2 at 12 + 23.
		Assert.Equal(0, Saver.GetInt("Currency"));
		// A strong stone shovel rolls over to the ore upgrade, step 3: 32 rubies.
		play.Do("press AddCurrency 31", "press paneSelect tap", "press paneSelect population");
		// 31 rubies are short of the 32 for the next step, so the flag stays off; one more ruby
		// turns it on.
		Assert.False(play.Game.ToolUpgradeOreNotification.activeSelf);
		var shown = play.Do("press AddCurrency 1", "press paneSelect tap", "press paneSelect population");
		Assert.Contains("opened: ToolUpgradeOreNotification", shown);
		// The flag sits under the second tool upgrade button.
		Assert.Equal(play.Game.ToolUpgradeButtons[1].transform, play.Game.ToolUpgradeOreNotification.transform.parent);
	}

	[Fact]
	public void TheNextUpgradeAndTheHardenWaitForTheHighestUpgradesConditions()
	{
		// A save whose active upgrade is a fully conditioned stone shovel, while the ore upgrade, the highest, is old.
		var play = Play.Fresh();
		// The save keys are written directly, and switching panes makes the tools pane read them
		// again.
		Saver.Set("ToolUpgrade0", 1);
		Saver.Set("ToolCondition00", 2);
		Saver.Set("ActiveToolCondition00", 2);
		play.Do("press paneSelect population");
		Assert.False(play.Game.ToolUpgradeButtons[2].interactable);
		// The last tool's active upgrade is a strong stone one, while its diamond upgrade, the last, is old.
		Saver.Set("Tool", 3);
		Saver.Set("ActiveTool", 3);
		Saver.Set("ToolUpgrade3", 5);
		Saver.Set("ToolCondition30", 2);
		Saver.Set("ActiveToolCondition30", 2);
		play.Do("press paneSelect tap", "press paneSelect population");
		Assert.False(play.Game.ToolHarden.gameObject.activeSelf);
	}

	static System.Collections.Generic.IEnumerable<Voxel> Layer(int y)
	{
		// The height is compared exactly, so only blocks at that whole-number height count.
		return Game.TargetDictionary.Values.Where(v => v.Obj.transform.position.y == y);
	}

	// The blocks under the camera, in the rectangle the player must clear.
	static bool InShaft(Voxel v) => Game.WithinRequiredArea(v.Obj.transform.position);
}
