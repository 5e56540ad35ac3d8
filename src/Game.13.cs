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
	internal sealed partial class ac : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal Game self;

		public ac(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new ad(self);
		}

		internal sealed partial class ad : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal int na;

			internal int nb;

			internal int nc;

			internal int nd;

			internal int ne;

			internal int nf;

			internal string ng;

			internal string nh;

			internal IEnumerator ni;

			internal float nj;

			internal Color nk;

			internal float nl;

			internal Color nm;

			internal float nn;

			internal Color no;

			internal float np;

			internal Color nq;

			internal Game nr;

			public ad(Game self_)
			{
				nr = self_;
			}

			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				nr.TimeSinceLastCrewButton++;
				nr.LastConquestBoardUpdate++;
				nr.LastCareerBoardUpdate++;
				nr.LastCrewChatUpdate++;
				nr.ConquestSecondsRemaining--;
				nr.AsyncRaidDataGrabCounter++;
				nr.AsyncSessionRaidCounter++;
				if (nr.ConquestSecondsRemaining < 0)
				{
					nr.ConquestSecondsRemaining = 0;
				}
				nr.CrewUpdateConquestSecondsRemaining();
				if (Menus.Tune("TuneConquestWeek") != 0 && Menus.Tune("TuneConquestWeek") != Saver.GetInt("ConquestWeek"))
				{
					Saver.Set("Skulls", 0);
					Saver.SetInt("ConquestWeek", Menus.Tune("TuneConquestWeek"));
				}
				nr.ArtifactExcavateCost.text = "-" + Mathf.Round(Menus.Tune("TuneExcavateCost")).ToString();
				if (nr.RewardedVideoCounter == 20)
				{
					if (!CBExternal.hasRewardedVideo(CBLocation.Quests))
					{
						Chartboost.cacheRewardedVideo(CBLocation.Quests);
					}
					nr.RewardedVideoCounter = 0;
					if (nr.TimeSinceVideo == -1)
					{
						nr.TimeSinceVideo = (int)UnityEngine.Random.Range(Menus.Tune("TuneTimeBetweenVideos") / 4, Menus.Tune("TuneTimeBetweenVideos") / 2);
					}
				}
				nr.MasterCounter++;
				nr.TimeSinceLastAd++;
				nr.RewardedVideoCounter++;
				nr.TimeSinceVideo++;
				nr.CheckBoosts();
				if (nr.MasterCounter == 60)
				{
					Game.Menu.CacheEndAds();
				}
				if (!nr.MenuMusic.isPlaying && !Saver.GetBoolean("MuteIt"))
				{
					nr.PlayNewSong(false);
				}
				nr.TimeSinceLastResourceGet++;
				nr.SaveCounter++;
				if (nr.SaveCounter >= 3)
				{
					Saver.Set("CameraHeight", nr.transform.position.y);
					Saver.Save();
					nr.SaveCounter = 0;
				}
				if (!Saver.GetBoolean("SculptorPaused"))
				{
					na = Saver.GetInt("StatueProgress");
					nb = (int)Mathf.Clamp(Mathf.Pow(Saver.GetInt("Sculptors"), 2f), 0f, nr.StoneRequiredForStatue() - na);
					nb = Mathf.Clamp(nb, 0, Saver.GetInt("Stone"));
					na += nb;
					Saver.Set("StatueProgress", na);
					nr.AddStone(-nb);
				}
				nr.UpdateStatues();
				nr.tickTraders();
				Saver.Set("TimeSinceStoneReport", Saver.GetInt("TimeSinceStoneReport") + 1);
				if (Saver.GetBoolean("UnlockedTrade") && Menus.UnibillIsReady)
				{
					nr.TradePanel.gameObject.SetActive(true);
					nr.TradeAdsRemoved.SetActive(true);
				}
				else
				{
					nr.TradePanel.gameObject.SetActive(false);
					nr.TradeAdsRemoved.SetActive(false);
				}
				if (nr.CrewNameApproved && nr.CrewTagApproved && Saver.GetInt("Stone") >= nr.CrewPietyRequirement)
				{
					nr.CrewCreateButton.interactable = true;
					nj = 1;
					nk = nr.CrewCreateButtonText.color;
					nk.a = nj;
					nr.CrewCreateButtonText.color = nk;
				}
				else
				{
					nr.CrewCreateButton.interactable = false;
					nl = 0.25f;
					nm = nr.CrewCreateButtonText.color;
					nm.a = nl;
					nr.CrewCreateButtonText.color = nm;
				}
				if (Saver.GetInt("Stone") >= nr.CrewPietyRequirement)
				{
					nr.CrewCreateRequirement.color = nr.ResourceValueColor;
				}
				else
				{
					nr.CrewCreateRequirement.color = nr.LightRed;
				}
				nc = (int)Menus.Tune("TuneTimeBetweenRaids");
				nd = (int)DateTime.Now.Subtract(Saver.GetDate("LastRaidTime")).TotalSeconds;
				ne = (int)Mathf.Floor((nc - nd) / 60);
				nf = (nc - nd) % 60;
				ng = nf.ToString();
				if (nf < 10)
				{
					ng = "0" + nf.ToString();
				}
				if (nc - nd > 0)
				{
					nr.OilRaidButtonText.text = ne.ToString() + ":" + ng;
					nr.OilRaidButton.interactable = false;
					nn = 0.4f;
					no = nr.OilRaidButtonText.color;
					no.a = nn;
					nr.OilRaidButtonText.color = no;
				}
				else
				{
					if (!nr.RaidActive)
					{
						nr.OilRaidButton.interactable = true;
						np = 1f;
						nq = nr.OilRaidButtonText.color;
						nq.a = np;
						nr.OilRaidButtonText.color = nq;
					}
					nr.OilRaidButtonText.text = Loc.L("Raid").ToUpper();
				}
				nr.UpdateArtifactExcavateButton();
				ni = UnityRuntimeServices.GetEnumerator(nr.Rows.Keys);
				while (ni.MoveNext())
				{
					object key = ni.Current;
					if (!(key is string))
					{
						key = RuntimeServices.Coerce(key, typeof(string));
					}
					nh = (string)key;
					nr.UpdatePurchaseRow(nr.Rows[nh]);
					UnityRuntimeServices.Update(ni, nh);
				}
				nr.StartCoroutine_Auto(nr.CheckAsyncRaid(false));
				return Yield(2, new WaitForSeconds(1f));
			}
		}
	}

	public IEnumerator OnApplicationPause(bool pause) { return new ae(pause, this).GetEnumerator(); }

	[Serializable]
	internal sealed class ae : Boo.Lang.GenericGenerator<WWW>
	{
		internal bool pause;

		internal Game self;

		public ae(bool pause, Game self_)
		{
			this.pause = pause;
			self = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new af(pause, self);
		}

		[Serializable]
		internal sealed class af : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			internal DateTime lastPauseTime;

			internal bool needsVerify;

			internal int secondsAway;

			internal WWW request;

			internal string[] parts;

			internal int serverSeconds;

			internal DateTime epoch;

			internal bool pause;

			internal Game self;

			public af(bool pause, Game self_)
			{
				this.pause = pause;
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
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
					if (pause)
					{
						PlayerPrefs.SetString("LPTime", DateTime.Now.ToString());
						break;
					}
					if (DateTime.TryParse(PlayerPrefs.GetString("LPTime"), out lastPauseTime))
					{
						secondsAway = (int)DateTime.Now.Subtract(lastPauseTime).TotalSeconds;
						if (Mathf.Abs(secondsAway) > 5)
						{
							needsVerify = true;
						}
					}
					else
					{
						needsVerify = true;
					}
					if (Splash.Verified && !Splash.VerifyKillSwitch && needsVerify)
					{
						request = new WWW("http://server.example/System/" + App.SystemName + "/firstScriptAndroid.php?" + Settings.DeviceID);
						return Yield(2, request);
					}
					break;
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
							Game.ReVerifySubtraction = (int)Time.time;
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
				YieldDefault(1);
				return false;
			}
		}
	}

	public IEnumerator EnteringName() { return new ag(this).GetEnumerator(); }

	[Serializable]
	internal sealed class ag : Boo.Lang.GenericGenerator<object>
	{
		internal Game self;

		public ag(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new ah(self);
		}

		[Serializable]
		internal sealed class ah : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal Game self;

			public ah(Game self_)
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
						self.PopupText.text = "Oh, your name is\n" + self.PopupNameEntryText.text;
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
						self.PopupText.text = "Oh, your name is\n" + "...?";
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

	public IEnumerator EnteringCivName() { return new ai(this).GetEnumerator(); }

	[Serializable]
	internal sealed class ai : Boo.Lang.GenericGenerator<object>
	{
		internal Game self;

		public ai(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new aj(self);
		}

		[Serializable]
		internal sealed class aj : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal Game self;

			public aj(Game self_)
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

	public IEnumerator CivLinkSubmitExecute() { return new ak(this).GetEnumerator(); }

	[Serializable]
	internal sealed class ak : Boo.Lang.GenericGenerator<WWW>
	{
		internal Game self;

		public ak(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new al(self);
		}

		[Serializable]
		internal sealed class al : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			internal WWWForm form;

			internal WWW request;

			internal string[] parts;

			internal Game self;

			public al(Game self_)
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
					request = new WWW("http://server.example/System/CivMiner/LinkAccount.php", form);
					return Yield(2, request);
				case 2:
					if (string.IsNullOrEmpty(request.error))
					{
						MonoBehaviour.print(request.text);
						parts = Regex.Split(request.text, ":");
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
					Menus.LoadingMenu.SetActive(false);
					YieldDefault(1);
					return false;
				default:
					return false;
				}
			}
		}
	}

	public IEnumerator AddStuff(int StoneAmount, int GoldAmount) { return new am(StoneAmount, GoldAmount, this).GetEnumerator(); }

	[Serializable]
	internal sealed class am : Boo.Lang.GenericGenerator<WWW>
	{
		internal int stoneAmount;

		internal int goldAmount;

		internal Game self;

		public am(int StoneAmount, int GoldAmount, Game self_)
		{
			stoneAmount = StoneAmount;
			goldAmount = GoldAmount;
			self = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new an(stoneAmount, goldAmount, self);
		}

		[Serializable]
		internal sealed class an : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator
		{
			internal int stoneId;

			internal int goldId;

			internal WWWForm form;

			internal WWW request;

			internal string[] parts;

			internal int stoneAmount;

			internal int goldAmount;

			internal Game self;

			public an(int StoneAmount, int GoldAmount, Game self_)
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
					stoneId = 1;
					goldId = 2;
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					form.AddField("StuffID", stoneId.ToString());
					form.AddField("StuffAmt", stoneAmount.ToString());
					form.AddField("StuffID2", goldId.ToString());
					form.AddField("StuffAmt2", goldAmount.ToString());
					form.AddField("Secret", Saver.Get("Secret"));
					form.AddField("scra", Menus.Hash(Menus.Hash("SALT_PART_1" + Settings.DeviceID + "SALT_PART_2" + 6 * (goldId + goldAmount + 37)) + "SALT_PART_3" + Menus.Hash(Saver.Get("Secret") + "SALT_PART_4" + 7 * (stoneId + stoneAmount + 23) + "SALT_PART_5")));
					request = new WWW("https://server.example/System/CivMiner/AddStuff.php", form);
					return Yield(2, request);
				case 2:
					if (string.IsNullOrEmpty(request.error))
					{
						parts = Regex.Split(request.text, ":");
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
					Menus.LoadingMenu.SetActive(false);
					YieldDefault(1);
					return false;
				default:
					return false;
				}
			}
		}
	}

	[Serializable]
	internal sealed class ao : Boo.Lang.GenericGenerator<object>
	{
		internal Game self;

		public ao(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new ap(self);
		}

		[Serializable]
		internal sealed class ap : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal Game self;

			public ap(Game self_)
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

	[Serializable]
	internal sealed class aq : Boo.Lang.GenericGenerator<object>
	{
		internal int index;

		internal Game self;

		public aq(int Index, Game self_)
		{
			index = Index;
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new ar(index, self);
		}

		[Serializable]
		internal sealed class ar : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal float duration;

			internal float elapsed;

			internal int index;

			internal Game self;

			public ar(int Index, Game self_)
			{
				index = Index;
				self = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 0:
					Saver.Set("Boosts" + index, Saver.GetInt("Boosts" + index) - 1);
					self.PowerupsActive[index] = true;
					self.CheckBoosts();
					duration = 15f;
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
					elapsed += Time.deltaTime;
					break;
				default:
					return false;
				}
				if (elapsed < duration)
				{
					self.PowerupButtonImages[index].fillAmount = Mathf.Lerp(0f, 1f, elapsed / duration);
					return YieldDefault(2);
				}
				self.PowerupsActive[index] = false;
				self.CheckBoosts();
				YieldDefault(1);
				return false;
			}
		}
	}

	public IEnumerator RotateVideoChest() { return new at(this).GetEnumerator(); }

	[Serializable]
	internal sealed partial class at : Boo.Lang.GenericGenerator<object>
	{
		internal Game ph;

		public at(Game self_)
		{
			ph = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new au(ph);
		}

		[Serializable]
		internal sealed partial class au : Boo.Lang.GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal Vector3 pi;

			internal int pj;

			internal int pk;

			internal Game pl;

			public au(Game self_)
			{
				pl = self_;
			}
		}
	}
}
