/*
 * Drives the crew screens: it fills the player's crew panel with members, stats and a scrolling
 * motto banner, renders crew chat lines, shows the conquest and career leaderboards, validates the
 * create-crew form step by step, and sends motto and privacy changes to the server. Most methods
 * read the shared YourCrew state and write straight into UI fields. CrewCheckName and CrewCheckTag
 * set approval flags and both end in CrewCheckBadge, which unlocks the later form fields only when
 * both flags hold. CrewMottoSubmitExecute posts a change and then refreshes the banner through
 * MyCrewShowMotto.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

public partial class Game : MonoBehaviour
{
	/// <summary>
	/// Switches to the in-crew menu and rebuilds the whole panel from YourCrew each time it is
	/// called.
	/// </summary>
	public virtual void InCrew()
	{
		CrewLoadingWheel.SetActive(false);
		CrewOutMenu.SetActive(false);
		CrewInMenu.SetActive(true);
		this.ChangeInCrewCategory(0);
		// Stopping by name before starting keeps a single banner loop, so two loops never move the
		// same texts.
		base.StopCoroutine("ScrollMessage");
		base.StartCoroutine("ScrollMessage");
		// The pending piety cost is charged at most once, because the flag is cleared right after.
		if (this.NeedToSubtractCost)
			this.AddStone(-this.CrewPietyRequirement);
		this.NeedToSubtractCost = false;
		if (YourCrew.IsAdmin)
		{
			// A kick needs another member, so a crew of one shows no kick button even for its
			// admin.
			if (YourCrew.Members.Length > 1)
				this.MyCrewKickButton.gameObject.SetActive(true);
			else
				this.MyCrewKickButton.gameObject.SetActive(false);
			this.MyCrewMottoButton.gameObject.SetActive(true);
		}
		else
		{
			this.MyCrewKickButton.gameObject.SetActive(false);
			this.MyCrewMottoButton.gameObject.SetActive(false);
		}
		this.MyCrewTag.text = YourCrew.Tag;
		this.MyCrewName.text = YourCrew.Name;
		string empty;
		if (Settings.Language == "English")
		{
			empty = "Founded";
		}
		else
		{
			empty = string.Empty;
		}
		// Dashes in the founding date become dots, so "1-2-3" shows as "1.2.3". Outside English
		// the prefix is empty and the text starts with a space.
		this.MyCrewDescription.text = (empty + " ") + YourCrew.FoundingDate.Replace("-", ".").Replace("-", ".");
		this.MyCrewMembersValue.text = YourCrew.Members.Length.ToString() + "/" + this.CrewMembersLimit.ToString();
		this.MyCrewInviteCodeValue.text = YourCrew.InviteCode;
		// Icon indexes CrewIcons directly and must lie within that array.
		this.MyCrewIcon.sprite = this.CrewIcons[YourCrew.Icon];
		this.MyCrewTrophies.text = YourCrew.Trophies.ToString();
		this.MyCrewSkulls.text = YourCrew.Skulls.ToString();
		// Bonus is members times percentage to one decimal; with 4 members and a percentage of 2.5
		// this shows "+10.0%".
		this.MyCrewProductionValue.text = "+" + (YourCrew.Members.Length * this.CrewBonusPercentage).ToString("F1") + "%";
		this.MyCrewProductionFormula.text = this.CrewBonusPercentage.ToString() + "% x " + YourCrew.Members.Length.ToString() + " " + Loc.L("Members");
		this.MyCrewShowMotto();
		print(YourCrew.IndexYou);
		// Walks every slot up to CrewMembersLimit, not just the members. The slot arrays need at
		// least that many entries, and slots past the member count become dimmed placeholders.
		for (int i = 0; i < this.CrewMembersLimit; i++)
		{
			// The colour is reset on every pass so a highlight from an earlier call does not stay
			// on a row that now holds someone else.
			this.MyCrewMembersNames[i].color = this.ResourceValueColor;
			if (i < YourCrew.Members.Length)
			{
				print(YourCrew.Members[i].ID);
				// Your own row gets a yellow tint, and its trophy and skull texts are kept in
				// fields so other code can update them directly.
				if (i == YourCrew.IndexYou)
				{
					this.MyCrewMembersNames[i].color = new Color32(244, 236, 104, 255);
					this.InCrewYourTrophies = this.MyCrewMembersTrophies[i];
					this.InCrewYourSkulls = this.MyCrewMembersSkulls[i];
				}
				if (i == YourCrew.IndexAdmin)
				{
					this.MyCrewMembersNames[i].text = (i + 1).ToString() + ". [" + Loc.L("Lord") + "] " + YourCrew.Members[i].Name;
				}
				else
				{
					this.MyCrewMembersNames[i].text = (i + 1).ToString() + ". " + YourCrew.Members[i].Name;
				}
				// Alpha goes back to full because an earlier call may have dimmed this slot while
				// it was empty.
				Color color = this.MyCrewMembersNames[i].color;
				color.a = 1f;
				this.MyCrewMembersNames[i].color = color;
				if (YourCrew.IsAdmin)
				{
					// The admin gets no kick button on their own row; the match is by name, not by
					// ID.
					if (YourCrew.Members[i].Name == Menus.PlayerName)
					{
						this.CrewKickButtons[i].gameObject.SetActive(false);
					}
					else
					{
						this.CrewKickButtons[i].gameObject.SetActive(true);
						this.CrewKickButtonTexts[i].text = YourCrew.Members[i].Name;
					}
				}
				Color color2 = this.MyCrewMemberRows[i].color;
				color2.a = 1f;
				this.MyCrewMemberRows[i].color = color2;
				this.MyCrewMembersSkulls[i].text = YourCrew.Members[i].Skulls.ToString();
				this.MyCrewMembersTrophies[i].text = YourCrew.Members[i].Trophies.ToString();
			}
			else
			{
				// Kick buttons of empty slots are hidden only in the admin branch.
				if (YourCrew.IsAdmin)
				{
					this.CrewKickButtons[i].gameObject.SetActive(false);
				}
				Color color3 = this.MyCrewMemberRows[i].color;
				color3.a = 0.5f;
				this.MyCrewMemberRows[i].color = color3;
				Color color4 = this.MyCrewMembersNames[i].color;
				color4.a = 0.5f;
				this.MyCrewMembersNames[i].color = color4;
				this.MyCrewMembersNames[i].text = (i + 1).ToString() + ".";
				this.MyCrewMembersSkulls[i].text = "-";
				this.MyCrewMembersTrophies[i].text = "-";
			}
		}
	}

	/// <summary>
	/// Centres the motto if it fits, otherwise scrolls two copies of it as an endless ticker.
	/// </summary>
	public virtual IEnumerator ScrollMessage()
	{
		// Waiting one frame lets layout size the text, which InCrew sets through MyCrewShowMotto
		// after starting this coroutine.
		yield return null;
		// Text that fits with a 70-unit margin is centred. For example, with a parent 600 wide and
		// text 400 wide, 400 < 530 and x = 300 - 200 = 100. The second copy is parked far off at x
		// 9999.
		if (this.MyCrewMessageRect.sizeDelta.x < this.MyCrewMessageParent.sizeDelta.x - 70f)
		{
			Vector2 centered = this.MyCrewMessageRect.anchoredPosition;
			centered.x = this.MyCrewMessageParent.sizeDelta.x / 2f - this.MyCrewMessageRect.sizeDelta.x / 2f;
			this.MyCrewMessageRect.anchoredPosition = centered;
			Vector2 hidden = this.MyCrewMessageRect2.anchoredPosition;
			hidden.x = 9999f;
			this.MyCrewMessageRect2.anchoredPosition = hidden;
			yield break;
		}
		// The first copy starts at x 100 and the second follows it with a 70-unit gap.
		Vector2 start = this.MyCrewMessageRect.anchoredPosition;
		start.x = 100f;
		this.MyCrewMessageRect.anchoredPosition = start;
		Vector2 start2 = this.MyCrewMessageRect2.anchoredPosition;
		start2.x = this.MyCrewMessageRect.anchoredPosition.x + this.MyCrewMessageRect.sizeDelta.x + 70f;
		this.MyCrewMessageRect2.anchoredPosition = start2;
		for (;;)
		{
			Vector2 c = this.MyCrewMessageRect.anchoredPosition;
			// Both copies move left by 50 units per second, scaled by the canvas scale factor.
			c.x = this.MyCrewMessageRect.anchoredPosition.x - 50f * Time.deltaTime * this.TheCanvas.scaleFactor;
			this.MyCrewMessageRect.anchoredPosition = c;
			Vector2 c2 = this.MyCrewMessageRect2.anchoredPosition;
			c2.x = this.MyCrewMessageRect2.anchoredPosition.x - 50f * Time.deltaTime * this.TheCanvas.scaleFactor;
			this.MyCrewMessageRect2.anchoredPosition = c2;
			// Once a copy has moved its full width past the left edge, it jumps behind the other
			// copy with a 70-unit gap, or to the parent's right edge if that is further right.
			// This keeps the two copies alternating.
			if (this.MyCrewMessageRect.anchoredPosition.x < -this.MyCrewMessageRect.sizeDelta.x)
			{
				Vector2 c3 = this.MyCrewMessageRect.anchoredPosition;
				c3.x = Mathf.Max(this.MyCrewMessageParent.sizeDelta.x, this.MyCrewMessageRect2.anchoredPosition.x + this.MyCrewMessageRect2.sizeDelta.x + 70f);
				this.MyCrewMessageRect.anchoredPosition = c3;
			}
			if (this.MyCrewMessageRect2.anchoredPosition.x < -this.MyCrewMessageRect2.sizeDelta.x)
			{
				Vector2 c4 = this.MyCrewMessageRect2.anchoredPosition;
				c4.x = Mathf.Max(this.MyCrewMessageParent.sizeDelta.x, this.MyCrewMessageRect.anchoredPosition.x + this.MyCrewMessageRect.sizeDelta.x + 70f);
				this.MyCrewMessageRect2.anchoredPosition = c4;
			}
			// Runs once per frame until stopped by name in InCrew.
			yield return null;
		}
	}

	/// <summary>
	/// Builds "[title] admin - "motto"" with the localized title; the dash and quotes appear only
	/// when there is a motto.
	/// </summary>
	public virtual void MyCrewShowMotto()
	{
		string text = string.Empty;
		string text2 = string.Empty;
		if (YourCrew.Motto != string.Empty)
		{
			text = " - \"";
			text2 = "\"";
		}
		this.MyCrewMessage.text = string.Concat(new string[]
		{
			"[",
			Loc.L("Lord"),
			"] ",
			YourCrew.AdminName,
			text,
			YourCrew.Motto,
			text2
		});
		// The ticker's second copy must carry the same text for the loop to look seamless.
		this.MyCrewMessage2.text = this.MyCrewMessage.text;
	}

	/// <summary>
	/// Only an empty string or a single space is rejected; other blank input is sent.
	/// </summary>
	public virtual void CrewSendMessagePressed()
	{
		if (this.CrewChatInput.text == string.Empty || this.CrewChatInput.text == " ")
		{
			return;
		}
		base.StartCoroutine(this.CrewSendMessage());
	}

	/// <summary>
	/// Mess holds records split by ";" with fields split by ",". Only records with exactly two
	/// fields are kept, so a record with a raw comma in a field is dropped. Fields are unescaped
	/// only after splitting.
	/// </summary>
	public virtual void CrewShowMessages(string Mess)
	{
		string[] array = Regex.Split(Mess, ";");
		for (int i = 0; i < array.Length; i++)
		{
			string[] array2 = Regex.Split(array[i], ",");
			if (array2.Length == 2)
			{
				// New entries are appended, so the lists grow across calls and earlier messages
				// stay shown.
				this.CrewChatPlayers.Add(Menus.NUnEscapeURL(array2[0]));
				this.CrewChatMessages.Add(Menus.NUnEscapeURL(array2[1]));
			}
		}
		// Text objects are cloned from the template until there is one per message. They are never
		// destroyed, and extras are hidden below.
		while (this.CrewChatMessageObjects.Count < this.CrewChatPlayers.Count)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.CrewChatMessageObject);
			// After reparenting, scale, z and rotation are reset so the clone lines up with the
			// template's siblings.
			gameObject.transform.SetParent(this.CrewChatMessageObject.transform.parent);
			gameObject.transform.localScale = Vector3.one;
			Vector3 localPosition = gameObject.transform.localPosition;
			localPosition.z = 0f;
			gameObject.transform.localPosition = localPosition;
			gameObject.transform.localRotation = Quaternion.identity;
			this.CrewChatMessageObjects.Add((Text)gameObject.GetComponent(typeof(Text)));
		}
		for (int i = 0; i < this.CrewChatMessageObjects.Count; i++)
		{
			if (i < this.CrewChatPlayers.Count)
			{
				this.CrewChatMessageObjects[i].gameObject.SetActive(true);
				this.CrewChatMessageObjects[i].text = "<color=#f8dcb1><b>" + this.CrewChatPlayers[i] + "</b></color> <color=#fff2dd>" + this.CrewChatMessages[i] + "</color>";
			}
			else
			{
				this.CrewChatMessageObjects[i].gameObject.SetActive(false);
			}
		}
		// Starts ChatRefresh by name on every call without stopping an earlier run here.
		base.StartCoroutine("ChatRefresh");
	}

	/// <summary>
	/// BoardToShow 0 shows the conquest board with skulls; any other value shows the career board
	/// with trophies. The list and rank are cached in that board's Last fields.
	/// </summary>
	public virtual void ShowBoards(List<Crew> Crews, int YourCrewRank)
	{
		this.CrewLoadingWheel.SetActive(false);
		this.CrewInMenu.SetActive(true);
		this.CrewBoardsMenu.SetActive(true);
		this.CrewBoardsConquestBanner.SetActive(false);
		this.CrewBoardsCareerBanner.SetActive(false);
		this.CrewChatMenu.SetActive(false);
		if (this.BoardToShow == 0)
		{
			this.LastConquestMessage = Crews;
			this.LastConquestRank = YourCrewRank;
			this.CrewBoardsConquestBanner.SetActive(true);
			// Only the conquest banner shows a countdown.
			this.CrewUpdateConquestSecondsRemaining();
		}
		else
		{
			this.LastCareerMessage = Crews;
			this.LastCareerRank = YourCrewRank;
			this.CrewBoardsCareerBanner.SetActive(true);
		}
		// Rows 0 to 9 are ranks 1 to 10. Rows 10, 11 and 12 show the ranks around yours, so rank
		// 27 gives 26, 27 and 28. Crews.Count must not exceed the row arrays.
		for (int i = 0; i < Crews.Count; i++)
		{
			// An entry with a null name hides its row, leaving a gap in the board.
			if (Crews[i].Name != null)
			{
				this.CrewBoardsRows[i].SetActive(true);
				if (i < 10)
				{
					this.CrewBoardsNumbers[i].text = (i + 1).ToString();
				}
				else if (i == 10)
				{
					this.CrewBoardsNumbers[i].text = (YourCrewRank - 1).ToString();
				}
				else if (i == 11)
				{
					this.CrewBoardsNumbers[i].text = YourCrewRank.ToString();
				}
				else if (i == 12)
				{
					this.CrewBoardsNumbers[i].text = (YourCrewRank + 1).ToString();
				}
				this.CrewBoardsNames[i].text = Crews[i].Name;
				if (this.BoardToShow == 0)
				{
					this.CrewBoardsValueBoxes[i].sprite = this.CrewBoardsSkullsBox;
					this.CrewBoardsValues[i].text = Crews[i].Skulls.ToString();
					this.CrewBoardsValues[i].color = new Color(0.92f, 0.92f, 0.92f);
				}
				else
				{
					this.CrewBoardsValueBoxes[i].sprite = this.CrewBoardsTrophiesBox;
					this.CrewBoardsValues[i].text = Crews[i].Trophies.ToString();
					this.CrewBoardsValues[i].color = new Color(0.22f, 0.22f, 0.22f);
				}
				this.CrewBoardsTags[i].text = Crews[i].Tag;
				this.CrewBoardsIcons[i].sprite = this.CrewIcons[Crews[i].Icon];
			}
			else
			{
				this.CrewBoardsRows[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Splits ConquestSecondsRemaining with integer arithmetic; 90061 gives "1d 1h 1m 1s" (86400 +
	/// 3600 + 60 + 1).
	/// </summary>
	public virtual void CrewUpdateConquestSecondsRemaining()
	{
		int days = (int)Mathf.Floor(this.ConquestSecondsRemaining / 86400);
		int hours = (int)Mathf.Floor(this.ConquestSecondsRemaining % 86400 / 3600);
		int minutes = (int)Mathf.Floor(this.ConquestSecondsRemaining % 86400 % 3600 / 60);
		int seconds = this.ConquestSecondsRemaining % 86400 % 3600 % 60;
		this.CrewBoardsConquestEnds.text = days + "d " + hours + "h " + minutes + "m " + seconds + "s";
	}

	/// <summary>
	/// Puts the create form back to its start: every field after the name is locked and faded to
	/// 0.25 alpha, and the approval flags are cleared.
	/// </summary>
	public virtual void CrewCreateReset()
	{
		this.CrewNameApproved = false;
		this.CrewTagApproved = false;
		this.CreateCrewName.text = string.Empty;
		this.CreateCrewNameError.gameObject.SetActive(false);
		this.CreateCrewTag.interactable = false;
		this.CreateCrewTag.text = string.Empty;
		Color color = this.CreateCrewTagTitle.color;
		color.a = 0.25f;
		this.CreateCrewTagTitle.color = color;
		this.CreateCrewTagError.gameObject.SetActive(false);
		this.CreateCrewPrivacy.interactable = false;
		Color color2 = this.CreateCrewPrivacyTitle.color;
		color2.a = 0.25f;
		this.CreateCrewPrivacyTitle.color = color2;
		this.CreateCrewIcon.interactable = false;
		Color color3 = this.CreateCrewIconTitle.color;
		color3.a = 0.25f;
		this.CreateCrewIconTitle.color = color3;
		Color color4 = this.CrewCreateIconTag.color;
		color4.a = 0.25f;
		this.CrewCreateIconTag.color = color4;
		Color color5 = this.CreateCrewIconImage.color;
		color5.a = 0.25f;
		this.CreateCrewIconImage.color = color5;
		this.CrewCreateButton.interactable = false;
		Color color6 = this.CrewCreateButtonText.color;
		color6.a = 0.25f;
		this.CrewCreateButtonText.color = color6;
		this.CreateCrewMotto.interactable = false;
		Color color7 = this.CreateCrewMottoTitle.color;
		color7.a = 0.25f;
		this.CreateCrewMottoTitle.color = color7;
		this.CrewCreateIconTag.text = string.Empty;
	}

	public virtual void CrewCheckName()
	{
		// The result is written back into the input field, so the user sees the cleaned text at
		// once.
		this.CreateCrewName.text = Menu.KeyboardLetNumSpace(this.CreateCrewName.text);
		// One pass turns each pair of spaces into one, so three spaces become two; later edits
		// call this again.
		this.CreateCrewName.text = this.CreateCrewName.text.Replace("  ", " ");
		if (this.CreateCrewName.text.Length == 1 && this.CreateCrewName.text == " ")
		{
			this.CreateCrewName.text = string.Empty;
		}
		// A name needs at least 4 characters. A short name locks the tag field and the create
		// button, and fades the tag title to 0.5.
		if (this.CreateCrewName.text.Length < 4)
		{
			this.CrewNameApproved = false;
			this.CreateCrewNameError.gameObject.SetActive(true);
			Color color = this.CreateCrewTagTitle.color;
			color.a = 0.5f;
			this.CreateCrewTagTitle.color = color;
			this.CreateCrewTag.interactable = false;
			this.CrewCreateButton.interactable = false;
			Color color2 = this.CrewCreateButtonText.color;
			color2.a = 0.25f;
			this.CrewCreateButtonText.color = color2;
		}
		else
		{
			this.CrewNameApproved = true;
			this.CreateCrewNameError.gameObject.SetActive(false);
			Color color3 = this.CreateCrewTagTitle.color;
			color3.a = 1f;
			this.CreateCrewTagTitle.color = color3;
			this.CreateCrewTag.interactable = true;
		}
		// Always ends in CrewCheckBadge so the later fields follow both flags.
		this.CrewCheckBadge();
	}

	public virtual void CrewCheckTag()
	{
		this.CreateCrewTag.text = Menu.KeyboardLetNumSpace(this.CreateCrewTag.text);
		this.CreateCrewTag.text = this.CreateCrewTag.text.Replace("  ", " ");
		// Tags are forced to upper case before the length check.
		this.CreateCrewTag.text = this.CreateCrewTag.text.ToUpper();
		if (this.CreateCrewTag.text.Length == 1 && this.CreateCrewTag.text == " ")
		{
			this.CreateCrewTag.text = string.Empty;
		}
		// Approval is checked before truncation, so "ABCD" is approved and then cut to "ABC"; an
		// approved tag always ends up exactly 3 characters.
		if (this.CreateCrewTag.text.Length < 3)
		{
			this.CrewTagApproved = false;
			this.CrewCreateButton.interactable = false;
			Color color = this.CrewCreateButtonText.color;
			color.a = 0.25f;
			this.CrewCreateButtonText.color = color;
			this.CreateCrewTagError.gameObject.SetActive(true);
		}
		else
		{
			this.CrewTagApproved = true;
			this.CreateCrewTagError.gameObject.SetActive(false);
		}
		if (this.CreateCrewTag.text.Length > 3)
		{
			this.CreateCrewTag.text = this.CreateCrewTag.text.Substring(0, 3);
		}
		// Copies the tag onto the badge preview.
		this.CrewCreateIconTag.text = this.CreateCrewTag.text;
		this.CrewCheckBadge();
	}

	/// <summary>
	/// Unlocks privacy, icon and motto at full alpha only when name and tag are both approved;
	/// otherwise it locks them at 0.25. It never changes CrewCreateButton.
	/// </summary>
	public virtual void CrewCheckBadge()
	{
		if (this.CrewNameApproved && this.CrewTagApproved)
		{
			this.CreateCrewPrivacy.interactable = true;
			Color color = this.CreateCrewPrivacyTitle.color;
			color.a = 1f;
			this.CreateCrewPrivacyTitle.color = color;
			this.CreateCrewIcon.interactable = true;
			Color color2 = this.CreateCrewIconTitle.color;
			color2.a = 1f;
			this.CreateCrewIconTitle.color = color2;
			Color color3 = this.CrewCreateIconTag.color;
			color3.a = 1f;
			this.CrewCreateIconTag.color = color3;
			Color color4 = this.CreateCrewIconImage.color;
			color4.a = 1f;
			this.CreateCrewIconImage.color = color4;
			this.CreateCrewMotto.interactable = true;
			Color color5 = this.CreateCrewMottoTitle.color;
			color5.a = 1f;
			this.CreateCrewMottoTitle.color = color5;
		}
		else
		{
			this.CreateCrewPrivacy.interactable = false;
			Color color6 = this.CreateCrewPrivacyTitle.color;
			color6.a = 0.25f;
			this.CreateCrewPrivacyTitle.color = color6;
			this.CreateCrewIcon.interactable = false;
			Color color7 = this.CreateCrewIconTitle.color;
			color7.a = 0.25f;
			this.CreateCrewIconTitle.color = color7;
			Color color8 = this.CrewCreateIconTag.color;
			color8.a = 0.25f;
			this.CrewCreateIconTag.color = color8;
			Color color9 = this.CreateCrewIconImage.color;
			color9.a = 0.25f;
			this.CreateCrewIconImage.color = color9;
			this.CreateCrewMotto.interactable = false;
			Color color10 = this.CreateCrewMottoTitle.color;
			color10.a = 0.25f;
			this.CreateCrewMottoTitle.color = color10;
		}
	}

	public virtual void CrewChooseIcon()
	{
		this.CrewChooseIconMenu.SetActive(true);
	}

	/// <summary>
	/// The chosen index is kept for crew creation, and the preview badge shows it.
	/// </summary>
	public virtual void CrewChooseIconSelect(int IconIndex)
	{
		this.CrewCreateIconBadge.sprite = this.CrewIcons[IconIndex];
		this.CrewChooseIconMenu.SetActive(false);
		this.CreateCrewIconIndex = IconIndex;
	}

	public virtual void CrewChooseIconHide()
	{
		this.CrewChooseIconMenu.SetActive(false);
	}

	public virtual void ShowKickCrew()
	{
		this.CrewKickMenu.SetActive(true);
	}

	public virtual void HideKick()
	{
		this.CrewKickMenu.SetActive(false);
	}

	/// <summary>
	/// Prefills the dialog with the crew's current privacy and motto.
	/// </summary>
	public virtual void CrewShowMotto()
	{
		this.CrewMottoMenu.SetActive(true);
		this.CrewMottoPrivacy.isOn = YourCrew.IsPrivate;
		this.CrewMottoSubmitBox.text = YourCrew.Motto;
	}

	public virtual void CrewMottoSubmit()
	{
		base.StartCoroutine(this.CrewMottoSubmitExecute());
	}

	/// <summary>
	/// Posts the new motto and privacy flag, then applies them locally.
	/// </summary>
	public virtual IEnumerator CrewMottoSubmitExecute()
	{
		WWWForm Form = new WWWForm();
		// Privacy is sent as 1 when the toggle is on and 0 otherwise.
		int Privacy = 0;
		if (this.CrewMottoPrivacy.isOn)
		{
			Privacy = 1;
		}
		int CrewID = Saver.GetInt("CrewID");
		// The motto is escaped once, and that same string is both hashed and sent, so both sides
		// hash the same text.
		string CrewMotto = Menus.NEscapeURL(this.CrewMottoSubmitBox.text);
		// The scra field is a nested hash over the device ID, the escaped motto and the privacy
		// flag, joined with fixed strings.
		string scra = Menus.Hash(Menus.Hash("SALT_PLACEHOLDER_1" + Settings.DeviceID + "SALT_PLACEHOLDER_2") + "SALT_PLACEHOLDER_3" + Menus.Hash(CrewMotto + "SALT_PLACEHOLDER_4" + Privacy.ToString()));
		Form.AddField("DeviceID", Settings.DeviceID);
		Form.AddField("CrewID", Saver.GetInt("CrewID").ToString());
		Form.AddField("CrewPrivacy", Privacy.ToString());
		Form.AddField("CrewMotto", CrewMotto);
		Form.AddField("scra", scra);
		// Local privacy changes before the request is sent, whatever the server answers.
		YourCrew.IsPrivate = this.CrewMottoPrivacy.isOn;
		WWW Call = new WWW("http://evbebex.com/System/CivMiner/CrewMottoP.php", Form);
		yield return Call;
		print(Call.text);
		// Once the request finishes, the dialog closes and the unescaped motto is applied without
		// checking the response.
		this.CrewMottoMenu.SetActive(false);
		YourCrew.Motto = this.CrewMottoSubmitBox.text;
		this.MyCrewShowMotto();
		yield break;
	}
}
