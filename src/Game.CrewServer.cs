/*
 * Runs the clan screen's server traffic. Each coroutine posts a WWWForm, waits for the reply, and
 * passes the text to ParseUnfilled or ParseYourCrew. A successful parse leads to ListJoinableCrews
 * or InCrew; a failed one leads to CrewFormatError with a request-specific code. The crew calls
 * send transport errors to CrewConnectionError, while chat shows its own numbered popups.
 * CrewSearchInput, CrewOutMenu and CrewLoadingWheel are shared across calls. Chat state
 * (LastCrewChatUpdate, CrewChatLastMessageID) links CheckChat and ChatRefresh, and ChatRefresh is
 * started by name so StopCoroutine("ChatRefresh") can cancel it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine.Networking;

public partial class Game : MonoBehaviour
{




	// crew
	public IEnumerator CrewSearch ()
	{
		// Fetches clans with open places. An empty reply means there are none, so the player is
		// told to create one and the out-of-crew menu is restored.
		WWW CrewSearchGetWWW = new WWW("http://crewserver.example/System/CivMiner/CrewUnfilled.php");
		yield return CrewSearchGetWWW;
		if (string.IsNullOrEmpty(CrewSearchGetWWW.error))
		{
			                Debug.Log ("CrewUnfilled(): "+CrewSearchGetWWW.text);
			if (CrewSearchGetWWW.text == System.String.Empty)
			{
				Menu.Popup ("No available clans. Create your own!");
				CrewSearchButton.interactable = false;
				CrewSearchCancelButton.interactable = false;
				CrewSearchInput.text = System.String.Empty;
				CrewLoadingWheel.SetActive(false);
				CrewOutMenu.SetActive(true);
			}
			else if (ParseUnfilled(CrewSearchGetWWW.text))
			{
				CrewSearchButton.interactable = false;
				CrewSearchCancelButton.interactable = false;
				CrewSearchInput.text = System.String.Empty;
				// Browsing passes false here, while the invite-code search passes true.
				ListJoinableCrews(ParsedUnfilledCrew, false);
			}
			else
			{
				// The code passed to CrewFormatError tells which request gave an unreadable reply:
				// 0 browse, 2 search, 3 and 4 join, 5 create, 501 link, 6 kick.
				CrewFormatError("0");
			}
		}
		else
		{
			CrewConnectionError();
		}
	}

	// 검색.
	public IEnumerator CrewSearch2 ()
	{
		// The menu is hidden and the loading wheel shown while the request is pending.
		CrewOutMenu.SetActive(false);
		CrewLoadingWheel.SetActive(true);
		CrewSearchButton.interactable = false;
		string SearchTerm = CrewSearchInput.text;
		Debug.Log ("SearchCrew(): "+SearchTerm);
		WWWForm SearchForm = new WWWForm();
		// The typed text is sent as an invite code, not as a name to search for.
		SearchForm.AddField("InviteCode", SearchTerm);
		WWW SearchWWW = new WWW("http://crewserver.example/System/CivMiner/CrewSearch.php", SearchForm);
		yield return SearchWWW;
		if (String.IsNullOrEmpty(SearchWWW.error))
		{
			// A reply of "0" means no clan matched the code, so the UnfilledCrews list is shown
			// again.
			if (SearchWWW.text == "0")
			{
        Menu.Popup (Loc.L("NoCode"));
				CrewSearchButton.interactable = false;
				ListJoinableCrews(UnfilledCrews, false);
			}
			else if (ParseUnfilled(SearchWWW.text))
			{
				CrewSearchButton.interactable = false;
				ListJoinableCrews(ParsedUnfilledCrew, true);
			}
			else
			{
				CrewFormatError("2");
			}
		}
		else
		{
			CrewConnectionError();
		}
	}




	// Centres short clan titles and scrolls long ones across the row.
	public IEnumerator ScrollJoinCrewTops ()
	{
		// Waiting one frame lets UI layout give the titles their sizes before they are measured.
		yield return null;

		// Each row has two copies of its title that act as a marquee: when one leaves the left
		// edge it is placed behind the other.
		RectTransform[] TopRects = new RectTransform[JoinCrewTops.Length];
		RectTransform[] TopRects2 = new RectTransform[JoinCrewTops.Length];
		bool[] Scrolling = new bool[JoinCrewTops.Length];
		// Only rows with a listed crew are set up; the other Scrolling entries stay false and the
		// loop skips them.
		for (int i = 0; i < TopRects.Length && i < ListedCrews.Count; i++)
		{
			TopRects[i] = JoinCrewTops[i].gameObject.GetComponent<RectTransform>();
			TopRects2[i] = JoinCrewTops2[i].gameObject.GetComponent<RectTransform>();
			float RowWidth = CrewJoinRow.GetComponent<RectTransform>().sizeDelta.x + CrewJoinPurchaseCenter.sizeDelta.x + CrewJoinPurchaseCenterMessageMask.sizeDelta.x;
			Vector2 Pos;
			// Short titles are centred, e.g. a row of 500 and a title of 300 gives x = 250 - 150 =
			// 100. The copy is parked at x 9999, out of view.
			if (TopRects[i].sizeDelta.x < RowWidth - 70)
			{
				Scrolling[i] = false;
				Pos = TopRects[i].anchoredPosition;
				Pos.x = RowWidth / 2 - TopRects[i].sizeDelta.x / 2;
				TopRects[i].anchoredPosition = Pos;
				Pos = TopRects2[i].anchoredPosition;
				Pos.x = 9999;
				TopRects2[i].anchoredPosition = Pos;
			}
			else
			{
				// Long titles start at x 100 with the copy 60 units past the title's end; a width
				// of 600 puts the copy at 760.
				Scrolling[i] = true;
				Pos = TopRects[i].anchoredPosition;
				Pos.x = 100;
				TopRects[i].anchoredPosition = Pos;
				Pos = TopRects2[i].anchoredPosition;
				Pos.x = TopRects[i].anchoredPosition.x + TopRects[i].sizeDelta.x + 60;
				TopRects2[i].anchoredPosition = Pos;
			}
		}

		// Runs until the coroutine is stopped from outside.
		while (true)
		{
			for (int i = 0; i < TopRects.Length; i++)
			{
				if (!Scrolling[i])
					continue;
				// Titles move 50 units per second, scaled by the canvas scale factor.
				float Step = 50 * Time.deltaTime * TheCanvas.scaleFactor;
				Vector2 Pos = TopRects[i].anchoredPosition;
				Pos.x = TopRects[i].anchoredPosition.x - Step;
				TopRects[i].anchoredPosition = Pos;
				Pos = TopRects2[i].anchoredPosition;
				Pos.x = TopRects2[i].anchoredPosition.x - Step;
				TopRects2[i].anchoredPosition = Pos;

				float RowWidth = CrewJoinRow.GetComponent<RectTransform>().sizeDelta.x + CrewJoinPurchaseCenter.sizeDelta.x + CrewJoinPurchaseCenterMessageMask.sizeDelta.x;
				// A copy fully left of x 0 moves to the row's right edge or to 60 units after the
				// other copy, whichever is further right, so the gap stays at least 60.
				if (TopRects[i].anchoredPosition.x < -TopRects[i].sizeDelta.x)
				{
					Pos = TopRects[i].anchoredPosition;
					Pos.x = Mathf.Max(RowWidth, TopRects2[i].anchoredPosition.x + TopRects2[i].sizeDelta.x + 60);
					TopRects[i].anchoredPosition = Pos;
				}
				if (TopRects2[i].anchoredPosition.x < -TopRects2[i].sizeDelta.x)
				{
					Pos = TopRects2[i].anchoredPosition;
					Pos.x = Mathf.Max(RowWidth, TopRects[i].anchoredPosition.x + TopRects[i].sizeDelta.x + 60);
					TopRects2[i].anchoredPosition = Pos;
				}
			}
			yield return null;
		}
	}




	/// <summary>
	/// Joins the crew at Index in ListedCrews. The search box text is sent as InviteCode, and
	/// CrewSearch clears that box, so joining from the browse list sends an empty code.
	/// </summary>
	public IEnumerator JoinCrew2(int Index)
	{
		CrewOutMenu.SetActive(false);
		CrewLoadingWheel.SetActive(true);
		string ID = ListedCrews[Index].ID.ToString();
		string PlayerName = Menus.NEscapeURL(Menus.PlayerName);
		string InviteCode = CrewSearchInput.text;
		Debug.Log("JoinCrew(): "+ID);
		WWWForm JoinForm = new WWWForm();
		JoinForm.AddField("DeviceID", Settings.DeviceID);
		JoinForm.AddField("PlayerName", PlayerName);
		JoinForm.AddField("CivName", Menus.NEscapeURL(CivName));
		JoinForm.AddField("CrewID", ID);
		JoinForm.AddField("InviteCode", InviteCode);
		WWW JoinWWW = new WWW("http://crewserver.example/System/CivMiner/CrewJoin.php", JoinForm);
		yield return JoinWWW;
		if (string.IsNullOrEmpty(JoinWWW.error))
		{
			Debug.Log(JoinWWW.text);
			// "-1" counts as a format error and "-2" as a full clan; any other reply is parsed as
			// the player's crew.
			if (JoinWWW.text == "-1")
			{
				CrewFormatError("3");
			}
			else if (JoinWWW.text == "-2")
			{
        Menu.Popup ("This clan is full");
				// Only the full-clan case restores the menu here.
				CrewLoadingWheel.SetActive(false);
				CrewOutMenu.SetActive(true);
			}
			else if (ParseYourCrew(JoinWWW.text))
			{
				InCrew();
			}
			else
			{
				CrewFormatError("4");
			}
		}
		else
		{
			CrewConnectionError();
		}
	}




	// 크루 생성.
	public IEnumerator CreateCrew()
	{
		// The flag is set before sending, whatever the outcome.
		NeedToSubtractCost = true;
		CrewOutMenu.SetActive(false);
		CrewLoadingWheel.SetActive(true);
		string PlayerName = Menus.NEscapeURL(Menus.PlayerName);
		// Privacy is sent as 1 when the toggle is on, otherwise 0.
		int Private = 0;
		if (CreateCrewPrivacy.isOn)
			Private = 1;
		WWWForm CreateForm = new WWWForm();
		CreateForm.AddField("DeviceID", Settings.DeviceID);
		CreateForm.AddField("PlayerName", PlayerName);
		CreateForm.AddField("CrewName", Menus.NEscapeURL(CreateCrewName.text));
		CreateForm.AddField("CivName", Menus.NEscapeURL(CivName));
		CreateForm.AddField("CrewTag", Menus.NEscapeURL(CreateCrewTag.text));
		CreateForm.AddField("CrewIcon", CreateCrewIconIndex.ToString());
		CreateForm.AddField("CrewMotto", Menus.NEscapeURL(CreateCrewMotto.text));
		CreateForm.AddField("CrewPrivacy", Private.ToString());
		WWW CreateWWW = new WWW("http://crewserver.example/System/CivMiner/CrewCreate.php", CreateForm);
		yield return CreateWWW;
		if (string.IsNullOrEmpty(CreateWWW.error))
		{
			// A success reply looks like "1:data"; only the piece between the first and second
			// colon is parsed as the crew.
			string[] Parsed = Regex.Split(CreateWWW.text, ":");
			if (Parsed.Length > 1
					&& Parsed[0] == "1"
					&& ParseYourCrew(Parsed[1]))
			{
				InCrew();
			}
			else
			{
				CrewFormatError("5");
			}
		}
		else
		{
			CrewConnectionError();
		}
	}




	/// <summary>
	/// Asks the server to attach this device and player name to the clan tied to the saved CivID. A
	/// "-1" reply means the player is not that clan's lord.
	/// </summary>
	public IEnumerator LinkCrew()
	{
		WWWForm linkForm = new WWWForm();


		linkForm.AddField("DeviceID", Settings.DeviceID);
		linkForm.AddField("CivID", Saver.Get("CivID"));
		string PlayerName = Menus.NEscapeURL(Menus.PlayerName);
		linkForm.AddField("PlayerName", PlayerName);
		WWW linkWWW = new WWW("http://crewserver.example/System/CivMiner/LinkCrew.php", linkForm);
		yield return linkWWW;
		Debug.Log(linkWWW.text);
		if (string.IsNullOrEmpty(linkWWW.error))
		{
			string[] Parsed = Regex.Split(linkWWW.text, ":");
			if (Parsed[0] == "-1")
			{
				Menu.Popup ("You are not the lord of this clan. Why not create your own clan instead?");
			}
			else if (Parsed.Length > 1
					&& Parsed[0] == "1"
					&& ParseYourCrew(Parsed[1]))
			{
				InCrew();
			}
			else
			{
				CrewFormatError("501");
      }
    }
    else
    {
      CrewConnectionError();
    }
  }




	/// <summary>
	/// Kicks the member at Index of YourCrew.Members.
	/// </summary>
	public IEnumerator KickCrew(int Index)
	{
		Debug.Log("KickCrew: " + Index);
		WWWForm KickForm = new WWWForm();
		KickForm.AddField("DeviceID", Settings.DeviceID);
		KickForm.AddField("CrewID", Saver.GetInt("CrewID"));
		KickForm.AddField("KickNum", YourCrew.Members[Index].ID);
		// scra is a nested hash of the device ID, the saved CrewID and the member ID plus 3002,
		// with fixed strings between them.
		string Scra = Menus.Hash(Menus.Hash(Settings.DeviceID + "KICK_SALT_PLACEHOLDER_1" + Saver.GetInt("CrewID")) + "KICK_SALT_PLACEHOLDER_2" + Menus.Hash("KICK_SALT_PLACEHOLDER_3" + (YourCrew.Members[Index].ID + 3002)));
		KickForm.AddField("scra", Scra);
		WWW KickWWW = new WWW("http://crewserver.example/System/CivMiner/CrewKick.php", KickForm);
		yield return KickWWW;
		if (string.IsNullOrEmpty(KickWWW.error))
		{
			Debug.Log(KickWWW.text);
			if (KickWWW.text == "-1")
			{
				Menu.Popup ("You are not the admin of this clan.");
			}
			else if (KickWWW.text == "-2")
			{
				Menu.Popup ("Could not find player with that name in your clan.");
			}
			else if (ParseYourCrew(KickWWW.text))
			{
				InCrew();
			}
			else
			{
				CrewFormatError("6");
			}
		}
		else
		{
			CrewConnectionError();
		}
		// HideKick runs after every outcome, including connection errors.
		HideKick();
	}




	// 채팅.
	public IEnumerator CheckChat ()
	{
		// Switches from boards to chat and stops any waiting ChatRefresh, so two timers do not
		// pile up.
		CrewBoardsMenu.SetActive(false);
		CrewChatMenu.SetActive(true);
		StopCoroutine("ChatRefresh");
		// Fetches only when LastCrewChatUpdate exceeds 30; otherwise it just starts the refresh
		// timer again.
		if (LastCrewChatUpdate > 30)
		{
			LastCrewChatUpdate = 0;
			CrewLoadingWheel.SetActive(true);
			if (CrewChatPlayers == null)
			{
				CrewChatPlayers = new List<string>();
				CrewChatMessages = new List<string>();
			}
			WWWForm getChatForm = new WWWForm();
			getChatForm.AddField("DeviceID", Settings.DeviceID);
			getChatForm.AddField("CrewID", Saver.GetInt("CrewID").ToString());
			// LastMID asks for messages after the last one received; a successful reply updates
			// CrewChatLastMessageID.
			getChatForm.AddField("LastMID", CrewChatLastMessageID.ToString());
			Debug.Log(CrewChatLastMessageID);
			string Scra = Menus.Hash(Menus.Hash(Settings.DeviceID + "CHAT_SALT_PLACEHOLDER_1") + "CHAT_SALT_PLACEHOLDER_2" + Saver.GetInt("CrewID"));
			getChatForm.AddField("scra", Scra);
			WWW getChatWWW = new WWW("http://crewserver.example/System/CivMiner/GetMessages.php", getChatForm);
			Debug.Log("tryit");
			yield return getChatWWW;
			if (string.IsNullOrEmpty(getChatWWW.error))
			{
				if (CrewChatMessageObjects == null)
					CrewChatMessageObjects = new List<Text>();
				string[] Parsed = Regex.Split (getChatWWW.text, ":");
				int ParsedInt;
				// "XXX" means overload. "1:lastID:messages:secret" shows the messages and saves
				// Secret. "-1:secret" shows error 485 but still saves Secret. Anything else is
				// error 486.
				if (getChatWWW.text == "XXX")
				{
					Menu.Popup ("Chat is currently overloaded. Please try again in an hour. Thank you!");
				}
				else if (Parsed.Length == 4 && Parsed[0] == "1" && int.TryParse(Parsed[1], out ParsedInt))
				{
					CrewChatLastMessageID = ParsedInt;
					CrewShowMessages (Parsed[2]);
					Saver.Set ("Secret", Parsed[3]);
					Saver.Save ();
				}
				else if (Parsed.Length == 2 && Parsed[0] == "-1")
				{
					Menu.Popup (Loc.L ("Error") + " 485");
					Saver.Set ("Secret", Parsed[1]);
					Saver.Save ();
				}
				else
				{
					Menu.Popup (Loc.L ("Error") + " 486");
				}
			}
			else
			{
				Menu.Popup (Loc.L ("Error") + " 487");
			}
		}
		else
		{
			StartCoroutine("ChatRefresh");
		}
		// Both branches end with the crew menu shown and the wheel hidden.
		CrewInMenu.SetActive(true);
		CrewLoadingWheel.SetActive(false);
	}




	/// <summary>
	/// Waits a frame, and if chat is still open waits 20 seconds. It then sets LastCrewChatUpdate
	/// to 9999 so the next CheckChat passes its gate and fetches, and starts CheckChat.
	/// </summary>
	public IEnumerator ChatRefresh ()
	{
		yield return null;
		if (CrewChatMenu.activeInHierarchy == true)
		{
			yield return new WaitForSeconds (20);
			LastCrewChatUpdate = 9999;
			StartCoroutine(CheckChat ());
		}
	}
}
