/*
 * Hand-written state machines that run the game's Unity coroutines: a spinning reward chest, raid
 * matchmaking, the timed oil battle and its result screen, a boost-upgrade check, tool spinning,
 * block drilling and pickup spawning. Each generator holds the Game and any arguments, and
 * GetEnumerator builds a fresh enumerator whose MoveNext switches on _state: the default case is
 * the first run, 2 or 3 resumes after a yield, and 1 means finished. Yield stores the next state
 * and the value Unity waits on, and YieldDefault yields null, which resumes next frame. StartRaid
 * hands its parsed reply to invade, OilBattle starts EndBattle when time runs out, and the chest
 * reward and drill steps call PickupCreate and DamageBlock.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public partial class Game : MonoBehaviour
{
	internal sealed partial class RotateVideoChestGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal sealed partial class RotateVideoChestEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Spins the chest every frame until something else deactivates it, then grants exactly
			/// one reward and finishes.
			/// </summary>
			public override bool MoveNext()
			{
				// State 1 is finished, state 2 resumes the spin loop, and any other state is the
				// first call, which shows the chest and picks its axis.
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						break;
					default:
						game.VideoChest.gameObject.SetActive(true);
						spinAxis = new UnityEngine.Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f).normalized;
						break;
				}
				// The reward below runs only once the chest's GameObject has been switched off
				// elsewhere; until then this step yields every frame.
				if (game.VideoChest.gameObject.activeSelf)
				{
					// The spin axis is a random direction in the XY plane, normalized, so rotation
					// speed is 60 degrees per second regardless of the axis chosen.
					game.VideoChest.Rotate(spinAxis * UnityEngine.Time.deltaTime * 60f);
					return YieldDefault(2);
				}
				// The first two rewards are fixed rather than random: one artifact and one batch
				// of 12 rubies, in random order.
				if (Saver.GetInt("SeenVideoCrateBefore") < 2)
				{
					// With neither flag set it is a coin flip; once "Vems" (rubies given) is set
					// the artifact is chosen, and once "Vart" is set without "Vems" the rubies are
					// chosen, so the second reward is always the other kind.
					if (!Saver.GetBoolean("Vart") && UnityEngine.Random.value < 0.5f || Saver.GetBoolean("Vems"))
					{
						// Pickups spawn 2 units below the Game transform with a small offset; -4
						// is the type index passed for artifacts.
						game.StartCoroutine_Auto(game.PickupCreate(game.transform.position - new UnityEngine.Vector3(0.1f, 2f, 0f), game.ArtifactPrefabs[game.GenerateArtifact()], -4));
						Saver.Set("Vart", true);
					}
					else
					{
						// Three rounds of four corner spawns (±0.1 in X and Z) give 12 ruby
						// pickups.
						gemRound = 0;
						while (gemRound < 3)
						{
							game.StartCoroutine_Auto(game.PickupCreate(game.transform.position - new UnityEngine.Vector3(0.1f, 2f, 0.1f), game.RubyPickup, -3));
							game.StartCoroutine_Auto(game.PickupCreate(game.transform.position - new UnityEngine.Vector3(0.1f, 2f, -0.1f), game.RubyPickup, -3));
							game.StartCoroutine_Auto(game.PickupCreate(game.transform.position - new UnityEngine.Vector3(-0.1f, 2f, 0.1f), game.RubyPickup, -3));
							game.StartCoroutine_Auto(game.PickupCreate(game.transform.position - new UnityEngine.Vector3(-0.1f, 2f, -0.1f), game.RubyPickup, -3));
							gemRound++;
						}
						Saver.Set("Vems", true);
					}
					// Counts the guaranteed rewards; after two, the random table below applies.
					Saver.SetInt("SeenVideoCrateBefore", Saver.GetInt("SeenVideoCrateBefore") + 1);
				}
				else if (!(UnityEngine.Random.value >= Menus.Tune("TuneArtifactChance")))
				{
					// An artifact drops with probability TuneArtifactChance, since !(value >=
					// chance) means value < chance.
					game.StartCoroutine_Auto(game.PickupCreate(game.transform.position - new UnityEngine.Vector3(0.1f, 2f, 0f), game.ArtifactPrefabs[game.GenerateArtifact()], -4));
				}
				else if (!(UnityEngine.Random.value >= 0.3f))
				{
					// A fresh random value gives a boost 30% of the time among the remaining
					// cases, with the prefab chosen uniformly from BoostPrefabs.
					game.StartCoroutine_Auto(game.PickupCreate(game.transform.position - new UnityEngine.Vector3(0.1f, 2f, 0.1f), game.BoostPrefabs[UnityEngine.Random.Range(0, game.BoostPrefabs.Length)], -8));
				}
				else
				{
					// Random.Range with ints excludes the upper bound, so this gives 1 to 3
					// rounds, that is 4, 8 or 12 rubies.
					gemRoundCount = UnityEngine.Random.Range(1, 4);
					gemRound = 0;
					while (gemRound < gemRoundCount)
					{
						game.StartCoroutine_Auto(game.PickupCreate(game.transform.position - new UnityEngine.Vector3(0.1f, 2f, 0.1f), game.RubyPickup, -3));
						game.StartCoroutine_Auto(game.PickupCreate(game.transform.position - new UnityEngine.Vector3(0.1f, 2f, -0.1f), game.RubyPickup, -3));
						game.StartCoroutine_Auto(game.PickupCreate(game.transform.position - new UnityEngine.Vector3(-0.1f, 2f, 0.1f), game.RubyPickup, -3));
						game.StartCoroutine_Auto(game.PickupCreate(game.transform.position - new UnityEngine.Vector3(-0.1f, 2f, -0.1f), game.RubyPickup, -3));
						gemRound++;
					}
				}
				// Marks the enumerator finished so a later MoveNext returns false at once.
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Runs raid matchmaking: sends the device ID to the server, plays a simulated match search,
	/// then starts an invasion from the reply.
	/// </summary>
	public IEnumerator StartRaid() { return new StartRaidGenerator(this).GetEnumerator(); }

	[System.Serializable]
	internal sealed class StartRaidGenerator : Boo.Lang.GenericGenerator<UnityEngine.WWW>
	{
		internal Game game;

		public StartRaidGenerator(Game self_)
		{
			game = self_;
		}

		/// <summary>
		/// Each call makes a new enumerator with its own copies of the counters, so separate runs
		/// never share progress.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<UnityEngine.WWW> GetEnumerator()
		{
			return new StartRaidEnumerator(game);
		}

		[System.Serializable]
		internal sealed class StartRaidEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WWW>, System.Collections.IEnumerator
		{
			internal float elapsed;

			internal float maxWait;

			internal bool cancelled;

			internal float waitTimer;

			internal float totalTime;

			internal float scanRate;

			internal float scanned;

			internal int matchesFound;

			internal float startDelay;

			internal int matchesNeeded;

			internal float nextMatchTime;

			internal float nextRateChange;

			internal UnityEngine.WWWForm form;

			internal UnityEngine.WWW request;

			internal bool done;

			internal string[] fields;

			internal Game game;

			public StartRaidEnumerator(Game self_)
			{
				game = self_;
			}

			/// <summary>
			/// The network request is awaited first; the search animation runs only after the reply
			/// or error arrives, and the reply is acted on after the animation ends.
			/// </summary>
			public override bool MoveNext()
			{
				bool searching = true;
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						// On a network error the popup shows at once and searching is cleared, so
						// the animation is skipped and the method goes straight to hiding the
						// loading menu.
						if (!string.IsNullOrEmpty(request.error))
						{
							if (Settings.Language != "English")
							{
								Menu.Popup(Loc.L("MatchmakingFailed"));
							}
							else
							{
								Menu.Popup("Matchmaking failed. Please check your internet connection and try again later.");
							}
							searching = false;
						}
						break;
					case 3:
						break;
					default:
						// First run: opens the loading screen and draws random timings for the
						// fake search before sending the request.
						Menu.LoadingExit(Loc.L("Finding match"));
						elapsed = 0f;
						maxWait = UnityEngine.Random.Range(4f, 10f);
						cancelled = false;
						waitTimer = 0f;
						totalTime = 0f;
						scanRate = UnityEngine.Random.Range(0f, 100f);
						scanned = 0f;
						matchesFound = 0;
						startDelay = UnityEngine.Random.Range(0.1f, 1f);
						// Integer Random.Range excludes the upper bound, so 2 to 4 matches must be
						// found before the search ends.
						matchesNeeded = UnityEngine.Random.Range(2, 5);
						Menu.LoadingMatchTextSet("0/0");
						nextMatchTime = UnityEngine.Random.Range(startDelay, 1.5f);
						nextRateChange = UnityEngine.Random.Range(startDelay, 1f);
						form = new UnityEngine.WWWForm();
						form.AddField("DeviceID", Settings.DeviceID);
						// Yielding the WWW makes Unity resume this enumerator in state 2 once the
						// request completes.
						request = new UnityEngine.WWW("http://game-server.example/System/CivTapper/Raid.php", form);
						done = false;
						return Yield(2, request);
				}
				// Runs once per frame (state 3) until the needed match count is reached.
				if (searching && matchesFound < matchesNeeded && !done)
				{
					elapsed += UnityEngine.Time.deltaTime;
					totalTime += UnityEngine.Time.deltaTime;
					// Nothing counts up until startDelay has passed, so the display sits at "0/0"
					// briefly.
					if (!(elapsed <= startDelay))
					{
						if (!(elapsed <= nextMatchTime))
						{
							// Each match comes 0 to 2 seconds after the previous one; with 3
							// needed, the search usually lasts a few seconds.
							matchesFound++;
							nextMatchTime = elapsed + UnityEngine.Random.Range(0f, 2f);
						}
						if (!(elapsed <= nextRateChange))
						{
							nextRateChange = elapsed + UnityEngine.Random.Range(0f, 0.5f);
							scanRate = UnityEngine.Random.Range(0f, 100f);
						}
						// The scanned total grows at a rate re-drawn between 0 and 100 per second
						// every 0 to 0.5 seconds, so the counter speeds up and slows down.
						scanned += scanRate * UnityEngine.Time.deltaTime;
					}
					// Shows, for example, "2/137": matches found, then scanned rounded to a whole
					// number.
					Menu.LoadingMatchTextSet(matchesFound + "/" + UnityEngine.Mathf.Round(scanned));
					// Closing the loading menu during the search sets cancelled, which stops the
					// reply below from starting a raid.
					if (!Menus.LoadingMenu.activeInHierarchy)
					{
						cancelled = true;
					}
					return YieldDefault(3);
				}
				// The reply is used only if the player did not close the loading menu and the
				// request had no error.
				if (!cancelled && string.IsNullOrEmpty(request.error))
				{
					// The single character "x" means the raid cooldown has not elapsed.
					if (request.text == "x")
					{
						Menu.Popup("It has not been long enough since your last raid. Please try again later.");
					}
					else
					{
						// A valid reply is five backtick-separated fields; field 0 is not used,
						// field 3 is upper-cased and field 4 must parse as an int or int.Parse
						// throws.
						fields = Regex.Split(request.text, "`");
						if (fields.Length == 5)
						{
							Menus.Score("boardRaids");
							Saver.Set("LastRaidTime", DateTime.Now.ToString());
							// The raid is recorded as started before invade runs.
							game.invade(0, fields[1], fields[2], fields[3].ToUpper(), int.Parse(fields[4]));
						}
						else
						{
							Menu.Popup(Loc.L("MatchmakingFailed"));
						}
					}
				}
				// Hides the loading screen on every path out, including errors and cancellation.
				Menus.LoadingMenu.SetActive(false);
				YieldDefault(1);
				return false;
			}
		}
	}

	[System.Serializable]
	internal sealed class OilBattleGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal Game game;

		public OilBattleGenerator(Game self_)
		{
			game = self_;
		}

		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new OilBattleEnumerator(game);
		}

		[System.Serializable]
		internal sealed class OilBattleEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal float startDelay;

			internal float pumpRate;

			internal float elapsed;

			internal int duration;

			internal float pumpInterval;

			internal float delayTimer;

			internal float pumpTimer;

			internal float saveTimer;

			internal int minutes;

			internal int seconds;

			internal string secondsText;

			internal Game game;

			public OilBattleEnumerator(Game self_)
			{
				game = self_;
			}

			/// <summary>
			/// Runs the live raid: pumps oil down at random intervals, updates the countdown, saves
			/// progress once a second and starts EndBattle when time is up. The loop has no exit of
			/// its own, and EndBattle calls StopCoroutine with this coroutine's name.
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
						// An async raid begins pumping almost at once (0.1 to 1 s) instead of
						// after 2 to 20 seconds.
						startDelay = UnityEngine.Random.Range(2f, 20f);
						if (game.AsyncRaid)
						{
							startDelay = UnityEngine.Random.Range(0.1f, 1f);
						}
						// Scales every pump interval, so higher values mean slower pumping.
						pumpRate = UnityEngine.Random.Range(1f, 4f);
						elapsed = 0f;
						duration = game.RaidDuration;
						pumpInterval = 0f;
						delayTimer = 0f;
						pumpTimer = 0f;
						saveTimer = 0f;
						break;
				}
				while (true)
				{
					elapsed += UnityEngine.Time.deltaTime;
					delayTimer += UnityEngine.Time.deltaTime;
					pumpTimer += UnityEngine.Time.deltaTime;
					saveTimer += UnityEngine.Time.deltaTime;
					// After the start delay, each pump draws the next gap as 0.05 to 0.1 s times
					// pumpRate, so 0.05 to 0.4 s, and lowers OilProgress by 0.05.
					if (!(delayTimer <= startDelay) && !(pumpTimer <= pumpInterval))
					{
						pumpInterval = UnityEngine.Random.Range(0.05f, 0.1f) * pumpRate;
						pumpTimer = 0f;
						game.OilProgress -= 0.05f;
						game.StartCoroutine_Auto(game.OilPumpDown());
					}
					// Example: duration 90 and elapsed 15.3 leave 74.7 s, giving minutes 1 and
					// seconds 14, shown as "1:14"; 5 seconds is padded to "05".
					minutes = (int)UnityEngine.Mathf.Floor((duration - elapsed) / 60);
					seconds = (int)((duration - elapsed) % 60);
					secondsText = seconds.ToString();
					if (seconds < 10)
					{
						secondsText = "0" + seconds;
					}
					game.OilTimer.text = minutes + ":" + secondsText;
					// Progress is written at most about once a second so a resumed raid can
					// restore the remaining time and the oil stolen.
					if (!(saveTimer <= 1f))
					{
						saveTimer = 0f;
						Saver.SetInt("RaidRemaining", UnityEngine.Mathf.Round(duration - elapsed));
						Saver.Set("RaidProgress", game.OilStolen);
						Saver.Save();
					}
					game.OilPumpUpdate();
					// Once time is up EndBattle is started; this loop keeps running until it is
					// stopped from outside.
					if (!(elapsed < duration))
					{
						game.StartCoroutine_Auto(game.EndBattle());
					}
					// Yields unless this is an async raid that has not yet reached
					// AsyncRaidTimePassed; in that case the loop repeats within the same frame,
					// adding the current deltaTime each pass, to fast-forward through time that
					// has already passed.
					if (!(game.AsyncRaid && !(elapsed >= game.AsyncRaidTimePassed)))
					{
						return YieldDefault(2);
					}
				}
			}
		}
	}

	[System.Serializable]
	internal sealed class EndBattleGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
	{
		internal Game game;

		public EndBattleGenerator(Game self_)
		{
			game = self_;
		}

		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
		{
			return new EndBattleEnumerator(game);
		}

		[System.Serializable]
		internal sealed class EndBattleEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
		{
			internal Game game;

			public EndBattleEnumerator(Game self_)
			{
				game = self_;
			}

			/// <summary>
			/// Shows the raid result and applies the oil, then after one second enables the exit
			/// button and records career totals.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					// Second step, one second later: the exit button is unlocked only now, so the
					// result screen stays up at least that long.
					case 2:
						((Selectable)game.PlunderExitButton).interactable = true;
						// The career total takes the signed amount, so a loss lowers it.
						Saver.Set("OilGainedCareer", Saver.GetInt("OilGainedCareer") + game.OilStolen);
						Saver.Save();
						game.ShowOil();
						YieldDefault(1);
						return false;
				}
				// Zero and gains get a plus sign ("+0", "+25"); losses already carry their minus
				// sign.
				if (game.OilStolen >= 0)
				{
					game.OilStolenValue.text = "+" + game.OilStolen;
				}
				else
				{
					game.OilStolenValue.text = System.Convert.ToString(game.OilStolen);
				}
				game.PlunderOil.text = game.OilStolenValue.text;
				game.RaidActive = false;
				// Stops the battle loop by name so it cannot keep pumping or restart EndBattle.
				game.StopCoroutine("OilBattle");
				game.PlunderCamera.gameObject.SetActive(true);
				((Selectable)game.PlunderExitButton).interactable = false;
				game.PlunderMenu.SetActive(true);
				Saver.Set("RaidInProgress", false);
				// A positive amount is a victory and a negative one a defeat, each counted; a draw
				// updates neither counter.
				if (game.OilStolen > 0)
				{
					game.PlunderSource.Play();
					game.PlunderTitle.text = Loc.L("Victory").ToUpper();
					Saver.Set("OilWins", Saver.GetInt("OilWins") + 1);
				}
				else if (game.OilStolen < 0)
				{
					game.AudioGong.Play();
					game.PlunderTitle.text = Loc.L("Defeat").ToUpper();
					Saver.Set("OilLosses", Saver.GetInt("OilLosses") + 1);
				}
				else
				{
					game.AudioGong.Play();
					game.PlunderTitle.text = Loc.L("Draw").ToUpper();
				}
				game.AsyncRaid = false;
				// Applies the signed result to the player's oil before the one-second wait.
				game.AddOil(game.OilStolen);
				game.ConquestRaidMenu.SetActive(false);
				return Yield(2, new UnityEngine.WaitForSeconds(1f));
			}
		}
	}

	[System.Serializable]
	internal sealed class BoostResetButtonCheckGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
	{
		internal Game game;

		public BoostResetButtonCheckGenerator(Game self_)
		{
			game = self_;
		}

		public override System.Collections.Generic.IEnumerator<UnityEngine.WaitForSeconds> GetEnumerator()
		{
			return new BoostResetButtonCheckEnumerator(game);
		}

		[System.Serializable]
		internal sealed class BoostResetButtonCheckEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator
		{
			internal bool anyUpgraded;

			internal bool anyUnavailable;

			internal Game game;

			public BoostResetButtonCheckEnumerator(Game self_)
			{
				game = self_;
			}

			/// <summary>
			/// Every second, checks whether any boost has upgrades and whether an upgraded boost's
			/// button is not interactable, storing the answers in anyUpgraded and anyUnavailable;
			/// it never finishes, since state 2 is not the finished state.
			/// </summary>
			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				anyUpgraded = false;
				anyUnavailable = false;
				// Uses the shared static Game.i as the loop index, which is safe only because the
				// whole loop runs inside one MoveNext call.
				Game.i = 0;
				while (Game.i < game.PowerupButtonBases.Length)
				{
					if (!anyUpgraded && Saver.GetInt("BoostUpgrades" + Game.i) > 0)
					{
						anyUpgraded = true;
					}
					// PowerupButtons must be at least as long as PowerupButtonBases, since both
					// are indexed by the same counter.
					if (!((Selectable)game.PowerupButtons[Game.i]).interactable && Saver.GetInt("BoostUpgrades" + Game.i) > 0)
					{
						anyUnavailable = true;
					}
					Game.i++;
				}
				// Waits one second, then the next MoveNext runs the full check again.
				return Yield(2, new UnityEngine.WaitForSeconds(1f));
			}
		}
	}

	public virtual IEnumerator RotateTools() { return new RotateToolsGenerator(this).GetEnumerator(); }

	[System.Serializable]
	internal sealed class RotateToolsGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal Game game;

		public RotateToolsGenerator(Game self_)
		{
			game = self_;
		}

		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new RotateToolsEnumerator(game);
		}

		[System.Serializable]
		internal sealed class RotateToolsEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal int index;

			internal Game game;

			public RotateToolsEnumerator(Game self_)
			{
				game = self_;
			}

			/// <summary>
			/// Each frame spins every tool about the Game's forward axis at 80 degrees per second
			/// in world space; it never finishes.
			/// </summary>
			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				index = 0;
				while (index < game.Tools.Length)
				{
					game.Tools[index].transform.Rotate(game.transform.forward * UnityEngine.Time.deltaTime * 80f, Space.World);
					index++;
				}
				return YieldDefault(2);
			}
		}
	}

	[System.Serializable]
	internal sealed class TargetWithDrillGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal UnityEngine.GameObject target;

		internal int typeIndex;

		internal Game game;

		public TargetWithDrillGenerator(UnityEngine.GameObject Obj, int TypeIndex, Game self_)
		{
			target = Obj;
			typeIndex = TypeIndex;
			game = self_;
		}

		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new TargetWithDrillEnumerator(target, typeIndex, game);
		}

		[System.Serializable]
		internal sealed class TargetWithDrillEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal UnityEngine.Vector3 targetPosition;

			internal float timer;

			internal UnityEngine.GameObject target;

			internal int typeIndex;

			internal Game game;

			public TargetWithDrillEnumerator(UnityEngine.GameObject Obj, int TypeIndex, Game self_)
			{
				target = Obj;
				typeIndex = TypeIndex;
				game = self_;
			}

			/// <summary>
			/// Drills one block repeatedly while it still exists and the first powerup is active,
			/// dealing damage every DrillDelay seconds.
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
						game.DrillTarget = target;
						// The position is captured once, so the dictionary lookup uses the block's
						// starting position even if the object later moves.
						targetPosition = target.transform.position;
						timer = 0f;
						break;
				}
				// The loop ends as soon as the block is gone from TargetDictionary or powerup 0 is
				// switched off.
				if (Game.TargetDictionary.ContainsKey(new VoxPos(targetPosition)) && game.PowerupsActive[0])
				{
					timer += UnityEngine.Time.deltaTime;
					// Example: with DrillDelay 0.25 a hit lands about four times a second, and
					// timer resets after each hit.
					if (!(timer < game.DrillDelay))
					{
						// Fragments spawn at the top face of the block, half a BlockSize above its
						// position, using the block's main texture.
						game.ShowFragments(UnityEngine.Vector3.up, target.transform.position + new UnityEngine.Vector3(0f, game.BlockSize / 2f, 0f), (UnityEngine.Texture2D)target.renderer.sharedMaterial.GetTexture("_MainTex"), true);
						// A true result from DamageBlock plays the create and pickup sounds with
						// the dig sound at normal pitch.
						if (game.DamageBlock(target, typeIndex, 0f, 0.2f))
						{
							game.PlayCreateSound(game.CreateClips);
							game.PlayCreateSound(game.PickupClips);
							game.AudioDig.pitch = 1f;
							game.AudioDig.Play();
						}
						else
						{
							// Pitch rises as health falls: health 0.6 gives 0.2 plus 0.4 to 0.9,
							// so 0.6 to 1.1.
							game.AudioDig.pitch = (1f - Game.TargetDictionary[new VoxPos(targetPosition)].Health) * 0.5f + UnityEngine.Random.Range(0.4f, 0.9f);
							game.AudioDig.Play();
						}
						timer = 0f;
					}
					return YieldDefault(2);
				}
				// Clears the drill target when drilling stops for any reason.
				game.DrillTarget = null;
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Builds the pickup-spawning coroutine for a prefab at a position; the type index selects the
	/// kind of pickup, such as -3 for rubies and -4 for artifacts above.
	/// </summary>
	public virtual IEnumerator PickupCreate(Vector3 OriginalPosition, GameObject PickupObject, int TypeIndex) { return new PickupCreateGenerator(OriginalPosition, PickupObject, TypeIndex, this).GetEnumerator(); }

	[System.Serializable]
	internal sealed partial class PickupCreateGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal UnityEngine.Vector3 originalPosition;

		internal UnityEngine.GameObject pickupPrefab;

		internal int pickupTypeIndex;

		internal Game game;

		public PickupCreateGenerator(UnityEngine.Vector3 OriginalPosition, UnityEngine.GameObject PickupObject, int TypeIndex, Game self_)
		{
			originalPosition = OriginalPosition;
			pickupPrefab = PickupObject;
			pickupTypeIndex = TypeIndex;
			game = self_;
		}

		/// <summary>
		/// Passes copies of the stored arguments, so each enumeration starts from the same
		/// position, prefab and type.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<object> GetEnumerator()
		{
			return new PickupCreateEnumerator(originalPosition, pickupPrefab, pickupTypeIndex, game);
		}

		[System.Serializable]
		internal sealed partial class PickupCreateEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal string poolName;

			internal bool foundInPool;

			internal int scanIndex;

			internal UnityEngine.GameObject pickupInstance;

			internal Transform childTransform;

			internal GameObject pickupModel;

			internal UnityEngine.GameObject renderObject;

			internal UnityEngine.Transform modelChildTransform;

			internal System.Collections.IEnumerator modelChildEnumerator;

			internal System.Collections.IEnumerator pickupChildEnumerator;

			internal int groundLevel;

			internal UnityEngine.Vector3 driftVelocity;

			internal float verticalVelocity;

			internal float edgeMargin;

			internal Vector2 xBounds;

			internal UnityEngine.Vector2 zBounds;

			internal UnityEngine.Vector3 spinAxis;

			internal bool foundGround;

			internal UnityEngine.Mesh pickupMesh;

			internal Vector3[] meshVertices;

			internal UnityEngine.Color[] tintColors;

			internal UnityEngine.Color[] blockColors;

			internal UnityEngine.Color tintColor;

			internal int colorIndex;

			internal float raisedY;

			internal UnityEngine.Vector3 raisedPosition;

			internal float fallenY;

			internal UnityEngine.Vector3 fallenPosition;

			internal float driftedX;

			internal UnityEngine.Vector3 driftedXPosition;

			internal float driftedZ;

			internal UnityEngine.Vector3 driftedZPosition;

			internal UnityEngine.Vector3 originalPosition;

			internal GameObject pickupPrefab;

			internal int pickupTypeIndex;

			internal Game game;

			/// <summary>
			/// Only the arguments are set here; the pool, physics and color fields start at their
			/// defaults and are filled while the coroutine runs.
			/// </summary>
			public PickupCreateEnumerator(UnityEngine.Vector3 OriginalPosition, UnityEngine.GameObject PickupObject, int TypeIndex, Game self_)
			{
				originalPosition = OriginalPosition;
				pickupPrefab = PickupObject;
				pickupTypeIndex = TypeIndex;
				game = self_;
			}
		}
	}
}
