/*
 * Drives the tool-selection panel and several collection screens. ShowTool takes a tool, upgrade
 * and condition index and stores them as the "visible" selection. It renders the textures and a
 * power breakdown, and enables grid buttons around the highest values saved in Saver. If the
 * selection is already owned, ShowTool saves it as the active tool; otherwise it stores a ruby
 * cost, which ToolUnlock charges before saving the new highest value and calling ShowTool again.
 * Tool power is a tuned power curve over one flattened index, split into base, upgrade and
 * condition parts and multiplied by artifact and statue boosts, with ToolPowerSaved caching the
 * active tool's value. The remaining methods build stone buttons, switch stone and artifact tabs,
 * and shade artifact models by ownership.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public partial class Game : MonoBehaviour
{
	public virtual void ShowTool(int ActiveTool, int ActiveToolType, int ActiveToolCondition)
	{
		// The visible selection is kept in fields so ToolUnlock can buy exactly what is on screen
		// without taking arguments.
		ToolVisible = ActiveTool;
		ToolTypeVisible = ActiveToolType;
		ToolConditionVisible = ActiveToolCondition;
		// Hides the ore marker that FlashToolButton parents under a button, so it does not linger
		// on a previous selection.
		StopCoroutine("FlashToolButton");
		ToolUpgradeOreNotification.SetActive(false);
		// Type and condition indices are clamped before the texture lookups; the red material
		// reuses the condition texture chosen for the blue one.
		ToolMaterial.mainTexture = ((Texture)ToolTextures[Mathf.Clamp(ActiveToolType, 0, ((Array)ToolTypes).Length - 1)]);
		ToolBlueMat.mainTexture = ((Texture)ToolStrengthTextures[Mathf.Clamp(ActiveToolCondition, 0, ((Array)ToolStrengthTextures).Length - 1)]);
		ToolRedMat.mainTexture = ToolBlueMat.mainTexture;
		// Builds a five-line rich-text breakdown (condition bonus, upgrade bonus, base power,
		// statue percent, artifact percent), each to one decimal. Only the condition name is
		// clamped, so ActiveTool and ActiveToolType must already lie within ToolNames and
		// ToolTypes.
		ToolPowerTitles.text = string.Concat(new object[]
		{
			string.Concat(new object[]
			{
				string.Concat(new object[]
				{
					string.Concat(new object[]
					{
						string.Concat(new object[]
						{
							string.Concat(new object[]
							{
								string.Concat(new object[]
								{
									string.Concat(new object[]
									{
										string.Concat(new object[]
										{
											string.Concat(new object[]
											{
												string.Concat(new object[]
												{
													string.Concat(new object[]
													{
														string.Concat(new object[]
														{
															string.Concat(new object[]
															{
																string.Concat(new object[]
																{
																	string.Concat(new object[]
																	{
																		string.Concat(new object[]
																		{
																			string.Concat(new object[]
																			{
																				string.Concat(new object[]
																				{
																					string.Concat(new object[]
																					{
																						string.Concat(new object[]
																						{
																							ToolConditions[Mathf.Clamp(ActiveToolCondition, 0, ((Array)ToolConditions).Length - 1)].ToUpper(),
																							": <b>+"
																						}),
																						ToolConditionPower(ActiveTool, ActiveToolType, ActiveToolCondition).ToString("F1")
																					}),
																					"</b>\n"
																				}),
																				ToolTypes[ActiveToolType].ToUpper()
																			}),
																			": <b>+"
																		}),
																		ToolUpgradePower(ActiveTool, ActiveToolType).ToString("F1")
																	}),
																	"</b>\n"
																}),
																ToolNames[ActiveTool].ToUpper()
															}),
															": <b>"
														}),
														ToolBasePower(ActiveTool).ToString("F1")
													}),
													"</b>\n"
												}),
												Loc.L("Statues")
											}),
											": <b>+"
										}),
										(ToolStatuesPercentageBoost() * 100).ToString("F1")
									}),
									"%</b>\n"
								}),
								Loc.L("Artifacts")
							}),
							": <b>+"
						}),
						(ToolArtifactPercentageBoost() * 100).ToString("F1")
					}),
					"%</b>\n"
				})
			})
		});
		// The total comes from ToolPower, which multiplies the summed flat parts by (1 +
		// artifact)(1 + statue), so with any boost it is larger than the three flat lines added
		// up.
		ToolPowerTotal.text = ToolPower(ActiveTool, ActiveToolType, ActiveToolCondition).ToString("F1");
		// Condition buttons are clickable only at the highest saved condition h for this tool and
		// upgrade and at h + 1, the next one to buy. For example, with h = 2, buttons 2 and 3 are
		// live and the rest have their text dimmed to alpha 0.3.
		for (i = 0; i < ((Array)ToolConditionButtons).Length; i++)
		{
			float buttonAlpha = 1f;
			// Every button image is reset to white first; the branches below darken only the
			// selected one.
			Color buttonColor = ((Graphic)((Selectable)ToolConditionButtons[i]).image).color;
			buttonColor.a = buttonAlpha;
			((Graphic)((Selectable)ToolConditionButtons[i]).image).color = buttonColor;
			((Graphic)((Selectable)ToolConditionButtons[i]).image).color = Color.white;
			if (i == ToolHighestCondition(ActiveTool, ActiveToolType) || i == ToolHighestCondition(ActiveTool, ActiveToolType) + 1)
			{
				// When the tool or upgrade itself is not owned yet, the h + 1 condition stays
				// locked, so a condition cannot be bought before its tool and upgrade.
				if (ActiveTool > ToolHighest() || ActiveToolType > ToolHighestUpgrade(ActiveTool))
				{
					if (i == ToolHighestCondition(ActiveTool, ActiveToolType) + 1)
					{
						((Selectable)ToolConditionButtons[i]).interactable = false;
						float dimAlpha = 0.3f;
						Color dimColor = ((Graphic)ToolConditionTexts[i]).color;
						dimColor.a = dimAlpha;
						((Graphic)ToolConditionTexts[i]).color = dimColor;
						// Skips the re-enable code below, leaving this button disabled and dimmed.
						continue;
					}
				}
				((Selectable)ToolConditionButtons[i]).interactable = true;
				// The currently shown choice is marked by a dark grey (0.3) image.
				if (i == ActiveToolCondition)
				{
					((Graphic)((Selectable)ToolConditionButtons[i]).image).color = new Color(0.3f, 0.3f, 0.3f);
				}
				else
				{
					((Graphic)((Selectable)ToolConditionButtons[i]).image).color = Color.white;
				}
				float textAlpha = 1f;
				Color textColor = ((Graphic)ToolConditionTexts[i]).color;
				textColor.a = textAlpha;
				((Graphic)ToolConditionTexts[i]).color = textColor;
			}
			else
			{
				((Selectable)ToolConditionButtons[i]).interactable = false;
				float dimAlpha = 0.3f;
				Color dimColor = ((Graphic)ToolConditionTexts[i]).color;
				dimColor.a = dimAlpha;
				((Graphic)ToolConditionTexts[i]).color = dimColor;
			}
		}
		// Upgrade buttons are live at the highest saved upgrade u, and at u + 1 only once upgrade
		// u has reached the last condition. For example, with four conditions, u = 1 and condition
		// 3 saved for upgrade 1, button 2 becomes live.
		for (i = 0; i < ((Array)ToolUpgradeButtons).Length; i++)
		{
			float buttonAlpha = 1f;
			Color buttonColor = ((Graphic)((Selectable)ToolUpgradeButtons[i]).image).color;
			buttonColor.a = buttonAlpha;
			((Graphic)((Selectable)ToolUpgradeButtons[i]).image).color = buttonColor;
			((Graphic)((Selectable)ToolUpgradeButtons[i]).image).color = Color.white;
			if (i == ToolHighestUpgrade(ActiveTool) || i == ToolHighestUpgrade(ActiveTool) + 1 && ToolHighestCondition(ActiveTool, ToolHighestUpgrade(ActiveTool)) == ((Array)ToolConditions).Length - 1)
			{
				// An upgrade for a tool that is not owned yet cannot be bought ahead of the tool.
				if (ActiveTool > ToolHighest() && i == ToolHighestUpgrade(ActiveTool) + 1)
				{
					((Selectable)ToolUpgradeButtons[i]).interactable = false;
					float dimAlpha = 0.3f;
					Color dimColor = ((Graphic)ToolUpgradeTexts[i]).color;
					dimColor.a = dimAlpha;
					((Graphic)ToolUpgradeTexts[i]).color = dimColor;
				}
				else
				{
					((Selectable)ToolUpgradeButtons[i]).interactable = true;
					if (i == ActiveToolType)
					{
						((Graphic)((Selectable)ToolUpgradeButtons[i]).image).color = new Color(0.3f, 0.3f, 0.3f);
					}
					else
					{
						((Graphic)((Selectable)ToolUpgradeButtons[i]).image).color = Color.white;
					}
					float textAlpha = 1f;
					Color textColor = ((Graphic)ToolUpgradeTexts[i]).color;
					textColor.a = textAlpha;
					((Graphic)ToolUpgradeTexts[i]).color = textColor;
				}
			}
			else
			{
				((Selectable)ToolUpgradeButtons[i]).interactable = false;
				float dimAlpha = 0.3f;
				Color dimColor = ((Graphic)ToolUpgradeTexts[i]).color;
				dimColor.a = dimAlpha;
				((Graphic)ToolUpgradeTexts[i]).color = dimColor;
			}
		}
		// Also shows only the 3D model in Tools at ActiveTool. Tools is indexed by the ToolButtons
		// count, so it must be at least that long.
		for (i = 0; i < ((Array)ToolButtons).Length; i++)
		{
			if (i == ActiveTool)
			{
				Tools[i].SetActive(true);
			}
			else
			{
				Tools[i].SetActive(false);
			}
			float buttonAlpha = 1f;
			Color buttonColor = ((Graphic)((Selectable)ToolButtons[i]).image).color;
			buttonColor.a = buttonAlpha;
			((Graphic)((Selectable)ToolButtons[i]).image).color = buttonColor;
			((Graphic)((Selectable)ToolButtons[i]).image).color = Color.white;
			// Tool buttons are live at the highest saved tool t and t + 1. Unlike upgrades, no
			// condition has to be completed first.
			if (i == ToolHighest() || i == ToolHighest() + 1)
			{
				((Selectable)ToolButtons[i]).interactable = true;
				float textAlpha = 1f;
				Color textColor = ((Graphic)ToolTexts[i]).color;
				textColor.a = textAlpha;
				((Graphic)ToolTexts[i]).color = textColor;
				if (i == ActiveTool)
				{
					((Graphic)((Selectable)ToolButtons[i]).image).color = new Color(0.3f, 0.3f, 0.3f);
				}
				else
				{
					((Graphic)((Selectable)ToolButtons[i]).image).color = Color.white;
				}
			}
			else
			{
				((Selectable)ToolButtons[i]).interactable = false;
				float dimAlpha = 0.3f;
				Color dimColor = ((Graphic)ToolTexts[i]).color;
				dimColor.a = dimAlpha;
				((Graphic)ToolTexts[i]).color = dimColor;
			}
		}
		// Once the last tool's saved upgrade is the last type and its saved condition is the last
		// one, the button grid is swapped for the ToolHarden button. This test reads the saved
		// upgrade, not ActiveToolType.
		if (ActiveTool == ((Array)ToolNames).Length - 1 && Saver.GetInt("ToolUpgrade" + ActiveTool) == ((Array)ToolTypes).Length - 1 && Saver.GetInt(new StringBuilder().Append("ToolCondition").Append(ActiveTool).Append(Saver.GetInt("ToolUpgrade" + ActiveTool)).ToString()) >= ((Array)ToolConditions).Length - 1)
		{
			ToolButtonsMenu.SetActive(false);
			ToolHarden.gameObject.SetActive(true);
		}
		else
		{
			ToolButtonsMenu.SetActive(true);
			ToolHarden.gameObject.SetActive(false);
		}
		// An owned selection (each index at or below its saved highest) becomes the active tool.
		// It is written to the keys ToolPowerCached reads, and the cache is set to -1 to force a
		// recompute.
		if (ActiveTool <= ToolHighest() && ActiveToolType <= ToolHighestUpgrade(ActiveTool) && ActiveToolCondition <= ToolHighestCondition(ActiveTool, ActiveToolType))
		{
			ToolPowerSaved = -1f;
			Saver.Set("ActiveTool", ActiveTool);
			Saver.Set(new StringBuilder().Append("ActiveToolUpgrade").Append(ActiveTool).ToString(), ActiveToolType);
			Saver.Set(new StringBuilder().Append("ActiveToolCondition").Append(ActiveTool).Append(ActiveToolType).ToString(), ActiveToolCondition);
			Saver.Save();
			ToolUpgradeButtonMenu.SetActive(false);
			((Selectable)ToolHarden).interactable = true;
		}
		else
		{
			// For an unowned selection, the price is held in ToolRubyCost for ToolUnlock, and
			// ToolHarden is disabled until something owned is shown.
			ToolRubyCost = CalculateToolUpgradeCost(ActiveTool, ActiveToolType, ActiveToolCondition);
			ToolUpgradeButtonMenu.SetActive(true);
			ToolUpgradeCost.text = new StringBuilder().Append("-").Append(ToolRubyCost).ToString();
			((Selectable)ToolHarden).interactable = false;
		}
		// The buy marker appears only when the shown triple equals NextTool, NextUpgrade and
		// NextCondition.
		if (NextTool == ActiveTool && NextUpgrade == ActiveToolType && NextCondition == ActiveToolCondition)
		{
			ToolUpgradeBuyNotification.SetActive(true);
		}
		else
		{
			ToolUpgradeBuyNotification.SetActive(false);
		}
	}

	/// <summary>
	/// Moves the ore notification under the given button and centres it by zeroing its anchored
	/// position. The routine ends on its first step, so ShowTool removes the marker by deactivating
	/// it rather than by stopping the coroutine.
	/// </summary>
	public virtual IEnumerator FlashToolButton(UnityEngine.UI.Button Butt)
	{
		ToolUpgradeOreNotification.transform.parent = ((Component)Butt).transform;
		RectTransform rectTransform = (RectTransform)ToolUpgradeOreNotification.GetComponent(typeof(RectTransform));
		rectTransform.anchoredPosition = Vector2.zero;
		ToolUpgradeOreNotification.SetActive(true);
		yield break;
	}

	/// <summary>
	/// The price is Base + Scalar × index^Power, with index = Tool·U·C + Upgrade·C + Condition,
	/// where U and C are the upgrade and condition button counts. For example, with U = 3 and C =
	/// 4, (1, 0, 0) has index 12. Buying a tool past the highest owned also adds the price of every
	/// remaining step of the previous tool.
	/// </summary>
	public virtual int CalculateToolUpgradeCost(int Tool, int Upgrade, int Condition)
	{
		int cost = 0;
		if (Tool > ToolHighest())
		{
			int firstUpgrade = ToolHighestUpgrade(Tool - 1);
			int upgradeCount = ToolUpgradeButtons.Length;
			// Walks the previous tool's upgrades from its saved highest upgrade to the last one
			// and adds each unbought condition. When Tool is exactly one past the highest owned,
			// these inner calls do not recurse again, because Tool - 1 is owned.
			for (int upgrade = firstUpgrade; upgrade < upgradeCount; upgrade++)
			{
				int conditionOffset = 1;
				int highestCondition = ToolHighestCondition(Tool - 1, upgrade);
				int conditionCount = ToolConditionButtons.Length;
				// At the owned upgrade, the offset of 1 skips the condition already bought. At
				// later upgrades the offset is 0, so the saved condition value is priced too.
				if (upgrade > ToolHighestUpgrade(Tool - 1))
				{
					conditionOffset = 0;
				}
				for (int condition = highestCondition + conditionOffset; condition < conditionCount; condition++)
				{
					print(new StringBuilder().Append(condition).Append(",").Append(upgrade).ToString());
					cost += CalculateToolUpgradeCost(Tool - 1, upgrade, condition);
				}
			}
		}
		// The float result is truncated to an int when it is cast.
		cost = (int)(cost + (Mathf.Pow((float)(Tool * ((Array)ToolUpgradeButtons).Length * ((Array)ToolConditionButtons).Length + Upgrade * ((Array)ToolConditionButtons).Length + Condition), Menus.Tune("TuneToolCostPower")) * Menus.Tune("TuneToolCostScalar") + Menus.Tune("TuneToolCostBase")));
		return cost;
	}

	public virtual float ToolPowerCached()
	{
		// Any value at or below zero, including the -1 that ShowTool sets, triggers a recompute
		// from the saved active tool, upgrade and condition keys.
		if (!(ToolPowerSaved > 0f))
		{
			ToolPowerSaved = ToolPower(Saver.GetInt("ActiveTool"), Saver.GetInt("ActiveToolUpgrade" + Saver.GetInt("ActiveTool")), Saver.GetInt(new StringBuilder().Append("ActiveToolCondition").Append(Saver.GetInt("ActiveTool")).Append(Saver.GetInt("ActiveToolUpgrade" + Saver.GetInt("ActiveTool"))).ToString()));
		}
		return ToolPowerSaved;
	}

	public virtual float ToolPower(int Tool, int Upgrade, int Condition)
	{
		// The three flat parts telescope into (1 + index)^p. For example, with U = 3, C = 4 and
		// (1, 2, 1): base 13^p, upgrade 21^p − 13^p, condition 22^p − 21^p, which sum to 22^p.
		float power = (ToolBasePower(Tool) + ToolUpgradePower(Tool, Upgrade) + ToolConditionPower(Tool, Upgrade, Condition)) * (1f + ToolArtifactPercentageBoost()) * (1f + ToolStatuesPercentageBoost());
		// This one exact triple gets an extra 1.5× on top of the curve.
		if (Tool == 0 && Upgrade == 0 && Condition == 1)
		{
			power *= 1.5f;
		}
		return power;
	}

	public virtual float ToolArtifactPercentageBoost()
	{
		// Each owned artifact adds its per-kind rate. The sum is rounded to three decimals, so 3
		// regular at 0.02 and 1 shiny at 0.05 gives 0.11, shown as +11.0%.
		float boost = ArtifactsOwnedRegular() * ArtifactRegularBoost + ArtifactsOwnedShiny() * ArtifactShinyBoost;
		return (float)(Mathf.Round(boost * 1000f) / 1000);
	}

	public virtual float ToolStatuesPercentageBoost()
	{
		// Each completed statue adds 1%, so 7 statues give 0.07.
		float boost = Saver.GetInt("CompletedStatues") * 0.01f;
		return (float)(Mathf.Round(boost * 1000f) / 1000);
	}

	public virtual float ToolBasePower(int Tool)
	{
		// The curve is evaluated at the first index of this tool (upgrade 0, condition 0).
		return Mathf.Pow((float)(1 + Tool * ((Array)ToolUpgradeButtons).Length * ((Array)ToolConditionButtons).Length), Menus.Tune("TuneToolDamagePower"));
	}

	public virtual float ToolUpgradePower(int Tool, int Upgrade)
	{
		// Only the gain from the tool's first index to the start of this upgrade; the base is
		// subtracted so the parts do not overlap.
		return Mathf.Pow((float)(1 + Tool * ((Array)ToolUpgradeButtons).Length * ((Array)ToolConditionButtons).Length + Upgrade * ((Array)ToolConditionButtons).Length), Menus.Tune("TuneToolDamagePower")) - ToolBasePower(Tool);
	}

	public virtual float ToolConditionPower(int Tool, int Upgrade, int Condition)
	{
		// The remaining gain up to the full index, so base + upgrade + condition equals the curve
		// at the full index.
		return Mathf.Pow((float)(1 + Tool * ((Array)ToolUpgradeButtons).Length * ((Array)ToolConditionButtons).Length + Upgrade * ((Array)ToolConditionButtons).Length + Condition), Menus.Tune("TuneToolDamagePower")) - ToolBasePower(Tool) - ToolUpgradePower(Tool, Upgrade);
	}

	/// <summary>
	/// Charges the ToolRubyCost that the last ShowTool stored for an unowned selection.
	/// </summary>
	public virtual void ToolUnlock()
	{
		ToolUpgradeBuyNotification.SetActive(false);
		if (Saver.GetInt("Currency") >= ToolRubyCost)
		{
			// The first purchase sets a saved flag, and only English players see the follow-up
			// popup and tap hint.
			if (!Saver.GetBoolean("GotAnUpgrade"))
			{
				Saver.Set("GotAnUpgrade", true);
				if (Settings.Language == "English")
				{
					Menu.Popup("Great work. Now, back to the mines!", 1f);
					TapNotification.SetActive(true);
				}
			}
			ToolUpgradeSource.Play();
			AddCurrency(-ToolRubyCost);
			// Exactly one record advances: the tool if it is beyond the highest owned, otherwise
			// the upgrade, otherwise the condition. The check order matches ShowTool's ownership
			// test.
			if (ToolVisible > ToolHighest())
			{
				Saver.Set("Tool", ToolVisible);
			}
			else if (ToolTypeVisible > ToolHighestUpgrade(ToolVisible))
			{
				Saver.Set(new StringBuilder().Append("ToolUpgrade").Append(ToolVisible).ToString(), ToolTypeVisible);
			}
			else
			{
				Saver.Set(new StringBuilder().Append("ToolCondition").Append(ToolVisible).Append(ToolTypeVisible).ToString(), ToolConditionVisible);
			}
			Saver.Save();
			// Re-running ShowTool on the same triple now passes the ownership test, so the
			// purchase is saved as the active tool.
			ShowTool(ToolVisible, ToolTypeVisible, ToolConditionVisible);
			ShowedUpgradeNotification = false;
		}
		else
		{
			((Behaviour)UICamera).enabled = false;
			ToolUpgradeButtonMenu.SetActive(false);
			if (Settings.Language == "English")
			{
				Menu.Popup("Not enough Rubies. Would you like to get more now?", PopupGetMoreGold);
			}
			else
			{
				Menu.Popup(new StringBuilder().Append(Loc.L("NotEnough")).Append(". ").Append(Loc.L("GetMoreNow")).ToString(), PopupGetMoreGold);
			}
		}
	}

	public virtual int ToolHighest()
	{
		// The three readers below return the records that ToolUnlock writes: "Tool",
		// "ToolUpgrade{tool}" and "ToolCondition{tool}{upgrade}".
		return Saver.GetInt("Tool");
	}

	public virtual int ToolHighestUpgrade(int ToolType)
	{
		return Saver.GetInt("ToolUpgrade" + ToolType);
	}

	public virtual int ToolHighestCondition(int ToolType, int Upgrade)
	{
		return Saver.GetInt(new StringBuilder().Append("ToolCondition").Append(ToolType).Append(Upgrade).ToString());
	}

	/// <summary>
	/// Runs as an endless coroutine, switching CameraUI off on each frame while PopupMenu is active
	/// in the hierarchy. It ends only if stopped from outside.
	/// </summary>
	public virtual IEnumerator Hide3D()
	{
		while (true)
		{
			if (PopupMenu.activeInHierarchy)
			{
				((Behaviour)CameraUI).enabled = false;
			}
			else
			{
				((Behaviour)CameraUI).enabled = true;
			}
			yield return null;
		}
	}

	public virtual void SetupStoneButton(int i)
	{
		// The lists are created on first use. Because they grow only by Add, buttons must be set
		// up in order 0, 1, 2… so that list positions match stone indices.
		if (StoneIcons == null)
		{
			StoneIcons = new List<GameObject>();
			StoneNames = new List<UnityEngine.UI.Text>();
			StoneDescriptions = new List<UnityEngine.UI.Text>();
		}
		if (i > StoneIcons.Count - 1)
		{
			GameObject button;
			// Stone 0 reuses the template panel itself, and later stones are clones of it.
			if (i == 0)
			{
				button = StoneButtonPanel;
			}
			else
			{
				button = (GameObject)Instantiate(StoneButtonPanel);
			}
			GameObject icon = null;
			// A child named "StoneIcon" becomes the icon and "StoneName" the name text. Any other
			// child is added as a description text, so the template needs exactly one such extra
			// child to keep the lists aligned.
			foreach (Transform child in button.transform)
			{
				if (child.name == "StoneIcon")
				{
					icon = child.gameObject;
					continue;
				}
				if (child.name == "StoneName")
				{
					StoneNames.Add((UnityEngine.UI.Text)child.gameObject.GetComponent(typeof(UnityEngine.UI.Text)));
					continue;
				}
				StoneDescriptions.Add((UnityEngine.UI.Text)child.gameObject.GetComponent(typeof(UnityEngine.UI.Text)));
			}
			// Each icon gets its own material so later per-stone changes do not spread to other
			// icons. The template must contain a StoneIcon child, or icon is still null here.
			icon.renderer.material = new Material(ArtifactDiffuseShader);
			// Clones are placed under the template's parent with unit scale, z = 0 and no
			// rotation, and only the icon is tilted 350° on x.
			button.transform.SetParent(StoneButtonPanel.transform.parent);
			button.transform.localScale = Vector3.one;
			Vector3 localPosition = button.transform.localPosition;
			localPosition.z = 0f;
			button.transform.localPosition = localPosition;
			button.transform.localEulerAngles = Vector3.zero;
			icon.transform.localEulerAngles = new Vector3(350, 0, 0);
			button.name = new StringBuilder().Append("Stone,").Append(i).ToString();
			AddButtonListener((UnityEngine.UI.Button)button.GetComponent(typeof(UnityEngine.UI.Button)), ShowStoneSolo, i);
			StoneIcons.Add(icon);
		}
	}

	public virtual void StoneButtonPressed(int TypeIndex)
	{
		// Indices past the built stones return with no popup.
		if (TypeIndex >= StoneIcons.Count)
		{
			return;
		}
		// The same index selects the TypeDictionary entry that fills the popup text.
		Menu.Popup(ResourceDiscoveryText(TypeIndex));
	}

	public virtual void ChangeStoneCategory(int Cat)
	{
		// Tab 0 shows the collection and any other value shows statues, which are refreshed on
		// open. The selected tab is disabled so it cannot be pressed again.
		if (Cat == 0)
		{
			((Selectable)StoneCategoryTabs[0]).interactable = false;
			((Selectable)StoneCategoryTabs[1]).interactable = true;
			StoneCollectionMenu.SetActive(true);
			StoneStatueMenu.SetActive(false);
		}
		else
		{
			((Selectable)StoneCategoryTabs[0]).interactable = true;
			((Selectable)StoneCategoryTabs[1]).interactable = false;
			StoneCollectionMenu.SetActive(false);
			StoneStatueMenu.SetActive(true);
			ShowStatues();
		}
	}

	public virtual void ChangeArtifactCategory(int Cat)
	{
		// ArtifactCategory is read later by ShowArtifacts and SetupArtifacts; 0, 1 and 2 select
		// the three views.
		ArtifactCategory = Cat;
		for (int i = 0; i < ((Array)ArtifactCategoryTabs).Length; i++)
		{
			if (i == Cat)
			{
				((Selectable)ArtifactCategoryTabs[i]).interactable = false;
			}
			else
			{
				((Selectable)ArtifactCategoryTabs[i]).interactable = true;
			}
		}
		// Choosing tab 1 hides the tap hint, and nothing here turns it back on.
		if (Cat == 1)
		{
			ArtifactsTapText.SetActive(false);
		}
		ShowArtifacts();
	}

	public virtual void ShowArtifacts()
	{
		// Category 2 shows the excavation menu in place of the owned list and leaves the artifact
		// models unchanged.
		if (ArtifactCategory == 2)
		{
			ArtifactsOwnedMenu.SetActive(false);
			ArtifactsExcavateMenu.SetActive(true);
		}
		else
		{
			ArtifactsOwnedMenu.SetActive(true);
			ArtifactsExcavateMenu.SetActive(false);
			// Category 0 counts through the "You" methods and category 1 through the others. Both
			// are shown against the total of ArtifactUIObjects.
			if (ArtifactCategory == 0)
			{
				ArtifactsCollectedRegular.text = new StringBuilder().Append(ArtifactsOwnedYou()).Append("/").Append(ArtifactUIObjects.Count).ToString();
				ArtifactsCollectedShiny.text = new StringBuilder().Append(ArtifactsOwnedShinyYou()).Append("/").Append(ArtifactUIObjects.Count).ToString();
			}
			else
			{
				ArtifactsCollectedRegular.text = new StringBuilder().Append(ArtifactsOwned()).Append("/").Append(ArtifactUIObjects.Count).ToString();
				ArtifactsCollectedShiny.text = new StringBuilder().Append(ArtifactsOwnedShiny()).Append("/").Append(ArtifactUIObjects.Count).ToString();
			}
			// Shows each rate as a percentage times the owned count, for example "2% x 3 regular".
			ArtifactsFormula.text = new StringBuilder().Append((ArtifactRegularBoost * 100).ToString()).Append("% x ").Append(ArtifactsOwnedRegular()).Append(" ").Append(Loc.L("Regular").ToLower()).Append("\n").Append((ArtifactShinyBoost * 100).ToString()).Append("% x ").Append(ArtifactsOwnedShiny()).Append(" ").Append(Loc.L("Shiny").ToLower()).ToString();
			ArtifactsPower.text = new StringBuilder().Append("+").Append((ToolArtifactPercentageBoost() * 100).ToString()).Append("%").ToString();
			SetupArtifacts();
		}
	}

	public virtual void SetupArtifacts()
	{
		// The saved "Artifact{i}" value decides the look: 0 is locked and dimmed, 2 is shiny, any
		// other value is a plain diffuse model.
		for (i = 0; i < ArtifactUIObjects.Count; i++)
		{
			// In category 1, an artifact is locked only if both the clan record and the saved
			// record are 0.
			if ((ArtifactCategory == 0 && Saver.GetInt("Artifact" + i) == 0) || (ArtifactCategory == 1 && ClanOwnsArtifact(i) == 0 && Saver.GetInt("Artifact" + i) == 0))
			{
				((Selectable)ArtifactButtons[i]).interactable = false;
				ArtifactUIObjects[i].renderer.material.shader = ArtifactSolidShader;
				ArtifactUIObjects[i].renderer.material.color = new Color(0.6f, 0.6f, 0.6f, 0.4f);
				((Graphic)ArtifactStars[i]).color = new Color(1f, 1f, 1f, 0.2f);
				continue;
			}
			// In category 1, either source reaching 2 makes the artifact shiny; for example, saved
			// 1 and clan 2 show as shiny.
			if ((ArtifactCategory == 0 && Saver.GetInt("Artifact" + i) == 2) || (ArtifactCategory == 1 && (ClanOwnsArtifact(i) == 2 || Saver.GetInt("Artifact" + i) == 2)))
			{
				((Selectable)ArtifactButtons[i]).interactable = true;
				// The shiny state edits sharedMaterial, so the change applies to every renderer
				// sharing that material. The other states go through material, which Unity
				// instances per renderer.
				ArtifactUIObjects[i].renderer.sharedMaterial.shader = ArtifactShinyShader;
				ArtifactUIObjects[i].renderer.sharedMaterial.SetColor("_Color", new Color(1f, 1f, 0.8f));
				ArtifactUIObjects[i].renderer.sharedMaterial.SetColor("_SpecColor", new Color(1f, 1f, 0f));
				ArtifactUIObjects[i].renderer.sharedMaterial.SetFloat("_Shininess", 0.01f);
				((Graphic)ArtifactStars[i]).color = new Color(1f, 0.8f, 0.13f, 1f);
				continue;
			}
			((Selectable)ArtifactButtons[i]).interactable = true;
			ArtifactUIObjects[i].renderer.material.shader = ArtifactDiffuseShader;
			((Graphic)ArtifactStars[i]).color = new Color(1f, 1f, 1f, 0.2f);
		}
	}

	public virtual string ResourceDiscoveryText(int TypeIndex)
	{
		// Fills the localized "ResourceDiscovery" template with the resource name, the player name
		// and the date formatted as M/d/yyyy.
		return Loc.L("ResourceDiscovery", TypeDictionary[TypeIndex].ResourceName, TypeDictionary[TypeIndex].PlayerName, TypeDictionary[TypeIndex].DiscoveryDate.ToString("M/d/yyyy"));
	}
}
