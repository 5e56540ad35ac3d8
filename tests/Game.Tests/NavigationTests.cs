/*
 * Drives a freshly launched game through Play's typed commands and checks the screen changes each
 * command reports, the Output text and the game's fields, some read by reflection through
 * Play.Field. Every test starts from Play.Fresh, so each one runs on its own empty save and none
 * depends on another. The tests follow navigation between panes and crew tabs, popups and their
 * delayed close, notifications, the one-time stone tutorial, the profile banner and its buttons,
 * mute kept across a relaunch, ignored cheat input and the boss skip.
 */
using UnityEngine;
using Xunit;

public class NavigationTests
{
	[Fact]
	public void EachPaneShowsAloneAndItsButtonIsOff()
	{
		var play = Play.Fresh();
		// The game opens on the tap pane, so the first switch must report TapPane closing; each
		// later pass expects the pane opened by the pass before it to close.
		var previous = "TapPane";
		foreach (var pane in new[] { "population", "buildings", "upgrades", "conquest", "trade", "crew", "profile", "tap" })
		{
			// Builds the pane object's name from its key, for example "population" becomes
			// "PopulationPane".
			var name = char.ToUpper(pane[0]) + pane.Substring(1) + "Pane";
			var shown = play.Do("press paneSelect " + pane);
			Assert.Contains("opened: " + name, shown);
			Assert.Contains("closed: " + previous, shown);
			// ActivePane holds the lowercase key that was pressed, not the object name.
			Assert.Equal(pane, play.Field("ActivePane"));
			previous = name;
		}
		// The loop ends on "tap", so only the tap pane's button is off, while the profile button,
		// shown earlier, is back on.
		Assert.False(play.Game.TapPaneButton.interactable);
		Assert.True(play.Game.ProfilePaneButton.interactable);
		// The shown pane's button is off: pressing it again does nothing.
		play.Do("press paneSelect tap");
		// A refused press leaves no screen change, so the refusal is read from the accumulated
		// Output instead of Do's return value.
		Assert.Contains("TapPaneButton is not interactable", play.Output.ToString());
	}

	[Fact]
	public void APanesCoroutinesStopWhenAnotherPaneShows()
	{
		var play = Play.Fresh();
		play.Do("press paneSelect buildings");
		var icon = play.Game.StoneButtonPanel.transform.Find("StoneIcon");
		var turned = icon.rotation;
		play.Do("wait 0.5");
		// The stone icon turns only while a coroutine of the buildings pane runs, so its rotation
		// has moved after half a second.
		Assert.NotEqual(turned, icon.rotation);
		// Hide3D hides the 3D camera behind a popup while the pane shows.
		play.Do("press Popup Hello");
		Assert.False(play.Game.CameraUI.enabled);
		// Closing the popup and switching to the tap pane turns the 3D camera back on.
		play.Do("press PopupSpeechBubblePressed", "press paneSelect tap");
		Assert.True(play.Game.CameraUI.enabled);
		turned = icon.rotation;
		play.Do("press Popup Hello", "wait 0.5");
		// The buildings pane's coroutines stopped when the tap pane showed, so the icon holds
		// still and a new popup no longer hides the camera.
		Assert.Equal(turned, icon.rotation);
		Assert.True(play.Game.CameraUI.enabled);
	}

	[Fact]
	public void CrewTabsShowTheirMenu()
	{
		var play = Play.Fresh();
		// Out of a crew, tab 1 opens the create menu in place of the join menu shown at launch,
		// and tab 2 the civ menu; in a crew, tab 3 opens chat and tab 0 the player's own crew.
		var shown = play.Do("press ChangeNotInCrewCategory 1");
		Assert.Contains("opened: CrewCreateMenu", shown);
		Assert.Contains("closed: CrewJoinMenu", shown);
		Assert.False(play.Game.CrewOutCategoryTabs[1].interactable);
		Assert.True(play.Game.CrewOutCategoryTabs[0].interactable);
		shown = play.Do("press ChangeNotInCrewCategory 2");
		Assert.Contains("opened: CrewCivMenu", shown);
		Assert.Contains("closed: CrewCreateMenu", shown);
		Assert.Contains("opened: CrewChatMenu", play.Do("press ChangeInCrewCategory 3"));
		shown = play.Do("press ChangeInCrewCategory 0");
		Assert.Contains("opened: MyCrewMenu", shown);
		Assert.Contains("closed: CrewChatMenu", shown);
		Assert.False(play.Game.CrewInCategoryTabs[0].interactable);
		Assert.True(play.Game.CrewInCategoryTabs[3].interactable);
	}

	[Fact]
	public void TheSpeechBubbleClosesAPopupOnlyAfterItsDelayAndRunsItsCallback()
	{
		var play = Play.Fresh();
		Assert.Contains("PopupText: Time to begin your journey. Tap the ground to start mining!", play.Do("press CivNamingComplete"));
		// Pressed at once, the bubble leaves the popup open; after 2 seconds the same press closes
		// it.
		Assert.DoesNotContain("closed: PopupMenu", play.Do("press PopupSpeechBubblePressed"));
		play.Do("wait 2");
		Assert.Contains("closed: PopupMenu", play.Do("press PopupSpeechBubblePressed"));
		// The callback, Flasha, makes the grass flash.
		var grass = play.Game.GrassFlashMat.color;
		play.Do("wait 0.2");
		// The callback that runs on close starts the flash, so the grass colour has changed 0.2
		// seconds later.
		Assert.NotEqual(grass, play.Game.GrassFlashMat.color);
	}

	[Fact]
	public void ANotificationShowsOffItsPaneAndPulses()
	{
		var play = Play.Fresh();
		Assert.Contains("opened: PopulationNotification", play.Do("press ShowPopulationNotification"));
		var image = play.Game.PopulationNotification.GetComponent<UnityEngine.UI.Image>();
		var alpha = image.color.a;
		play.Do("wait 0.15");
		// The pulse changes the notification image's alpha within 0.15 seconds.
		Assert.NotEqual(alpha, image.color.a);
		// Showing the pane clears its notification, and after that a new request to show it opens
		// nothing.
		Assert.Contains("closed: PopulationNotification", play.Do("press paneSelect population"));
		Assert.DoesNotContain("opened: PopulationNotification", play.Do("press ShowPopulationNotification"));
	}

	[Fact]
	public void TheStoneTutorialRunsOnceOnTheBuildingsPaneThenOnTheTapPane()
	{
		var play = Play.Fresh();
		play.Do("press TutorialTrigger ResourceMenu");
		// The trigger records its tutorial flag in the save before the buildings pane is shown.
		Assert.True(Saver.GetBoolean("TutorialResourceMenu"));
		var shown = play.Do("press paneSelect buildings");
		Assert.Contains("PopupText: Tut20", shown);
		Assert.Contains("opened: TapNotification", shown);
		// The 2-second wait lets the bubble accept the press that closes the tutorial popup.
		play.Do("wait 2", "press PopupSpeechBubblePressed");
		shown = play.Do("press paneSelect tap");
		Assert.Contains("PopupText: I have heard tales of fierce beasts roaming beneath the earth. Be careful as you make your way down...", shown);
		Assert.Contains("closed: TapNotification", shown);
		play.Do("wait 2", "press PopupSpeechBubblePressed");
		// A second visit to both panes raises no popup, so each tutorial step runs once.
		Assert.DoesNotContain("opened: PopupMenu", play.Do("press paneSelect buildings", "press paneSelect tap"));
	}

	[Fact]
	public void TheProfileShowsTheNamedCivAndItsRuler()
	{
		var play = Play.Fresh();
		play.Named("Alice", "Rome");
		var shown = play.Do("press paneSelect profile");
		// The expected banner text keeps the text keys as they are printed, followed by the civ
		// name given in Named.
		Assert.Contains("TapBannerTitle: CivDescription_1 Civ CivDescription_2 Rome", shown);
		Assert.Contains("TapBannerRuler: CivRuler_1 Alice", shown);
		// With no CivID saved, the deliver button is off and the link menu shows in place of the
		// deliver menu.
		Assert.False(play.Game.ProfileCivDeliverButton.interactable);
		Assert.True(play.Game.ProfileLinkCivCrafterMenu.activeSelf);
		Assert.False(play.Game.ProfileCivDeliverMenu.activeSelf);
	}

	[Fact]
	public void ALinkedCivWithStoneCanBeDeliveredToAndACrewTagPrecedesTheRuler()
	{
		var play = Play.Fresh();
		// A saved CivID counts as a linked civ; the 60 stone reappears on the deliver line and
		// turns the deliver button on.
		Saver.Set("CivID", "7");
		Saver.Set("Stone", 60);
		Menus.SetPlayerName("Alice");
		((Crew)play.Field("YourCrew")).Tag = "ABC";
		var shown = play.Do("press paneSelect profile");
		Assert.Contains("TapBannerRuler: CivRuler_1 (ABC)Alice", shown);
		Assert.Contains("ProfileCivDeliverStone: 60", shown);
		Assert.True(play.Game.ProfileCivDeliverButton.interactable);
		Assert.True(play.Game.ProfileCivDeliverMenu.activeSelf);
		Assert.False(play.Game.ProfileLinkCivCrafterMenu.activeSelf);
	}

	[Fact]
	public void ProfileButtonsOpenHelpBoardsAndAwards()
	{
		var play = Play.Fresh();
		// None of the three buttons changes the screen, so their effect is read from the OpenURL
		// and Social lines in Output.
		play.Do("press ProfileHelp", "press ProfileBoards", "press ProfileAwards");
		var printed = play.Output.ToString();
		Assert.Contains("OpenURL: http://studio.example/", printed);
		Assert.Contains("Social: ShowLeaderboardUI", printed);
		Assert.Contains("Social: ShowAchievementsUI", printed);
	}

	[Fact]
	public void MutingStopsTheMusicAndIsKeptAcrossLaunches()
	{
		var play = Play.Fresh();
		// The music is playing after the first 2 seconds, before any toggle.
		play.Do("wait 2");
		Assert.True(play.Game.MenuMusic.isPlaying);
		play.Do("press ToggleSound", "wait 2");
		Assert.False(play.Game.MenuMusic.isPlaying);
		// Again saves PlayerPrefs and relaunches on the same file, so the MuteIt flag written by
		// the toggle is read back.
		play = play.Again();
		play.Do("wait 2");
		Assert.True(Saver.GetBoolean("MuteIt"));
		Assert.False(play.Game.MenuMusic.isPlaying);
		// A second toggle after the relaunch clears the kept mute and the music plays again.
		play.Do("press ToggleSound", "wait 2");
		Assert.True(play.Game.MenuMusic.isPlaying);
	}

	[Fact]
	public void AReleaseBuildKeepsTheDevelopersKeysOff()
	{
		var play = Play.Fresh();
		play.Do("press Cheat stone", "press Cheat ruby");
		// The cheat presses leave both the stone and the ruby counts at zero.
		Assert.Equal(0, Saver.GetInt("Stone"));
		Assert.Equal(0, Saver.GetInt("Currency"));
		Input.SetKeyDown(KeyCode.Space);
		Engine.Frame();
		// A Space key-down over one frame leaves UltraTap off and adds no boosts.
		Assert.False((bool)play.Field("UltraTap"));
		Assert.Equal(0, Saver.GetInt("Boosts0"));
	}

	[Fact]
	public void BossSkipTakesThePlayerToTheLevelsBoss()
	{
		var play = Play.Fresh();
		// The skip closes the dig menu, and within a second the boss health line reports 50 hp.
		var shown = play.Do("press BossSkip", "wait 1");
		Assert.Contains("closed: TapDigMenu", shown);
		Assert.Contains("TapBossHP: 50 hp", shown);
	}
}
