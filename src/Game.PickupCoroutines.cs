/*
 * Coroutine state machines move dropped pickups from spawning to collection, and also save
 * artifacts and run the excavation sequences. Spawning reuses an inactive pooled object whose name
 * matches, or instantiates a new one. It writes the type code and extras into the object's name,
 * then each frame lets it fall, drift inside its block column and spin. Collecting parses that
 * name back, applies the reward and popups, disables the model collider (which ends the spawn
 * loop), and flies the object to a screen point. Game.Pickups, Game.PickupsPool and
 * PickupStoneDictionary are static state that these routines share.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Game : MonoBehaviour
{
	internal sealed partial class PickupCreateGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal sealed partial class PickupCreateEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// State 0 is the first call and runs the one-time setup. State 2 resumes the per-frame
			/// loop after each Yield. YieldDefault(1) followed by return false ends the coroutine,
			/// and any other state also returns false.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					// Rounding snaps the spawn point to whole units, so the column lookups below
					// and the drift bounds use the block's integer coordinates.
					originalPosition = new Vector3(Mathf.Round(originalPosition.x), Mathf.Round(originalPosition.y), Mathf.Round(originalPosition.z));
					// The pool key is the type code, with the prefab name appended for codes -4
					// and -8. For example, artifact prefab "3" gives "-4,3". The collect routine
					// later splits this name on commas.
					poolName = pickupTypeIndex.ToString();
					if (pickupTypeIndex == -4)
					{
						poolName = poolName + "," + pickupPrefab.name;
					}
					else if (pickupTypeIndex == -8)
					{
						poolName = poolName + "," + pickupPrefab.name;
					}
					foundInPool = false;
					if (Game.Pickups == null)
					{
						Game.Pickups = new List<GameObject>();
						Game.PickupsPool = new List<GameObject>();
					}
					// A pooled object is reused only when it is inactive and its name equals the
					// key exactly. Any suffix added after spawning changes the name and stops it
					// from matching.
					for (scanIndex = 0; scanIndex < Game.PickupsPool.Count; scanIndex++)
					{
						if (!Game.PickupsPool[scanIndex].activeSelf && Game.PickupsPool[scanIndex].name == poolName)
						{
							pickupInstance = Game.PickupsPool[scanIndex];
							foundInPool = true;
							break;
						}
					}
					if (!foundInPool)
					{
						// A new instance joins the pool at once, so it can be reused once it is
						// deactivated. It is parented under PickupsParent while inactive.
						pickupInstance = (GameObject)Instantiate(pickupPrefab);
						Game.PickupsPool.Add(pickupInstance);
						pickupInstance.SetActive(false);
						pickupInstance.transform.SetParent(game.PickupsParent.transform);
					}
					pickupInstance.SetActive(true);
					// The name is first set to the bare type code and then overwritten with the
					// full pool key, so only the key remains.
					pickupInstance.name = pickupTypeIndex.ToString();
					pickupInstance.transform.position = originalPosition;
					pickupInstance.transform.localScale = Vector3.one;
					pickupInstance.name = poolName;
					// Children on layer 28 are treated as the pickup model: their collider is
					// re-enabled, because collecting disables it. All other children are
					// reactivated, because collecting hides them.
					pickupChildEnumerator = pickupInstance.transform.GetEnumerator();
					while (pickupChildEnumerator.MoveNext())
					{
						childTransform = (Transform)pickupChildEnumerator.Current;
						if (childTransform.gameObject.layer == 28)
						{
							pickupModel = childTransform.gameObject;
							pickupModel.collider.enabled = true;
							renderObject = pickupModel;
							if (pickupTypeIndex == -4)
							{
								// For artifacts, the renderer used later is the last child of the
								// model, or the model itself when it has no children.
								modelChildEnumerator = pickupModel.transform.GetEnumerator();
								while (modelChildEnumerator.MoveNext())
								{
									modelChildTransform = (Transform)modelChildEnumerator.Current;
									renderObject = modelChildTransform.gameObject;
								}
							}
							if (pickupTypeIndex >= 0)
							{
								// Stone pickups share one material per type code, created lazily
								// from PickupShader. On every spawn its texture is refreshed from
								// that type's Mats[8].
								if (Game.PickupStoneDictionary == null)
								{
									Game.PickupStoneDictionary = new Dictionary<int, Material>();
								}
								if (!Game.PickupStoneDictionary.ContainsKey(pickupTypeIndex))
								{
									Game.PickupStoneDictionary[pickupTypeIndex] = new Material(game.PickupShader);
								}
								Game.PickupStoneDictionary[pickupTypeIndex].mainTexture = Game.TypeDictionary[pickupTypeIndex].Mats[8].mainTexture;
								childTransform.gameObject.renderer.material = Game.PickupStoneDictionary[pickupTypeIndex];
							}
						}
						else
						{
							childTransform.gameObject.SetActive(true);
						}
					}
					Game.Pickups.Add(pickupInstance);
					// pickupModel is the last layer-28 child found in the loop above. The rotation
					// and spin below act on it, not on the root.
					pickupModel.transform.eulerAngles = new Vector3(90f, 0f, 0f);
					groundLevel = (int)originalPosition.y;
					// The drift is random on X and Z, each component in [-1, 1] units per second.
					// There is no vertical drift.
					driftVelocity = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f));
					raisedY = pickupInstance.transform.position.y + 0.001f;
					raisedPosition = pickupInstance.transform.position;
					raisedPosition.y = raisedY;
					pickupInstance.transform.position = raisedPosition;
					// The loop adds this velocity to Y, so the pickup first hops upward. The
					// velocity drops by 1 each second, so it turns to falling after 0.2 s. On the
					// first frame at 30 fps it rises about (0.2 - 0.033) × 1 ≈ 0.17.
					verticalVelocity = 0.2f;
					edgeMargin = 0.2f;
					// The bounds are the column's width minus 0.2 on each side, so drifting never
					// carries the pickup past the block edges.
					xBounds = new Vector2(originalPosition.x - game.BlockSize / 2 + edgeMargin, originalPosition.x + game.BlockSize / 2 - edgeMargin);
					zBounds = new Vector2(originalPosition.z - game.BlockSize / 2 + edgeMargin, originalPosition.z + game.BlockSize / 2 - edgeMargin);
					spinAxis = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f).normalized;
					// Code -6 always spins around the forward axis. Every other code spins around
					// a random axis in the XY plane.
					if (pickupTypeIndex == -6)
					{
						spinAxis = Vector3.forward;
					}
					else if (pickupTypeIndex == -4)
					{
						// The first artifact ever dropped is always plain, because the saved flag
						// is still false. After that, an artifact becomes shiny only when the
						// random value is at or below the tuned chance. A ",0" or ",1" suffix
						// records the outcome for the collect routine.
						if (UnityEngine.Random.value > Menus.Tune("TuneArtifactShinyChance") || !Saver.GetBoolean("DroppedAnArtifactBefore"))
						{
							Saver.Set("DroppedAnArtifactBefore", true);
							Saver.Save();
							pickupInstance.name = pickupInstance.name + ",0";
							// sharedMaterial is Unity's shared asset, so changing its shader
							// affects every renderer that uses the same material.
							renderObject.renderer.sharedMaterial.shader = game.ArtifactDiffuseShader;
						}
						else
						{
							pickupInstance.name = pickupInstance.name + ",1";
							renderObject.renderer.sharedMaterial.shader = game.ArtifactShinyShader;
							renderObject.renderer.sharedMaterial.SetColor("_Color", new Color(1f, 1f, 0.8f));
							renderObject.renderer.sharedMaterial.SetColor("_SpecColor", new Color(1f, 1f, 0f));
							renderObject.renderer.sharedMaterial.SetFloat("_Shininess", 0.01f);
						}
					}
					else if (pickupTypeIndex == -3 && !Saver.GetBoolean("PickedUpRuby"))
					{
						Saver.Set("PickedUpRuby", true);
						Saver.Save();
						if (Settings.Language == "English")
						{
							Game.Menu.Popup("You found a ruby! Rubies allow you to upgrade your mining tools. I wonder what else lies below...", 1.5f);
						}
						else
						{
							Game.Menu.Popup(Loc.L("Tut9"), 1.5f);
						}
					}
					break;
				case 2:
					break;
				default:
					return false;
				}
				// The collect routine disables the layer-28 collider. Seeing it disabled here ends
				// this loop, so the two coroutines never move the object at the same time.
				if (!pickupModel.collider.enabled)
				{
					YieldDefault(1);
					return false;
				}
				// A pickup that rises to or above the Game object's own Y is deactivated, which
				// returns it to the pool, and is removed from the active list.
				if (pickupInstance.transform.position.y >= game.transform.position.y)
				{
					pickupInstance.SetActive(false);
					Game.Pickups.Remove(pickupInstance);
					YieldDefault(1);
					return false;
				}
				foundGround = false;
				// The column is rescanned every frame, starting at ceil(y) and going down to
				// Deepest. For example, at y = 5.2 the scan starts at 6; if the first occupied
				// cell is at 3, groundLevel becomes 4. Rescanning lets the pickup fall again when
				// the block beneath it is removed.
				for (scanIndex = (int)Mathf.Ceil(pickupInstance.transform.position.y); scanIndex >= game.Deepest; scanIndex--)
				{
					if (Game.TargetDictionary.ContainsKey(new VoxPos(originalPosition.x, scanIndex, originalPosition.z)))
					{
						groundLevel = scanIndex + 1;
						foundGround = true;
						if (pickupTypeIndex != -4)
						{
							// Every non-artifact pickup is tinted with the average of four vertex
							// colors of the supporting block, moved 30% toward white. Every vertex
							// gets that single color.
							pickupMesh = ((MeshFilter)pickupModel.gameObject.GetComponent(typeof(MeshFilter))).mesh;
							meshVertices = pickupMesh.vertices;
							tintColors = new Color[meshVertices.Length];
							blockColors = ((MeshFilter)Game.TargetDictionary[new VoxPos(originalPosition.x, scanIndex, originalPosition.z)].Obj.GetComponent(typeof(MeshFilter))).mesh.colors;
							tintColor = (blockColors[4] + blockColors[5] + blockColors[8] + blockColors[9]) / 4f;
							tintColor = Color.Lerp(tintColor, Color.white, 0.3f);
							for (colorIndex = 0; colorIndex < tintColors.Length; colorIndex++)
							{
								tintColors[colorIndex] = tintColor;
							}
							pickupMesh.colors = tintColors;
						}
						break;
					}
				}
				// With no block found, the pickup falls to the Deepest level.
				if (!foundGround)
				{
					groundLevel = game.Deepest;
				}
				// The pickup rests a quarter of a block below groundLevel. The clamp sets a floor
				// 0.01 below that rest height, so the next frame sees it has landed and stops the
				// velocity and drift.
				if (!(pickupInstance.transform.position.y <= groundLevel - game.BlockSize / 4))
				{
					verticalVelocity -= Time.deltaTime * 1f;
					// The position step is velocity × deltaTime × 30, so motion per second stays
					// the same at any frame rate.
					fallenY = Mathf.Clamp(pickupInstance.transform.position.y + verticalVelocity * Time.deltaTime * 30f, groundLevel - game.BlockSize / 4 - 0.01f, float.PositiveInfinity);
					fallenPosition = pickupInstance.transform.position;
					fallenPosition.y = fallenY;
					pickupInstance.transform.position = fallenPosition;
					// X and Z are clamped one after the other against the column bounds computed
					// at spawn.
					driftedX = Mathf.Clamp(pickupInstance.transform.position.x + driftVelocity.x * Time.deltaTime, xBounds.x, xBounds.y);
					driftedXPosition = pickupInstance.transform.position;
					driftedXPosition.x = driftedX;
					pickupInstance.transform.position = driftedXPosition;
					driftedZ = Mathf.Clamp(pickupInstance.transform.position.z + driftVelocity.z * Time.deltaTime, zBounds.x, zBounds.y);
					driftedZPosition = pickupInstance.transform.position;
					driftedZPosition.z = driftedZ;
					pickupInstance.transform.position = driftedZPosition;
				}
				else
				{
					verticalVelocity = 0f;
					driftVelocity = Vector3.zero;
				}
				pickupModel.transform.Rotate(spinAxis * Time.deltaTime * 60f);
				// Yielding null resumes next frame in state 2.
				return YieldDefault(2);
			}
		}
	}

	/// <summary>
	/// Returns a fresh enumerator for the given pickup. The caller must start it as a coroutine for
	/// it to run.
	/// </summary>
	public virtual IEnumerator CountPickup(GameObject Obj) { return new PickUpGenerator(Obj, this).GetEnumerator(); }

	[Serializable]
	internal sealed class PickUpGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal GameObject obj;

		internal Game game;

		public PickUpGenerator(GameObject Obj, Game self_)
		{
			obj = Obj;
			game = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new PickUpEnumerator(obj, game);
		}

		[Serializable]
		internal sealed class PickUpEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal string[] parts;

			internal int pickupType;

			internal Vector2 screenTarget;

			internal Transform child;

			internal IEnumerator children;

			internal Vector3 startPosition;

			internal Vector3 startScale;

			internal float distance;

			internal Vector3 worldTarget;

			internal GameObject obj;

			internal Game game;

			public PickUpEnumerator(GameObject Obj, Game self_)
			{
				obj = Obj;
				game = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					// The name is parsed in the form the spawn routine wrote: parts[0] is the type
					// code. For codes -8 and -4, parts[1] is the prefab name, which int.Parse
					// requires to be numeric. For code -4, parts[2] is "0" for plain and "1" for
					// shiny.
					parts = Regex.Split(obj.name, ",");
					pickupType = int.Parse(parts[0]);
					if (pickupType == -2)
					{
						if (!Saver.GetBoolean("PickedUpFirstGold"))
						{
							Saver.Set("PickedUpFirstGold", true);
							Saver.Save();
						}
						// When the saved CivID is empty, the first gold pickup offers a Link
						// choice and the second shows a confirmation once. Later pickups show
						// nothing.
						if (Saver.Get("CivID") == string.Empty)
						{
							if (!Saver.GetBoolean("PickedUpGold"))
							{
								Saver.Set("PickedUpGold", true);
								Saver.Save();
								if (Settings.Language == "English")
								{
									Game.Menu.Popup("You found gold, a valuable resource in CivCrafter. Link your CivCrafter game to deliver gold to your civ!", Loc.L("No"), Loc.L("Link"), new Action<bool>(game.LinkCivPopup), 1f);
								}
								else
								{
									Game.Menu.Popup(Loc.L("Tut8"), Loc.L("No"), Loc.L("Link"), new Action<bool>(game.LinkCivPopup), 1f);
								}
							}
							else if (!Saver.GetBoolean("PickedUpGoldConfirm"))
							{
								Saver.Set("PickedUpGoldConfirm", true);
								Saver.Save();
								if (Settings.Language == "English")
								{
									Game.Menu.Popup("Any Gold you find will be lost forever unless you link your CivCrafter game. Would you like to do this now?", new Action<bool>(game.LinkCivPopup), 1f);
								}
							}
						}
						// Each branch sets screenTarget, the pixel point the collected object
						// flies toward. Pixel (0, 0) is the bottom-left corner of the screen.
						screenTarget = new Vector2(game.camera.pixelWidth, 0f);
						game.AudioBing.Play();
						game.AddGold(1);
					}
					else if (pickupType == -3)
					{
						// BingThisFrame is set here and never cleared in this routine. While it
						// stays set, later rubies and film reels skip the sound.
						if (!game.BingThisFrame)
						{
							game.BingThisFrame = true;
							game.AudioBing.Play();
						}
						game.AddCurrency(1);
						// The upgrade notice is shown at most once per session flag, and only
						// after BrokeA3Block has been saved and the next upgrade is affordable.
						if (!game.ShowedUpgradeNotification && Saver.GetBoolean("BrokeA3Block") && game.CanAffordNextUpgrade())
						{
							game.ShowedUpgradeNotification = true;
							Game.Menu.Popup(Loc.L("ToolUpgradeReady"), 1.5f);
							game.ShowPopulationNotification();
						}
						screenTarget = new Vector2(game.camera.pixelWidth * 0.2f, game.camera.pixelHeight);
					}
					else if (pickupType == -8)
					{
						if (!Saver.GetBoolean("PickedUpBoost"))
						{
							Saver.Set("PickedUpBoost", true);
							if (Settings.Language == "English")
							{
								// BoostFound is assigned only on the English path, before the
								// popup whose callback is FoundABoost. Repeat boost pickups call
								// BoostInstruction instead.
								game.BoostFound = int.Parse(parts[1]);
								Game.Menu.Popup("You found a boost! Boosts give you special digging abilities.", new Action(game.FoundABoost), 1f);
							}
							else
							{
								Game.Menu.Popup(Loc.L("Tut6"), 1f);
							}
							game.TapPowerupsMenu.SetActive(true);
						}
						else
						{
							game.BoostInstruction(int.Parse(parts[1]));
						}
						game.AudioDing.Play();
						screenTarget = new Vector2(game.camera.pixelWidth * 0.5f, 0f);
						game.AddBoosts(int.Parse(parts[1]));
					}
					else if (pickupType == -4)
					{
						if (parts[2] == "0")
						{
							// AddArtifacts is started as its own coroutine with reporting enabled,
							// so it saves the artifact and may post to the server without delaying
							// this animation.
							game.StartCoroutine_Auto(game.AddArtifacts(int.Parse(parts[1]), false, true));
							if (!Saver.GetBoolean("PickedUpArtifact"))
							{
								Saver.Set("PickedUpArtifact", true);
								Saver.Save();
								if (Settings.Language == "English")
								{
									Game.Menu.Popup("You found an artifact! These valuable items increase the tool power for you and your clan members!", new Action(game.RelicMenu), 1.5f);
								}
								else
								{
									Game.Menu.Popup(Loc.L("Tut10"), new Action(game.RelicMenu), 1.5f);
								}
								game.BottomButtonArtifacts.SetActive(true);
							}
							else
							{
								game.ShowArtifactSolo(int.Parse(parts[1]), 1.5f);
							}
						}
						else
						{
							game.StartCoroutine_Auto(game.AddArtifacts(int.Parse(parts[1]), true, true));
							if (!Saver.GetBoolean("PickedUpArtifactShiny"))
							{
								Saver.Set("PickedUpArtifactShiny", true);
								Saver.Save();
								if (Settings.Language == "English")
								{
									Game.Menu.Popup("You found a shiny artifact! Shinies are extremely rare. They provide an even greater boost to your tool power!", 1.5f);
								}
								else
								{
									Game.Menu.Popup(Loc.L("Tut11"), 1.5f);
								}
							}
							else
							{
								game.ShowArtifactSolo(int.Parse(parts[1]), 1.5f);
							}
						}
						screenTarget = new Vector2(game.camera.pixelWidth * 0.3f, 0f);
						game.AudioDing.Play();
					}
					else if (pickupType == -5)
					{
						if (!Saver.GetBoolean("PickedUpFossil"))
						{
							Saver.Set("PickedUpFossil", true);
							Saver.Save();
							if (Settings.Language == "English")
							{
								Game.Menu.Popup("You found a Fossil! When you are in a clan, your Fossils count towards the clan total.", 1.5f);
							}
							else
							{
								Game.Menu.Popup(Loc.L("Tut12"), 1.5f);
							}
						}
						game.AudioGong.Play();
						screenTarget = new Vector2(game.camera.pixelWidth * 0.8f, game.camera.pixelHeight);
						game.AddFossil(1);
					}
					else if (pickupType == -6)
					{
						screenTarget = new Vector2(game.camera.pixelWidth * 0.9f, game.camera.pixelHeight);
						// Oil is stored only when the saved CrewID is nonzero. Otherwise it is
						// discarded, and OilFlashRed is stopped and restarted so the flash begins
						// again from its start.
						if (Saver.GetInt("CrewID") != 0)
						{
							if (!Saver.GetBoolean("PickedUpOil"))
							{
								Saver.Set("PickedUpOil", true);
								Saver.Save();
								if (Settings.Language == "English")
								{
									Game.Menu.Popup("You found oil! The clan with the most oil each week wins piles of rubies. Your oil reserve resets if you leave your clan.", 1.5f);
								}
							}
							game.AddOil(1);
						}
						else
						{
							if (!Saver.GetBoolean("PickedUpOilOutOfClan"))
							{
								Saver.Set("PickedUpOilOutOfClan", true);
								Saver.Save();
								if (Settings.Language == "English")
								{
									Game.Menu.Popup("You found oil, but you could not store it because you are not in a clan. Join a clan to compete in the oil conquest for huge prizes!", 1.5f);
								}
								else
								{
									Game.Menu.Popup(Loc.L("Tut13"), 1.5f);
								}
								game.CrewNotification.SetActive(true);
							}
							game.StopCoroutine("OilFlashRed");
							game.StartCoroutine("OilFlashRed");
						}
						game.AudioBubble.Play();
					}
					else if (pickupType == -7)
					{
						screenTarget = new Vector2(game.camera.pixelWidth * 0.9f, game.camera.pixelHeight);
						if (Settings.Language == "English")
						{
							Game.Menu.Popup("You found a film reel! View it to receive a special prize?", new Action<bool>(game.VideoPopup), 1.5f);
						}
						else
						{
							Game.Menu.Popup(Loc.L("VideoPopupMessage"), new Action<bool>(game.VideoPopup), 1f);
						}
						// Stopping before starting by name restarts the film-reel rotation instead
						// of running two copies.
						game.StopCoroutine("RotateFilmReel");
						game.StartCoroutine("RotateFilmReel");
						if (!game.BingThisFrame)
						{
							game.BingThisFrame = true;
							game.AudioBing.Play();
						}
					}
					else
					{
						screenTarget = new Vector2(game.camera.pixelWidth * 0.1f, game.camera.pixelHeight);
						// The stone amount is ceil(Toughness / tuned scalar). For example, a
						// toughness of 3 with a scalar of 2 gives 2. Any code not handled above
						// must exist in TypeDictionary, or the lookup throws.
						game.AddStone((int)Mathf.Ceil(Game.TypeDictionary[pickupType].Toughness / Menus.Tune("TuneToughnessScalar")));
						if (pickupType == 2 && !Saver.GetBoolean("FoundSecondResourcePickupPopup"))
						{
							Saver.Set("FoundSecondResourcePickupPopup", true);
							Saver.Save();
							if (Settings.Language == "English")
							{
								Game.Menu.Popup("This new stone is tougher to mine, but you can extract more stone from each block.");
							}
						}
						game.ResourceOwned(pickupType);
					}
					// Disabling the layer-28 collider ends the spawn coroutine's loop. Hiding the
					// other children leaves only the model visible while it flies.
					children = obj.transform.GetEnumerator();
					while (children.MoveNext())
					{
						child = (Transform)children.Current;
						if (child.gameObject.layer == 28)
						{
							child.gameObject.collider.enabled = false;
						}
						else
						{
							child.gameObject.SetActive(false);
						}
					}
					Game.Pickups.Remove(obj);
					startPosition = obj.transform.position;
					startScale = obj.transform.localScale;
					// 999 just guarantees that the first frame enters the fly loop.
					distance = 999f;
					break;
				case 2:
					break;
				default:
					return false;
				}
				if (distance > 0.1f)
				{
					// The target is recomputed every frame at the near clip plane, so the object
					// follows the camera as it moves.
					worldTarget = game.camera.ScreenToWorldPoint(new Vector3(screenTarget.x, screenTarget.y, game.camera.nearClipPlane));
					// The distance is measured before this frame's move. The loop ends on the
					// first frame where it is at or below 0.1.
					distance = Vector3.Distance(obj.transform.position, worldTarget);
					// Each frame covers deltaTime × 15 of the remaining gap. At 60 fps that is
					// 0.25, an ease-out.
					obj.transform.position = Vector3.Lerp(obj.transform.position, worldTarget, Time.deltaTime * 15f);
					// The scale shrinks toward 0.1 in proportion to the distance covered. Halfway
					// to the target, the factor is 0.5.
					obj.transform.localScale = Vector3.Lerp(startScale, Vector3.one * 0.1f, 1f - distance / Vector3.Distance(startPosition, worldTarget));
					return YieldDefault(2);
				}
				// Deactivating the object returns it to the pool for the spawn routine to reuse.
				obj.SetActive(false);
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// The returned enumerator yields a WWW on its reporting path. Callers here start it with
	/// StartCoroutine_Auto.
	/// </summary>
	public virtual IEnumerator AddArtifacts(int Index, bool Shiny, bool Report) { return new AddArtifactsGenerator(Index, Shiny, Report, this).GetEnumerator(); }

	[Serializable]
	internal sealed class AddArtifactsGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal int index;

		internal bool shiny;

		internal bool report;

		internal Game game;

		public AddArtifactsGenerator(int Index, bool Shiny, bool Report, Game self_)
		{
			index = Index;
			shiny = Shiny;
			report = Report;
			game = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new AddArtifactsEnumerator(index, shiny, report, game);
		}

		[Serializable]
		internal sealed class AddArtifactsEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal string artString;

			internal int i;

			/// <summary>
			/// Each index is stored under "Artifact" + index, where 0 means not owned, 1 means
			/// plain and 2 means shiny.
			/// </summary>
			internal int artifactState;

			internal string[] artifacts;

			internal WWWForm form;

			internal WWW www;

			internal string[] reply;

			internal int index;

			internal bool shiny;

			internal bool report;

			internal Game game;

			public AddArtifactsEnumerator(int Index, bool Shiny, bool Report, Game self_)
			{
				index = Index;
				shiny = Shiny;
				report = Report;
				game = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					break;
				case 2:
					// Only a reply without an error that splits on ":" into exactly two parts
					// updates the stored Secret, using the second part.
					if (string.IsNullOrEmpty(www.error))
					{
						reply = Regex.Split(www.text, ":");
						if (reply.Length == 2)
						{
							Saver.Set("Secret", reply[1]);
							Saver.Save();
						}
					}
					YieldDefault(1);
					return false;
				default:
					return false;
				}
				// ToolPowerSaved is reset before the early returns, so it is cleared even when
				// nothing new is saved.
				game.ToolPowerSaved = -1;
				// A plain award never downgrades an artifact already owned as shiny. Shiny awards
				// always write 2 and also grant the achievement.
				if (!shiny && Saver.GetInt("Artifact" + index.ToString()) == 2)
				{
					return false;
				}
				if (shiny)
				{
					Game.Menu.Achievement("awardShiny", 100f);
					Saver.Set("Artifact" + index.ToString(), 2);
				}
				else
				{
					Saver.Set("Artifact" + index.ToString(), 1);
				}
				Saver.Save();
				if (!report)
				{
					return false;
				}
				// artString lists owned indices joined by "-", with shiny ones offset by 100. For
				// example, index 0 plain and index 3 shiny give "0-103", which splits into 2
				// entries for the high score. An empty string still splits into one element.
				artString = string.Empty;
				i = 0;
				while (i < game.ArtifactPrefabs.Count)
				{
					artifactState = Saver.GetInt("Artifact" + i.ToString());
					if (artifactState != 0)
					{
						if (artString != string.Empty)
						{
							artString = artString + "-";
						}
						artString = ((artifactState != 1) ? artString + (i + 100).ToString() : artString + i.ToString());
					}
					i++;
				}
				artifacts = Regex.Split(artString, "-");
				Menus.HighScore("boardArtifacts", artifacts.Length);
				form = new WWWForm();
				form.AddField("DeviceID", Settings.DeviceID);
				form.AddField("ArtString", artString);
				form.AddField("Secret", Saver.Get("Secret"));
				// The check field is a nested hash built from the device ID, the artifact string
				// and the stored Secret. The server's reply can replace that Secret in state 2.
				form.AddField("scra", Menus.Hash(Menus.Hash("SALT_A" + Settings.DeviceID + "SALT_B") + "SALT_C" + Menus.Hash(artString + "SALT_D" + Saver.Get("Secret"))));
				www = new WWW("http://game-server.example/System/CivMiner/AddArtifacts.php", form);
				print("addArt");
				// Yielding the WWW makes Unity resume this coroutine in state 2 once the request
				// completes.
				return Yield(2, www);
			}
		}
	}

	[Serializable]
	internal sealed class ExcavateGenerator : Boo.Lang.GenericGenerator<Coroutine>
	{
		internal Game game;

		public ExcavateGenerator(Game self_)
		{
			game = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new ExcavateEnumerator(game);
		}

		[Serializable]
		internal sealed class ExcavateEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal Game game;

			public ExcavateEnumerator(Game self_)
			{
				game = self_;
			}

			/// <summary>
			/// The first step disables the excavate button, plays the sound and yields the light
			/// fade. Because it yields a Coroutine, Unity resumes in state 2 only after the
			/// 5-second fade to 0.5 has finished.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					break;
				case 2:
					game.StartCoroutine_Auto(Game.Menu.FadeLight(0f, 3f));
					Menus.Score("boardExcavations");
					// The tuned cost is charged only after the fade has finished. It is charged by
					// adding its negative, truncated to an integer.
					game.AddCurrency((int)(-Menus.Tune("TuneExcavateCost")));
					game.UpdateArtifactExcavateButton();
					// Stopping before starting by name restarts the excavate rotation from its
					// beginning.
					game.StopCoroutine("RotateExcavate");
					game.StartCoroutine("RotateExcavate");
					YieldDefault(1);
					return false;
				default:
					return false;
				}
				game.ArtifactExcavateButton.interactable = false;
				game.ExcavateSource.Play();
				return Yield(2, game.StartCoroutine_Auto(Game.Menu.FadeLight(0.5f, 5f)));
			}
		}
	}

	[Serializable]
	internal sealed class ExcavationRewardGenerator : Boo.Lang.GenericGenerator<Coroutine>
	{
		internal Game game;

		public ExcavationRewardGenerator(Game self_)
		{
			game = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new ExcavationRewardEnumerator(game);
		}

		[Serializable]
		internal sealed class ExcavationRewardEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal bool shiny;

			internal int index;

			internal Game game;

			public ExcavationRewardEnumerator(Game self_)
			{
				game = self_;
			}

			/// <summary>
			/// The reward is rolled only after the fade to 0.5 completes. It plays the ding, waits
			/// for the fade, then hides the crate's parent and awards one artifact.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					break;
				case 2:
					game.StartCoroutine_Auto(Game.Menu.FadeLight(0f, 3f));
					game.ExcavateCrate.parent.gameObject.SetActive(false);
					shiny = false;
					// The integer Random.Range excludes the upper bound, so the index is always a
					// valid slot in ArtifactPrefabs.
					index = UnityEngine.Random.Range(0, game.ArtifactPrefabs.Count);
					// The shiny odds here are 1.2 times the tuned chance. For example, a tuned
					// 0.05 gives a 0.06 chance.
					if (UnityEngine.Random.value < Menus.Tune("TuneArtifactShinyChance") * 1.2f)
					{
						shiny = true;
					}
					game.StartCoroutine_Auto(game.AddArtifacts(index, shiny, true));
					game.ShowArtifactSolo(index);
					YieldDefault(1);
					return false;
				default:
					return false;
				}
				game.AudioDing.Play();
				return Yield(2, game.StartCoroutine_Auto(Game.Menu.FadeLight(0.5f, 5f)));
			}
		}
	}
}
