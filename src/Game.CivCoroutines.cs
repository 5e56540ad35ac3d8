/*
 * Runs the game's recurring and one-off coroutines: a once-per-second tick that advances counters,
 * saves, sculpts stone into statues and refreshes raid, crew, trade and purchase UI, plus
 * pause/resume time checks, live name-entry previews, account linking, resource delivery, a rating
 * reward, powerup timing and chest rotation. Each routine is a generator class whose enumerator
 * carries its locals as fields and resumes in MoveNext by `_state`. State 0 is the first step,
 * state 2 resumes after a yield and state 1 means finished. They share the Game instance and the
 * values persisted through Saver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using ChartboostSDK;
using Boo.Lang.Runtime;
using UnityScript.Lang;

public partial class Game : MonoBehaviour
{
	internal sealed partial class TickCivGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// The Game whose counters, UI and saved values the tick updates; it is handed to every
		/// enumerator this generator creates.
		/// </summary>
		internal Game self;

		public TickCivGenerator(Game self_)
		{
			self = self_;
		}

		/// <summary>
		/// Each call builds a new enumerator, so the loop's scratch values never carry over between
		/// separate runs.
		/// </summary>
		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new TickCivEnumerator(self);
		}

		internal sealed partial class TickCivEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Saved statue progress, read fresh every tick before sculpting adds to it.
			/// </summary>
			internal int statueProgress;

			/// <summary>
			/// Stone moved into the statue this tick, capped first by what the statue still needs
			/// and then by the stone actually held.
			/// </summary>
			internal int sculptedStone;

			/// <summary>
			/// Raid cooldown length in seconds, taken from the tuning value every tick.
			/// </summary>
			internal int raidCooldown;

			/// <summary>
			/// Whole seconds since the saved LastRaidTime; when it exceeds raidCooldown the
			/// countdown below goes negative and the raid button unlocks.
			/// </summary>
			internal int secondsSinceRaid;

			internal int cooldownMinutes;

			internal int cooldownSeconds;

			/// <summary>
			/// Seconds part of the countdown as text, padded with a leading zero below 10 so 5
			/// shows as 05.
			/// </summary>
			internal string paddedSeconds;

			internal string rowKey;

			internal IEnumerator rowKeyEnumerator;

			/// <summary>
			/// Scratch copies of button text colours: Color is a struct, so the alpha is changed on
			/// a copy and the copy is assigned back.
			/// </summary>
			internal float enabledCreateAlpha;

			internal Color enabledCreateColor;

			internal float disabledCreateAlpha;

			internal Color disabledCreateColor;

			internal float lockedRaidAlpha;

			internal Color lockedRaidColor;

			internal float readyRaidAlpha;

			internal Color readyRaidColor;

			internal Game game;

			public TickCivEnumerator(Game self_)
			{
				game = self_;
			}

			/// <summary>
			/// One tick: every path ends with a one-second wait, so the timers below count roughly
			/// in seconds.
			/// </summary>
			public override bool MoveNext()
			{
				// Only state 1 ends the loop, and this method only ever yields state 2, so the
				// tick repeats until it is stopped from outside.
				if (_state == 1)
				{
					return false;
				}
				game.TimeSinceLastCrewButton++;
				game.LastConquestBoardUpdate++;
				game.LastCareerBoardUpdate++;
				game.LastCrewChatUpdate++;
				game.ConquestSecondsRemaining--;
				game.AsyncRaidDataGrabCounter++;
				game.AsyncSessionRaidCounter++;
				// Conquest time is floored at zero so the crew display never counts below it.
				if (game.ConquestSecondsRemaining < 0)
				{
					game.ConquestSecondsRemaining = 0;
				}
				game.CrewUpdateConquestSecondsRemaining();
				// A nonzero tuned week that differs from the saved one clears Skulls once and
				// stores the new week, so the reset happens only when the week value changes.
				if (Menus.Tune("TuneConquestWeek") != 0 && Menus.Tune("TuneConquestWeek") != Saver.GetInt("ConquestWeek"))
				{
					Saver.Set("Skulls", 0);
					Saver.SetInt("ConquestWeek", Menus.Tune("TuneConquestWeek"));
				}
				game.ArtifactExcavateCost.text = "-" + Mathf.Round(Menus.Tune("TuneExcavateCost")).ToString();
				// Checked before the increment below, so after a reset the counter reaches 20
				// again 20 ticks later, giving a video cache check about every 20 seconds.
				if (game.RewardedVideoCounter == 20)
				{
					if (!CBExternal.hasRewardedVideo(CBLocation.Quests))
					{
						Chartboost.cacheRewardedVideo(CBLocation.Quests);
					}
					game.RewardedVideoCounter = 0;
					if (game.TimeSinceVideo == -1)
					{
						// A first video delay is drawn between a quarter and a half of the tuned
						// gap; with a gap of 400 that is 100 to 200.
						game.TimeSinceVideo = (int)UnityEngine.Random.Range(Menus.Tune("TuneTimeBetweenVideos") / 4, Menus.Tune("TuneTimeBetweenVideos") / 2);
					}
				}
				game.MasterCounter++;
				game.TimeSinceLastAd++;
				game.RewardedVideoCounter++;
				game.TimeSinceVideo++;
				game.CheckBoosts();
				// Equality makes the end-ad caching fire only on the tick where the counter
				// reaches 60.
				if (game.MasterCounter == 60)
				{
					Game.Menu.CacheEndAds();
				}
				// A new song is chosen whenever the menu music has stopped, unless the player
				// muted it.
				if (!game.MenuMusic.isPlaying && !Saver.GetBoolean("MuteIt"))
				{
					game.PlayNewSong(false);
				}
				game.TimeSinceLastResourceGet++;
				game.SaveCounter++;
				// Camera height and all saved values are written every third tick, about every 3
				// seconds.
				if (game.SaveCounter >= 3)
				{
					Saver.Set("CameraHeight", game.transform.position.y);
					Saver.Save();
					game.SaveCounter = 0;
				}
				if (!Saver.GetBoolean("SculptorPaused"))
				{
					statueProgress = Saver.GetInt("StatueProgress");
					// Sculptors work quadratically: 3 sculptors give 9 stone, cut to 5 if the
					// statue needs only 5 more, then to 4 if only 4 stone is held; progress rises
					// and stone falls by the same amount.
					sculptedStone = (int)Mathf.Clamp(Mathf.Pow(Saver.GetInt("Sculptors"), 2f), 0f, game.StoneRequiredForStatue() - statueProgress);
					sculptedStone = Mathf.Clamp(sculptedStone, 0, Saver.GetInt("Stone"));
					statueProgress += sculptedStone;
					Saver.Set("StatueProgress", statueProgress);
					game.AddStone(-sculptedStone);
				}
				game.UpdateStatues();
				game.tickTraders();
				Saver.Set("TimeSinceStoneReport", Saver.GetInt("TimeSinceStoneReport") + 1);
				// The trade panel and its ads-removed marker are shown only when trade is unlocked
				// and the purchasing service reports ready.
				if (Saver.GetBoolean("UnlockedTrade") && Menus.UnibillIsReady)
				{
					game.TradePanel.gameObject.SetActive(true);
					game.TradeAdsRemoved.SetActive(true);
				}
				else
				{
					game.TradePanel.gameObject.SetActive(false);
					game.TradeAdsRemoved.SetActive(false);
				}
				// Create is enabled only when both crew name and tag are approved and stone covers
				// the piety requirement; disabled text is drawn at quarter opacity.
				if (game.CrewNameApproved && game.CrewTagApproved && Saver.GetInt("Stone") >= game.CrewPietyRequirement)
				{
					game.CrewCreateButton.interactable = true;
					enabledCreateAlpha = 1;
					enabledCreateColor = game.CrewCreateButtonText.color;
					enabledCreateColor.a = enabledCreateAlpha;
					game.CrewCreateButtonText.color = enabledCreateColor;
				}
				else
				{
					game.CrewCreateButton.interactable = false;
					disabledCreateAlpha = 0.25f;
					disabledCreateColor = game.CrewCreateButtonText.color;
					disabledCreateColor.a = disabledCreateAlpha;
					game.CrewCreateButtonText.color = disabledCreateColor;
				}
				// The requirement label turns light red whenever stone is short, independent of
				// the name checks.
				if (Saver.GetInt("Stone") >= game.CrewPietyRequirement)
				{
					game.CrewCreateRequirement.color = game.ResourceValueColor;
				}
				else
				{
					game.CrewCreateRequirement.color = game.LightRed;
				}
				raidCooldown = (int)Menus.Tune("TuneTimeBetweenRaids");
				secondsSinceRaid = (int)DateTime.Now.Subtract(Saver.GetDate("LastRaidTime")).TotalSeconds;
				// Example: cooldown 300 and 125 seconds since the raid leave 175, giving 2 minutes
				// and 55 seconds, shown as 2:55.
				cooldownMinutes = (int)Mathf.Floor((raidCooldown - secondsSinceRaid) / 60);
				cooldownSeconds = (raidCooldown - secondsSinceRaid) % 60;
				paddedSeconds = cooldownSeconds.ToString();
				if (cooldownSeconds < 10)
				{
					paddedSeconds = "0" + cooldownSeconds.ToString();
				}
				// While time remains the button is locked and shows the countdown; once it runs
				// out it reads Raid, and it re-enables only if no raid is running.
				if (raidCooldown - secondsSinceRaid > 0)
				{
					game.OilRaidButtonText.text = cooldownMinutes.ToString() + ":" + paddedSeconds;
					game.OilRaidButton.interactable = false;
					lockedRaidAlpha = 0.4f;
					lockedRaidColor = game.OilRaidButtonText.color;
					lockedRaidColor.a = lockedRaidAlpha;
					game.OilRaidButtonText.color = lockedRaidColor;
				}
				else
				{
					if (!game.RaidActive)
					{
						game.OilRaidButton.interactable = true;
						readyRaidAlpha = 1f;
						readyRaidColor = game.OilRaidButtonText.color;
						readyRaidColor.a = readyRaidAlpha;
						game.OilRaidButtonText.color = readyRaidColor;
					}
					game.OilRaidButtonText.text = Loc.L("Raid").ToUpper();
				}
				game.UpdateArtifactExcavateButton();
				// Every purchase row is refreshed each tick; keys are coerced to strings before
				// indexing Rows.
				rowKeyEnumerator = UnityRuntimeServices.GetEnumerator(game.Rows.Keys);
				while (rowKeyEnumerator.MoveNext())
				{
					object key = rowKeyEnumerator.Current;
					if (!(key is string))
					{
						key = RuntimeServices.Coerce(key, typeof(string));
					}
					rowKey = (string)key;
					game.UpdatePurchaseRow(game.Rows[rowKey]);
					UnityRuntimeServices.Update(rowKeyEnumerator, rowKey);
				}
				// A new async-raid check coroutine is started every tick.
				game.StartCoroutine_Auto(game.CheckAsyncRaid(false));
				// Hands Unity a one-second wait and sets state 2, so the next tick runs this same
				// body again.
				return Yield(2, new WaitForSeconds(1f));
			}
		}
	}

	/// <summary>
	/// On pause it records the time; on resume it checks how long the app was away and, if needed,
	/// re-fetches server time.
	/// </summary>
	public IEnumerator OnApplicationPause(bool pause) { return new OnApplicationPauseGenerator(pause, this).GetEnumerator(); }

	[Serializable]
	internal sealed class OnApplicationPauseGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal bool pause;

		internal Game self;

		public OnApplicationPauseGenerator(bool pause, Game self_)
		{
			this.pause = pause;
			self = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new OnApplicationPauseEnumerator(pause, self);
		}

		[Serializable]
		internal sealed class OnApplicationPauseEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Pause time read back from LPTime; needsVerify is set when that time is missing or
			/// the gap is over 5 seconds.
			/// </summary>
			internal DateTime lastPauseTime;

			internal bool needsVerify;

			internal int secondsAway;

			internal WWW request;

			internal string[] parts;

			/// <summary>
			/// Seconds since 1970-01-01 as returned by the server, converted into Splash.TheTime.
			/// </summary>
			internal int serverSeconds;

			internal DateTime epoch;

			internal bool pause;

			internal Game self;

			public OnApplicationPauseEnumerator(bool pause, Game self_)
			{
				this.pause = pause;
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					// A raid interrupted by pausing or resuming is closed out: example, progress
					// -50 and 60 remaining with a roll of 1.5 give -50 minus 15, so OilStolen is
					// -65, and then the battle ends.
					if (self.RaidActive && Saver.GetBoolean("RaidInProgress"))
					{
						Saver.Set("RaidInProgress", false);
						Saver.Save();
						Game.Menu.Popup("You quit in the middle of a raid");
						self.OilStolen = (int)(Mathf.Clamp(Saver.GetInt("RaidProgress"), -999, 0) - Mathf.Round(Saver.GetInt("RaidRemaining") * UnityEngine.Random.Range(1f, 2f) / 6f));
						self.StartCoroutine_Auto(self.EndBattle());
					}
					lastPauseTime = default(DateTime);
					needsVerify = false;
					// Pausing only stores the current time and finishes; everything after this
					// runs on resume.
					if (pause)
					{
						PlayerPrefs.SetString("LPTime", DateTime.Now.ToString());
						break;
					}
					// An unreadable or missing stored time counts as needing verification.
					if (DateTime.TryParse(PlayerPrefs.GetString("LPTime"), out lastPauseTime))
					{
						secondsAway = (int)DateTime.Now.Subtract(lastPauseTime).TotalSeconds;
						// Abs is used so that a clock moved backwards by more than 5 seconds also
						// triggers a check.
						if (Mathf.Abs(secondsAway) > 5)
						{
							needsVerify = true;
						}
					}
					else
					{
						needsVerify = true;
					}
					// The server is asked only when the game is verified, the kill switch is off
					// and verification is needed; otherwise the routine just finishes.
					if (Splash.Verified && !Splash.VerifyKillSwitch && needsVerify)
					{
						request = new WWW("http://server.example/System/" + App.SystemName + "/firstScriptAndroid.php?" + Settings.DeviceID);
						return Yield(2, request);
					}
					break;
				// Resumes when the request completes; only a reply of exactly two colon-separated
				// parts, with 1 first and an integer second, is accepted.
				case 2:
					if (string.IsNullOrEmpty(request.error))
					{
						parts = Regex.Split(request.text, ":");
						serverSeconds = 0;
						if (parts.Length == 2 && parts[0] == "1" && int.TryParse(parts[1], out serverSeconds))
						{
							epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
							Splash.TheTime = epoch.AddSeconds(serverSeconds);
							MonoBehaviour.print(Splash.TheTime);
							// The current run time is stored alongside the new server time.
							Game.ReVerifySubtraction = (int)Time.time;
						}
						else
						{
							// Any other reply, or a request error, drops to offline mode, clears
							// verification and tells the player.
							Splash.PlayOffline = true;
							Splash.Verified = false;
							if (Settings.Language != "English")
							{
								Game.Menu.Popup(Loc.L("errorServer"));
							}
							else
							{
								Game.Menu.Popup("The server connection has been lost, so the game has switched to offline mode. Please check your internet connection and exit/reopen the app, or continue playing offline with production limits and frozen timers.");
							}
						}
					}
					else
					{
						Splash.PlayOffline = true;
						Splash.Verified = false;
						if (Settings.Language != "English")
						{
							Game.Menu.Popup(Loc.L("errorServer"));
						}
						else
						{
							Game.Menu.Popup("The server connection has been lost, so the game has switched to offline mode. Please check your internet connection and exit/reopen the app, or continue playing offline with production limits and frozen timers.");
						}
					}
					break;
				default:
					return false;
				}
				// Marks the routine finished.
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Updates the name popup every frame while the player types.
	/// </summary>
	public IEnumerator EnteringName() { return new EnteringNameGenerator(this).GetEnumerator(); }

	[Serializable]
	internal sealed class EnteringNameGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal Game self;

		public EnteringNameGenerator(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new EnteringNameEnumerator(self);
		}

		[Serializable]
		internal sealed class EnteringNameEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal Game self;

			public EnteringNameEnumerator(Game self_)
			{
				self = self_;
			}

			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				// A blank field shows a placeholder and keeps confirm disabled; English wraps the
				// text in a sentence, other languages show only the name.
				if (self.PopupNameEntry.text != string.Empty)
				{
					if (Settings.Language == "English")
					{
						self.PopupText.text = "Oh, your name is\n" + self.PopupNameEntryText.text;
					}
					else
					{
						self.PopupText.text = self.PopupNameEntryText.text;
					}
					// Confirm is enabled only for names of 3 or more characters.
					if (self.PopupNameEntryText.text.Length >= 3)
					{
						self.PopupButton2.interactable = true;
					}
					else
					{
						self.PopupButton2.interactable = false;
					}
				}
				else
				{
					if (Settings.Language == "English")
					{
						self.PopupText.text = "Oh, your name is\n" + "...?";
					}
					else
					{
						self.PopupText.text = "...?";
					}
					self.PopupButton2.interactable = false;
				}
				// Yields a default value so Unity resumes this next frame; the loop ends only when
				// stopped from outside.
				return YieldDefault(2);
			}
		}
	}

	/// <summary>
	/// Same per-frame preview as EnteringName, worded for the civ name, with the same 3-character
	/// minimum.
	/// </summary>
	public IEnumerator EnteringCivName() { return new EnteringCivNameGenerator(this).GetEnumerator(); }

	[Serializable]
	internal sealed class EnteringCivNameGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal Game self;

		public EnteringCivNameGenerator(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new EnteringCivNameEnumerator(self);
		}

		[Serializable]
		internal sealed class EnteringCivNameEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal Game self;

			public EnteringCivNameEnumerator(Game self_)
			{
				self = self_;
			}

			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				if (self.PopupNameEntry.text != string.Empty)
				{
					if (Settings.Language == "English")
					{
						self.PopupText.text = "The land of\n" + self.PopupNameEntryText.text;
					}
					else
					{
						self.PopupText.text = self.PopupNameEntryText.text;
					}
					if (self.PopupNameEntryText.text.Length >= 3)
					{
						self.PopupButton2.interactable = true;
					}
					else
					{
						self.PopupButton2.interactable = false;
					}
				}
				else
				{
					if (Settings.Language == "English")
					{
						self.PopupText.text = "The land of\n" + "...?";
					}
					else
					{
						self.PopupText.text = "...?";
					}
					self.PopupButton2.interactable = false;
				}
				return YieldDefault(2);
			}
		}
	}

	/// <summary>
	/// Sends the typed friend code to link this device to an existing civ, then applies the
	/// returned identity.
	/// </summary>
	public IEnumerator CivLinkSubmitExecute() { return new CivLinkSubmitGenerator(this).GetEnumerator(); }

	[Serializable]
	internal sealed class CivLinkSubmitGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal Game self;

		public CivLinkSubmitGenerator(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new CivLinkSubmitEnumerator(self);
		}

		[Serializable]
		internal sealed class CivLinkSubmitEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			internal WWWForm form;

			internal WWW request;

			internal string[] parts;

			internal Game self;

			public CivLinkSubmitEnumerator(Game self_)
			{
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					Game.Menu.LoadingDark(Loc.L("Loading"));
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					form.AddField("CivFriend", self.CivLinkInput.text);
					// The form carries the device ID and the friend code from CivLinkInput.
					request = new WWW("http://server.example/System/CivMiner/LinkAccount.php", form);
					return Yield(2, request);
				case 2:
					if (string.IsNullOrEmpty(request.error))
					{
						MonoBehaviour.print(request.text);
						parts = Regex.Split(request.text, ":");
						// A success reply has six colon-separated parts: part 1 is the civ ID, and
						// parts 2 and 3 are the escaped player and civ names, each applied only
						// when non-empty.
						if (parts.Length == 6 && parts[0] == "1")
						{
							if (Menus.NUnEscapeURL(parts[2]) != string.Empty)
							{
								Menus.SetPlayerName(Menus.NUnEscapeURL(parts[2]));
							}
							if (Menus.NUnEscapeURL(parts[3]) != string.Empty)
							{
								Saver.Set("CivName", Menus.NUnEscapeURL(parts[3]));
							}
							Saver.Set("CivID", parts[1]);
							self.CivLinkMenu.SetActive(false);
							Game.Menu.Achievement("awardLink", 100f);
							// From the tap pane, linking continues into the naming flow with the
							// name popup flagged for launch; elsewhere a completion popup is
							// shown.
							if (self.ActivePane == "tap")
							{
								Saver.Set("LaunchNamePopup", true);
								Saver.Save();
								self.CivNamingAlmostComplete();
							}
							else
							{
								Game.Menu.Popup(self.CivLinkCompleteText(), 1f);
							}
							self.UpdateProfileCivMenus();
						}
						else if (request.text == "-1")
						{
							// A reply of -1 means the code was not found; from the tap pane the
							// popup closes the link flow through CivLinkExit.
							if (Settings.Language == "English")
							{
								if (self.ActivePane == "tap")
								{
									Game.Menu.Popup("This friend code does not exist. You can link your civ later from the Journal menu.", new Action(self.CivLinkExit));
								}
								else
								{
									Game.Menu.Popup("This friend code does not exist. Please make sure this is your code from civcrafter, not civminer");
								}
							}
							else
							{
								Game.Menu.Popup(Loc.L("NoCode"));
							}
						}
						else if (self.ActivePane == "tap")
						{
							// Other replies and network errors show a retry message; only the tap
							// pane closes the link flow afterwards.
							Game.Menu.Popup(Loc.L("Error") + ". " + Loc.L("TryLater"), new Action(self.CivLinkExit));
						}
						else
						{
							Game.Menu.Popup(Loc.L("Error") + ". " + Loc.L("TryLater"));
						}
					}
					else if (self.ActivePane == "tap")
					{
						Game.Menu.Popup(Loc.L("Error") + ". " + Loc.L("TryLater"), new Action(self.CivLinkExit));
					}
					else
					{
						Game.Menu.Popup(Loc.L("Error") + ". " + Loc.L("TryLater"));
					}
					// The loading overlay is hidden on every outcome.
					Menus.LoadingMenu.SetActive(false);
					YieldDefault(1);
					return false;
				default:
					return false;
				}
			}
		}
	}

	/// <summary>
	/// Sends stone and gold amounts to the server for delivery, signed with the stored secret.
	/// </summary>
	public IEnumerator AddStuff(int StoneAmount, int GoldAmount) { return new AddStuffGenerator(StoneAmount, GoldAmount, this).GetEnumerator(); }

	[Serializable]
	internal sealed class AddStuffGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal int stoneAmount;

		internal int goldAmount;

		internal Game self;

		public AddStuffGenerator(int StoneAmount, int GoldAmount, Game self_)
		{
			stoneAmount = StoneAmount;
			goldAmount = GoldAmount;
			self = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new AddStuffEnumerator(stoneAmount, goldAmount, self);
		}

		[Serializable]
		internal sealed class AddStuffEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			internal int stoneId;

			internal int goldId;

			internal WWWForm form;

			internal WWW request;

			internal string[] parts;

			internal int stoneAmount;

			internal int goldAmount;

			internal Game self;

			public AddStuffEnumerator(int StoneAmount, int GoldAmount, Game self_)
			{
				stoneAmount = StoneAmount;
				goldAmount = GoldAmount;
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					Game.Menu.LoadingDark(Loc.L("Loading"));
					// Fixed resource IDs sent with each amount: 1 for stone, 2 for gold.
					stoneId = 1;
					goldId = 2;
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					form.AddField("StuffID", stoneId.ToString());
					form.AddField("StuffAmt", stoneAmount.ToString());
					form.AddField("StuffID2", goldId.ToString());
					form.AddField("StuffAmt2", goldAmount.ToString());
					form.AddField("Secret", Saver.Get("Secret"));
					// The signature mixes hashes of the device ID, the secret and both
					// ID-plus-amount sums; for example gold 10 adds 6 × (2 + 10 + 37) = 294 and
					// stone 50 adds 7 × (1 + 50 + 23) = 518.
					form.AddField("scra", Menus.Hash(Menus.Hash("SALT_PART_1" + Settings.DeviceID + "SALT_PART_2" + 6 * (goldId + goldAmount + 37)) + "SALT_PART_3" + Menus.Hash(Saver.Get("Secret") + "SALT_PART_4" + 7 * (stoneId + stoneAmount + 23) + "SALT_PART_5")));
					request = new WWW("https://server.example/System/CivMiner/AddStuff.php", form);
					return Yield(2, request);
				case 2:
					if (string.IsNullOrEmpty(request.error))
					{
						parts = Regex.Split(request.text, ":");
						// Replies need at least two parts; part 1 is always stored as the new
						// secret for both -1 and 1.
						if (parts.Length >= 2)
						{
							if (parts[0] == "-1")
							{
								Saver.Set("Secret", parts[1]);
								Saver.Save();
								if (Settings.Language == "English")
								{
									Game.Menu.Popup("Delivery failed. Please try again in a few minutes.");
								}
								else
								{
									Game.Menu.Popup(Loc.L("Error") + ". " + Loc.L("TryLater") + ".");
								}
							}
							else if (parts[0] == "1")
							{
								// On success the stored Stone and GoldStored are both set to zero,
								// profile menus are refreshed and the save is written.
								Saver.Set("Secret", parts[1]);
								Saver.Set("Stone", 0);
								Saver.Set("GoldStored", 0);
								self.UpdateProfileCivMenus();
								if (Settings.Language == "English")
								{
									Game.Menu.Popup("Delivery successful! Please fully exit and reopen your CivCrafter game.");
								}
								else
								{
									Game.Menu.Popup(Loc.L("Success"));
								}
								Saver.Save();
							}
							else if (Settings.Language == "English")
							{
								Game.Menu.Popup("Delivery failed. Please try again in a few minutes.");
							}
							else
							{
								Game.Menu.Popup(Loc.L("Error") + ". " + Loc.L("TryLater") + ".");
							}
						}
						else if (Settings.Language == "English")
						{
							Game.Menu.Popup("Delivery failed. Please try again in a few minutes.");
						}
						else
						{
							Game.Menu.Popup(Loc.L("Error") + ". " + Loc.L("TryLater") + ".");
						}
					}
					else if (Settings.Language == "English")
					{
						Game.Menu.Popup("Delivery failed. Please try again in a few minutes.");
					}
					else
					{
						Game.Menu.Popup(Loc.L("Error") + ". " + Loc.L("TryLater") + ".");
					}
					// The loading overlay is hidden after every outcome, including network errors.
					Menus.LoadingMenu.SetActive(false);
					YieldDefault(1);
					return false;
				default:
					return false;
				}
			}
		}
	}

	/// <summary>
	/// Grants 20 currency the first time only, because HasShared is set afterwards; then it waits
	/// one frame before hiding the rate row.
	/// </summary>
	[Serializable]
	internal sealed class RatedAppGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal Game self;

		public RatedAppGenerator(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new RatedAppEnumerator(self);
		}

		[Serializable]
		internal sealed class RatedAppEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal Game self;

			public RatedAppEnumerator(Game self_)
			{
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					if (!Saver.GetBoolean("HasShared"))
					{
						self.AddCurrency(20);
					}
					Saver.Set("HasShared", true);
					Saver.Save();
					// Yields once; the next step hides the TradeRate row and ends the routine.
					return YieldDefault(2);
				case 2:
					self.Rows["TradeRate"].Row.SetActive(false);
					YieldDefault(1);
					return false;
				default:
					return false;
				}
			}
		}
	}

	/// <summary>
	/// Spends one boost of the given index and keeps it active while its button fill animates for
	/// 15 seconds.
	/// </summary>
	[Serializable]
	internal sealed class PowerupUseGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal int index;

		internal Game self;

		public PowerupUseGenerator(int Index, Game self_)
		{
			index = Index;
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new PowerupUseEnumerator(index, self);
		}

		[Serializable]
		internal sealed class PowerupUseEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal float duration;

			internal float elapsed;

			internal int index;

			internal Game self;

			public PowerupUseEnumerator(int Index, Game self_)
			{
				index = Index;
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					// The boost count is reduced and the boost is marked active before the timer
					// starts.
					Saver.Set("Boosts" + index, Saver.GetInt("Boosts" + index) - 1);
					self.PowerupsActive[index] = true;
					self.CheckBoosts();
					duration = 15f;
					// Index 3 records the use time and gets zero duration, so it deactivates in
					// this same step; other indexes play a sound and record the time 15 seconds
					// ahead.
					if (index == 3)
					{
						Saver.Set("BoostUsed" + index, DateTime.Now.ToString());
					}
					else
					{
						self.BoostUsedSource.Play();
						Saver.Set("BoostUsed" + index, DateTime.Now.AddSeconds(duration).ToString());
					}
					Saver.Save();
					if (index == 3)
					{
						duration = 0f;
					}
					elapsed = 0f;
					break;
				case 2:
					// Each resumed frame adds that frame's duration to elapsed.
					elapsed += Time.deltaTime;
					break;
				default:
					return false;
				}
				if (elapsed < duration)
				{
					// Fill tracks the fraction of time passed: after 6 of 15 seconds it is 0.4.
					self.PowerupButtonImages[index].fillAmount = Mathf.Lerp(0f, 1f, elapsed / duration);
					return YieldDefault(2);
				}
				// When time is up the boost is marked inactive and the boost state is rechecked.
				self.PowerupsActive[index] = false;
				self.CheckBoosts();
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Starts the chest rotation coroutine on this Game.
	/// </summary>
	public IEnumerator RotateVideoChest() { return new RotateVideoChestGenerator(this).GetEnumerator(); }

	[Serializable]
	internal sealed partial class RotateVideoChestGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal Game game;

		public RotateVideoChestGenerator(Game self_)
		{
			game = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new RotateVideoChestEnumerator(game);
		}

		[Serializable]
		internal sealed partial class RotateVideoChestEnumerator : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Rotation axis and gem round counters, stored on the enumerator between frames.
			/// </summary>
			internal Vector3 spinAxis;

			internal int gemRound;

			internal int gemRoundCount;

			internal Game game;

			public RotateVideoChestEnumerator(Game self_)
			{
				game = self_;
			}
		}
	}
}
