/*
 * Hand-built coroutine state machines for Game: a boss encounter, a brief block highlight, endless
 * notification pulsing, and server calls for idle raids, crew status and crew progress. Each
 * generator holds its arguments and returns a new enumerator from GetEnumerator. Each enumerator's
 * MoveNext switches on _state. State 1 ends the coroutine, and the other numbers resume at the
 * step after a yield. Values that must outlive a yield are kept in enumerator fields, while shared
 * state lives on Game members and in the Saver store. Network steps post a WWWForm, yield the WWW
 * request, and split its text on a delimiter when resumed.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;
using Boo.Lang;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public partial class Game : MonoBehaviour
{
	internal sealed partial class BossSequenceGenerator : GenericGenerator<WaitForSeconds>
	{
		internal Game self_;

		public BossSequenceGenerator(Game self_)
		{
			this.self_ = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new BossSequenceEnumerator(self_);
		}

		internal sealed partial class BossSequenceEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			/// <summary>
			/// World Y row being scanned for blocks to clear. It starts fog-end distance below the
			/// ceiling of the Game's Y and rises one row per pass.
			/// </summary>
			internal int clearLayerY;
			internal bool layerHadBlocks;
			internal int layerBlockX;
			internal int layerBlockZ;
			internal Vector3 blockPos;
			internal string destroyedBlocksText;
			internal Vector3 wanderTarget;
			internal float wanderDuration;
			internal float wanderTimerSpeed;
			/// <summary>
			/// Shared clock: during the fight it times the current wander leg, and it is reset to
			/// zero to time the five-second sink.
			/// </summary>
			internal float phaseTimer;
			internal Vector2 unusedVector2;
			internal float unusedFloat;
			internal Vector3 smoothedOffset;
			internal Vector3 cameraLookTarget;
			internal Quaternion previousBossRotation;
			internal Quaternion bossLookRotation;
			internal float startSwayFactor;
			internal bool menuMusicResumed;
			internal float sinkSpeed;
			internal Vector3 sinkSpinAxis;
			internal int dirIndex;
			internal Vector3[] neighborDirs;
			internal int neighborDirCount;
			internal float bossStartY;
			internal Vector3 bossStartPos;
			internal float bossX;
			internal Vector3 bossPosX;
			internal float bossZ;
			internal Vector3 bossPosZ;
			internal float bossY;
			internal Vector3 bossPosY;
			internal float sinkY;
			internal Vector3 sinkPos;
			internal Game game;

			public BossSequenceEnumerator(Game self_)
			{
				game = self_;
			}

			/// <summary>
			/// Case default sets up the fight and clears layers. State 2 resumes clearing, 3
			/// follows the boss's rise, 4 starts the fight, and 5 runs each fight frame. State 6
			/// follows the crash pause and 7 runs each sinking frame. The local flags route control
			/// from the switch into the shared blocks below, so a case can fall into a later phase
			/// in the same call.
			/// </summary>
			public override bool MoveNext()
			{
				bool fighting = false;
				bool startSinking = false;
				bool sinking = false;
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					// After the 0.25 s pause for a layer that had blocks, move to the next row
					// before the clearing loop re-checks its bound.
					clearLayerY++;
					break;
				case 3:
					game.StartCoroutine_Auto(game.BossNameSequence());
					// The name sequence runs alongside while this coroutine waits 1.5 s before the
					// fight begins.
					return Yield(4, new WaitForSeconds(1.5f));
				case 4:
					wanderTarget = default(Vector3);
					wanderDuration = 0f;
					wanderTimerSpeed = 1f;
					phaseTimer = 0f;
					unusedVector2 = default(Vector2);
					unusedFloat = 2f;
					smoothedOffset = default(Vector3);
					cameraLookTarget = game.Boss.transform.position;
					fighting = true;
					break;
				case 5:
					fighting = true;
					break;
				case 6:
					startSinking = true;
					break;
				case 7:
					sinking = true;
					break;
				default:
					game.AddCombo(0);
					Saver.Set("InBossFight", true);
					Saver.Save();
					game.AtBoss = true;
					game.TapDigMenu.SetActive(false);
					game.TapCombo.gameObject.SetActive(false);
					game.TapPowerupsMenu.SetActive(false);
					// Level 1 uses a fixed health of 50 and hides the quit button.
					if (game.PreviousLevel == 1)
					{
						game.BossHealth = 50;
						game.BossQuitButton.SetActive(false);
					}
					else
					{
						// Health grows as a power of the level. With base 100, scalar 10 and power
						// 2, level 3 gives 100 + 10 * 9 = 190.
						game.BossHealth = Menus.Tune("TuneBossHealthBase") + Menus.Tune("TuneBossHealthScalar") * Mathf.Pow(game.PreviousLevel, Menus.Tune("TuneBossHealthPower"));
						print(Menus.Tune("TuneBossHealthBase"));
						print(Menus.Tune("TuneBossHealthScalar"));
						print(game.PreviousLevel);
						print(Mathf.Pow(game.PreviousLevel, Menus.Tune("TuneBossHealthPower")));
						print(game.BossHealth);
						// Quality settings of 4 or below scale health by a separate tune value.
						if (Settings.Quality <= 4)
						{
							game.BossHealth = game.BossHealth * Menus.Tune("TuneLowQualBossScalar");
						}
						game.BossQuitButton.SetActive(true);
					}
					game.BossHealthTotal = game.BossHealth;
					game.AllowBossAttack = false;
					game.paneSelect("tap");
					game.TapPaneButton.interactable = false;
					game.PopulationPaneButton.interactable = false;
					game.BuildingsPaneButton.interactable = false;
					game.UpgradesPaneButton.interactable = false;
					game.ConquestPaneButton.interactable = false;
					game.TradePaneButton.interactable = false;
					game.CrewPaneButton.interactable = false;
					game.ProfilePaneButton.interactable = false;
					// Textures cycle by level. With 5 textures, level 7 uses index (7 - 1) % 5 =
					// 1.
					game.BossMat.mainTexture = (Texture)game.BossTextures[(game.PreviousLevel - 1) % game.BossTextures.Length];
					game.StartCoroutine_Auto(game.ShakeCam());
					// The fight loop runs only while BossCount stays above zero, so it starts
					// high.
					game.BossCount = 99;
					game.StartCoroutine_Auto(Menu.FadeAudio(game.MenuMusic, 0f, 1f));
					game.AudioCaveIn.volume = 0f;
					game.AudioCaveIn.Play();
					game.StartCoroutine_Auto(Menu.FadeAudio(game.AudioCaveIn, 0.8f, 1f));
					clearLayerY = (int)(Mathf.Ceil(game.transform.position.y) - RenderSettings.fogEndDistance);
					break;
				}

				if (fighting)
				{
					// Runs once per frame while the boss has health and BossCount is positive.
					// Each frame yields to state 5, which comes back here.
					if (game.BossHealth > 0 && game.BossCount > 0)
					{
						phaseTimer += Time.deltaTime * wanderTimerSpeed;
						// Every 0.3–2 s of scaled time, pick a new random offset around the Game's
						// position. The timer runs 1–6 times faster than real time, so legs vary
						// in length.
						if (phaseTimer > wanderDuration)
						{
							wanderDuration = UnityEngine.Random.Range(0.3f, 2f);
							wanderTarget = new Vector3(UnityEngine.Random.Range(-0.7f, 0.7f), UnityEngine.Random.Range(-2f, 0.5f), UnityEngine.Random.Range(-1.2f, 1.2f));
							wanderTimerSpeed = UnityEngine.Random.Range(1f, 6f);
							phaseTimer = 0f;
						}
						// Two-stage smoothing: the offset eases toward the target, then each axis
						// of the boss eases toward the Game's position plus that offset.
						smoothedOffset = Vector3.Lerp(smoothedOffset, wanderTarget, Time.deltaTime * 4f);
						bossX = Mathf.Lerp(game.Boss.transform.position.x, smoothedOffset.x + game.transform.position.x, Time.deltaTime * 4f);
						bossPosX = game.Boss.transform.position;
						bossPosX.x = bossX;
						game.Boss.transform.position = bossPosX;
						bossZ = Mathf.Lerp(game.Boss.transform.position.z, smoothedOffset.z + game.transform.position.z, Time.deltaTime * 4f);
						bossPosZ = game.Boss.transform.position;
						bossPosZ.z = bossZ;
						game.Boss.transform.position = bossPosZ;
						// The vertical target sits 1.5 units below the Game's position, moved by
						// the offset's Y.
						bossY = Mathf.Lerp(game.Boss.transform.position.y, game.transform.position.y - 1.5f + smoothedOffset.y, Time.deltaTime * 4f);
						bossPosY = game.Boss.transform.position;
						bossPosY.y = bossY;
						game.Boss.transform.position = bossPosY;
						previousBossRotation = game.Boss.transform.rotation;
						// LookAt computes the full facing, and the rotation is then blended back
						// from the previous frame's so the boss turns gradually.
						game.Boss.transform.LookAt(Vector3.Lerp(wanderTarget, game.transform.position, 0.5f), -game.transform.up);
						bossLookRotation = game.Boss.transform.rotation;
						game.Boss.transform.rotation = Quaternion.Lerp(previousBossRotation, game.Boss.transform.rotation, Time.deltaTime * 2.5f);
						// The camera eases toward the X/Z midpoint between boss and Game at the
						// boss's height.
						cameraLookTarget = Vector3.Lerp(cameraLookTarget, new Vector3((game.Boss.transform.position.x + game.transform.position.x) / 2f, game.Boss.transform.position.y, (game.Boss.transform.position.z + game.transform.position.z) / 2f), Time.deltaTime * 2f);
						game.CameraLookAt(cameraLookTarget);
						return YieldDefault(5);
					}
					game.StartCoroutine_Auto(Menu.FadeAudio(game.BossMusic, 0f, 1f));
					game.BossRoar.clip = game.BossClips[UnityEngine.Random.Range(0, game.BossClips.Length)];
					game.BossRoar.Play();
					Saver.Set("InBossFight", false);
					Saver.Save();
					game.CameraLookFactor = 1f;
					startSwayFactor = game.CameraSwayFactor;
					game.CameraLookAngle(new Vector3(90f, 0f, 0f));
					game.paneSelect("tap");
					// Positive health here means BossCount ran out first: a crash plays and the
					// sink starts after 2 s. If health reached zero, sinking starts in this same
					// call.
					if (game.BossHealth > 0)
					{
						game.AudioCrash.Play();
						return Yield(6, new WaitForSeconds(2f));
					}
					startSinking = true;
				}

				if (startSinking)
				{
					phaseTimer = 0f;
					menuMusicResumed = false;
					sinkSpeed = 0.1f;
					sinkSpinAxis = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
					sinking = true;
				}

				if (sinking)
				{
					// Sinking lasts five seconds of phaseTimer.
					if (phaseTimer < 5f)
					{
						// Lerp clamps its factor to 0..1, so the camera sway reaches zero after
						// the first second.
						game.CameraSwayFactor = Mathf.Lerp(startSwayFactor, 0f, phaseTimer);
						// Menu music fades back once, after 2.5 s, unless the "MuteIt" setting is
						// on.
						if (!menuMusicResumed && phaseTimer > 2.5f)
						{
							menuMusicResumed = true;
							if (!Saver.GetBoolean("MuteIt"))
							{
								game.StartCoroutine_Auto(Menu.FadeAudio(game.MenuMusic, 1f, 1f));
							}
						}
						// Sink speed grows by 1.5 per second, and the boss drops sinkSpeed * 10
						// units per second. After 2 s the speed is 3.1, so it falls about 31 units
						// per second while spinning about a random axis.
						sinkSpeed += Time.deltaTime * 1.5f;
						phaseTimer += Time.deltaTime;
						sinkY = game.Boss.transform.position.y - sinkSpeed * Time.deltaTime * 10f;
						sinkPos = game.Boss.transform.position;
						sinkPos.y = sinkY;
						game.Boss.transform.position = sinkPos;
						game.Boss.transform.Rotate(sinkSpinAxis * Time.deltaTime * 50f);
						return YieldDefault(7);
					}
					// Hide the boss and finish. Setting state 1 makes any later MoveNext return
					// false.
					game.Boss.SetActive(false);
					YieldDefault(1);
					return false;
				}

				// Clears rows up to a margin below the Game, set by MinimumDistanceFromBarrier.
				// The X/Z scan covers the required area plus one block on each side.
				while (clearLayerY < Mathf.Ceil(game.transform.position.y) - (Game.MinimumDistanceFromBarrier - 1))
				{
					layerHadBlocks = false;
					for (layerBlockX = Game.ReqXStart - 1; layerBlockX <= Game.ReqXEnd + 1; layerBlockX++)
					{
						for (layerBlockZ = Game.ReqZStart - 1; layerBlockZ <= Game.ReqZEnd + 1; layerBlockZ++)
						{
							// Each stored block found is dropped and removed from
							// TargetDictionary. Lighting is refreshed at its cell and at each
							// offset in Blocks.dir, and its position is recorded.
							if (Game.TargetDictionary.ContainsKey(new VoxPos((float)layerBlockX, (float)clearLayerY, (float)layerBlockZ)))
							{
								layerHadBlocks = true;
								blockPos = new Vector3(layerBlockX, clearLayerY, layerBlockZ);
								Blocks.SetLighting(blockPos, true);
								game.StartCoroutine_Auto(game.DropBlock(Game.TargetDictionary[new VoxPos(blockPos)].Obj.transform));
								Game.TargetDictionary.Remove(new VoxPos(blockPos));
								dirIndex = 0;
								neighborDirs = Blocks.dir;
								neighborDirCount = neighborDirs.Length;
								for (; dirIndex < neighborDirCount; dirIndex++)
								{
									Blocks.SetLighting(blockPos + neighborDirs[dirIndex]);
								}
								game.DestroyedBlockList.Add(blockPos);
							}
						}
					}
					// Pause 0.25 s only after a row that had blocks. Empty rows are passed in the
					// same frame.
					if (layerHadBlocks)
					{
						return Yield(2, new WaitForSeconds(0.25f));
					}
					clearLayerY++;
				}

				game.StartCoroutine_Auto(Menu.FadeAudio(game.AudioCaveIn, 0f, 1f));
				game.BossRoar.clip = game.BossClips[UnityEngine.Random.Range(0, game.BossClips.Length)];
				game.BossRoar.Play();
				destroyedBlocksText = string.Empty;
				// Saves the cleared positions as "x,y,z" entries joined by ';', for example
				// "1,-30,2;2,-30,2". The loop index is the static Game.i.
				for (Game.i = 0; Game.i < game.DestroyedBlockList.Count; Game.i++)
				{
					if (destroyedBlocksText != string.Empty)
					{
						destroyedBlocksText = RuntimeServices.op_Addition(destroyedBlocksText, ";");
					}
					destroyedBlocksText = RuntimeServices.op_Addition(destroyedBlocksText, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(game.DestroyedBlockList[Game.i].x.ToString(), ","), game.DestroyedBlockList[Game.i].y.ToString()), ","), game.DestroyedBlockList[Game.i].z.ToString()));
				}
				Saver.Set("DestroyedBlockList", destroyedBlocksText);
				// The boss is placed 21 units below the Game, shown facing it, and the camera sway
				// is raised. After 2 s, state 3 starts the fight.
				game.Boss.transform.position = game.transform.position;
				bossStartY = game.transform.position.y - 21f;
				bossStartPos = game.Boss.transform.position;
				bossStartPos.y = bossStartY;
				game.Boss.transform.position = bossStartPos;
				game.Boss.SetActive(true);
				game.Boss.transform.LookAt(game.transform.position);
				game.CameraSwaySpeed = 15f;
				game.CameraLookFactor = 1f;
				game.CameraSwayFactor = 1.5f;
				return Yield(3, new WaitForSeconds(2f));
			}
		}
	}

	[Serializable]
	internal sealed class HighlightBlockGenerator : GenericGenerator<WaitForSeconds>
	{
		internal GameObject Block;

		public HighlightBlockGenerator(GameObject Block)
		{
			this.Block = Block;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new HighlightBlockEnumerator(Block);
		}

		[Serializable]
		internal sealed class HighlightBlockEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal Mesh mesh;
			internal Vector3[] vertices;
			internal Color[] brightColors;
			internal Color[] originalColors;
			internal int index;
			internal GameObject Block;

			public HighlightBlockEnumerator(GameObject Block)
			{
				this.Block = Block;
			}

			/// <summary>
			/// Lightens every vertex color of the block's mesh by 0.1 per channel, waits 0.1 s,
			/// then restores the saved colors. The color arrays are sized by the vertex count, so
			/// the mesh's colors array must have at least that many entries.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					// On resume, the colors are restored only if the mesh still exists.
					if (mesh != null)
					{
						mesh.colors = originalColors;
					}
					YieldDefault(1);
					return false;
				default:
					mesh = ((MeshFilter)Block.GetComponent(typeof(MeshFilter))).mesh;
					vertices = mesh.vertices;
					brightColors = new Color[vertices.Length];
					if (brightColors[0] == Color.white)
					{
						return false;
					}
					originalColors = new Color[brightColors.Length];
					for (index = 0; index < brightColors.Length; index++)
					{
						originalColors[index] = mesh.colors[index];
						brightColors[index] = new Color(originalColors[index].r + 0.1f, originalColors[index].g + 0.1f, originalColors[index].b + 0.1f);
					}
					mesh.colors = brightColors;
					return Yield(2, new WaitForSeconds(0.1f));
				}
			}
		}
	}
	[Serializable]
	internal sealed class PulseNotificationsGenerator : GenericGenerator<object>
	{
		internal Game self_;

		public PulseNotificationsGenerator(Game self_)
		{
			this.self_ = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new PulseNotificationsEnumerator(self_);
		}

		[Serializable]
		internal sealed class PulseNotificationsEnumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal float time;
			internal Image[] images;
			internal int index;
			internal float alpha;
			internal Color color;
			internal float buttonAlpha;
			internal Color buttonColor;
			internal Game self_;

			public PulseNotificationsEnumerator(Game self_)
			{
				this.self_ = self_;
			}

			/// <summary>
			/// Never finishes: each frame it yields to state 2 and repeats. The eleven notification
			/// images are looked up once, on the first call.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					time = 0f;
					images = new Image[11];
					images[0] = (Image)self_.TapNotification.GetComponent(typeof(Image));
					images[1] = (Image)self_.PopulationNotification.GetComponent(typeof(Image));
					images[2] = (Image)self_.BuildingsNotification.GetComponent(typeof(Image));
					images[3] = (Image)self_.UpgradesNotification.GetComponent(typeof(Image));
					images[4] = (Image)self_.ConquestNotification.GetComponent(typeof(Image));
					images[5] = (Image)self_.TradeNotification.GetComponent(typeof(Image));
					images[6] = (Image)self_.ProfileNotification.GetComponent(typeof(Image));
					images[7] = (Image)self_.CrewNotification.GetComponent(typeof(Image));
					images[8] = (Image)self_.ToolBoostNotification.GetComponent(typeof(Image));
					images[9] = (Image)self_.ToolUpgradeOreNotification.GetComponent(typeof(Image));
					images[10] = (Image)self_.ToolUpgradeBuyNotification.GetComponent(typeof(Image));
					break;
				}
				// The phase advances 4 radians per second, so |sin| repeats about every 0.785 s.
				time += Time.deltaTime * 4f;
				for (index = 0; index < images.Length; index++)
				{
					// Only active images pulse, with alpha 0–1 and scale 0.5–1.2 following the
					// same wave.
					if (images[index].gameObject.activeInHierarchy)
					{
						alpha = Mathf.Abs(Mathf.Sin(time));
						color = images[index].color;
						color.a = alpha;
						images[index].color = color;
						images[index].transform.localScale = Vector3.one * (Mathf.Abs(Mathf.Sin(time)) * 0.7f + 0.5f);
					}
				}
				// The statue button's alpha pulses every frame, whether or not it is active.
				buttonAlpha = Mathf.Abs(Mathf.Sin(time));
				buttonColor = self_.StoneStatueCompleteButton.image.color;
				buttonColor.a = buttonAlpha;
				self_.StoneStatueCompleteButton.image.color = buttonColor;
				return YieldDefault(2);
			}
		}
	}
	[Serializable]
	internal sealed class CheckAsyncRaidGenerator : GenericGenerator<WWW>
	{
		internal Game self_;

		public CheckAsyncRaidGenerator(Game self_)
		{
			this.self_ = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new CheckAsyncRaidEnumerator(self_);
		}

		[Serializable]
		internal sealed class CheckAsyncRaidEnumerator : GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal string[] raidData;
			internal int grabInterval;
			internal WWWForm form;
			internal WWW request;
			internal int delaySeconds;
			internal Game self_;

			public CheckAsyncRaidEnumerator(Game self_)
			{
				this.self_ = self_;
			}

			/// <summary>
			/// If a raid is stored, it is either run or rescheduled and the coroutine ends.
			/// Otherwise a new raid is fetched from the server, but only when the grab counter
			/// equals 45. The reply is handled in state 2.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					// A reply with exactly five backtick-separated fields is stored with a delay
					// of 86400–259199 seconds (1–3 days) times a tune value. With a tune of 0.5
					// that gives 12–36 hours.
					if (string.IsNullOrEmpty(request.error))
					{
						raidData = Regex.Split(request.text, "`");
						if (raidData.Length == 5)
						{
							self_.ClearRaidNotification();
							delaySeconds = (int)(UnityEngine.Random.Range(86400, 259200) * Menus.Tune("TuneAsyncRaidNotification"));
							Saver.Set("NextRaidData", request.text);
							// The time is stored as DateTime text, which Saver.GetDate reads back
							// in the stored-raid checks.
							Saver.Set("NextRaidTime", DateTime.Now.AddSeconds(delaySeconds).ToString());
							print(RuntimeServices.op_Addition("Schedule raid for ", DateTime.Now.AddSeconds(delaySeconds).ToString()));
							Saver.Save();
						}
					}
					YieldDefault(1);
					return false;
				default:
					if (Saver.Get("NextRaidData") != string.Empty)
					{
						raidData = Regex.Split(Saver.Get("NextRaidData"), "`");
						if (raidData.Length == 5)
						{
							// A session-triggered raid runs immediately only when online, the oil
							// raid button is usable and no boss is active. Otherwise it is
							// rescheduled. When playing offline it is reset.
							if (self_.AsyncSessionRaidCounter > self_.AsyncSessionRaidTrigger)
							{
								if (!Splash.PlayOffline)
								{
									if (!self_.OilRaidButton.interactable || self_.AtBoss)
									{
										self_.ScheduleAsyncSessionRaid();
									}
									else
									{
										self_.ExecuteAsyncRaid(0);
										self_.ResetAsyncRaid();
									}
								}
								else
								{
									self_.ResetAsyncRaid();
								}
							}
							else if (DateTime.Now.Subtract(Saver.GetDate("NextRaidTime")).TotalSeconds > 0.0)
							{
								if (!Splash.PlayOffline && self_.OilRaidButton.interactable)
								{
									// If RaidDuration seconds or more have passed, the raid is
									// treated as already over and the plunder result is shown.
									// Otherwise it runs from the elapsed offset, for example 40 s
									// late runs at 40, clamped to RaidDuration.
									if (!(DateTime.Now.Subtract(Saver.GetDate("NextRaidTime")).TotalSeconds < self_.RaidDuration))
									{
										print("IdleRaidTooLate");
										self_.GatherAsyncRaidData();
										self_.YouGotPlundered();
									}
									else
									{
										print("IdleRaidOnTime");
										self_.ExecuteAsyncRaid(Mathf.Clamp((int)DateTime.Now.Subtract(Saver.GetDate("NextRaidTime")).TotalSeconds, 0, self_.RaidDuration));
									}
								}
								// The stored raid is cleared once due, even if it could not run
								// because the game is offline or the button is unusable.
								self_.ResetAsyncRaid();
							}
						}
						else
						{
							// Stored data without exactly five fields is discarded.
							self_.ResetAsyncRaid();
						}
						YieldDefault(1);
						return false;
					}
					grabInterval = 45;
					// Until oil is unlocked, the counter is held at zero, so no fetch happens.
					if (!Saver.GetBoolean("UnlockedOil"))
					{
						self_.AsyncRaidDataGrabCounter = 0;
					}
					if (self_.AsyncRaidDataGrabCounter != grabInterval)
					{
						YieldDefault(1);
						return false;
					}
					print("grabit");
					// After a fetch, the counter is set to -120.
					self_.AsyncRaidDataGrabCounter = -120;
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					form.AddField("CrewID", Saver.GetInt("CrewID").ToString());
					request = new WWW("http://game-server.example/System/CivTapper/Raid.php", form);
					return Yield(2, request);
				}
			}
		}
	}
	/// <summary>
	/// Starts a new crew check; each call gets its own enumerator.
	/// </summary>
	public IEnumerator CheckCrew() { return new CrewCheckGenerator(this).GetEnumerator(); }
	[Serializable]
	internal sealed class CrewCheckGenerator : GenericGenerator<WWW>
	{
		internal Game self_;

		public CrewCheckGenerator(Game self_)
		{
			this.self_ = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new CrewCheckEnumerator(self_);
		}

		[Serializable]
		internal sealed class CrewCheckEnumerator : GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal WWWForm form;
			internal WWW request;
			internal string[] response;
			internal Game self_;

			public CrewCheckEnumerator(Game self_)
			{
				this.self_ = self_;
			}

			/// <summary>
			/// Case default decides whether to query the server, and state 2 handles the reply.
			/// Without the "UnlockedCrew" flag it shows the crew row, hides both menus and ends at
			/// once.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					if (string.IsNullOrEmpty(request.error))
					{
						// The reply is colon-separated. The first field is a status code, and the
						// second is saved as the new "Secret" before the status is examined.
						response = Regex.Split(request.text, ":");
						if (response.Length < 2)
						{
							self_.CrewFormatError("01");
						}
						else
						{
							Saver.Set("Secret", response[1]);
							if (response[0] == "0")
							{
								self_.CrewFormatError("A1");
							}
							else if (response[0] == "00")
							{
								self_.CrewFormatError("A2");
							}
							else if (response[0] == "-1")
							{
								self_.CrewChatLastMessageID = 0;
								Saver.Set("CrewID", 0);
								Saver.Set("CrewMembers", 0);
								Saver.Set("Secret", response[1]);
								Saver.Save();
								self_.StartCoroutine_Auto(self_.CrewUnfilled());
							}
							else if (response[0] == "1" && self_.ParseYourCrew(response[1]))
							{
								Saver.Set("Secret", response[2]);
								self_.InCrew();
							}
							else
							{
								self_.CrewFormatError("1");
							}
						}
					}
					else
					{
						self_.CrewConnectionError();
					}
					YieldDefault(1);
					return false;
				default:
					if (!Saver.GetBoolean("UnlockedCrew"))
					{
						self_.CrewRow.SetActive(true);
						self_.CrewOutMenu.SetActive(false);
						self_.CrewInMenu.SetActive(false);
						return false;
					}
					print(Saver.Get("CivID"));
					// The third category tab is shown only when a "CivID" value is saved.
					if (Saver.Get("CivID") != string.Empty)
					{
						self_.CrewOutCategoryTabs[2].gameObject.SetActive(true);
					}
					else
					{
						self_.CrewOutCategoryTabs[2].gameObject.SetActive(false);
					}
					self_.CrewRow.SetActive(false);
					// Checks less than 60 units of TimeSinceLastCrewButton apart end without a
					// request. Otherwise the counter is reset and both menus are hidden behind the
					// loading wheel.
					if (self_.TimeSinceLastCrewButton < 60)
					{
						YieldDefault(1);
						return false;
					}
					self_.TimeSinceLastCrewButton = 0;
					self_.CrewLoadingWheel.SetActive(true);
					self_.CrewOutMenu.SetActive(false);
					self_.CrewInMenu.SetActive(false);
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					request = new WWW("http://game-server.example/System/CivMiner/CrewCheck.php", form);
					return Yield(2, request);
				}
			}
		}
	}
	/// <summary>
	/// Sends crew progress; each call gets its own enumerator.
	/// </summary>
	public IEnumerator CrewAdvance(int SkullsEarned, int TrophiesEarned) { return new CrewAdvanceGenerator(SkullsEarned, TrophiesEarned, this).GetEnumerator(); }
	[Serializable]
	internal sealed class CrewAdvanceGenerator : GenericGenerator<WWW>
	{
		internal int SkullsEarned;
		internal int TrophiesEarned;
		internal Game self_;

		public CrewAdvanceGenerator(int SkullsEarned, int TrophiesEarned, Game self_)
		{
			this.SkullsEarned = SkullsEarned;
			this.TrophiesEarned = TrophiesEarned;
			this.self_ = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new CrewAdvanceEnumerator(SkullsEarned, TrophiesEarned, self_);
		}

		[Serializable]
		internal sealed class CrewAdvanceEnumerator : GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal string artString;
			internal int artifactIndex;
			internal int artifactState;
			internal string hash;
			internal WWWForm form;
			internal WWW request;
			internal string[] response;
			internal int SkullsEarned;
			internal int TrophiesEarned;
			internal Game self_;

			public CrewAdvanceEnumerator(int SkullsEarned, int TrophiesEarned, Game self_)
			{
				this.SkullsEarned = SkullsEarned;
				this.TrophiesEarned = TrophiesEarned;
				this.self_ = self_;
			}

			/// <summary>
			/// Case default builds and posts the progress form, and state 2 stores the "Secret"
			/// returned as the reply's second colon field. On a request error, the error is printed
			/// instead.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					if (string.IsNullOrEmpty(request.error))
					{
						response = Regex.Split(request.text, ":");
						if (response.Length >= 2)
						{
							Saver.Set("Secret", response[1]);
							Saver.Save();
						}
					}
					else
					{
						print(request.error);
					}
					YieldDefault(1);
					return false;
				default:
					artString = string.Empty;
					// Lists each artifact with a nonzero saved state, joined by '-'. State 1 adds
					// the index and any other nonzero state adds index + 100. Artifact0 = 1 and
					// Artifact2 = 2 give "0-102".
					for (artifactIndex = 0; artifactIndex < self_.ArtifactPrefabs.Count; artifactIndex++)
					{
						artifactState = Saver.GetInt(RuntimeServices.op_Addition("Artifact", artifactIndex.ToString()));
						if (artifactState != 0)
						{
							if (artString != string.Empty)
							{
								artString = RuntimeServices.op_Addition(artString, "-");
							}
							if (artifactState == 1)
							{
								artString = RuntimeServices.op_Addition(artString, artifactIndex.ToString());
							}
							else
							{
								artString = RuntimeServices.op_Addition(artString, (artifactIndex + 100).ToString());
							}
						}
					}
					// Signature: the outer hash covers the hash of fixed text, device ID and
					// artString, then fixed text, then a second inner hash. That inner hash covers
					// the escaped player name, fixed text, 3 * (skulls + trophies + 7 + depth) and
					// the current "Secret". With 2 skulls, 1 trophy and depth 4, the number is 3 *
					// 14 = 42.
					hash = Menus.Hash(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Menus.Hash(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SALT_PLACEHOLDER_1", Settings.DeviceID), "SALT_PLACEHOLDER_2"), artString)), "SALT_PLACEHOLDER_3"), Menus.Hash(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Menus.NEscapeURL(Menus.PlayerName), "SALT_PLACEHOLDER_4"), (object)(3 * (SkullsEarned + TrophiesEarned + 7 + self_.DepthLevel()))), Saver.Get("Secret")))));
					// The form repeats the values used in the signature, and the signature goes in
					// the "scra" field.
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					form.AddField("ArtString", artString);
					form.AddField("PlayerName", Menus.NEscapeURL(Menus.PlayerName));
					form.AddField("Progress", SkullsEarned.ToString());
					form.AddField("Progress2", TrophiesEarned.ToString());
					form.AddField("Secret", Saver.Get("Secret"));
					form.AddField("CivName", Menus.NEscapeURL(self_.CivName));
					form.AddField("ReachedLevel", self_.DepthLevel().ToString());
					form.AddField("scra", hash);
					request = new WWW("http://game-server.example/System/CivMiner/CrewAdvance.php", form);
					return Yield(2, request);
				}
			}
		}
	}
}
