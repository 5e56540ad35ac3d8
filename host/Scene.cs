// The start's set-up: builds the Game object as the unwritten Unity scene would, for the start and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	// Scene-reference arrays, as long as the code indexes them.
	static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int> {
		{"BoostPrefabs", 5}, {"ToolStrengthTextures", 3}, {"BossTextures", 3}, {"ToolCategoryTabs", 2},
		{"PowerupButtons", 5}, {"PowerupButtonImages", 5}, {"PowerupButtonBases", 5}, {"PowerupButtonTimers", 5},
		{"StoneStatueSprites", 5}, {"StoneCategoryTabs", 2}, {"ArtifactCategoryTabs", 3}, {"Tools", 4},
		{"ToolButtons", 4}, {"ToolTexts", 4}, {"ToolConditionButtons", 3}, {"ToolConditionTexts", 3},
		{"ToolUpgradeButtons", 6}, {"ToolUpgradeTexts", 6}, {"ToolUpgradeTools", 6}, {"CrewOutCategoryTabs", 3},
		{"CrewInCategoryTabs", 4}, {"ConquestRaidImages", 3}, {"CrewIcons", 8}, {"TradeTraderImages", 3},
		{"TradeIAPImages", 6}, {"Songs", 3}, {"CreateSources", 3}, {"CreateClips", 3}, {"BuildingClips", 3},
		{"TrumpetClips", 3}, {"TrumpetSources", 3}, {"BossSongs", 2}, {"BossClips", 2}, {"BossHitClips", 2},
		{"PickupClips", 3}, {"ToolTextures", 6},
	};

	/// <summary>The scene's objects by field name (menus the host watches).</summary>
	public static Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

	/// <summary>Starts a fresh world: one camera object holding Menus and Game, every public scene reference
	/// filled with a blank object named after its field; Awake and Start run on the first frame.</summary>
	public static Game Build()
	{
		Engine.Reset();
		Objects.Clear();
		var root = new GameObject("Main Camera");
		root.tag = "MainCamera";
		root.SetActive(false);
		// The camera rests 4 units above the top layer's row (y = -1) and looks straight down on it.
		root.transform.position = new Vector3(0f, 4f, 0f);
		root.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		RenderSettings.fogEndDistance = 10f;
		root.AddComponent<Camera>();
		var menus = root.AddComponent<global::Menus>();
		var game = root.AddComponent<Game>();
		Fill(menus);
		Fill(game);
		Shape(game);
		root.SetActive(true);
		Engine.Frame();
		return game;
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
		game.PopupNameEntry.textComponent = game.PopupNameEntryText;
		game.TapMiner.transform.SetParent(game.TapMinerParent);
		// The kick menu's first child is the button template, with its label as child 0.
		var kick = new GameObject("KickButton");
		kick.AddComponent<Button>();
		kick.transform.SetParent(game.CrewKickMenu.transform);
		new GameObject("Label").AddComponent<Text>().transform.SetParent(kick.transform);
		// Artifacts in the scene are found by name, Artifact0 onwards; each panel shows one star.
		for (int i = 0; i < 10; i++)
			new GameObject("Artifact" + i);
		game.Artifact3DPanel.AddComponent<Button>();
		new GameObject("Star").AddComponent<Image>().transform.SetParent(game.Artifact3DPanel.transform);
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
