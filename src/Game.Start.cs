/*
 * Sets up the scene at launch: it restores saved progress, builds the boost, trade, purchase and
 * artifact UI rows, lays out the surface grid and object pools, then starts the background
 * coroutines. Start reads saved flags and values through Saver and registers each generated row in
 * Rows through AddToRowDictionary. Later code and button listeners look rows up by those string
 * keys. Order matters: the camera height is restored before Deepest and the grass layer are
 * derived from it, and Rows is filled before the visibility checks and the final normalizing loop
 * that read it. FlashGrassMat is a separate endless coroutine that pulses the grass flash
 * material.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

public partial class Game : MonoBehaviour {
	public void Start () {
		Menu = GetComponent(typeof(Menus)) as Menus;
		TheGame = this;
		
		// The tool and artifact bottom buttons stay hidden until their saved flags have been set.
		if(!Saver.GetBoolean("UpgradeReady"))
			BottomButtonTools.SetActive(false);
			
		if(!Saver.GetBoolean("PickedUpArtifact"))
			BottomButtonArtifacts.SetActive(false);
		
		SimplexNoiseGenerator();
		
		// Both collections are created fresh here, before the saved destroyed-block string is
		// parsed into DestroyedBlockList below.
		Rows = new Dictionary<String, RowData>();
		DestroyedBlockList = new List<Vector3>();
		
		// ToolNames is sized from Tools but fills indices 0 to 3, so Tools needs at least four
		// entries.
		ToolNames = new String[Tools.Length];
		ToolNames[0] = Loc.L("Shovel");
		ToolNames[1] = Loc.L("Hatchet");
		ToolNames[2] = Loc.L("Pickaxe");
		ToolNames[3] = Loc.L("Hammer");
		
		ToolPowers = new int[ToolNames.Length];
		ToolPowers[0] =  10;
		ToolPowers[1] =  20;
		ToolPowers[2] =  30;
		ToolPowers[3] =  40;
		
		ToolTypes = new String[6];
		ToolTypes[0] = Loc.L("Stone");
		ToolTypes[1] = Loc.L("Ore");
		ToolTypes[2] = Loc.L("Bone");
		ToolTypes[3] = Loc.L("Copper");
		ToolTypes[4] = Loc.L("Steel");
		ToolTypes[5] = Loc.L("Diamond");
		
		ToolConditions = new String[3];
		ToolConditions[0] = Loc.L("Old");
		ToolConditions[1] = Loc.L("Solid");
		ToolConditions[2] = Loc.L("Strong");
		
		ToolUpgradeBoosts = new int[ToolTypes.Length];
		ToolUpgradeBoosts[0] =  0;
		ToolUpgradeBoosts[1] =  5;
		ToolUpgradeBoosts[2] =  10;
		ToolUpgradeBoosts[3] =  15;
		ToolUpgradeBoosts[4] =  20;
		ToolUpgradeBoosts[5] =  25;
		
		if(Settings.Quality <= 4)
			(PopupMenu.GetComponent(typeof(Animation)) as Animation).enabled = false;
		
		if(Settings.Language == "English")
			BossTitle.text = "BOSS\nBATTLE";
		else
			BossTitle.text = Loc.L("Boss").ToUpper()+"\n!!!!";
			
		// The saved list has the form "x,y,z;x,y,z". An entry that does not split into exactly
		// three parts is skipped, including the single empty entry produced by an empty saved
		// string.
		var DestroyedString = Regex.Split(Saver.Get("DestroyedBlockList"), ";");
		var i = 0;
		for(; i < DestroyedString.Length; i++) {
			var Coords = Regex.Split(DestroyedString[i], ",");
			if(Coords.Length == 3)
				DestroyedBlockList.Add(new Vector3(float.Parse(Coords[0]), float.Parse(Coords[1]), float.Parse(Coords[2])));
			}
		
	if(Saver.GetBoolean("LaunchedBefore"))
	{
		var Depth = Saver.GetFloat("CameraHeight");
		transform.position = new Vector3(transform.position.x, Depth, transform.position.z);
		// UsableDepth sits two units below the restored camera height, for example -2 when the
		// height is 0.
		UsableDepth = transform.position.y -2;
		
		GrassSet.gameObject.SetActive(false);
		
		// A boss fight that was still running when the game was saved is abandoned: the destroyed
		// blocks are cleared and saved, and the camera moves to the depth that DepthLevel reports
		// for the level two below the current one.
		if(Saver.GetBoolean("InBossFight"))
		{
			DestroyedBlockList = new List<Vector3>();
			Saver.Set("DestroyedBlockList", String.Empty);
			Saver.Set("InBossFight", false);
			Saver.Save();
			
			var NewDepth = -DepthForCompletingLevel(DepthLevel()-2);
			transform.position = new Vector3(transform.position.x, NewDepth, transform.position.z);
			UsableDepth = transform.position.y -2;
		}
		
	}
	// EndSpot records the camera height after any restore or boss-fight reset.
	EndSpot = transform.position.y;
	
		EffectiveLevel = DepthLevel();
		
		// PowerupsActive and the loop below share one index with PowerupButtonImages, so that
		// array must be at least as long as PowerupButtonBases.
		PowerupsActive = new bool[PowerupButtonBases.Length];
		
		//UPGRADE PAGE
		for(i = 0; i < PowerupButtonBases.Length; i++)
		{
			PowerupButtonImages[i].fillAmount = 0;
			var Box = Instantiate(PurchaseRowBuildingPrefab) as GameObject;
			Box.SetActive(true);
			// Passing false keeps the prefab's local layout under the menu, and SetSiblingIndex(i)
			// keeps the rows in index order.
			Box.transform.SetParent(ToolBoostsMenu.transform, false);
			Box.transform.SetSiblingIndex(i);
			
			AddToRowDictionary("Boosts"+i, Box);
			// i is declared once, outside every loop, so a lambda that captured it would see its
			// final value. Each branch therefore passes a literal index, and rows past index 4 get
			// no click listener.
			if(i == 0)
				Rows["Boosts"+i].PurchaseButtonP.onClick.AddListener(() => { UpgradeBoost(0); } );
			else if(i == 1)
				Rows["Boosts"+i].PurchaseButtonP.onClick.AddListener(() => { UpgradeBoost(1); } );
			else if(i == 2)
				Rows["Boosts"+i].PurchaseButtonP.onClick.AddListener(() => { UpgradeBoost(2); } );
			else if(i == 3)
				Rows["Boosts"+i].PurchaseButtonP.onClick.AddListener(() => { UpgradeBoost(3); } );
			else if(i == 4)
				Rows["Boosts"+i].PurchaseButtonP.onClick.AddListener(() => { UpgradeBoost(4); } );
			
			Rows["Boosts"+i].PurchaseButtonIcon.sprite = PurchaseIconUpgrade;
			Rows["Boosts"+i].PurchaseButtonIcon.gameObject.SetActive(true);
			Rows["Boosts"+i].PurchaseValuePText.gameObject.SetActive(false);
			Rows["Boosts"+i].DurationCounter.gameObject.SetActive(true);
		}
		
		AddToRowDictionary("StatueRow", StatueRow);
		AddToRowDictionary("SculptorRow", StoneSculptorRow);
		AddToRowDictionary("CrewRow", CrewRow);
		AddToRowDictionary("OilRow", OilRow);
		AddToRowDictionary("TradeRow", TradeRow);
		
		//Finally, get IAP rows done!
		IAPAmounts = new int[TradeIAPImages.Length];
		// Only five amounts are filled, which matches the five purchase rows below. TradeIAPImages
		// therefore needs at least five entries.
		IAPAmounts[0] = 200;
		IAPAmounts[1] = 600;
		IAPAmounts[2] = 2500;
		IAPAmounts[3] = 6500;
		IAPAmounts[4] = 20000;
		
		IAPRows = new List<RowData>();
		
		// Each of the five purchase rows takes its sprite and localized title from the same index
		// i, and its click starts the matching purchase and sets HoldTraderForIAP.
		for(i = 0; i < 5; i++)
		{
			var GO = Instantiate(PurchaseRowIAPPrefab) as GameObject;
			GO.transform.SetParent(TradePanel);
			GO.transform.localScale = Vector3.one;
			GO.transform.localPosition = new Vector3(GO.transform.localPosition.x, GO.transform.localPosition.y, 0);
			GO.SetActive(true);
			AddToRowDictionary("Rubies"+i, GO);
			
			var rd = Rows["Rubies"+i];
			IAPRows.Add(rd);
			rd.Image.sprite = TradeIAPImages[i];
			rd.Top.text = App.IAPProducts[i].NameLocalized().ToUpper();
			
			rd.PurchaseButtonIcon.sprite = PurchaseIconTrade;
			rd.PurchaseButtonIcon.gameObject.SetActive(true);
			rd.PurchaseValuePText.gameObject.SetActive(false);
			rd.Value.text = String.Empty;
			
			if(i == 0)
				rd.PurchaseButtonP.onClick.AddListener(() => { Menu.Purchase("rubies0"); HoldTraderForIAP = true; });
			else if(i == 1)
				rd.PurchaseButtonP.onClick.AddListener(() => { Menu.Purchase("rubies1"); HoldTraderForIAP = true; });
			else if(i == 2)
				rd.PurchaseButtonP.onClick.AddListener(() => { Menu.Purchase("rubies2"); HoldTraderForIAP = true; });
			else if(i == 3)
				rd.PurchaseButtonP.onClick.AddListener(() => { Menu.Purchase("rubies3"); HoldTraderForIAP = true; });
			else
				rd.PurchaseButtonP.onClick.AddListener(() => { Menu.Purchase("rubies4"); HoldTraderForIAP = true; });
		}
		
		// These four trade rows are moved to sibling indices 0 to 3, so they appear above the
		// purchase rows that were appended to TradePanel earlier.
		for(i = 0; i < 4; i++)
		{
			var GO = Instantiate(PurchaseRowIAPPrefab) as GameObject;
			GO.transform.SetParent(TradePanel);
			GO.SetActive(true);
			GO.transform.SetSiblingIndex(i);
			var Name = "";
			if(i == 0)
				Name = "TradeRate";
			else if(i == 1)
				Name = "TradeFacebook";
			else if(i == 2)
				Name = "TradeTwitter";
			else if(i == 3)
				Name = "TradeBoosts";
			
			AddToRowDictionary(Name, GO);
			var rd = Rows[Name];
			
			rd.PurchaseButtonIcon.sprite = PurchaseIconTrade;
			rd.PurchaseButtonIcon.gameObject.SetActive(true);
			rd.PurchaseValuePText.gameObject.SetActive(false);
			rd.Value.text = String.Empty;
			
			// The rate, Facebook and Twitter rows are labelled free. The boosts row keeps its own
			// requirement text.
			if(i != 3)
				rd.ReqAmounts[0].text = Loc.L("FREE");
			
			if(i == 0)
			{
				// RateButtonOnce makes repeated clicks call Menu.Rate only once while this flag
				// stays false.
				rd.PurchaseButtonP.onClick.AddListener(() => {
					if(!RateButtonOnce)
					{
						Menu.Rate();
						RateButtonOnce = true;
						print("00");
					}
				});
				rd.Image.sprite = TradeRateSprite;
				rd.Name.text = "+20";
				if(Settings.Language == "English")
					rd.Top.text = "RATE CIVMINER";
				else
					rd.Top.text = Loc.L("RateHead").ToUpper();
				
			}
			else if(i == 1)
			{
				// The first click sets the saved follow flag and grants 5 currency before opening
				// the page. The field flag blocks further grants from this button.
				rd.PurchaseButtonP.onClick.AddListener(() => {
					if(!FacebookButtonOnce)
					{
						Saver.Set("FacebookFollow", true);
						AddCurrency(5);
						Application.OpenURL("http://facebook.com/examplestudio");
						FacebookButtonOnce = true;
						StartCoroutine(StoreFacebookPressedExecute());
					}
				});
				rd.Image.sprite = TradeFacebookSprite;
				rd.Name.text = "+5";
				rd.Top.text = Loc.L("Like us").ToUpper();
			
			}
			else if(i == 2)
			{
				rd.PurchaseButtonP.onClick.AddListener(() => {
					if(!TwitterButtonOnce)
					{
						Saver.Set("TwitterFollow", true);
						AddCurrency(5);
						Application.OpenURL("http://twitter.com/examplestudio");
						TwitterButtonOnce = true;
						StartCoroutine(StoreTwitterPressedExecute());
					}
				});
				rd.Image.sprite = TradeTwitterSprite;
				rd.Name.text = "+5";
				rd.Top.text = Loc.L("Follow us").ToUpper();
			}
			else if(i == 3)
			{
				rd.PurchaseButtonP.onClick.AddListener(() => { Menu.Purchase("boosts"); HoldTraderForIAP = true; });
				rd.Image.sprite = TradeBoostsSprite;
				// Reads product index 5, so App.IAPProducts needs at least six entries.
				rd.Name.text = App.IAPProducts[5].NameLocalized().ToUpper();
			}
			
			// Only the first requirement label stays visible on each trade row, and all
			// requirement images are hidden.
			for(var k = 0; k < rd.ReqAmounts.Length; k++)
			{
				if(k != 0)
					rd.ReqAmounts[k].gameObject.SetActive(false);
				
				rd.ReqImages[k].gameObject.SetActive(false);
			}
		}
		
		ToolUpgradeButtonTitle.text = Loc.L("Upgrade").ToUpper();
		ConquestRaidMenu.SetActive(false);
		
		ArtifactPrefabs = new List<GameObject>();
		// Collects scene objects named Artifact0, Artifact1 and so on, stopping at the first
		// missing number or after 999. Each one is renamed to its bare index, so a second Find for
		// the same name would not match it again.
		for(i = 0; i < 999; i++)
		{
			var art = GameObject.Find("Artifact"+i);
			
			if(art == null)
				break;
				
			art.SetActive(false);
			art.name = i.ToString();
			ArtifactPrefabs.Add(art);
		}
		
		if(ArtifactPrefabs.Count == 0)
			Debug.LogWarning("Empty artifact prefabs!!!");
		
		ArtifactUIObjects = new List<GameObject>();
		ArtifactPanels = new List<RectTransform>();
		ArtifactStars = new List<Image>();
		ArtifactButtons = new List<Button>();
		ArtifactNames = new List<String>();
		
		for(i = 0; i < ArtifactPrefabs.Count; i++)
		{
			ArtifactPanels.Add((Instantiate(Artifact3DPanel) as GameObject).GetComponent(typeof(RectTransform)) as RectTransform);
			ArtifactUIObjects.Add(Instantiate(ArtifactPrefabs[i]) as GameObject);
			
			ArtifactPanels[i].gameObject.SetActive(true); 
			ArtifactPanels[i].transform.SetParent(ArtifactPanel);
				
			ArtifactPanels[i].transform.localScale = Vector3.one;
			ArtifactPanels[i].transform.localPosition = new Vector3(ArtifactPanels[i].transform.localPosition.x, ArtifactPanels[i].transform.localPosition.y, 0);
			ArtifactPanels[i].transform.localEulerAngles = Vector3.zero;
			ArtifactPanels[i].name = i.ToString();
			
			ArtifactButtons.Add(ArtifactPanels[i].GetComponent(typeof(Button)) as Button);
			AddButtonListener(ArtifactButtons[i], ShowArtifactSolo, i);
			
			// ArtifactStars is one flat list of every Image child of every panel, so its length
			// depends on how many images the panel prefab holds.
			foreach(Transform artChild in ArtifactPanels[i].transform)
			{
				if(artChild.GetComponent(typeof(Image)) as Image != null)
				{
					ArtifactStars.Add(artChild.GetComponent(typeof(Image)) as Image);
				}
			}
			
			ArtifactUIObjects[i].transform.SetParent(ArtifactPanels[i]);
			
			// The clone is scaled by 200 and pushed to z = 100 inside its UI panel, and the added
			// RectTransform anchors it to the panel centre.
			ArtifactUIObjects[i].transform.localScale = Vector3.one * 200;
			ArtifactUIObjects[i].transform.localPosition = new Vector3(ArtifactUIObjects[i].transform.localPosition.x, ArtifactUIObjects[i].transform.localPosition.y, 100);
			ArtifactUIObjects[i].transform.localEulerAngles = Vector3.zero;
			
			ArtifactUIObjects[i].AddComponent(typeof(RectTransform));
			var ART = ArtifactUIObjects[i].GetComponent(typeof(RectTransform)) as RectTransform;
			
			ART.anchoredPosition = Vector2.zero;
			ART.anchorMin = Vector2.one*0.5f;
			ART.anchorMax = Vector2.one*0.5f;
			
			ArtifactUIObjects[i].SetActive(true);
			
			// foreach reads the child list of the original clone, so replacing
			// ArtifactUIObjects[i] inside the loop does not change what is iterated.
			foreach(Transform artPartChild in ArtifactUIObjects[i].transform)
			{
				// A child on layer 28 is kept and moved to layer 14, and its name is recorded.
				// ArtifactUIObjects[i] ends up pointing at that child's last child. Every other
				// child is hidden.
				if(artPartChild.gameObject.layer == 28)
				{
					ArtifactNames.Add(artPartChild.name);
					artPartChild.gameObject.layer = 14;
					
					foreach(Transform artPartChildChild in artPartChild)
					{
						ArtifactUIObjects[i] = artPartChildChild.gameObject;
						ArtifactUIObjects[i].layer = 14;
					}
				}
				else
					artPartChild.gameObject.SetActive(false);
			}
		}
		
		if(!Saver.GetBoolean("PickedUpBoost"))
			TapPowerupsMenu.SetActive(false);
		
		ClanOwnsArtifact(0);
		StoneStatueCompletedImages = new Image[StoneStatueSprites.Length];
		// Slot 0 reuses the existing StoneStatueCompleted image. Each further sprite gets a clone
		// under the same parent, so there is one image per sprite.
		for(i = 0; i < StoneStatueSprites.Length; i++)
		{
			GameObject newImage;
			
			if(i == 0)
				newImage = StoneStatueCompleted;
			else
			{
				newImage = Instantiate(StoneStatueCompleted.gameObject) as GameObject;
				newImage.transform.SetParent(StoneStatueCompleted.transform.parent);
				newImage.transform.localScale = Vector3.one;
				newImage.transform.localPosition = new Vector3(newImage.transform.localPosition.x, newImage.transform.localPosition.y, 0);
			}
			
			StoneStatueCompletedImages[i] = newImage.GetComponent(typeof(Image)) as Image;
			StoneStatueCompletedImages[i].sprite = StoneStatueSprites[i];
		}
		
		TapCombo.gameObject.SetActive(false);
		ArtifactCategoryTabs[0].interactable = false;
		
		TargetDictionary = new Dictionary<VoxPos, Voxel>();
		TypeDictionary = new Dictionary<int, Type>();
		
		Deepest = 0;
		// Deepest is 0 at this point, so OriginalDeepest becomes -1. Deepest then becomes the
		// camera height capped at 0 and truncated toward zero: a height of 3.5 gives 0, and -12.7
		// gives -12.
		OriginalDeepest = Deepest -1;
		Deepest = (int)Mathf.Clamp(transform.position.y, -Mathf.Infinity, 0);
		Highest = Deepest-1;
		
		StartCoroutine(RotateDrill());
	    
	    var r = ResourcesOwned();
	    // ResourceSetup runs once for each index below the count that ResourcesOwned returns.
	    for(i = 0; i < r; i++)
	    	ResourceSetup(i);
	    PickupsParent = new GameObject("Pickups");
		
	    // Both bounds are inclusive, so one grass block is placed at every integer X and Z
	    // position from start to end. Blocks inside the Req rectangle get the flashing material.
	    for(var CheckX = BuildXStart; CheckX <= BuildXEnd; CheckX++) {
	    	for(var CheckZ = BuildZStart; CheckZ <= BuildZEnd; CheckZ++) {
				GameObject Block = Instantiate(GrassBlock) as GameObject;
				Block.transform.SetParent(GrassSet);
				
				Block.transform.position = new Vector3(CheckX, Deepest-1+BlockSize/2+0.025f, CheckZ);
				
				if(CheckX>=ReqXStart && CheckX<=ReqXEnd && CheckZ>=ReqZStart && CheckZ<=ReqZEnd)
					Block.renderer.material = GrassFlashMat;
	    	else
	    		GrassFlashMat.color = Block.renderer.sharedMaterial.color;
	    	}
	    }
	    
	    BuildLayer();
		
		var FragmentsParent = new GameObject("Fragments");
		Fragments = new List<GameObject>();
		Fragment = new List<GameObject>();
		// Pre-creates ten inactive copies of each fragment prefab, placed at x = -999 under one
		// parent object.
		for(i = 0; i < 10; i++)
 		{
			var g = Instantiate(FragmentsPrefab, new Vector3(-999, 0, 0), Quaternion.identity) as GameObject;
			g.SetActive(false);
			Fragments.Add(g);
			g.transform.SetParent(FragmentsParent.transform);
				
			var gt = Instantiate(FragmentPrefab, new Vector3(-999, 0, 0), Quaternion.identity) as GameObject;
			gt.SetActive(false);
			Fragment.Add(gt);
			gt.transform.SetParent(FragmentsParent.transform);
		}
		
		YourCrew = new Crew();
		
		PlusesMenu.SetActive(true);
		// Both arrays are sized from the child count and filled in child order through j, and
		// every plus label starts hidden.
		Pluses = new Text[PlusesMenu.transform.childCount];
		PlusRects = new RectTransform[PlusesMenu.transform.childCount];
		var j = 0;
		foreach(Transform plus in PlusesMenu.transform)
			{
			Pluses[j] = plus.gameObject.GetComponent(typeof(Text)) as Text;
			PlusRects[j] = plus.gameObject.GetComponent(typeof(RectTransform)) as RectTransform;
			plus.gameObject.SetActive(false);
			j++;
			}
		
		AddCrewMenus();
		AddCrewKickButtons();
		
		// The trade rows are shown in sequence: the Facebook row shows first, the Twitter row
		// replaces it once the Facebook follow is saved, and both hide once the Twitter follow is
		// saved.
		if(Saver.GetBoolean("HasShared"))
			Rows["TradeRate"].Row.SetActive(false);
			
		Rows["TradeFacebook"].Row.SetActive(true);
		Rows["TradeTwitter"].Row.SetActive(false);
			
		if(Saver.GetBoolean("FacebookFollow"))
		{
			Rows["TradeFacebook"].Row.SetActive(false);
			Rows["TradeTwitter"].Row.SetActive(true);
		}
		if(Saver.GetBoolean("TwitterFollow"))
		{
			Rows["TradeFacebook"].Row.SetActive(false);
			Rows["TradeTwitter"].Row.SetActive(false);
		}
			
		if(!Saver.GetBoolean("MuteIt"))
		{
			PlayNewSong(true);
		}
		
		StartCoroutine(FlashNotifications());
		
	AddXP(0);
	AddCurrency(0);
	AddGold(0);
	AddStone(0);
	AddFossil(0);
	AddOil(0);
			
		// On the first launch, a random town name and ruler name are assigned and the naming popup
		// opens. LaunchedBefore is saved at the end of the branch, so this branch runs only once.
		if(!Saver.GetBoolean("LaunchedBefore"))
		{
			// Random.Range with int arguments excludes the maximum, so every name in each list can be picked.
			Saver.Set("CivName", TownNames.Names[UnityEngine.Random.Range(0, TownNames.Names.Length)]);
			Menus.SetPlayerName(RulerNames.Names[UnityEngine.Random.Range(0, RulerNames.Names.Length)]);
			
			if(Settings.Language == "English")
				Menu.Popup("Welcome, traveler! Pleased to meet you. Would you kindly tell me your name?", "No", "Sure!", NamePopup, 1.5f);
			else
				Menu.Popup(Loc.L("Tut1"), NamePopup, 1.5f);
			
			Saver.Set("LaunchedBefore", true);
			Saver.Save();
		}
		else
		{
			TradeCounter = Saver.GetInt("TradeCounter");
			// A raid left in progress is settled on the next launch. With RaidProgress -50,
			// RaidRemaining 12 and a random factor of 1.5, the result is -50 - round(12*1.5/6) =
			// -53, which is passed to AddOil.
			if(Saver.GetBoolean("RaidInProgress"))
			{
				Saver.Set("RaidInProgress", false);
				Saver.Save();
				
				var PrizeOil = Mathf.Clamp(Saver.GetInt("RaidProgress"), -999, 0) - Mathf.Round(Saver.GetInt("RaidRemaining") * UnityEngine.Random.Range(1f, 2f) / 6);
				AddOil((int)PrizeOil);
			}
			else if(!Saver.GetBoolean("LaunchStartMining"))
			{
				CivNamingComplete();
			}
		}
		
		// CivName is read after the first-launch branch, so it picks up a freshly assigned random
		// name.
		CivName = Saver.Get("CivName");
		ToolCurve = Saver.GetFloat("ToolCurve");
		
		Menu.FirstAd();
		
		// Opens the tap pane and resets each category list to its first tab.
		paneSelect("tap");
		ChangeNotInCrewCategory(0);
		ChangeInCrewCategory(0);
		ChangeStoneCategory(0);
		ChangeToolCategory(0);
		
		// SetParent without a false second argument keeps the world transform, which can leave a
		// row's local scale, depth or rotation changed. Every registered row is reset here. A
		// Resources sprite whose name matches the row key replaces the row image.
		foreach(String rn in Rows.Keys)
		{
			Rows[rn].Row.GetComponent<RectTransform>().localScale = Vector3.one;
			Rows[rn].Row.GetComponent<RectTransform>().localPosition = new Vector3(Rows[rn].Row.GetComponent<RectTransform>().localPosition.x, Rows[rn].Row.GetComponent<RectTransform>().localPosition.y, 0);
			Rows[rn].Row.GetComponent<RectTransform>().localRotation = Quaternion.identity;
			var imagePath = Resources.Load(rn, typeof(Sprite)) as Sprite;
			
			if(imagePath != null)
				Rows[rn].Image.sprite = imagePath;
		}
		
		ScheduleAsyncSessionRaid();
		
		StartCoroutine(TickCiv());
		
		CameraLookAngle(new Vector3(90, 0, 0));
	}//Start
	
	/// <summary>
	/// Pulses the grass flash material every frame for as long as the coroutine runs. Counter grows
	/// by 5 per second, and |sin| repeats every pi, so one pulse lasts about 0.63 seconds.
	/// Brightness, and alpha with it, swing between 0.5 and 1.
	/// </summary>
	public IEnumerator FlashGrassMat() {
		var Counter = 0f;
		while(true)
		{
			Counter += Time.deltaTime*5;
			GrassFlashMat.color = (Mathf.Abs(Mathf.Sin(Counter))*0.5f+0.5f) * Color.white;
			yield return null;
		}
	}
}
