/*
 * Builds the crew screens and provides small number-formatting and naming helpers for the partial
 * Game class. AddCrewKickButtons and AddCrewMenus each treat one scene object as a template, clone
 * it into a fixed number of rows and cache each row's Text, Image and Button parts in arrays on
 * the class. The button listeners they attach route clicks back to CrewKickButtonEvent and
 * JoinCrewButton with the row's index. The rest are independent helpers: invite sharing, default
 * tuning values, random rounding, compact "k"/"m" labels and a debug-only resource grant.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

	public partial class Game:MonoBehaviour{

	/// <summary>
	/// Message picks the sharing channel, and any other value does nothing. The invite code is read
	/// from Saver on every call, so the latest saved code is always used. Only the email body gets
	/// the extra links from Menus.GenerateAllLinks.
	/// </summary>
	public virtual void CrewInvite(string Message){
		if(Message=="Email"){
			String Subject="Join my clan in "+App.Name;
			String Content="Join my clan in "+App.Name+" with invite code "+Saver.Get("CrewInviteCode")+". It's free!\n";
			Content+=Menus.GenerateAllLinks();
			Menus.SendEmail(Subject,Content);
		}else if(Message=="Text"){
			Menus.SendText("Join my clan in "+App.Name+" with invite code "+Saver.Get("CrewInviteCode")+". It's free! http://evbebex.com/"+App.EvbebexURL+"/");
		}else if(Message=="Tweet"){
			Game.Menu.ShareTwitter("Join my clan in "+App.Name+" with invite code "+Saver.Get("CrewInviteCode")+". It's free! http://evbebex.com/"+App.EvbebexURL+"/");
		}else if(Message=="Share"){
			Game.Menu.ShareFacebook("http://evbebex.com/"+App.EvbebexURL+"/");
		}
	}

	/// <summary>
	/// Child 0 of CrewKickMenu is the template and becomes button 0. Each later button is a clone
	/// under the same parent, so both arrays hold exactly CrewMembersLimit entries.
	/// </summary>
	public virtual void AddCrewKickButtons(){
		CrewKickButtons=new Button[CrewMembersLimit];
		CrewKickButtonTexts=new Text[CrewMembersLimit];
		Transform template=CrewKickMenu.transform.GetChild(0);
		for(int i=0;i<CrewMembersLimit;i++){
			GameObject button=null;
			if(i==0){button=template.gameObject;}else{
				button=(GameObject)Instantiate(template.gameObject);
				button.transform.SetParent(template.parent);
				// SetParent keeps the world transform by default, so the clone's local scale and
				// depth can be off under a scaled parent; they are reset here.
				button.GetComponent<RectTransform>().localScale=Vector3.one;
				int depth=0;
				Vector3 position=button.GetComponent<RectTransform>().localPosition;
				position.z=depth;
				button.GetComponent<RectTransform>().localPosition=position;
			}   
			button.name="KickButton"+i;
			CrewKickButtons[i]=button.GetComponent<Button>();
			CrewKickButtonTexts[i]=button.transform.GetChild(0).gameObject.GetComponent<Text>();
			// Each listener gets a literal index because a lambda that captured the for-loop
			// variable i would see its final value, not the value of its own iteration.
			if(i==0){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(0));}
			else if(i==1){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(1));}
			else if(i==2){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(2));}
			else if(i==3){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(3));}
			else if(i==4){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(4));}
			else if(i==5){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(5));}
			else if(i==6){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(6));}
			else if(i==7){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(7));}
			else if(i==8){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(8));}
			else if(i==9){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(9));}
			else if(i==10){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(10));}
			else if(i==11){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(11));}
			else if(i==12){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(12));}
			else if(i==13){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(13));}
			else if(i==14){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(14));}
			else if(i==15){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(15));}
			else if(i==16){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(16));}
			else if(i==17){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(17));}
			else if(i==18){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(18));}
			else if(i==19){CrewKickButtons[i].onClick.AddListener(()=>CrewKickButtonEvent(19));}
		}
	}

	/// <summary>
	/// Sets up three lists: 13 fixed leaderboard rows found by path, 8 join-crew rows cloned from
	/// CrewJoinRow, and CrewMembersLimit member rows cloned from MyCrewMembersRow. Every child path
	/// must exist; if Find returns null, the GetComponent call after it throws.
	/// </summary>
	public virtual void AddCrewMenus() {
		CrewBoardsRows=new GameObject[13];
		CrewBoardsNumbers=new Text[13];
		CrewBoardsNames=new Text[13];
		CrewBoardsValues=new Text[13];
		CrewBoardsValueBoxes=new Image[13];
		CrewBoardsIcons=new Image[13];
		CrewBoardsTags=new Text[13];
		for(int i=0;i<13;i++){
			// The board rows are not cloned, so BoardRow0 through BoardRow12 must already exist
			// under Panel.
			Transform row=CrewBoardsMenu.transform.Find("Panel/BoardRow"+i);
			CrewBoardsRows[i]=row.gameObject;
			CrewBoardsNumbers[i]=row.Find("Number").GetComponent<Text>();
			CrewBoardsNames[i]=row.Find("NameBox/"+"CrewBoardsName").GetComponent<Text>();
			CrewBoardsValues[i]=row.Find("ValueBox/"+"CrewBoardsValue").GetComponent<Text>();
			CrewBoardsValueBoxes[i]=row.Find("ValueBox").GetComponent<Image>();
			CrewBoardsIcons[i]=row.Find("CrewBoardsIcon").GetComponent<Image>();
			CrewBoardsTags[i]=row.Find("CrewBoardsIcon/"+"CrewBoardsTag").GetComponent<Text>();
			row.transform.localScale=Vector3.one;
			int depth=0;
			Vector3 position=row.transform.localPosition;
			position.z=depth;
			row.transform.localPosition=position;
		}
		JoinCrewRows=new GameObject[8];
		JoinCrewTops=new Text[JoinCrewRows.Length];
		JoinCrewTops2=new Text[JoinCrewRows.Length];
		JoinCrewNames=new Text[JoinCrewRows.Length];
		JoinCrewIcons=new Image[JoinCrewRows.Length];
		JoinCrewMembers=new Text[JoinCrewRows.Length];
		JoinCrewTrophies=new Text[JoinCrewRows.Length];
		JoinCrewSkulls=new Text[JoinCrewRows.Length];
		JoinCrewTags=new Text[JoinCrewRows.Length];
		for(int i=0;i<JoinCrewRows.Length;i++){
			Transform row=null;
			if(i==0){
				row=CrewJoinRow.transform;
			}else{
				// Row 0 is the CrewJoinRow object itself; rows 1 to 7 are clones placed beside it
				// under the same parent.
				row=((GameObject)Instantiate(CrewJoinRow)).transform;
				row.SetParent(CrewJoinRow.transform.parent);
				row.transform.localScale=Vector3.one;
				int cloneDepth=0;
				Vector3 clonePosition=row.transform.localPosition;
				clonePosition.z=cloneDepth;
				row.transform.localPosition=clonePosition;
			}
			JoinCrewRows[i]=row.gameObject;
			JoinCrewTops[i]=row.Find("PurchaseCenter/MessageMask/PurchaseCenterTop").GetComponent<Text>();
			JoinCrewTops2[i]=row.Find("PurchaseCenter/MessageMask/PurchaseCenterTop2").GetComponent<Text>();
			JoinCrewNames[i]=row.Find("PurchaseCenter/PurchaseCenterValue").GetComponent<Text>();
			JoinCrewIcons[i]=row.Find("PurchaseCenter/PurchaseCenterImage").GetComponent<Image>();
			JoinCrewMembers[i]=row.Find("PurchaseCenter/Stats/MembersBox/Members").GetComponent<Text>();
			JoinCrewTrophies[i]=row.Find("PurchaseCenter/Stats/TrophiesBox/Trophies").GetComponent<Text>();
			JoinCrewSkulls[i]=row.Find("PurchaseCenter/Stats/SkullsBox/Skulls").GetComponent<Text>();
			JoinCrewTags[i]=row.Find("PurchaseCenter/PurchaseCenterImage/CrewTag").GetComponent<Text>();
			// Rows at index 4 and beyond call JoinCrewButton with their own index.
			if(i==0){row.Find("PurchaseButtonPositive").GetComponent<Button>().onClick.AddListener(()=>JoinCrewButton(0));}
			else if(i==1){row.Find("PurchaseButtonPositive").GetComponent<Button>().onClick.AddListener(()=>JoinCrewButton(1));}
			else if(i==2){row.Find("PurchaseButtonPositive").GetComponent<Button>().onClick.AddListener(()=>JoinCrewButton(2));}
			else if(i==3){row.Find("PurchaseButtonPositive").GetComponent<Button>().onClick.AddListener(()=>JoinCrewButton(3));}
			else {int index=i; row.Find("PurchaseButtonPositive").GetComponent<Button>().onClick.AddListener(()=>JoinCrewButton(index));}
			// This scale and depth reset also runs for the template row 0, so all eight rows end
			// up with the same local scale and z.
			row.transform.localScale=Vector3.one;
			int depth=0;
			Vector3 position=row.transform.localPosition;
			position.z=depth;
			row.transform.localPosition=position;
		}
		MyCrewMemberRows=new Image[CrewMembersLimit];
		MyCrewMembersNames=new Text[CrewMembersLimit];
		MyCrewMembersSkulls=new Text[CrewMembersLimit];
		MyCrewMembersTrophies=new Text[CrewMembersLimit];
		for(int i=0;i<CrewMembersLimit;i++){
			Transform row=null;
			if(i==0){row=MyCrewMembersRow.transform;}
			else{
				// Unlike the join rows, these clones also get their rotation reset and a numbered
				// name, MyCrewMembersRow0 and upward.
				row=((GameObject)Instantiate(MyCrewMembersRow)).transform;
				row.SetParent(MyCrewMembersRow.transform.parent);
			}
			row.transform.localScale=Vector3.one;
			row.transform.localRotation=Quaternion.identity;
			int depth=0;
			Vector3 position=row.transform.localPosition;
			position.z=depth;
			row.transform.localPosition=position;
			row.name="MyCrewMembersRow"+i;
			MyCrewMemberRows[i]=row.gameObject.GetComponent<Image>();
			MyCrewMembersNames[i]=row.Find("Name").GetComponent<Text>();
			MyCrewMembersSkulls[i]=row.Find("Skulls").GetComponent<Text>();
			MyCrewMembersTrophies[i]=row.Find("Trophies").GetComponent<Text>();
		}
	}

	/// <summary>
	/// Returns the first civSizes entry, in array order, whose max_pop is at least Population. A
	/// population above every max_pop falls back to the last entry, and an empty array makes that
	/// fallback throw.
	/// </summary>
	public virtual civSize GetCivSize(int Population){
		for(int i=0;i<civSizes.Length;i++){
			if(Population<=civSizes[i].max_pop){return civSizes[i];}
		}
		return civSizes[civSizes.Length-1];
	}

	/// <summary>
	/// English and German put the CivDescription_1 text before the phrase; French and Spanish leave
	/// it out. Every other language gets the bare CivName.
	/// </summary>
	public virtual string GetProperCivName(int Population, string CivName){
		if(Settings.Language=="English" || Settings.Language=="German"){
			return Loc.L("CivDescription_1")+" "+"Civ"+" "+Loc.L("CivDescription_2")+" "+CivName;
		}else if(Settings.Language=="French" || Settings.Language=="Spanish"){
			return "Civ"+" "+Loc.L("CivDescription_2")+" "+CivName;
		}
		return CivName;
	}

	public virtual string GetProperRulerName(string RulerName, string ClanTag){
		// A null or empty tag is left as it is, and concatenating null adds nothing. So tag "AB"
		// with ruler "Name" gives the CivRuler_1 text, a space, then "(AB)Name".
		if(ClanTag!=string.Empty && ClanTag!=null){ClanTag="("+ClanTag+")";}
		return Loc.L("CivRuler_1")+" "+ClanTag+RulerName;
	}

	/// <summary>
	/// Registers every tuning key with its default through Menus.TuneAdd. Some defaults are int
	/// literals and others float literals.
	/// </summary>
	public virtual void InitializeTune(){
		Menus.TuneAdd("TuneConquestWeek",0);
		Menus.TuneAdd("TuneAsyncRaidNotification",1f);
		Menus.TuneAdd("TuneAsyncRaidSession",3f);
		Menus.TuneAdd("TuneToughnessScalar",2.2f);
		Menus.TuneAdd("TuneToughnessPower",1.5f);
		Menus.TuneAdd("TuneBossHealthScalar",125f);
		Menus.TuneAdd("TuneBossHealthPower",1.5f);
		Menus.TuneAdd("TuneToolDamagePower",1.5f);
		Menus.TuneAdd("TuneToolCostScalar",12.9f);
		Menus.TuneAdd("TuneToolCostPower",0.84f);
		Menus.TuneAdd("TuneAllowNaming",1);
		Menus.TuneAdd("TuneOilChance",0.005f);
		Menus.TuneAdd("TuneArtifactChance",0.001f);
		Menus.TuneAdd("TuneTimeBetweenVideos",300);
		Menus.TuneAdd("TuneArtifactShinyChance",0.0025f);
		Menus.TuneAdd("TuneBossHealthBase",0);
		Menus.TuneAdd("TuneToolCostBase",0);
		Menus.TuneAdd("TuneBoostUpgradeScalar",2.0f);
		Menus.TuneAdd("TuneSculptorCostScalar",1.2f);
		Menus.TuneAdd("TuneLevelScalar",11.3f);
		Menus.TuneAdd("TuneLevelPower",1.05f);
		Menus.TuneAdd("TuneTimeBetweenRaids",180);
		Menus.TuneAdd("TuneBoostChance",0.005f);
		Menus.TuneAdd("TuneBoostsInPack",40);
		Menus.TuneAdd("TuneCritChance",0.01f);
		Menus.TuneAdd("TuneCullScalar",0.2f);
		Menus.TuneAdd("TuneCullMinimum",0.2f);
		Menus.TuneAdd("TuneExcavateCost",100);
		Menus.TuneAdd("TuneIAPAmount0",200);
		Menus.TuneAdd("TuneIAPAmount1",600);
		Menus.TuneAdd("TuneIAPAmount2",2500);
		Menus.TuneAdd("TuneIAPAmount3",6500);
		Menus.TuneAdd("TuneIAPAmount4",20000);
		Menus.TuneAdd("TuneTraderAppearance",1f);
		Menus.TuneAdd("TuneRubyReduce",1.0f);
		Menus.TuneAdd("TuneStoneStatuePower",4f);
		Menus.TuneAdd("TuneStoneStatueScalar",1000f);
		Menus.TuneAdd("TuneiPadBossScalar",1f);
		Menus.TuneAdd("TuneLowQualBossScalar",1f);
		Menus.TuneAdd("TuneStoneStatuePowerFixed",4f);
		Menus.TuneAdd("TuneGoldChance",0.002f);
	}

	/// <summary>
	/// Rounds randomly so that the mean result equals num. For 2.3, whole is 2 and the fraction is
	/// 0.3, so the result is 3 only when Random.value is below 0.3, which is about 30% of calls.
	/// For -1.25, Floor gives -2 and the fraction is 0.75, so the result is -1 about 75% of the
	/// time.
	/// </summary>
	public virtual int rndRound(float num){
		int whole=(int)Mathf.Floor(num);
		return whole+((UnityEngine.Random.value>=(num-whole))?0:1);
	}

	/// <summary>
	/// Values from 100,000,000 up are shown in whole millions and values from 100,000 up in whole
	/// thousands, both floored. For example 123,456,789 gives "123m", 250,999 gives "250k", and
	/// 99,999 stays "99999".
	/// </summary>
	public virtual string ConvertToK(float input){
		string returned;
		if(input >= 100000000){
			input=Mathf.Floor(input*1.0f/1000000);
			returned=input+"m";
		}else if(input >= 100000){
			input=Mathf.Floor(input*1.0f/1000);
			returned=input+"k";
		}else{returned=input.ToString();}
		return returned;
	}

	/// <summary>
	/// Below LimitPoint the raw number is shown. Below LimitPoint*1000 it is shown in thousands,
	/// and at or above that in millions. The tenths digit is dropped when rounding to hundreds
	/// matches rounding to thousands times ten: 1230 compares 12 with 10 and gives "1.2k", while
	/// 3040 compares 30 with 30 and gives "3k".
	/// </summary>
	public virtual string ConvertToK1(float input, int LimitPoint){
		if(input < LimitPoint*1000){
			if(input < LimitPoint){return input.ToString();}
			if(Mathf.Round(input*1.0f/100) != Mathf.Round(input*1.0f/1000)*10){
				return (input*1.0f/1000).ToString("F1")+"k";
			}else{
				return (Mathf.Round(input*1.0f/1000)).ToString("F0")+"k";
			}
		}
		// The same test at the million scale: 2,300,000 compares 23 with 20 and gives "2.3m".
		if(Mathf.Round(input*1.0f/100000) != Mathf.Round(input*1.0f/1000000)*10){
			return (input*1.0f/1000000).ToString("F1")+"m";
		}else{
			return (Mathf.Round(input*1.0f/1000000)).ToString("F0")+"m";
		}
	}

	/// <summary>
	/// Uses the same thresholds as ConvertToK1 but always shows one decimal, so 1000 gives "1.0k"
	/// and 2,500,000 gives "2.5m".
	/// </summary>
	public virtual string ConvertToK1WithTenthsAlwaysPresent(float input, int LimitPoint){
		if(input < LimitPoint*1000){
			if(input < LimitPoint){return input.ToString();}
			return (input*1.0f/1000).ToString("F1")+"k";
		}
		return (input*1.0f/1000000).ToString("F1")+"m";
	}

	/// <summary>
	/// Acts only when Debug.isDebugBuild is true, which covers the editor and development builds.
	/// Kinds other than "stone" and "ruby" are ignored.
	/// </summary>
	public virtual void Cheat(string Kind){
		if(Debug.isDebugBuild){
			if(Kind=="stone"){
				AddStone(200000);
			}else if(Kind=="ruby"){
				AddCurrency(2000);
			}
		}
	}
}
