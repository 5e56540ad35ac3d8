/*
 * Runs the first-run naming tutorial as a chain of popups, where each popup's callback opens the
 * next one. It also handles the profile and link menu actions and runs the per-frame game loop.
 * The tutorial goes CivPopup, NamePopup, ConfirmName or NamingComplete, CivNamePopup, then
 * ConfirmCivName or CivNamingComplete. Every text-entry step reuses PopupNameEntry and the
 * EnteringPopupName flag and starts a coroutine by name, which its confirm handler stops. Update
 * sways and aims the camera, then either digs (finding the nearest occupied layer below to set
 * EndSpot and handling taps on blocks and pickups) or fights a boss (counting down the timer and
 * applying taps). It then eases the camera toward EndSpot, refreshes the depth and level readouts,
 * starts BossSequence when DepthLevel changes, and moves the drill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Game : MonoBehaviour
{
	public virtual void PlayNewSong(bool FirstTime)
	{
		// The very first call ever plays the last song and records PlayedSongEver, so only later
		// calls choose at random.
		if (!Saver.GetBoolean("PlayedSongEver"))
		{
			PreviousSong = Songs.Length - 1;
			Saver.Set("PlayedSongEver", true);
		}
		else if (FirstTime)
		{
			// Integer Random.Range excludes its upper bound, so a FirstTime pick never lands on
			// song 0. With 4 songs it gives 1 to 3, while the branch below gives 0 to 3.
			PreviousSong = Random.Range(1, Songs.Length);
		}
		else
		{
			PreviousSong = Random.Range(0, Songs.Length);
		}
		MenuMusic.clip = Songs[PreviousSong];
		MenuMusic.Play();
	}

	public virtual void CivPopup(bool Which)
	{
		// True opens the link menu. False records LaunchNamePopup, saves it, and asks the first
		// tutorial question with NamePopup as the answer handler.
		if (Which)
		{
			ShowCivLink();
		}
		else
		{
			Saver.Set("LaunchNamePopup", true);
			Saver.Save();
			Menu.Popup(Loc.L("Tut1"), "No", "Sure!", NamePopup, 1f);
		}
	}

	public virtual void NamePopup(bool Which)
	{
		// Declining skips player naming and moves straight to the civ-name question.
		if (!Which)
		{
			NamingComplete();
		}
		else
		{
			Menu.Popup(string.Empty, ConfirmName);
			PopupNameEntryPlaceholder.text = "...";
			PopupNameEntry.text = string.Empty;
			PopupNameEntry.gameObject.SetActive(true);
			PopupNameEntry.characterLimit = 12;
			PopupNameEntry.Select();
			EnteringPopupName = true;
			// Starting the coroutine by string lets ConfirmName stop it with
			// StopCoroutine("EnteringName"), because Unity only stops name-started coroutines by
			// name.
			StartCoroutine("EnteringName");
		}
	}

	public virtual void CivNamePopup(bool Which)
	{
		// Same entry setup as NamePopup, but for the civ name. Declining jumps to the last
		// tutorial step.
		if (!Which)
		{
			CivNamingComplete();
		}
		else
		{
			Menu.Popup(string.Empty, ConfirmCivName);
			PopupNameEntryPlaceholder.text = "...";
			PopupNameEntry.text = string.Empty;
			PopupNameEntry.gameObject.SetActive(true);
			PopupNameEntry.characterLimit = 12;
			PopupNameEntry.Select();
			EnteringPopupName = true;
			StartCoroutine("EnteringCivName");
		}
	}

	public virtual void ConfirmName(bool Which)
	{
		// The entry flag is cleared and the coroutine stopped before the name is used, whether or
		// not the player confirmed.
		EnteringPopupName = false;
		StopCoroutine("EnteringName");
		if (Which)
		{
			Menus.SetPlayerName(PopupNameEntryText.text);
		}
		// Confirmed or not, the chain goes on to the civ-name question.
		NamingComplete();
		PopupButton2.interactable = true;
	}

	public virtual void NamingComplete()
	{
		// Tut2 is formatted with the CivName currently cached on the field.
		Menu.Popup(Loc.L("Tut2", CivName), CivNamePopup, 1.5f);
	}

	public virtual void ConfirmCivName(bool Which)
	{
		EnteringPopupName = false;
		StopCoroutine("EnteringCivName");
		if (Which)
		{
			// The name is saved and also cached in CivName, so both the field and Saver reads such
			// as CivLinkCompleteText see the new value.
			Saver.Set("CivName", PopupNameEntryText.text);
			Saver.Save();
			CivName = PopupNameEntryText.text;
		}
		CivNamingComplete();
		PopupButton2.interactable = true;
	}

	public virtual string CivLinkCompleteText()
	{
		// Reads the civ name back from Saver rather than the CivName field.
		return Loc.L("Tut3", Menus.PlayerName, Saver.Get("CivName"));
	}

	public virtual void CivNamingAlmostComplete()
	{
		Menu.Popup(CivLinkCompleteText(), CivNamingComplete, 1.5f);
	}

	public virtual void CivNamingComplete()
	{
		// LaunchStartMining is saved before the last tutorial popup. Both language branches call
		// Flasha when it closes.
		Saver.Set("LaunchStartMining", true);
		Saver.Save();
		if (Settings.Language == "English")
		{
			Menu.Popup("Time to begin your journey. Tap the ground to start mining!", Flasha, 1.5f);
		}
		else
		{
			Menu.Popup(Loc.L("Tut4"), Flasha, 1.5f);
		}
	}

	public virtual void Flasha()
	{
		// Stopping first restarts FlashGrassMat from its beginning instead of running a second
		// copy beside the first.
		StopCoroutine("FlashGrassMat");
		StartCoroutine("FlashGrassMat");
	}

	public virtual void Rename()
	{
		// Profile rename reuses the tutorial entry setup, but its handler ConfirmRename chains
		// into RenameCiv and ends at UpdateProfileCivMenus instead of the tutorial.
		Menu.Popup(string.Empty, ConfirmRename);
		PopupNameEntryPlaceholder.text = "...";
		PopupNameEntry.text = string.Empty;
		PopupNameEntry.gameObject.SetActive(true);
		PopupNameEntry.characterLimit = 12;
		PopupNameEntry.Select();
		EnteringPopupName = true;
		StartCoroutine("EnteringName");
	}

	public virtual void ConfirmRename(bool Which)
	{
		EnteringPopupName = false;
		StopCoroutine("EnteringName");
		if (Which)
		{
			Menus.SetPlayerName(PopupNameEntryText.text);
		}
		RenameCiv();
		PopupButton2.interactable = true;
	}

	public virtual void RenameCiv()
	{
		Menu.Popup(string.Empty, ConfirmCivRename);
		PopupNameEntryPlaceholder.text = "...";
		PopupNameEntry.text = string.Empty;
		PopupNameEntry.gameObject.SetActive(true);
		PopupNameEntry.characterLimit = 12;
		PopupNameEntry.Select();
		EnteringPopupName = true;
		StartCoroutine("EnteringCivName");
	}

	public virtual void ConfirmCivRename(bool Which)
	{
		EnteringPopupName = false;
		StopCoroutine("EnteringCivName");
		// The confirmed text is stored under CivName and cached on the field, then the profile
		// menus are refreshed either way.
		if (Which)
		{
			Saver.Set("CivName", PopupNameEntryText.text);
			CivName = PopupNameEntryText.text;
		}
		UpdateProfileCivMenus();
		PopupButton2.interactable = true;
	}

	public virtual void TutorialTrigger(string Part)
	{
		// The flag is set before Tutorial runs, so each Part fires at most once for as long as the
		// saved flag lasts.
		if (!Saver.GetBoolean("Tutorial" + Part))
		{
			Saver.Set("Tutorial" + Part, true);
			Tutorial(Part);
		}
	}

	public virtual void Tutorial(string Part)
	{
	}

	public virtual void ToggleSound()
	{
		// Flips MuteIt. Muting stops both music sources; unmuting only clears the flag and does
		// not restart them.
		Saver.Set("MuteIt", !Saver.GetBoolean("MuteIt"));
		if (Saver.GetBoolean("MuteIt"))
		{
			MenuMusic.Stop();
			BossMusic.Stop();
		}
		Saver.Save();
	}

	public virtual void RatePopup(bool Which)
	{
		if (Which)
		{
			Menu.Rate();
		}
	}

	public virtual void CivCrafterDownload()
	{
		// Opens the store page link that Menus builds for the storefront Menus reports.
		if (Menus.AndroidStorefront() == AndroidStorefronts.Google)
		{
			Application.OpenURL(Menus.GenerateGoogleLink("com.example.civclicker"));
		}
		else
		{
			Application.OpenURL(Menus.GenerateAmazonLink("com.example.civclicker"));
		}
	}

	public virtual void ShowCivLink()
	{
		// The submit button starts disabled with empty input; CivLinkCheck enables it.
		CivLinkMenu.SetActive(true);
		CivLinkButton.interactable = false;
		CivLinkInput.text = string.Empty;
	}

	public virtual void CivLinkCheck()
	{
		// Input is upper-cased on every check, and submit is enabled only at exactly 6 characters.
		// For example, "ab12cd" becomes "AB12CD" and enables it, while 5 or 7 characters disable
		// it.
		CivLinkInput.text = CivLinkInput.text.ToUpper();
		CivLinkButton.interactable = CivLinkInput.text.Length == 6;
	}

	public virtual void CivUnlink()
	{
		// Unlinking sets CivID to an empty string and refreshes the profile menus.
		Saver.Set("CivID", string.Empty);
		Saver.Save();
		UpdateProfileCivMenus();
	}

	public virtual void CivLinkExit()
	{
		CivLinkMenu.SetActive(false);
		// Closing the link menu while on the "tap" pane continues the tutorial as if the link were
		// declined.
		if (ActivePane == "tap")
		{
			CivPopup(false);
		}
	}

	public virtual void CivLinkSubmit()
	{
		StartCoroutine_Auto(CivLinkSubmitExecute());
	}

	public virtual void ProfileCivDeliver()
	{
		// A delivery needs some stored gold or at least 50 stone. With 0 gold, 49 stone is refused
		// and 50 passes; 1 gold with 0 stone also passes.
		if (Saver.GetInt("GoldStored") == 0 && Saver.GetInt("Stone") < 50)
		{
			if (Settings.Language == "English")
			{
				Menu.Popup("You must have at least 1 gold or 50 stone to send a delivery");
			}
			else
			{
				Menu.Popup(Loc.L("DeliveryReq"));
			}
		}
		else
		{
			// The full current stone and gold amounts are passed to AddStuff.
			StartCoroutine_Auto(AddStuff(Saver.GetInt("Stone"), Saver.GetInt("GoldStored")));
		}
	}

	public virtual IEnumerator RatedApp()
	{
		// The 20-currency reward is given only while HasShared is unset, so repeat calls just save
		// the flag. The row is hidden one frame later.
		if (!Saver.GetBoolean("HasShared"))
		{
			AddCurrency(20);
		}
		Saver.Set("HasShared", true);
		Saver.Save();
		yield return null;
		Rows["TradeRate"].Row.SetActive(false);
	}

	public virtual void ProfileHelp()
	{
		Application.OpenURL("http://studio.example/civminer/support/");
	}

	public virtual void ProfileBoards()
	{
		Menu.ShowLeaderboards();
	}

	public virtual void ProfileAwards()
	{
		Menu.ShowAchievements();
	}

	public virtual void Update()
	{
		Menu.CheckButtons();
		// Debug builds only: space toggles UltraTap and adds one of each boost kind 0 to 4, and a
		// fourth simultaneous touch beginning also toggles UltraTap.
		if (Input.GetKeyDown("space") && Debug.isDebugBuild)
		{
			UltraTap = !UltraTap;
			AddBoosts(0);
			AddBoosts(1);
			AddBoosts(2);
			AddBoosts(3);
			AddBoosts(4);
		}
		if (Debug.isDebugBuild && Input.touchCount > 3 && Input.GetTouch(3).phase == TouchPhase.Began)
		{
			UltraTap = !UltraTap;
		}

		// Two phase pairs advance at different rates. Each axis sums a sine and a cosine scaled by
		// 1.5, so it stays within -3 to 3 degrees before CameraSwayFactor.
		CameraSway.x += 1.2f * Time.deltaTime * CameraSwaySpeed;
		CameraSway.y += 0.8f * Time.deltaTime * CameraSwaySpeed;
		CameraSway2.x += 0.7f * Time.deltaTime * CameraSwaySpeed;
		CameraSway2.y += 0.5f * Time.deltaTime * CameraSwaySpeed;
		CameraSwayUsable = new Vector2(
			Mathf.Sin(CameraSway.x) * 1.5f + Mathf.Cos(CameraSway2.x) * 1.5f,
			Mathf.Sin(CameraSway.y) * 1.5f + Mathf.Cos(CameraSway2.y) * 1.5f) * CameraSwayFactor;
		Vector3 swayAngles = new Vector3(CameraSwayUsable.x, CameraSwayUsable.y, 0f);

		// CameraLookState picks the aim: 0 a point, 1 a fixed Euler rotation, 2 one transform, 3 a
		// blend of two transforms. Each adds sway and lerps by deltaTime times CameraLookFactor.
		if (CameraLookState == 0)
		{
			// The target is found by briefly setting the rotation and applying Rotate in local
			// space, then restoring the old rotation so only the lerp shows.
			Quaternion previousRotation = transform.rotation;
			transform.rotation = Quaternion.LookRotation(CameraTargetLook - transform.position);
			transform.Rotate(swayAngles);
			Quaternion targetRotation = transform.rotation;
			transform.rotation = previousRotation;
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * CameraLookFactor);
		}
		else if (CameraLookState == 1)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(CameraTargetRotation) * Quaternion.Euler(swayAngles), Time.deltaTime * CameraLookFactor);
		}
		else if (CameraLookState == 2)
		{
			if (CameraTarget != null)
			{
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(CameraTarget.position - transform.position) * Quaternion.Euler(swayAngles), Time.deltaTime * CameraLookFactor);
				CameraTargetLast = CameraTarget.position;
			}
			else
			{
				// If the transform is gone, the last recorded point is passed to CameraLookAt.
				CameraLookAt(CameraTargetLast);
			}
		}
		else if (CameraLookState == 3)
		{
			if (CameraTarget != null && CameraTarget2 != null)
			{
				// CameraTargetRatio 0 looks at CameraTarget, 1 at CameraTarget2, and 0.5 at their
				// midpoint.
				Vector3 lookPoint = CameraTarget.position * (1 - CameraTargetRatio) + CameraTarget2.position * CameraTargetRatio;
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(lookPoint - transform.position) * Quaternion.Euler(swayAngles), Time.deltaTime * CameraLookFactor);
				CameraTargetLast = lookPoint;
			}
			else
			{
				CameraLookAt(CameraTargetLast);
			}
		}

		if (RotatingArtifacts)
		{
			foreach (CustomTouch touch in Menus.Touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					Ray ray = camera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
					RaycastHit hit;
					// A touch that begins with a hit on the masked raycast within 300 units
					// records its start position and the hit object's name.
					if (Physics.Raycast(ray, out hit, 300f, 16384))
					{
						StartingPosition = touch.position;
						StartingArtifact = hit.collider.gameObject.name;
					}
				}
				else if (touch.phase == TouchPhase.Moved)
				{
					// Moving more than a tenth of Settings.DPI cancels the selection; at 320 DPI
					// that is 32 pixels.
					if (Vector2.Distance(StartingPosition, touch.position) > 0.1f * Settings.DPI)
					{
						StartingArtifact = string.Empty;
					}
				}
				else if (touch.phase == TouchPhase.Ended && StartingArtifact != string.Empty)
				{
					// The object name is read as comma-separated parts. Only "Stone" acts, so
					// "Stone,3" calls StoneButtonPressed(3).
					string[] parts = StartingArtifact.Split(',');
					if (parts[0] == "Stone")
					{
						StoneButtonPressed(int.Parse(parts[1]));
					}
					StartingArtifact = string.Empty;
				}
			}
		}

		// IsCritical is cleared every frame and set only when a critical lands this frame.
		IsCritical = false;
		if (!AtBoss)
		{
			// A new layer is built once the fog range reaches below Deepest.
			if (transform.position.y - RenderSettings.fogEndDistance < Deepest)
			{
				BuildLayer();
			}
			BarrierFound = false;
			// Scans down from floor(EndSpot) through fogEndDistance layers for the first layer
			// with any block in the required X/Z rectangle. BarrierFound stops the X loop, the
			// inner break stops Z, and the outer break stops the layer loop.
			int startLayer = (int)Mathf.Floor(EndSpot);
			int barrierLayer = 0;
			for (int layerY = startLayer; layerY > startLayer - RenderSettings.fogEndDistance; layerY--)
			{
				for (int blockX = ReqXStart; blockX <= ReqXEnd && !BarrierFound; blockX++)
				{
					for (int blockZ = ReqZStart; blockZ <= ReqZEnd; blockZ++)
					{
						if (TargetDictionary.ContainsKey(new VoxPos((float)blockX, (float)layerY, (float)blockZ)))
						{
							BarrierFound = true;
							barrierLayer = layerY;
							break;
						}
					}
				}
				if (BarrierFound)
				{
					break;
				}
			}

			// Counts blocks left on that layer; if nothing was found, barrierLayer stays 0.
			int barrierBlocks = 0;
			for (int blockX = ReqXStart; blockX <= ReqXEnd; blockX++)
			{
				for (int blockZ = ReqZStart; blockZ <= ReqZEnd; blockZ++)
				{
					if (TargetDictionary.ContainsKey(new VoxPos((float)blockX, (float)barrierLayer, (float)blockZ)))
					{
						barrierBlocks++;
					}
				}
			}
			// Layer 0 lets EndSpot sink 2 units per second. Otherwise the camera rests above the
			// barrier: layer -10, 6 blocks, BlockSize 1 and distance 2 give -10 + 1 + 0.5 + 2 =
			// -6.5.
			if (barrierLayer == 0)
			{
				EndSpot -= Time.deltaTime * 2f;
			}
			else
			{
				EndSpot = barrierLayer + barrierBlocks / 6f + BlockSize / 2f + MinimumDistanceFromBarrier;
			}

			// The auto-repeat delay grows each frame and is reset by every accepted tap.
			PowerupAutoDelay += Time.deltaTime;
			if (Input.anyKey)
			{
				Shovel.localRotation = Quaternion.Lerp(Shovel.localRotation, new Quaternion(0.2f, -0.4f, 0.7f, 0.5f), Time.deltaTime * 25f);
			}
			else
			{
				Shovel.localRotation = Quaternion.Lerp(Shovel.localRotation, new Quaternion(0f, -0.1f, 0.8f, 0.6f), Time.deltaTime * 25f);
			}

			foreach (CustomTouch touch in Menus.Touches)
			{
				bool held = Menu.Stationary(touch) || Menu.Moved(touch);
				// A touch counts if it just began, or is held with UltraTap, or is held with
				// PowerupsActive[1] after the delay passes PowerupAutoDelayWait.
				if (!(UltraTap && held || Menu.Began(touch) || PowerupsActive[1] && PowerupAutoDelay > PowerupAutoDelayWait && held))
				{
					continue;
				}
				PowerupAutoDelay = 0;
				Ray ray = camera.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 0f));
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit, 8f))
				{
					GameObject hitObject = hit.collider.gameObject;
					if (hitObject.layer == 29)
					{
						Vector3 blockPosition = hitObject.transform.position;
						// The block's type comes from TargetDictionary keyed by position. A
						// negative TypeIndex skips the ToolCurve update and the combo.
						int typeIndex = TargetDictionary[new VoxPos(hitObject.transform.position)].TypeIndex;
						if (typeIndex >= 0)
						{
							// For example, toughness 20 with tool power 5 saves a ToolCurve of 4.
							ToolCurve = TypeDictionary[typeIndex].Toughness / ToolPowerCached();
							Saver.Set("ToolCurve", ToolCurve);
						}
						// Each combo step adds 10 percent, so combo 5 gives 1.5. PowerupsActive[2]
						// replaces this with a flat 2 whatever the combo.
						float multiplier = 1f * (Combo * 0.1f + 1);
						if (PowerupsActive[2])
						{
							SmashParticles.transform.position = hit.point;
							SmashParticles.Stop();
							SmashParticles.Play();
							multiplier = 2f;
						}
						bool broke = false;
						if (PowerupsActive[4])
						{
							SplashParticles.transform.position = hit.point;
							SplashParticles.Stop();
							SplashParticles.Play();
							// Splash damage hits the neighbours at half strength and sets broke if
							// any of them breaks.
							broke = DealSplashDamage(hitObject, ToolPowerCached() * multiplier);
						}
						float critical = 0f;
						// Criticals need the BrokeA3Block flag and a successful chance roll. They
						// multiply by 10, so 1.5 becomes 15.
						if (Random.value < Menus.Tune("TuneCritChance") && Saver.GetBoolean("BrokeA3Block"))
						{
							critical = 1f;
							multiplier *= 10f;
							IsCritical = true;
							CriticalExplosion.transform.position = hit.point;
							CriticalExplosion.Stop();
							CriticalExplosion.Play();
							CriticalSource.Play();
						}
						// A true result means the block broke. Breaking the same type as last time
						// extends the combo; any other type calls AddCombo(0).
						if (DamageBlock(hitObject, typeIndex, ToolPowerCached() * multiplier, critical))
						{
							if (typeIndex >= 0)
							{
								if (typeIndex == LastType)
								{
									AddCombo(1);
								}
								else
								{
									AddCombo(0);
								}
								LastType = typeIndex;
							}
							broke = true;
							AudioDig.pitch = 1f;
							AudioDig.Play();
						}
						else
						{
							// Pitch rises as remaining Health falls: health 1 gives 0.4 to 0.9,
							// health 0.2 gives 0.8 to 1.3.
							AudioDig.pitch = (1f - TargetDictionary[new VoxPos(blockPosition)].Health) * 0.5f + Random.Range(0.4f, 0.9f);
							AudioDig.Play();
							// The drill powerup takes a new target only while DrillTarget is
							// empty.
							if (DrillTarget == null && PowerupsActive[0])
							{
								StartCoroutine_Auto(TargetWithDrill(hitObject, typeIndex));
							}
							StartCoroutine_Auto(SetColors(hitObject));
						}
						if (broke)
						{
							PlayCreateSound(CreateClips);
							PlayCreateSound(PickupClips);
						}
						PlusThing(ToolPowerCached() * multiplier, true);
						// Blocks at OriginalDeepest show fragments with the grass texture instead
						// of their own.
						if (blockPosition.y == OriginalDeepest)
						{
							ShowFragments(hit.normal, hit.point, (Texture2D)GrassBlock.renderer.sharedMaterial.mainTexture, false);
						}
						else
						{
							ShowFragments(hit.normal, hit.point, (Texture2D)hitObject.renderer.sharedMaterial.GetTexture("_MainTex"), false);
						}
					}
					else if (hitObject.layer == 28)
					{
						int pickedUp = 0;
						Vector3 pickupPosition = hitObject.transform.position;
						// Every pickup within 1 unit of the tapped one is collected. The loop
						// walks a copy of Pickups.
						List<GameObject> pickupsCopy = new List<GameObject>(Pickups);
						foreach (GameObject pickup in pickupsCopy)
						{
							if (Vector3.Distance(pickupPosition, pickup.transform.position) < 1f)
							{
								pickedUp++;
								StartCoroutine_Auto(CountPickup(pickup));
							}
						}
						pickupsCopy.Clear();
						StartCoroutine_Auto(PickupSound(pickedUp));
						BingThisFrame = false;
					}
					else if (hitObject.layer == 26)
					{
						ShowFragments(hit.normal, transform.position - new Vector3(0f, 2f, 0f), (Texture2D)hitObject.renderer.sharedMaterial.GetTexture("_MainTex"), false);
						VideoChest.gameObject.SetActive(false);
					}
				}
				// Without UltraTap only the first accepted touch is handled each frame.
				if (!UltraTap)
				{
					break;
				}
			}
		}
		else
		{
			if (AllowBossAttack && BossHealth > 0)
			{
				// The boss timer runs only while attacks are allowed and the boss is alive.
				BossCount -= Time.deltaTime;
			}
			TapBossTimer.text = BossCount.ToString("F1");
			if (BossHealth > 0)
			{
				// Keeps EndSpot within 1 unit of the camera height, measured by absolute values.
				if (Mathf.Abs(EndSpot) - Mathf.Abs(transform.position.y) > 1)
				{
					EndSpot = transform.position.y - 1;
				}
				// BossDiedCatch makes Died start once per boss; a level change clears it.
				if (BossCount < 0 && !BossDiedCatch)
				{
					BossDiedCatch = true;
					StartCoroutine_Auto(Died());
				}
				else
				{
					foreach (CustomTouch touch in Menus.Touches)
					{
						// The break below means at most one began touch hits the boss per frame.
						if (YouDied || !Menu.Began(touch))
						{
							continue;
						}
						Ray ray = camera.ScreenPointToRay(new Vector3(touch.position.x, touch.position.y, 0f));
						RaycastHit hit;
						if (Physics.Raycast(ray, out hit, 8f))
						{
							GameObject hitObject = hit.collider.gameObject;
							if (hitObject.layer == 30)
							{
								float multiplier = 1f;
								if (Random.value < Menus.Tune("TuneCritChance"))
								{
									// The multiplier only affects the amount passed to PlusThing.
									// BossHealth drops by plain ToolPowerCached and is clamped at
									// 0.
									multiplier *= 5f;
									IsCritical = true;
									CriticalSource.Play();
									CriticalExplosion.transform.position = hit.point;
									CriticalExplosion.Stop();
									CriticalExplosion.Play();
								}
								PlusThing(ToolPowerCached() * multiplier, false);
								ShowFragments(hit.normal, hit.point, (Texture2D)hitObject.renderer.sharedMaterial.GetTexture("_MainTex"), false);
								BossHealth = Mathf.Clamp(BossHealth - ToolPowerCached(), 0f, float.PositiveInfinity);
								PlayCreateSound(BossHitClips);
								if (BossHealth <= 0)
								{
									// The award needs at least 15 seconds left and DepthLevel
									// above 2. Every kill drops ten rubies and one fossil.
									if (BossCount >= 15 && DepthLevel() > 2)
									{
										Menu.Achievement("awardBoss", 100f);
									}
									for (int i = 0; i < 10; i++)
									{
										PickupCreate(Boss, RubyPickup, -3);
									}
									PickupCreate(Boss, FossilPickup, -5);
									AudioCrash.Play();
									StartCoroutine_Auto(DropIn());
								}
							}
						}
						break;
					}
				}
				TapBossHP.text = Mathf.Ceil(BossHealth).ToString() + " hp";
			}
			Vector3 healthScale = TapBossFill.localScale;
			healthScale.x = BossHealth / BossHealthTotal;
			TapBossFill.localScale = healthScale;
			Vector3 timeScale = TapBossTimeFill.localScale;
			// The time bar treats 30 as full, so BossCount 15 gives half width.
			timeScale.x = BossCount / 30;
			TapBossTimeFill.localScale = timeScale;
		}

		// The camera follows EndSpot faster in UltraTap.
		float followSpeed = UltraTap ? 4f : 1.5f;
		Vector3 cameraPosition = transform.position;
		cameraPosition.y = Mathf.Lerp(transform.position.y, EndSpot, Time.deltaTime * followSpeed);
		transform.position = cameraPosition;

		// Depth is shown as camera y minus 2. y = 3 shows "+1.0m", and y = -8 shows "10.0m" with
		// the sign dropped.
		UsableDepth = transform.position.y - 2;
		if (UsableDepth > 0)
		{
			TapDepth.text = "+" + UsableDepth.ToString("F1") + "m";
		}
		else
		{
			TapDepth.text = Mathf.Abs(UsableDepth).ToString("F1") + "m";
		}

		// Progress is raised to the power 0.7 to stretch its early part. The marker sits at 30 for
		// p = 0, at width/2 for p = 0.5, and at width - 30 for p = 1.
		float progress = Mathf.Pow(DepthProgress(), 0.7f);
		float trackWidth = TapMiner.transform.parent.gameObject.GetComponent<RectTransform>().rect.width;
		Vector2 minerPosition = TapMiner.anchoredPosition;
		minerPosition.x = trackWidth * progress + 30 * (1f - progress * 2f);
		TapMiner.anchoredPosition = minerPosition;

		// The -1 seed keeps the first frame from counting as a level change.
		if (PreviousLevel == -1)
		{
			PreviousLevel = DepthLevel();
		}
		if (!AtBoss && PreviousLevel != DepthLevel())
		{
			BossDiedCatch = false;
			StartCoroutine_Auto(BossSequence());
		}
		PreviousLevel = DepthLevel();
		// While at a boss, EffectiveLevel is one below the level shown.
		if (AtBoss)
		{
			EffectiveLevel = PreviousLevel - 1;
		}
		else
		{
			EffectiveLevel = PreviousLevel;
		}
		TapLevel.text = PreviousLevel.ToString();

		if (DrillTarget != null)
		{
			// The drill hovers BlockSize/2 + 0.01 above its target. Without a target it parks 1
			// unit to whichever side of the camera it already is on.
			DrillObj.transform.position = Vector3.Lerp(DrillObj.transform.position, DrillTarget.transform.position + new Vector3(0f, BlockSize / 2 + 0.01f, 0f), Time.deltaTime * 10f);
		}
		else if (DrillObj.transform.position.x < transform.position.x)
		{
			DrillObj.transform.position = Vector3.Lerp(DrillObj.transform.position, transform.position + new Vector3(-1, 0f, 0f), Time.deltaTime * 10f);
		}
		else
		{
			DrillObj.transform.position = Vector3.Lerp(DrillObj.transform.position, transform.position + new Vector3(1, 0f, 0f), Time.deltaTime * 10f);
		}
	}

	/// <summary>
	/// Damages the eight blocks around Obj on the same y, at offsets of 1 in x and z. Each present
	/// neighbour takes half of Damage, and the method returns true if any neighbour broke.
	/// </summary>
	public virtual bool DealSplashDamage(GameObject Obj, float Damage)
	{
		Vector3 center = Obj.transform.position;
		VoxPos[] neighbours = new VoxPos[8];
		neighbours[0] = new VoxPos(center.x - 1, center.y, center.z);
		neighbours[1] = new VoxPos(center.x + 1, center.y, center.z);
		neighbours[2] = new VoxPos(center.x, center.y, center.z - 1);
		neighbours[3] = new VoxPos(center.x, center.y, center.z + 1);
		neighbours[4] = new VoxPos(center.x - 1, center.y, center.z - 1);
		neighbours[5] = new VoxPos(center.x + 1, center.y, center.z - 1);
		neighbours[6] = new VoxPos(center.x - 1, center.y, center.z + 1);
		neighbours[7] = new VoxPos(center.x + 1, center.y, center.z + 1);
		bool broke = false;
		for (int i = 0; i < neighbours.Length; i++)
		{
			if (TargetDictionary.ContainsKey(neighbours[i]))
			{
				Voxel voxel = TargetDictionary[neighbours[i]];
				if (DamageBlock(voxel.Obj, voxel.TypeIndex, Damage * 0.5f, 0f))
				{
					broke = true;
				}
			}
		}
		return broke;
	}

	public virtual void AddBoosts(int Kind)
	{
		// CheckBoosts runs before the Boosts counter for Kind is raised by one. This method does
		// not call Saver.Save.
		CheckBoosts();
		Saver.Set("Boosts" + Kind.ToString(), Saver.GetInt("Boosts" + Kind.ToString()) + 1);
	}
}
