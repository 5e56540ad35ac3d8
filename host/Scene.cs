// The start's set-up: builds the Game object as the unwritten Unity scene would, for the start and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene
{
	// Scene-reference arrays, as long as the code indexes them.
	static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int> {
		{"BoostPrefabs", 5}, {"ToolStrengthTextures", 3}, {"BossTextures", 3}, {"ToolCategoryTabs", 2},
		{"PowerupButtons", 5}, {"PowerupButtonImages", 5}, {"PowerupButtonBases", 5}, {"PowerupButtonTimers", 5},
		{"StoneStatueSprites", 5}, {"StoneCategoryTabs", 2}, {"ArtifactCategoryTabs", 3}, {"Tools", 4},
		{"ToolButtons", 4}, {"ToolTexts", 4}, {"ToolConditionButtons", 3}, {"ToolConditionTexts", 3},
		{"ToolUpgradeButtons", 6}, {"ToolUpgradeTexts", 6}, {"CrewOutCategoryTabs", 3},
		{"CrewInCategoryTabs", 4}, {"CrewIcons", 8},
		{"TradeIAPImages", 6}, {"Songs", 3}, {"CreateSources", 3}, {"CreateClips", 3},
		{"BossSongs", 2}, {"BossClips", 2}, {"BossHitClips", 2},
		{"PickupClips", 3}, {"ToolTextures", 6},
	};

	/// <summary>The scene's objects by field name (menus the host watches).</summary>
	public static Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

	/// <summary>Starts a fresh world: one camera object holding Menus and Game, every public scene reference
	/// filled with a blank object named after its field; Awake and Start run on the first frame.</summary>
	public static Game Build()
	{
		Engine.Reset();
		ResetStatics();
		Objects.Clear();
		var root = new GameObject("Main Camera");
		root.tag = "MainCamera";
		root.SetActive(false);
		// The camera rests 4 units above the top layer's row (y = -1) and looks straight down on it.
		root.transform.position = new Vector3(0f, 4f, 0f);
		root.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		// The levels' lengths grow with the fog distance (Game.LayersAndBoss.cs DepthForCompletingLevel): 12 is the least that
		// keeps level 2's fixed drops, 24 and 26 rows below level 1's end, inside level 2.
		RenderSettings.fogEndDistance = 12f;
		root.AddComponent<Camera>();
		var menus = root.AddComponent<global::Menus>();
		var game = root.AddComponent<Game>();
		Fill(menus);
		Fill(game);
		Shape(game);
		root.SetActive(true);
		// The splash scene checked the time with the server before this scene loaded.
		game.StartCoroutine(Splash.Verify());
		Engine.Frame();
		return game;
	}

	// The game's static fields as the program found them, put back for each fresh world: a launch in the same
	// process (as the tests make) starts like a launch of the app.
	static Dictionary<FieldInfo, object> statics;

	static void ResetStatics()
	{
		if (statics == null)
		{
			statics = new Dictionary<FieldInfo, object>();
			foreach (var t in typeof(Game).Assembly.GetTypes())
				if (!t.ContainsGenericParameters)
					foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						if (!f.IsLiteral && !f.IsInitOnly)
							statics[f] = f.GetValue(null);
		}
		else
			foreach (var pair in statics)
				pair.Key.SetValue(null, pair.Value);
	}

	static void Fill(object owner)
	{
		foreach (var f in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var t = f.FieldType;
			if (t.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType()))
			{
				int n;
				ArrayLengths.TryGetValue(f.Name, out n);
				var a = Array.CreateInstance(t.GetElementType(), n);
				for (int i = 0; i < n; i++)
					a.SetValue(Blank(t.GetElementType(), f.Name + "[" + i + "]"), i);
				f.SetValue(owner, a);
			}
			else if (typeof(UnityEngine.Object).IsAssignableFrom(t) && f.GetValue(owner) == null)
				f.SetValue(owner, Blank(t, f.Name));
		}
	}

	/// <summary>What the scene's objects hold beyond a blank: prefab colliders and layers, the children
	/// the code reaches by index, the links between UI parts.</summary>
	static void Shape(Game game)
	{
		// Blocks are 1 unit apart and scaled by BlockSize (2): their collider is a half-unit cube on layer 29.
		game.Block.layer = 29;
		game.Block.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
		// A prefab is not in the world (its copies are shown by InitializeBlock); its mesh is a cube of 24
		// white vertices, whose colours the pickups read (Game.PickupCoroutines.cs:170) before the newest layer is lit.
		game.Block.SetActive(false);
		var blockMesh = game.Block.AddComponent<MeshFilter>().mesh;
		blockMesh.vertices = new Vector3[24];
		blockMesh.colors = Array.ConvertAll(new Color[24], c => Color.white);
		// The pickup prefabs are not in the world either. The piece the player taps is a child on layer 28 with
		// a collider a block wide (Game.NamingAndUpdate.cs:625, Game.PickupCoroutines.cs:58); a boost is named by its index (Game.PickupCoroutines.cs:329).
		var pickups = new List<GameObject> { game.StonePickup, game.GoldPickup, game.RubyPickup, game.FossilPickup, game.OilPickup, game.VideoPickup };
		for (int i = 0; i < game.BoostPrefabs.Length; i++)
		{
			game.BoostPrefabs[i].name = i.ToString();
			pickups.Add(game.BoostPrefabs[i]);
		}
		foreach (var pickup in pickups)
		{
			pickup.SetActive(false);
			var piece = new GameObject("Piece") { layer = 28 };
			piece.AddComponent<BoxCollider>();
			piece.transform.SetParent(pickup.transform);
		}
		// The popup is hidden until the code shows one (a second launch shows none).
		game.PopupMenu.SetActive(false);
		// The labels that rise from a tap, children of PlusesMenu (Game.Start.cs:522, Game.PanesAndButtons.cs:381).
		for (int i = 0; i < 10; i++)
			new GameObject("Plus").transform.SetParent(game.PlusesMenu.transform);
		game.PopupNameEntry.textComponent = game.PopupNameEntryText;
		game.TapMiner.transform.SetParent(game.TapMinerParent);
		// The statue's complete button sits in a panel the code shows and hides (Game.CivAndStatues.cs:705).
		game.StoneStatueCompleteButton.transform.SetParent(new GameObject("StoneStatueCompletePanel").transform);
		// The excavation crate turns inside a panel the code shows and hides (Game.PickupsAndResources.cs:256/269).
		game.ExcavateCrate.SetParent(new GameObject("ExcavatePanel").transform);
		// The excavate button digs (Game.PickupsAndResources.cs:241); the crate's panel, hidden until then, opens the crate when
		// tapped (Game.PickupsAndResources.cs:262). The solo view's backdrop, hidden until an artifact is shown, closes when tapped.
		game.ArtifactExcavateButton.onClick.AddListener(game.ArtifactExcavate);
		game.ExcavateCrate.parent.gameObject.SetActive(false);
		game.ExcavateCrate.parent.gameObject.AddComponent<Button>().onClick.AddListener(game.CloseExcavate);
		game.ArtifactSoloBackdrop.SetActive(false);
		game.ArtifactSoloBackdrop.AddComponent<Button>().onClick.AddListener(game.HideArtifactSolo);
		// The kick menu's first child is the button template, with its label as child 0.
		var kick = new GameObject("KickButton");
		kick.AddComponent<Button>();
		kick.transform.SetParent(game.CrewKickMenu.transform);
		new GameObject("Label").AddComponent<Text>().transform.SetParent(kick.transform);
		// The buttons whose state the code sets, and the crew menus' create, search, kick list and motto buttons,
		// each joined to the handler the code gives it.
		var buttons = new Dictionary<Button, UnityAction> {
			{ game.CrewCreateButton, game.CrewCreateButtonEvent }, { game.CrewSearchButton, game.SearchCrewButton },
			{ game.MyCrewKickButton, game.ShowKickCrew }, { game.MyCrewMottoButton, game.CrewShowMotto },
			{ game.ToolResetButton, game.BoostReset }, { game.ToolHarden, game.ToolHardenPressed },
			{ Buy(game.StatueRow), game.GainedStatueUpgrade }, { Buy(game.OilRow), game.GainedOilUpgrade },
			{ Buy(game.CrewRow), game.GainedCrewUpgrade }, { Buy(game.TradeRow), game.GainedTradeUpgrade }, { Buy(game.StoneSculptorRow), game.AddSculptor },
			{ game.StoneStatueCompleteButton, game.StatueCompleteWasPressed }, { game.StoneSculptorPauseButton, game.SculptorTogglePause },
			{ game.OilRaidButton, game.RaidButtonEvent }, { game.CivLinkButton, game.CivLinkSubmit },
			{ game.CrewCivSubmit, game.CrewCivLinkWasPressed }, { game.ProfileCivDeliverButton, game.ProfileCivDeliver },
			{ game.MyCrewLeaveButton, game.CrewLeaveButtonEvent }, { game.CrewSearchCancelButton, game.SearchCrewCancel },
			{ game.CreateCrewIcon, game.CrewChooseIcon } };
		foreach (var button in buttons)
			button.Key.onClick.AddListener(button.Value);
		// A row of buttons passes each one's index; a pane button passes its pane's name.
		var rows = new Dictionary<Button[], UnityAction<int>> {
			{ game.PowerupButtons, game.Powerup }, { game.ToolButtons, game.ToolPressed }, { game.ToolConditionButtons, game.ToolConditionPressed },
			{ game.ToolUpgradeButtons, game.ToolUpgradePressed }, { game.ToolCategoryTabs, game.ChangeToolCategory },
			{ game.StoneCategoryTabs, game.ChangeStoneCategory }, { game.ArtifactCategoryTabs, game.ChangeArtifactCategory },
			{ game.CrewOutCategoryTabs, game.ChangeNotInCrewCategory }, { game.CrewInCategoryTabs, game.ChangeInCrewCategory } };
		foreach (var row in rows)
			for (int i = 0; i < row.Key.Length; i++)
				row.Key[i].onClick.AddListener(row.Value, i);
		var panes = new Dictionary<Button, string> {
			{ game.TapPaneButton, "tap" }, { game.PopulationPaneButton, "population" }, { game.BuildingsPaneButton, "buildings" },
			{ game.UpgradesPaneButton, "upgrades" }, { game.ConquestPaneButton, "conquest" }, { game.TradePaneButton, "trade" },
			{ game.CrewPaneButton, "crew" }, { game.ProfilePaneButton, "profile" } };
		foreach (var pane in panes)
			pane.Key.onClick.AddListener(game.paneSelect, pane.Value);
		// The raid's result screen is hidden until a raid ends (Game.BoostsAndOil.cs:276); its exit button hides it again.
		game.PlunderMenu.SetActive(false);
		game.PlunderCamera.gameObject.SetActive(false);
		game.PlunderExitButton.onClick.AddListener(() => { game.PlunderMenu.SetActive(false); game.PlunderCamera.gameObject.SetActive(false); });
		// The boss and its menus are hidden until a boss fight (Game.BossAndCrewCoroutines.cs, Game.StonesAndBossAppear.cs:142/190). The boss is
		// tapped on layer 30 (Game.NamingAndUpdate.cs:692), a body about as wide as the shaft.
		game.Boss.SetActive(false);
		game.BossMenu.SetActive(false);
		game.TapBossMenu.SetActive(false);
		game.Boss.layer = 30;
		game.Boss.AddComponent<BoxCollider>().size = Vector3.one * 2.5f;
		// The fight's menu holds the quit button (Game.LayersAndBoss.cs:139), shown from the second boss on (Game.BossAndCrewCoroutines.cs:112).
		game.BossQuitButton.transform.SetParent(game.TapBossMenu.transform);
		game.BossQuitButton.AddComponent<Button>().onClick.AddListener(game.BossQuit);
		// Artifacts in the scene are found by name, Artifact0 onwards; each panel shows one star. An artifact's
		// part on layer 28 is named after it and tapped when it is dug up, its mesh under it (Game.Start.cs:365,
		// Game.PickupCoroutines.cs:58). The panel template waits hidden in the artifact grid (Game.Start.cs:326, Game.CivAndStatues.cs:63).
		for (int i = 0; i < 10; i++)
		{
			var part = new GameObject("Relic " + (i + 1)) { layer = 28 };
			part.AddComponent<BoxCollider>();
			part.transform.SetParent(new GameObject("Artifact" + i).transform);
			new GameObject("Mesh").transform.SetParent(part.transform);
		}
		game.Artifact3DPanel.transform.SetParent(game.ArtifactPanel);
		game.Artifact3DPanel.SetActive(false);
		game.Artifact3DPanel.AddComponent<Button>();
		new GameObject("Star").AddComponent<Image>().transform.SetParent(game.Artifact3DPanel.transform);
		// The stone buttons sit in the stones' 3D panel, whose view the solo view hides (Game.CivAndStatues.cs:104, Game.Tools.cs:513).
		game.Stone3DPanel.transform.SetParent(new GameObject("StoneView").transform);
		game.StoneButtonPanel.transform.SetParent(game.Stone3DPanel.transform);
		// The stone button template holds the stone's 3D icon, its name and its description.
		new GameObject("StoneIcon").transform.SetParent(game.StoneButtonPanel.transform);
		new GameObject("StoneName").AddComponent<Text>().transform.SetParent(game.StoneButtonPanel.transform);
		new GameObject("StoneDescription").AddComponent<Text>().transform.SetParent(game.StoneButtonPanel.transform);
		// The tab buttons' notifications are hidden until the code shows news on a tab (ShowPopulationNotification, ...);
		// only the profile's, which nothing else shows, is on until the profile is first opened.
		foreach (var notification in new[] { game.PopulationNotification, game.BuildingsNotification, game.UpgradesNotification,
			game.ConquestNotification, game.TradeNotification, game.CrewNotification })
			notification.SetActive(false);
		// The video chest waits hidden, 2 units in front of the camera, where its prizes drop (Game.RaidCoroutines.cs:44); a tap
		// hits its collider on layer 26 (Game.NamingAndUpdate.cs:644).
		game.VideoChest.gameObject.SetActive(false);
		game.VideoChest.gameObject.layer = 26;
		game.VideoChest.gameObject.AddComponent<BoxCollider>();
		game.VideoChest.SetParent(game.transform, false);
		game.VideoChest.localPosition = new Vector3(0f, 0f, 2f);
		// The statue, oil, crew and trade rows each show their stone cost (StatueReq, OilReq, CrewReq: 25000; the
		// trade row's, which GainedTradeUpgrade reads back, the same) beside the stone icon; the sculptor row's cost
		// is in rubies. UpdatePurchaseRow checks a cost by its icon.
		foreach (var row in new[] { game.StatueRow, game.OilRow, game.CrewRow, game.TradeRow })
		{
			row.transform.Find("PurchaseCenter/Requirements/Amount0").GetComponent<Text>().text = "-25000";
			row.transform.Find("PurchaseCenter/Requirements/Image0").GetComponent<Image>().sprite = game.StoneSprite;
		}
		game.StoneSculptorRow.transform.Find("PurchaseCenter/Requirements/Image0").GetComponent<Image>().sprite = game.RubySprite;
	}

	/// <summary>A purchase row's buy button.</summary>
	public static Button Buy(GameObject row)
	{
		return row.transform.Find("PurchaseButtonPositive").GetComponent<Button>();
	}

	static object Blank(System.Type t, string name)
	{
		if (t == typeof(GameObject))
			return Objects[name] = new GameObject(name);
		if (typeof(Component).IsAssignableFrom(t))
		{
			var go = new GameObject(name);
			Objects[name] = go;
			return t == typeof(Transform) ? go.transform : (object)go.AddComponent(t);
		}
		var asset = (UnityEngine.Object)Activator.CreateInstance(t);
		asset.name = name;
		return asset;
	}
}
