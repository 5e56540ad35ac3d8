/*
 * Handles in-game currencies and clan membership. Adding fossils (saved as "Trophies"), oil
 * ("Skulls") or stone clamps the new total, writes it through Saver, updates the tap label and
 * restarts a scale-pulse coroutine; fossil and oil changes also start CrewAdvance. Each clan
 * coroutine posts a WWWForm and sorts the reply three ways: negative codes show popups, parseable
 * text goes to ParseYourCrew (your own clan) or ParseUnfilled (joinable clans), and network errors
 * go to CrewConnectionError. ParseYourCrew rebuilds YourCrew and saves copies of its key values.
 * ListJoinableCrews sets ListedCrews, and JoinCrew's row index must match that list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public partial class Game : MonoBehaviour
{	
	// CREW INGAME FUNCTIONS

	// Add rubies
	public IEnumerator AnimateRuby ()
	{
		// Change rises by deltaTime*3, so the pulse lasts about a third of a second. In the first
		// half the scale grows from 1 to 1.5, and in the second half it shrinks back. At Change
		// 0.25 the scale is Lerp(1,1.5,0.5)=1.25, and at 0.75 it is Lerp(1.5,1,0.5)=1.25.
		float Change = 0;
		while (Change < 1)
		{
			if (Change < 0.5f) TapRubyValue.transform.localScale = Vector3.one * Mathf.Lerp(1f, 1.5f, Change * 2);
			else TapRubyValue.transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 1f, (Change * 2) - 1);
			yield return null;
			Change += Time.deltaTime * 3;
		}
		// The last write inside the loop happens at a Change just below 1, which leaves the scale
		// slightly above 1, so it is set exactly here.
		TapRubyValue.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Gold is only added when a CivID is saved or GoldStored is still zero. In any other case the
	/// amount is dropped. The total is not clamped, and it is saved right away.
	/// </summary>
	public void AddGold (int Amount)
	{
		// Only save it if user has logged into server before or hasn't collected gold yet
		if (Saver.Get("CivID") != "" || Saver.GetInt("GoldStored") == 0)
		{
			Saver.Set("GoldStored", Saver.GetInt("GoldStored") + Amount);
			Saver.Save();
		}
	}

	// Add fossils
	public void AddFossil(int Amount)
	{
		// Only gains animate. Stopping by name cancels a pulse already started by name, so the new
		// one begins again from scale 1.
		if (Amount > 0)
		{
			StopCoroutine("AnimateFossil");
			StartCoroutine("AnimateFossil");
		}
		// The total is clamped to 0..999999, so a loss can never make it negative. For example, 10
		// stored plus -25 gives 0.
		int Return = (int)Mathf.Round(Mathf.Clamp((Saver.GetInt("Trophies") + Amount), 0, 999999));
		Saver.Set("Trophies", Return);
		Saver.Save();
		// The label reads the saved value back instead of using Return.
		TapFossilValue.text = Saver.GetInt("Trophies").ToString();

		if (Amount > 0)
		{
			if (InCrewYourTrophies != null)
			{
				print ("afsdfdsfasd");
				InCrewYourTrophies.text = Saver.GetInt("Trophies").ToString();
			}
			// CrewAdvance takes the oil change first and the fossil change second, so fossils go
			// in the second slot. Only fossil gains are forwarded.
			StartCoroutine(CrewAdvance(0, Amount));
		}
	}
	public IEnumerator AnimateFossil ()
	{
		float Change = 0;
		while (Change < 1)
		{
			if (Change < 0.5f) TapFossilValue.transform.localScale = Vector3.one * Mathf.Lerp(1f, 1.5f, Change * 2);
			else TapFossilValue.transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 1f, (Change * 2) - 1);
			yield return null;
			Change += Time.deltaTime * 3;
		}
		TapFossilValue.transform.localScale = Vector3.one;
	}

	// Add oil
	public void AddOil(int Amount)
	{
		if (Amount > 0)
		{
			StopCoroutine("AnimateOil");
			StartCoroutine("AnimateOil");
		}
		
		int Return = (int)Mathf.Round(Mathf.Clamp((Saver.GetInt("Skulls") + Amount), 0, 999999));
		Saver.Set("Skulls", Return);
		Saver.Save();
		TapOilValue.text = Saver.GetInt("Skulls").ToString();

		if (Amount > 0 && InCrewYourSkulls != null) InCrewYourSkulls.text = Saver.GetInt("Skulls").ToString();
		
		// Unlike fossils, any nonzero oil change is forwarded, including losses.
		if (Amount != 0) StartCoroutine(CrewAdvance(Amount, 0));
	}
	public IEnumerator AnimateOil ()
	{
		float Change = 0;
		while (Change < 1)
		{
			if (Change < 0.5f) TapOilValue.transform.localScale = Vector3.one * Mathf.Lerp(1f, 1.5f, Change * 2);
			else TapOilValue.transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 1f, (Change * 2) - 1);
			yield return null;
			Change += Time.deltaTime * 3;
		}
		TapOilValue.transform.localScale = Vector3.one;
	}
	/// <summary>
	/// Uses the same timing as the pulses. The oil text goes from ResourceValueColor to red and
	/// back, while the icon goes from white to red and back.
	/// </summary>
	public IEnumerator OilFlashRed ()
	{
		float Change = 0;
		while (Change < 1)
		{
			if (Change < 0.5f)
			{
				TapOilValue.color = Color32.Lerp(ResourceValueColor, new Color32(255, 0, 0, 255), Change * 2);
				TapOilIcon.color = Color.Lerp(Color.white, Color.red, Change * 2);
			}
			else
			{
				TapOilValue.color = Color32.Lerp(new Color32(255, 0, 0, 255), ResourceValueColor, (Change * 2) - 1);
				TapOilIcon.color = Color.Lerp(Color.red, Color.white, (Change * 2) - 1);
			}
			yield return null;
			Change += Time.deltaTime * 3;
		}
	}

	// Add stone
	public void AddStone(int Amount)
	{
		// The floor is 0 and there is no upper limit. Here the total is only set in Saver, and it
		// is saved only in the rating-popup branch below.
		int Return = (int)Mathf.Clamp(Saver.GetInt("Stone") + Amount, 0f, float.PositiveInfinity);
		Saver.Set("Stone", Return);
		TapStoneValue.text = ConvertToK1(Return, 100000).ToString();

		if (Amount > 0)
		{
			StopCoroutine("AnimateStone");
			StartCoroutine("AnimateStone");
		}
		
		// CareerStone counts in thousands: +2500 stone adds 2.5, and losses subtract.
		Saver.Set("CareerStone", Saver.GetFloat("CareerStone") + (Amount * 1f / 1000));
		// TimeSinceStoneReport is not increased here. Once it is above 120, both leaderboards are
		// posted and the counter is reset to 0. The stone board is only posted once the floored
		// career total reaches at least 1.
		if (Saver.GetInt("TimeSinceStoneReport") > 120)
		{
			Saver.Set("TimeSinceStoneReport", 0);
			if (Mathf.Floor(Saver.GetFloat("CareerStone")) > 0) Menus.HighScore("boardStone", (int)Mathf.Floor(Saver.GetFloat("CareerStone")));
			Menus.HighScore("boardDepth", (int)Mathf.Round(Mathf.Abs(UsableDepth)));
		}
		
		// This shows the one-time rating offer. It needs more than 500 stone, depth level 3 or
		// higher, depth progress strictly between 0.5 and 0.8, English, and no open popup. Setting
		// and saving SeenRatePopup stops it from showing again.
		if (Saver.GetBoolean("SeenRatePopup") == false && Return > 500 && DepthLevel() >= 3 && DepthProgress() > 0.5f && DepthProgress() < 0.8f && Settings.Language == "English" && PopupMenu.activeInHierarchy == false)
		{
			if (Settings.Language == "English") Menu.Popup("", "Would you like to rate CivMiner and earn +20 rubies? This is the only time I will ask!", Loc.L("No"), "  +20", PopupRubySprite, RatePopup, 2f);
			else Menu.Popup("", Loc.L("RateHead") + " " + Loc.L("RateBody"), Loc.L("No"), "  +20", PopupRubySprite, RatePopup, 2f);
			Saver.Set("SeenRatePopup", true);
			Saver.Save();
		}
	}
	public IEnumerator AnimateStone ()
	{
		float Change = 0;
		while (Change < 1)
		{
			if (Change < 0.5f) TapStoneValue.transform.localScale = Vector3.one * Mathf.Lerp(1f, 1.5f, Change * 2);
			else TapStoneValue.transform.localScale = Vector3.one * Mathf.Lerp(1.5f, 1f, (Change * 2) - 1);
			yield return null;
			Change += Time.deltaTime * 3;
		}
		TapStoneValue.transform.localScale = Vector3.one;
	}

	// Add XP
	public void AddXP(int Change)
	{
		
	}

	// Parse crew -- get bonus
	public bool ParseYourCrew(string Data)
	{
		// Format:
		// 0: ID; 1: Name; 2: IndexYou; 3: IndexAdmin; 4: Members("ID,Name,Skulls,Trophies,Arts~ID,Name,Skulls,Trophies,Arts"), 5: InviteCode, 6: OilStored, 7: Icon, 8: Tag, 9: Motto, 10:NedDm, 11: FoundingDate, 12: SecondsLeftFor3x

		print (Data);

		// With fewer than 13 fields this returns false and changes nothing. A non-numeric field
		// makes int.Parse throw instead of returning false.
		string[] Split = Regex.Split(Data, ";");
		if (Split.Length >= 13)
		{
			// Crew
			YourCrew.ID = int.Parse(Split[0]);
			// Put ID into Prefs, so we can get it out if data accidently deleted (no internet)
			Saver.Set("CrewID", YourCrew.ID);
			// The name arrives escaped and is unescaped with the same Menus helper used for the
			// tag, motto and member names.
			YourCrew.Name = Menus.NUnEscapeURL(Split[1]);
			
			YourCrew.IndexYou = int.Parse(Split[2]);
			YourCrew.IndexAdmin = int.Parse(Split[3]);
			
			// The admin check compares server-order indices, before the members are sorted.
			if (YourCrew.IndexYou == YourCrew.IndexAdmin) YourCrew.IsAdmin = true;
			
			else YourCrew.IsAdmin = false;

			ClanArtifactCache = null;

			// Members
			string CrewArtifacts = "";
			// Members are separated by '^', which must be escaped because it is a regex anchor.
			string[] SplitMembers = Regex.Split(Split[4], "\\^");
			YourCrew.Trophies = 0;
			YourCrew.Skulls = 0;
			List<CrewMember> CMems = new List<CrewMember>();
			int IDMe = 0, IDAdmin = 0;
			for (int i = 0; i < SplitMembers.Length; i++)
			{
				string[] SplitMem = Regex.Split(SplitMembers[i], ",");
				CrewMember Cmem = new CrewMember();
				// Fields are read by position: ID, name, oil, fossils, artifacts. Missing fields
				// keep their defaults, and any past the fifth are ignored.
				for (int j = 0; j < SplitMem.Length; j++)
				{
					if (j == 0) Cmem.ID = int.Parse(SplitMem[j]);
						
					else if (j == 1) Cmem.Name = Menus.NUnEscapeURL(SplitMem[j]);
						
					else if (j == 2) Cmem.Skulls = int.Parse(SplitMem[j]);
						
					else if (j == 3) Cmem.Trophies = int.Parse(SplitMem[j]);
						
					else if (j == 4)
					{
						// Artifact IDs are separated by dashes. An empty artifact field adds
						// nothing.
						string[] SplitArt = Regex.Split(SplitMem[j], "-");
						if (SplitArt.Length > 0 && SplitArt[0] != "")
						{
							// Initialise local crew info
							if (i != YourCrew.IndexYou)
							{
								if (CrewArtifacts != "") CrewArtifacts += "~";
								CrewArtifacts += Cmem.Name;
								Cmem.Artifacts = new int[SplitArt.Length];
							}
							for (int k = 0; k < SplitArt.Length; k++)
							{
								if (i != YourCrew.IndexYou)
								{
									CrewArtifacts += ",";
									CrewArtifacts += SplitArt[k];
								}
								else if (int.Parse(SplitArt[k]) > 100) StartCoroutine(AddArtifacts(int.Parse(SplitArt[k])-100, true, false));
								else StartCoroutine(AddArtifacts(int.Parse(SplitArt[k]), false, false));
							}
						}
					}
				}

				// Find my trophy and skull counts, and store them outside of crew data so user cant hide cheating
				if (i == YourCrew.IndexYou)
				{
					IDMe = Cmem.ID;
					
					// The server's counts replace the local ones. They reach storage through the
					// Saver.Save near the end of this method.
					Saver.Set("Trophies", Cmem.Trophies);
					Saver.Set("Skulls", Cmem.Skulls);

					TapOilValue.text = Cmem.Skulls.ToString();
					TapFossilValue.text = Cmem.Trophies.ToString();
				}
				// Find admin in the list as well
				if (i == YourCrew.IndexAdmin)
				{
					IDAdmin = Cmem.ID;
					YourCrew.AdminName = Cmem.Name;
				}
				
				// The crew totals add up every member's counts, including yours.
				CMems.Add(Cmem);
				YourCrew.Trophies += Cmem.Trophies;
				YourCrew.Skulls += Cmem.Skulls;
			}
			Saver.Set("CrewArtifacts", CrewArtifacts);
			// Sorting changes the positions, so IndexYou and IndexAdmin are found again by ID in
			// the copy loop below.
			CMems.Sort(CrewSortMembers);
			YourCrew.Members = new CrewMember[CMems.Count];
			for (int i = 0; i < CMems.Count; i++)
			{
				// Copies each member into a new array, carrying over the Artifacts reference.
				YourCrew.Members[i] = new CrewMember();
				YourCrew.Members[i].ID = CMems[i].ID;
				YourCrew.Members[i].Name = CMems[i].Name;
				YourCrew.Members[i].Trophies = CMems[i].Trophies;
				YourCrew.Members[i].Skulls = CMems[i].Skulls;
				YourCrew.Members[i].Artifacts = CMems[i].Artifacts;
				if (YourCrew.Members[i].ID == IDMe) YourCrew.IndexYou = i;
				if (YourCrew.Members[i].ID == IDAdmin) YourCrew.IndexAdmin = i;
			}
			CrewMembers = YourCrew.Members.Length;
			Saver.Set("CrewMembers", CrewMembers);

			// More crew info
			YourCrew.InviteCode = Split[5];
			Saver.Set("CrewInviteCode", YourCrew.InviteCode);
			
			// The icon is clamped to a valid sprite index. With 10 icons, a server value of 99
			// becomes 9.
			YourCrew.Icon = Mathf.Clamp(int.Parse(Split[7]), 0, CrewIcons.Length-1);
			
			YourCrew.Tag = Menus.NUnEscapeURL(Split[8]);
			YourCrew.Motto = Menus.NUnEscapeURL(Split[9]);
			Saver.Set("CrewTag", YourCrew.Tag);
			
			// Only the exact string "1" marks the crew private.
			if (Split[10] == "1") YourCrew.IsPrivate = true;
			else YourCrew.IsPrivate = false;
			
			YourCrew.FoundingDate = Split[11];

			// The final field is read as the conquest countdown in seconds.
			ConquestSecondsRemaining = int.Parse(Split[12]);
			
			Saver.Save();

			ToolPowerSaved = -1;

			return true;
		}
		else return false;
	}
	/// <summary>
	/// Sorts descending by fossils, with oil breaking ties. If a has 5 and b has 8, then
	/// 8.CompareTo(5)=1 and b goes first.
	/// </summary>
	public int CrewSortMembers(CrewMember a, CrewMember b)
	{
		int Small = a.Trophies, Large = b.Trophies;
		
		if (Small == Large)
		{
			Small = a.Skulls;
			Large = b.Skulls;
		}
		
		return Large.CompareTo(Small);
	}

	// Parse crews -- get unfilled
	public bool ParseUnfilled(string Data)
	{
		// Format:
		// 0: AdminName; 1: Name; 2: SizeMax; 3: Icon; 4: Tag; 5: Motto; 6: ID; 7: FeePrivate
		ParsedUnfilledCrew = new List<Crew>();
		// Clans are separated by '~'. A bare "0" adds an empty Crew. Any other entry with fewer
		// than 9 ';' fields stops the parse with false and leaves a partial list. Empty Data
		// splits into one empty entry, which has 1 field, so the result is false.
		string[] Split = Regex.Split(Data, "~");
		for (int i = 0; i < Split.Length; i++)
		{
			if (Split[i] == "0")
			{
				Crew mCrew = new Crew();
				ParsedUnfilledCrew.Add(mCrew);
			}
			else
			{
				string[] SplitClan = Regex.Split(Split[i], ";");
				if (SplitClan.Length >= 9)
				{
					Crew mCrew = new Crew();
					mCrew.AdminName = Menus.NUnEscapeURL(SplitClan[0]);
					mCrew.Name = Menus.NUnEscapeURL(SplitClan[1]);
					// SizeMax sets the length of the Members array, and ListJoinableCrews shows
					// that length as the member count.
					mCrew.Members = new CrewMember[int.Parse(SplitClan[2])];
					mCrew.Icon = Mathf.Clamp(int.Parse(SplitClan[3]), 0, CrewIcons.Length-1);
					mCrew.Tag = Menus.NUnEscapeURL(SplitClan[4]);
					mCrew.Motto = Menus.NUnEscapeURL(SplitClan[5]);
					mCrew.ID = int.Parse(SplitClan[6]);
					if (SplitClan[7] == "1") mCrew.IsPrivate = true;
					
					// The ninth field is "oil,fossils", and the order matters.
					string[] SplitTrophies = Regex.Split(SplitClan[8], ",");
					mCrew.Skulls = int.Parse(SplitTrophies[0]);
					mCrew.Trophies = int.Parse(SplitTrophies[1]);
					
					ParsedUnfilledCrew.Add(mCrew);
				}
				else return false;
			}
		}

		// True whenever at least one entry was added, even if it is only an empty "0" entry.
		if (ParsedUnfilledCrew.Count > 0) return true;
		else return false;
	}

	// Connection error, so disallow crew editing and show message
	public void CrewConnectionError()
	{
		// Clears the pending create charge, hides every clan panel and sets the three timers to
		// 55.
		print ("CrewConnectionError()");
		NeedToSubtractCost = false;
		CrewLoadingWheel.SetActive(false);
		CrewOutMenu.SetActive(false);
		CrewInMenu.SetActive(false);
		Menu.Popup(Loc.L("Error") + ". " + Loc.L("TryLater") + ".");
		TimeSinceLastCrewButton = 55;
		LastConquestBoardUpdate = 55;
		LastCareerBoardUpdate = 55;
	}
	// Same, but with unique backend error code included
	public void CrewFormatError(string ErrorCode)
	{
		// Does the same as CrewConnectionError, but adds the code that shows which caller failed.
		NeedToSubtractCost = false;
		CrewLoadingWheel.SetActive(false);
		CrewOutMenu.SetActive(false);
		CrewInMenu.SetActive(false);
		Menu.Popup(Loc.L("Error") + ". " + Loc.L("TryLater") + ". (" + ErrorCode + ")");
		TimeSinceLastCrewButton = 55;
		LastConquestBoardUpdate = 55;
		LastCareerBoardUpdate = 55;
	}

	// After buying crew upgrade
	public void GainedCrewUpgrade()
	{
		// The stone cost goes through AddStone as a negative amount, so it stops at 0. CheckCrew
		// then runs with the unlock already set.
		Saver.Set("UnlockedCrew", true);
		AddStone(-CrewReq);
		StartCoroutine(CheckCrew());
	}
	
	// Click refresh button in crew menu, get general list of clans to randomly sort through
	public IEnumerator CrewUnfilled()
	{
		WWW Call = new WWW("http://evbebex.com/System/CivMiner/CrewUnfilled.php");
		yield return Call;
		// An empty reply means there are no clans, and a reply that fails to parse gives error
		// code 0.
		if (string.IsNullOrEmpty(Call.error))
		{
			print ("CrewUnfilled(): " + Call.text);
			if (Call.text == "")
			{
				Menu.Popup("No available clans. Create your own!");
				CrewSearchButton.interactable = false;
				CrewSearchCancelButton.interactable = false;
				CrewSearchInput.text = "";
				CrewLoadingWheel.SetActive(false);
				CrewOutMenu.SetActive(true);
			}
			else if (ParseUnfilled(Call.text) == true)
			{
				// Finish Parsing
				CrewSearchButton.interactable = false;
				CrewSearchCancelButton.interactable = false;
				CrewSearchInput.text = "";
				ListJoinableCrews(ParsedUnfilledCrew, false);
			}
			else CrewFormatError("0");
		}
		else CrewConnectionError();
	}

	// Search for A ClAN with a certain ID
	public IEnumerator SearchCrew()
	{
		CrewOutMenu.SetActive(false);
		CrewLoadingWheel.SetActive(true);

		CrewSearchButton.interactable = false;
		string InviteCode = CrewSearchInput.text;

		print ("SearchCrew(): " + InviteCode);

		WWWForm Form = new WWWForm();
		
		Form.AddField("InviteCode", InviteCode);

		WWW Call = new WWW("http://evbebex.com/System/CivMiner/CrewSearch.php", Form);
		yield return Call;
		if (string.IsNullOrEmpty(Call.error))
		{
			// "0" means no clan matched the code, and the previously listed clans are shown again.
			if (Call.text == "0")
			{
				Menu.Popup(Loc.L("NoCode"));
				CrewSearchButton.interactable = false;
				ListJoinableCrews(UnfilledCrews, false);
			}
			else if (ParseUnfilled(Call.text) == true)
			{
				// Finish Parsing
				CrewSearchButton.interactable = false;
				// Marking the results as a search keeps the cancel button enabled through
				// ViewingSearchResults.
				ListJoinableCrews(ParsedUnfilledCrew, true);
			}
			else CrewFormatError("2");
		}
		else CrewConnectionError();
	}

	// Same as clicking search button
	public void SearchCrewButton()
	{
		StartCoroutine(SearchCrew());
	}

	public void SearchCrewCancel()
	{
		CrewSearchButton.interactable = false;
		CrewSearchCancelButton.interactable = false;
		CrewSearchInput.text = "";
		ListJoinableCrews(UnfilledCrews, false);
	}

	// When search code changes, limit num chars and enable/disable search button and cancel button
	public void CrewCheckSearchCode()
	{
		// The text is filtered first, so the length checks see the cleaned input. Search is only
		// enabled at exactly 8 characters.
		CrewSearchInput.text = Menu.KeyboardLetNum(CrewSearchInput.text);

		if (CrewSearchInput.text.Length > 0 || ViewingSearchResults) CrewSearchCancelButton.interactable = true;
		else CrewSearchCancelButton.interactable = false;
		
		if (CrewSearchInput.text.Length == 8) CrewSearchButton.interactable = true;
		else CrewSearchButton.interactable = false;
	}

	// Take our loaded list and show it
	public void ListJoinableCrews(List<Crew> Crews, bool IsSearchResult)
	{
		CrewLoadingWheel.SetActive(false);
		CrewOutMenu.SetActive(true);
		
		// Leave if no clans give (error)
		if (Crews == null || Crews.Count == 0) return;
		
		// JoinCrew indexes ListedCrews, so row i must show ListedCrews[i]. Crews beyond the number
		// of rows are not shown.
		ListedCrews = Crews;
		
		if (IsSearchResult)
		{
			ViewingSearchResults = true;
			SearchedCrews = Crews;
		}
		else
		{
			ViewingSearchResults = false;
			UnfilledCrews = Crews;
		}
		
		// Display found clans
		for (int i = 0; i < JoinCrewRows.Length; i++)
		{
			if (i < Crews.Count)
			{
				JoinCrewRows[i].SetActive(true);

				string Quote = "", Quote2 = "";
				if (Crews[i].Motto != "")
				{
					Quote = " - \"";
					Quote2 = "\"";
				}
				
				// Builds a header such as (AB) Lord Rex - "Dig deep", where "Lord" is localized.
				// The quote marks are left out when there is no motto.
				JoinCrewTops[i].text = "(" + Crews[i].Tag + ") " + Loc.L("Lord") + " " + Crews[i].AdminName + Quote + Crews[i].Motto + Quote2;
				JoinCrewTops2[i].text = JoinCrewTops[i].text;
				
				JoinCrewNames[i].text = Crews[i].Name;
				JoinCrewTrophies[i].text = Crews[i].Trophies.ToString();
				JoinCrewSkulls[i].text = Crews[i].Skulls.ToString();
				JoinCrewMembers[i].text = Crews[i].Members.Length.ToString() + "/20";
				JoinCrewIcons[i].sprite = CrewIcons[Crews[i].Icon];
				JoinCrewTags[i].text = Crews[i].Tag;
			}
			else JoinCrewRows[i].SetActive(false);
		}

		// Restarts the scroller so only one copy moves the headers.
		StopCoroutine("ScrollCrewJoinMottos");
		StartCoroutine("ScrollCrewJoinMottos");
	}

	public IEnumerator ScrollCrewJoinMottos ()
	{
		while (true)
		{
			// mx is the widest header. Each pass runs i from 0 to 1 in about a quarter second, and
			// PingPong(i*3,2) goes 0→2→1. The offset therefore moves from +1.5mx to -1.5mx and
			// back to 0, then jumps to +1.5mx when the next pass starts.
			float mx = 0f;
			for (int i = 0; i < JoinCrewTops.Length; i++)
			{
				mx = Mathf.Max(mx, JoinCrewTops[i].preferredWidth);
			}
			for (float i = 0f; i < 1f; i+=Time.deltaTime*4)
			{
				for (int j = 0; j < JoinCrewTops.Length; j++)
				{
					JoinCrewTops[j].GetComponent<RectTransform>().anchoredPosition = new Vector2((1-Mathf.PingPong(i*3, 2)) * mx*1.5f, 0f);
				}
				yield return null;
			}
		}
	}

	// Click join crew button
	public IEnumerator JoinCrew(int Index)
	{
		CrewOutMenu.SetActive(false);
		CrewLoadingWheel.SetActive(true);

		// Index must lie inside ListedCrews. The search box text is sent as the invite code even
		// when it is empty.
		string CrewID = ListedCrews[Index].ID.ToString();
		string UsableName = Menus.NEscapeURL(Menus.PlayerName);
		string InviteCode = CrewSearchInput.text;

		print ("JoinCrew(): " + CrewID);

		WWWForm Form = new WWWForm();
		Form.AddField("DeviceID", Settings.DeviceID);
		Form.AddField("PlayerName", UsableName);
		Form.AddField("CivName", Menus.NEscapeURL(CivName));
		Form.AddField("CrewID", CrewID);

		// Used if joining via an invitation right after someone makes a clan
		Form.AddField("InviteCode", InviteCode);
		
		WWW Call = new WWW("http://evbebex.com/System/CivMiner/CrewJoin.php", Form);
		yield return Call;
		if (string.IsNullOrEmpty(Call.error))
		{
			print (Call.text);
			// "-1" gives error code 3, and "-2" means the clan is full. Any other reply is parsed
			// as your new clan.
			if (Call.text == "-1") CrewFormatError("3");
			else if (Call.text == "-2")
			{
				Menu.Popup("This clan is full");
				CrewLoadingWheel.SetActive(false);
				CrewOutMenu.SetActive(true);
			}
			else if (ParseYourCrew(Call.text) == true) InCrew();
			else CrewFormatError("4");
		}
		else CrewConnectionError();
	}

	// Same as clicking join button
	public void JoinCrewButton(int Index)
	{
		StartCoroutine(JoinCrew(Index));
	}

	// Click create crew --check error--subtract rubies--load data
	public IEnumerator CrewCreate()
	{
		// NeedToSubtractCost is set before the request, so a connection error can refund the 200
		// below.
		Menu.HideMenu();
		
		CrewOutMenu.SetActive(false);
		CrewLoadingWheel.SetActive(true);
		
		string UsableCivName = Menus.NEscapeURL(CivName);

		// Subtract ruby amount later
		NeedToSubtractCost = true;
		
		yield return null;

		print ("CrewCreate(): " + YourCrew.Name);

		WWWForm Form = new WWWForm();
		Form.AddField("DeviceID", Settings.DeviceID);
		Form.AddField("Language", Loc.Get("LanguageInitials"));
		// Hashes the same device ID and language that the form sends, plus a fixed salt.
		string scra = Menus.Hash(Settings.DeviceID + Loc.Get("LanguageInitials") + "CREATE_SALT");
		Form.AddField("scra2", scra);

		Form.AddField("CivName", UsableCivName);

		Form.AddField("Name", Menus.NEscapeURL(YourCrew.Name));
		Form.AddField("Tag", Menus.NEscapeURL(YourCrew.Tag));
		Form.AddField("Motto", Menus.NEscapeURL(YourCrew.Motto));

		Form.AddField("Icon", YourCrew.Icon);
		Form.AddField("FeePrivate", YourCrew.IsPrivate ? 1 : 0);
		Form.AddField("InviteCode", YourCrew.InviteCode);

		Form.AddField("PlayerName", Menus.NEscapeURL(Menus.PlayerName));
		
		WWW Call = new WWW("http://evbebex.com/System/CivMiner/CrewCreate.php", Form);
		yield return Call;
		if (string.IsNullOrEmpty(Call.error))
		{
			// In non-debug builds, any reply not starting with "<table" costs 200. This happens
			// before the reply codes are checked.
			if (!Debug.isDebugBuild && Call.text.StartsWith("<table") == false) AddCurrency(-200);
			// We got latest rubies and crew info
			print (Call.text);
			// Each negative code clears the pending charge and goes back to the clan list before
			// its popup.
			if (Call.text == "-1" || Call.text == "-2" || Call.text == "-3") { NeedToSubtractCost = false; CrewLoadingWheel.SetActive(false); CrewOutMenu.SetActive(true); }
			if (Call.text == "-1") Menu.Popup("This IP address has too many clans. Contact Admin");
			else if (Call.text == "-2") Menu.Popup("Could not find your civilisation. You may need to join or start a conquest first.");
			else if (Call.text == "-3") Menu.Popup("Could not save your clan, please contact the admin");
			else if (ParseYourCrew(Call.text) == true) InCrew();
			else CrewFormatError("5");
		}
		else
		{
			// A network error adds 200 back while the flag is still set.
			if (NeedToSubtractCost) AddCurrency(200);
			CrewConnectionError();
		}
	}

	// The create crew button in the menu
	public void CrewCreateButtonEvent()
	{
		StartCoroutine(CreateCrew());
	}

	// Ask server for invite code
	public void CrewCivLinkWasPressed()
	{
		StartCoroutine(LinkCrew());
	}
	public IEnumerator CrewCivLink ()
	{
		// Shows the popup before the request, and the reply is never read.
		Menu.Popup(Loc.L("CopyCode"));

		WWWForm Form = new WWWForm();
		Form.AddField("DeviceID", Settings.DeviceID);
		string scra = Menus.Hash(Settings.DeviceID + "CIVLINK_SALT");
		Form.AddField("scra", scra);

		WWW Call = new WWW("http://evbebex.com/System/CivMiner/CrewCivLink.php", Form);
		yield return Call;
	}

	// Click "leave my clan" in list
	public IEnumerator CrewLeave()
	{
		print ("CrewLeave()");

		CrewLoadingWheel.SetActive(true);
		CrewInMenu.SetActive(false);

		WWWForm Form = new WWWForm();
		Form.AddField("DeviceID", Settings.DeviceID);
		// Hashes the device ID with a fixed salt, and the form sends that device ID beside it.
		string scra = Menus.Hash(Settings.DeviceID + "LEAVE_SALT");
		Form.AddField("scra", scra);
		
		WWW Call = new WWW("http://evbebex.com/System/CivMiner/CrewLeave.php", Form);
		
		yield return Call;
		
		if (string.IsNullOrEmpty(Call.error))
		{
			// Only after the server agrees does this clear the chat cache and zero the oil, clan
			// ID and member count. The saved fossils are kept. Then CheckCrew runs.
			CrewChatPlayers = null;
			CrewChatMessages = null;
			CrewChatLastMessageID = 0;

			Saver.Set("Skulls", 0);
			Saver.Set("CrewID", 0);
			TapOilValue.text = "0";
			Saver.Set("CrewMembers", 0);
			CrewMembers = 0;
			TimeSinceLastCrewButton = 60;
			Saver.Save();
			StartCoroutine(CheckCrew());
		}
		else CrewConnectionError();
	}

	// Clicked leave crew in list, confirm that they want to leave
	public void CrewLeaveButtonEvent()
	{
		// The leave itself starts only when the popup returns true.
		if (Settings.Language != "English") Menu.Popup(Loc.L("Leave") + "?", CrewLeaveConfirm);
		else Menu.Popup("Are you sure you want to leave your clan?", CrewLeaveConfirm);
	}
	public void CrewLeaveConfirm(bool Which)
	{
		if (Which) StartCoroutine(CrewLeave());
	}

	// Take crew member out and inform us who was removed
	public IEnumerator CrewKick(int Index)
	{
		print ("KickCrew: " + Index);

		WWWForm Form = new WWWForm();
		Form.AddField("DeviceID", Settings.DeviceID);
		Form.AddField("CrewID", Saver.GetInt("CrewID"));
		// Index points into the sorted YourCrew.Members from ParseYourCrew, not into server order.
		Form.AddField("KickNum", YourCrew.Members[Index].ID);
		// This nested hash covers the device ID, the clan ID and the member ID plus 3002, which
		// are the same values the form fields send.
		string scra = Menus.Hash(Menus.Hash(Menus.Hash(Settings.DeviceID + "KICK_SALT_1" + (Saver.GetInt("CrewID"))) + "KICK_SALT_2" + Menus.Hash("KICK_SALT_3" + (YourCrew.Members[Index].ID + 3002))));
		Form.AddField("scra", scra);
		
		WWW Call = new WWW("http://evbebex.com/System/CivMiner/CrewKick.php", Form);
		yield return Call;
		if (string.IsNullOrEmpty(Call.error))
		{
			print (Call.text);
			// "-1" means you are not the admin, and "-2" means the member was not found. Any other
			// reply reloads your clan.
			if (Call.text == "-1") Menu.Popup("You are not the admin of this clan.");
			else if (Call.text == "-2") Menu.Popup("Could not find player with that name in your clan.");
			else if (ParseYourCrew(Call.text) == true) InCrew();
			else CrewFormatError("6");
		}
		else CrewConnectionError();

		// Runs after every outcome, including errors.
		HideKick();
	}

	// Same as clicking kick member button
	public void CrewKickButtonEvent(int Index)
	{
		StartCoroutine(CrewKick(Index));
	}
}
