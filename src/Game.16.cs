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
	internal sealed partial class de : GenericGenerator<WaitForSeconds>
	{
		internal Game self_;

		public de(Game self_)
		{
			this.self_ = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new df(self_);
		}

		internal sealed partial class df : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int yn;
			internal bool yo;
			internal int yp;
			internal int yq;
			internal Vector3 yr;
			internal string yt;
			internal Vector3 yu;
			internal float yv;
			internal float yw;
			internal float yx;
			internal Vector2 yy;
			internal float yz;
			internal Vector3 za;
			internal Vector3 zb;
			internal Quaternion zc;
			internal Quaternion zd;
			internal float ze;
			internal bool zf;
			internal float zg;
			internal Vector3 zh;
			internal int zi;
			internal Vector3[] zj;
			internal int zk;
			internal float zl;
			internal Vector3 zm;
			internal float zn;
			internal Vector3 zo;
			internal float zp;
			internal Vector3 zq;
			internal float zr;
			internal Vector3 zs;
			internal float zt;
			internal Vector3 zu;
			internal Game zv;

			public df(Game self_)
			{
				zv = self_;
			}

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
					yn++;
					break;
				case 3:
					zv.StartCoroutine_Auto(zv.BossNameSequence());
					return Yield(4, new WaitForSeconds(1.5f));
				case 4:
					yu = default(Vector3);
					yv = 0f;
					yw = 1f;
					yx = 0f;
					yy = default(Vector2);
					yz = 2f;
					za = default(Vector3);
					zb = zv.Boss.transform.position;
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
					zv.AddCombo(0);
					Saver.Set("InBossFight", true);
					Saver.Save();
					zv.AtBoss = true;
					zv.TapDigMenu.SetActive(false);
					zv.TapCombo.gameObject.SetActive(false);
					zv.TapPowerupsMenu.SetActive(false);
					if (zv.PreviousLevel == 1)
					{
						zv.BossHealth = 50;
						zv.BossQuitButton.SetActive(false);
					}
					else
					{
						zv.BossHealth = Menus.Tune("TuneBossHealthBase") + Menus.Tune("TuneBossHealthScalar") * Mathf.Pow(zv.PreviousLevel, Menus.Tune("TuneBossHealthPower"));
						print(Menus.Tune("TuneBossHealthBase"));
						print(Menus.Tune("TuneBossHealthScalar"));
						print(zv.PreviousLevel);
						print(Mathf.Pow(zv.PreviousLevel, Menus.Tune("TuneBossHealthPower")));
						print(zv.BossHealth);
						if (Settings.Quality <= 4)
						{
							zv.BossHealth = zv.BossHealth * Menus.Tune("TuneLowQualBossScalar");
						}
						zv.BossQuitButton.SetActive(true);
					}
					zv.BossHealthTotal = zv.BossHealth;
					zv.AllowBossAttack = false;
					zv.paneSelect("tap");
					zv.TapPaneButton.interactable = false;
					zv.PopulationPaneButton.interactable = false;
					zv.BuildingsPaneButton.interactable = false;
					zv.UpgradesPaneButton.interactable = false;
					zv.ConquestPaneButton.interactable = false;
					zv.TradePaneButton.interactable = false;
					zv.CrewPaneButton.interactable = false;
					zv.ProfilePaneButton.interactable = false;
					zv.BossMat.mainTexture = (Texture)zv.BossTextures[(zv.PreviousLevel - 1) % zv.BossTextures.Length];
					zv.StartCoroutine_Auto(zv.ShakeCam());
					zv.BossCount = 99;
					zv.StartCoroutine_Auto(Menu.FadeAudio(zv.MenuMusic, 0f, 1f));
					zv.AudioCaveIn.volume = 0f;
					zv.AudioCaveIn.Play();
					zv.StartCoroutine_Auto(Menu.FadeAudio(zv.AudioCaveIn, 0.8f, 1f));
					yn = (int)(Mathf.Ceil(zv.transform.position.y) - RenderSettings.fogEndDistance);
					break;
				}

				if (fighting)
				{
					if (zv.BossHealth > 0 && zv.BossCount > 0)
					{
						yx += Time.deltaTime * yw;
						if (yx > yv)
						{
							yv = UnityEngine.Random.Range(0.3f, 2f);
							yu = new Vector3(UnityEngine.Random.Range(-0.7f, 0.7f), UnityEngine.Random.Range(-2f, 0.5f), UnityEngine.Random.Range(-1.2f, 1.2f));
							yw = UnityEngine.Random.Range(1f, 6f);
							yx = 0f;
						}
						za = Vector3.Lerp(za, yu, Time.deltaTime * 4f);
						zn = Mathf.Lerp(zv.Boss.transform.position.x, za.x + zv.transform.position.x, Time.deltaTime * 4f);
						zo = zv.Boss.transform.position;
						zo.x = zn;
						zv.Boss.transform.position = zo;
						zp = Mathf.Lerp(zv.Boss.transform.position.z, za.z + zv.transform.position.z, Time.deltaTime * 4f);
						zq = zv.Boss.transform.position;
						zq.z = zp;
						zv.Boss.transform.position = zq;
						zr = Mathf.Lerp(zv.Boss.transform.position.y, zv.transform.position.y - 1.5f + za.y, Time.deltaTime * 4f);
						zs = zv.Boss.transform.position;
						zs.y = zr;
						zv.Boss.transform.position = zs;
						zc = zv.Boss.transform.rotation;
						zv.Boss.transform.LookAt(Vector3.Lerp(yu, zv.transform.position, 0.5f), -zv.transform.up);
						zd = zv.Boss.transform.rotation;
						zv.Boss.transform.rotation = Quaternion.Lerp(zc, zv.Boss.transform.rotation, Time.deltaTime * 2.5f);
						zb = Vector3.Lerp(zb, new Vector3((zv.Boss.transform.position.x + zv.transform.position.x) / 2f, zv.Boss.transform.position.y, (zv.Boss.transform.position.z + zv.transform.position.z) / 2f), Time.deltaTime * 2f);
						zv.CameraLookAt(zb);
						return YieldDefault(5);
					}
					zv.StartCoroutine_Auto(Menu.FadeAudio(zv.BossMusic, 0f, 1f));
					zv.BossRoar.clip = zv.BossClips[UnityEngine.Random.Range(0, zv.BossClips.Length)];
					zv.BossRoar.Play();
					Saver.Set("InBossFight", false);
					Saver.Save();
					zv.CameraLookFactor = 1f;
					ze = zv.CameraSwayFactor;
					zv.CameraLookAngle(new Vector3(90f, 0f, 0f));
					zv.paneSelect("tap");
					if (zv.BossHealth > 0)
					{
						zv.AudioCrash.Play();
						return Yield(6, new WaitForSeconds(2f));
					}
					startSinking = true;
				}

				if (startSinking)
				{
					yx = 0f;
					zf = false;
					zg = 0.1f;
					zh = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
					sinking = true;
				}

				if (sinking)
				{
					if (yx < 5f)
					{
						zv.CameraSwayFactor = Mathf.Lerp(ze, 0f, yx);
						if (!zf && yx > 2.5f)
						{
							zf = true;
							if (!Saver.GetBoolean("MuteIt"))
							{
								zv.StartCoroutine_Auto(Menu.FadeAudio(zv.MenuMusic, 1f, 1f));
							}
						}
						zg += Time.deltaTime * 1.5f;
						yx += Time.deltaTime;
						zt = zv.Boss.transform.position.y - zg * Time.deltaTime * 10f;
						zu = zv.Boss.transform.position;
						zu.y = zt;
						zv.Boss.transform.position = zu;
						zv.Boss.transform.Rotate(zh * Time.deltaTime * 50f);
						return YieldDefault(7);
					}
					zv.Boss.SetActive(false);
					YieldDefault(1);
					return false;
				}

				while (yn < Mathf.Ceil(zv.transform.position.y) - (Game.MinimumDistanceFromBarrier - 1))
				{
					yo = false;
					for (yp = Game.ReqXStart - 1; yp <= Game.ReqXEnd + 1; yp++)
					{
						for (yq = Game.ReqZStart - 1; yq <= Game.ReqZEnd + 1; yq++)
						{
							if (Game.TargetDictionary.ContainsKey(new VoxPos((float)yp, (float)yn, (float)yq)))
							{
								yo = true;
								yr = new Vector3(yp, yn, yq);
								Blocks.SetLighting(yr, true);
								zv.StartCoroutine_Auto(zv.DropBlock(Game.TargetDictionary[new VoxPos(yr)].Obj.transform));
								Game.TargetDictionary.Remove(new VoxPos(yr));
								zi = 0;
								zj = Blocks.dir;
								zk = zj.Length;
								for (; zi < zk; zi++)
								{
									Blocks.SetLighting(yr + zj[zi]);
								}
								zv.DestroyedBlockList.Add(yr);
							}
						}
					}
					if (yo)
					{
						return Yield(2, new WaitForSeconds(0.25f));
					}
					yn++;
				}

				zv.StartCoroutine_Auto(Menu.FadeAudio(zv.AudioCaveIn, 0f, 1f));
				zv.BossRoar.clip = zv.BossClips[UnityEngine.Random.Range(0, zv.BossClips.Length)];
				zv.BossRoar.Play();
				yt = string.Empty;
				for (Game.i = 0; Game.i < zv.DestroyedBlockList.Count; Game.i++)
				{
					if (yt != string.Empty)
					{
						yt = RuntimeServices.op_Addition(yt, ";");
					}
					yt = RuntimeServices.op_Addition(yt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(zv.DestroyedBlockList[Game.i].x.ToString(), ","), zv.DestroyedBlockList[Game.i].y.ToString()), ","), zv.DestroyedBlockList[Game.i].z.ToString()));
				}
				Saver.Set("DestroyedBlockList", yt);
				zv.Boss.transform.position = zv.transform.position;
				zl = zv.transform.position.y - 21f;
				zm = zv.Boss.transform.position;
				zm.y = zl;
				zv.Boss.transform.position = zm;
				zv.Boss.SetActive(true);
				zv.Boss.transform.LookAt(zv.transform.position);
				zv.CameraSwaySpeed = 15f;
				zv.CameraLookFactor = 1f;
				zv.CameraSwayFactor = 1.5f;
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

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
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
				time += Time.deltaTime * 4f;
				for (index = 0; index < images.Length; index++)
				{
					if (images[index].gameObject.activeInHierarchy)
					{
						alpha = Mathf.Abs(Mathf.Sin(time));
						color = images[index].color;
						color.a = alpha;
						images[index].color = color;
						images[index].transform.localScale = Vector3.one * (Mathf.Abs(Mathf.Sin(time)) * 0.7f + 0.5f);
					}
				}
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

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					if (string.IsNullOrEmpty(request.error))
					{
						raidData = Regex.Split(request.text, "`");
						if (raidData.Length == 5)
						{
							self_.ClearRaidNotification();
							delaySeconds = (int)(UnityEngine.Random.Range(86400, 259200) * Menus.Tune("TuneAsyncRaidNotification"));
							Saver.Set("NextRaidData", request.text);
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
								self_.ResetAsyncRaid();
							}
						}
						else
						{
							self_.ResetAsyncRaid();
						}
						YieldDefault(1);
						return false;
					}
					grabInterval = 45;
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
					if (Saver.Get("CivID") != string.Empty)
					{
						self_.CrewOutCategoryTabs[2].gameObject.SetActive(true);
					}
					else
					{
						self_.CrewOutCategoryTabs[2].gameObject.SetActive(false);
					}
					self_.CrewRow.SetActive(false);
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
					hash = Menus.Hash(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Menus.Hash(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SALT_PLACEHOLDER_1", Settings.DeviceID), "SALT_PLACEHOLDER_2"), artString)), "SALT_PLACEHOLDER_3"), Menus.Hash(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Menus.NEscapeURL(Menus.PlayerName), "SALT_PLACEHOLDER_4"), (object)(3 * (SkullsEarned + TrophiesEarned + 7 + self_.DepthLevel()))), Saver.Get("Secret")))));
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
