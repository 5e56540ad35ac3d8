/*
 * Handles what happens when a block is dug out, and the bookkeeping around it. DamageBlock takes
 * health off a block in TargetDictionary, breaks it, drops a pickup, relights its neighbours and
 * saves the dug-block list; the drill coroutine calls it on a timer. Stone discoveries are kept in
 * the Saver, either as the comma-separated "ResourcesOwned" list or as "Res"+id entries, and a
 * naming popup feeds ResourceName and ConfirmResourceName. The file also counts artifacts, runs
 * the excavation purchase, pools block fragments, sets the camera look mode and fades the boss
 * screen out. Several coroutines are started and stopped by string name, so those names must stay
 * matched.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;//regex

public partial class Game : MonoBehaviour{
	/// <summary>
	/// Returns true only when the block is removed. The branches are checked in order, so the
	/// drill's PercentageOfHealth of 0.2 overrides every other rule. For example, with Amount 2 and
	/// Toughness 4 the last branch takes off 0.5.
	/// </summary>
	public virtual bool DamageBlock(GameObject HitObject, int TypeIndex, float Amount, float PercentageOfHealth){
		var Pos = HitObject.transform.position;
		if (PercentageOfHealth>0){
			TargetDictionary[new VoxPos(Pos)].Health = Mathf.Clamp(TargetDictionary[new VoxPos(Pos)].Health-PercentageOfHealth,0,Mathf.Infinity);
		}else if (TypeIndex<0){
			// Negative type indices are the pickup blocks, and each hit takes a fixed 0.25
			// whatever Amount is.
			TargetDictionary[new VoxPos(Pos)].Health = Mathf.Clamp(TargetDictionary[new VoxPos(Pos)].Health-0.25f,0,Mathf.Infinity);
		}else if (UltraTap){
			TargetDictionary[new VoxPos(Pos)].Health = Mathf.Clamp(TargetDictionary[new VoxPos(Pos)].Health-99999,0,Mathf.Infinity);
		}else if (TypeIndex==2 && !Saver.GetBoolean("BrokeA3Block")){
			// Until the first type-2 block has been broken, that type takes only 0.025 per hit.
			TargetDictionary[new VoxPos(Pos)].Health = Mathf.Clamp(TargetDictionary[new VoxPos(Pos)].Health-0.025f,0,Mathf.Infinity);
		}else{
			TargetDictionary[new VoxPos(Pos)].Health = Mathf.Clamp(TargetDictionary[new VoxPos(Pos)].Health-Amount/TypeDictionary[TypeIndex].Toughness,0,Mathf.Infinity);
		}
		// The damage material is picked as floor(Health*8); for example, a Health of 0.6 gives
		// index 4.
		HitObject.renderer.material = TypeDictionary[TypeIndex].Mats[(int)(TargetDictionary[new VoxPos(Pos)].Health*8)];
		// Blocks on the OriginalDeepest layer break on the first hit whatever health they have
		// left.
		if (TargetDictionary[new VoxPos(Pos)].Health<=0 || Pos.y==OriginalDeepest){
			TargetDictionary.Remove(new VoxPos(Pos));
			HitObject.SetActive(false);
			if (Pos.y==OriginalDeepest){
				// Removes the single grass object that has the same x and z as the broken block.
				foreach (Transform child in GrassSet){
					if (child.position.x==Pos.x){
						if (child.position.z==Pos.z){
							Destroy(child.gameObject);
							break;
						}
					}
				}
			}
			if (TypeIndex==-2){
				PickupCreate(HitObject,GoldPickup,TypeIndex);
			}else if (TypeIndex==-3){
				PickupCreate(HitObject,RubyPickup,TypeIndex);
			}else if (TypeIndex==-4){
				PickupCreate(HitObject,ArtifactPrefabs[GenerateArtifact()],TypeIndex);
			}else if (TypeIndex==-5){
				PickupCreate(HitObject,FossilPickup,TypeIndex);
			}else if (TypeIndex==-6){
				PickupCreate(HitObject,OilPickup,TypeIndex);
			}else if (TypeIndex==-8){//powerup
				if (Saver.GetBoolean("PickedUpBoost")){
					PickupCreate(HitObject,BoostPrefabs[Random.Range(0,BoostPrefabs.Length)],TypeIndex);
				}else{
					PickupCreate(HitObject,BoostPrefabs[4],TypeIndex);
				}
			}else if (DepthLevel(Pos.y)>=3 && TimeSinceVideo>Menus.Tune("TuneTimeBetweenVideos") && !(Random.value>=0.1f)){
				if (ChartboostSDK.CBExternal.hasRewardedVideo(ChartboostSDK.CBLocation.Quests)){
					// The video timer is reset only when a rewarded video is actually available;
					// if none is, the normal stone pickup drops instead.
					TimeSinceVideo = 0;
					PickupCreate(HitObject,VideoPickup,-7);
				}else{
					if (!Saver.GetBoolean("DroppedStoneBefore")){
						Saver.Set("DroppedStoneBefore",true);
						Saver.Save();
						if (Settings.Language=="English"){
							Menu.Popup("Tap to collect the stone that you mined.",1.0f);
						}else{
							Menu.Popup(Loc.L("Tut7"),1.0f);
						}
					}
					PickupCreate(HitObject,StonePickup,TypeIndex);
				}
			}else{
				if (!Saver.GetBoolean("DroppedStoneBefore")){
					Saver.Set("DroppedStoneBefore",true);
					Saver.Save();
					if (Settings.Language=="English"){
						Menu.Popup("Tap to collect the stone that you mined.",1.0f);
					}else{
						Menu.Popup(Loc.L("Tut7"),1.0f);
					}
				}
				PickupCreate(HitObject,StonePickup,TypeIndex);
			}
			// Updates the lighting of each neighbour listed in Blocks.dir, because the opening
			// changes what they are exposed to.
			foreach (Vector3 i in Blocks.dir){
				Blocks.SetLighting(Pos+i);
			}
			bool Applied = true;
			// After each removal the scan starts again, because removing an item shifts the
			// indices. The loop ends when no entry is left with a y above this object's y.
			while (Applied){
				Applied = false;
				for (var i=0;i<DestroyedBlockList.Count;i++){
					if (DestroyedBlockList[i].y>transform.position.y){
						DestroyedBlockList.Remove(DestroyedBlockList[i]);
						Applied = true;
						break;
					}
				}
			}
			DestroyedBlockList.Add(Pos);
			string SaveString = string.Empty;
			// Saves the list as "x,y,z" triples joined by ";". Two blocks, for example, give
			// "1,-2,3;4,-5,6".
			for (var i=0;i<DestroyedBlockList.Count;i++){
				if (SaveString!=string.Empty){
					SaveString += ";";
				}
				SaveString += (DestroyedBlockList[i].x).ToString()+","+(DestroyedBlockList[i].y).ToString()+","+(DestroyedBlockList[i].z).ToString();
			}
			Saver.Set("DestroyedBlockList",SaveString);
			// On the first type-2 break, currency is topped up to exactly the first tool-upgrade
			// cost. With 30 coins and a cost of 100, AddCurrency(70) is called.
			if (TypeIndex==2 && !Saver.GetBoolean("BrokeA3Block")){
				Saver.Set("BrokeA3Block",true);
				if (Saver.GetInt("Currency")<CalculateToolUpgradeCost(0,0,1)){
					AddCurrency(CalculateToolUpgradeCost(0,0,1)-Saver.GetInt("Currency"));
				}
				Saver.Set("UpgradeReady",true);
				Saver.Save();
				BottomButtonTools.SetActive(true);
				if (Settings.Language=="English"){
					Menu.Popup("That was tough! You better upgrade your shovel right now!",1.5f);
				}else{
					Menu.Popup(Loc.L("ToolUpgradeReady"),1.5f);
				}
				ShowedUpgradeNotification = true;
				ShowPopulationNotification();
			}
			return true;
		}else{
			return false;
		}
	}
	/// <summary>
	/// The first artifact ever generated is always index 0, and the flag is saved straight away.
	/// After that the pick is uniform over ArtifactPrefabs.
	/// </summary>
	public virtual int GenerateArtifact(){
		if (!Saver.GetBoolean("GeneratedArtifact")){
			Saver.Set("GeneratedArtifact",true);
			Saver.Save();
			return 0;
		}else{
			return Random.Range(0,ArtifactPrefabs.Count);
		}
	}
	/// <summary>
	/// Keeps hitting one block every DrillDelay seconds until the block is gone or powerup 0 turns
	/// off, then clears DrillTarget. Each tick takes off 0.2 health, so a block at 1.0 needs five
	/// ticks.
	/// </summary>
	public virtual IEnumerator TargetWithDrill(GameObject Obj, int TypeIndex){
		DrillTarget = Obj;
		var Pos = Obj.transform.position;
		float Counter = 0;
		while (TargetDictionary.ContainsKey(new VoxPos(Pos)) && PowerupsActive[0]){
			Counter += Time.deltaTime;
			if (Counter>=DrillDelay){
				ShowFragments(Vector3.up,Obj.transform.position+new Vector3(0,BlockSize/2,0),(Texture2D)Obj.renderer.sharedMaterial.GetTexture("_MainTex"),true);
				if (DamageBlock(Obj,TypeIndex,0,0.2f)){
					PlayCreateSound(CreateClips);
					PlayCreateSound(PickupClips);
					AudioDig.pitch = 1;
					AudioDig.Play();
				}else{
					// Pitch rises as the block weakens. At Health 0.6 it is 0.2 plus a random
					// 0.4–0.9.
					AudioDig.pitch = (1-TargetDictionary[new VoxPos(Pos)].Health)*0.5f+Random.Range(0.4f,0.9f);
					AudioDig.Play();
				}
				Counter = 0;
			}
			yield return null;
		}
		DrillTarget = null;
	}
	public virtual IEnumerator RotateDrill(){
		while (true){
			// Spins the drill at 500 degrees per second around z, forever; it has to be stopped
			// from outside.
			Drill.transform.Rotate(new Vector3(0,0,Time.deltaTime*500));
			yield return null;
		}
	}
	public virtual void PickupCreate(GameObject Obj, GameObject PickupObject, int TypeIndex){
		// Only the object's position is passed on to the coroutine overload, so the pickup does
		// not depend on the block object, which has already been deactivated.
		StartCoroutine(PickupCreate(Obj.transform.position,PickupObject,TypeIndex));
	}
	public virtual void FoundABoost(){
		BoostInstruction(BoostFound);
	}
	/// <summary>
	/// Each boost's hint is shown once, guarded by its own "SeenBoostInstruction"+index flag. No
	/// popup exists for indices outside 0–4.
	/// </summary>
	public virtual void BoostInstruction(int Index){
		if (!Saver.GetBoolean("SeenBoostInstruction"+Index)){
			Saver.Set("SeenBoostInstruction"+Index,true);
			if (Index==0){
				Menu.Popup("The drill targets whichever block you tap first, and remains until that block is destroyed.",1.5f);
			}else if (Index==1){
				Menu.Popup("Automine digs automatically when you touch and hold.",1.5f);
			}else if (Index==2){
				Menu.Popup("Smash increases the damge you tool deals.",1.5f);
			}else if (Index==3){
				Menu.Popup("Dynamite damages multiple layers of resources.",1.5f);
			}else if (Index==4){
				Menu.Popup("Splash deals damages to surrounding blocks as you mine.",1.5f);
			}
		}
	}
	/// <summary>
	/// Popup callback: the bool is the player's answer, and nothing happens on false.
	/// </summary>
	public virtual void LinkCivPopup(bool Which){
		if (Which){
			paneSelect("profile");
		}
	}
	public virtual void VideoPopup(bool Which){
		if (Which){
			ChartboostSDK.CBExternal.showRewardedVideo(ChartboostSDK.CBLocation.Quests);
		}
	}
	/// <summary>
	/// Keeps the reel turning at 60 degrees per second for as long as the popup menu is active,
	/// then hides it.
	/// </summary>
	public virtual IEnumerator RotateFilmReel(){
		PopupFilmReel.gameObject.SetActive(true);
		while (PopupMenu.activeInHierarchy){
			PopupFilmReel.transform.Rotate(Vector3.up*Time.deltaTime*60.0f);
			yield return null;
		}
		PopupFilmReel.gameObject.SetActive(false);
	}
	public virtual void ArtifactExcavate(){
		StartCoroutine(ArtifactExcavateExecute());
	}
	/// <summary>
	/// The button is disabled first so the purchase cannot be started twice. The code waits for the
	/// first fade to finish, but not the second.
	/// </summary>
	public virtual IEnumerator ArtifactExcavateExecute(){
		ArtifactExcavateButton.interactable = false;
		ExcavateSource.Play();
		yield return StartCoroutine(Menu.FadeLight(0.5f,5));
		StartCoroutine(Menu.FadeLight(0,3));
		Menus.Score("boardExcavations");
		AddCurrency((int)-Menus.Tune("TuneExcavateCost"));
		UpdateArtifactExcavateButton();
		// RotateExcavate is stopped and started by name because StopCoroutine(string) only stops
		// coroutines that were started by string.
		StopCoroutine("RotateExcavate");
		StartCoroutine("RotateExcavate");
	}
	public virtual IEnumerator RotateExcavate(){
		ExcavateCrate.parent.gameObject.SetActive(true);
		while (true){
			ExcavateCrate.transform.Rotate(Vector3.up*Time.deltaTime*60.0f);
			yield return null;
		}
	}
	public virtual void CloseExcavate(){
		StartCoroutine(CloseExcavateFinish());
	}
	public virtual IEnumerator CloseExcavateFinish(){
		AudioDing.Play();
		yield return StartCoroutine(Menu.FadeLight(0.5f,5));
		StartCoroutine(Menu.FadeLight(0,3));
		ExcavateCrate.parent.gameObject.SetActive(false);
		bool ArtifactShiny = false;
		// Excavation rolls its own shiny flag.
		int ArtifactFound = Random.Range(0,ArtifactPrefabs.Count);
		// For example, a tuned chance of 0.05 becomes a shiny chance of 0.06.
		if (Random.value<Menus.Tune("TuneArtifactShinyChance")*1.2f){
			ArtifactShiny = true;
		}
		StartCoroutine(AddArtifacts(ArtifactFound,ArtifactShiny,true));
		ShowArtifactSolo(ArtifactFound);
	}
	public virtual void UpdateArtifactExcavateButton(){
		if (Saver.GetInt("Currency")>=Menus.Tune("TuneExcavateCost")){
			ArtifactExcavateButton.interactable = true;
			ArtifactExcavateCost.color = ResourceValueColor;
		}else{
			ArtifactExcavateButton.interactable = false;
			ArtifactExcavateCost.color = LightRed;
		}
	}
	/// <summary>
	/// Saved and clan codes are 0 for none, 1 for regular and 2 for shiny. An artifact counts if
	/// either source holds it.
	/// </summary>
	public virtual int ArtifactsOwned(){
		int T = 0;
		for (var i=0;i<ArtifactUIObjects.Count;i++){
			var Clan = ClanOwnsArtifact(i);
			var Saved = Saver.GetInt("Artifact"+i);
			if (Saved!=0 || Clan!=0){
				T++;
			}
		}
		return T;
	}
	public virtual int ArtifactsOwnedYou(){
		int T = 0;
		for (var i=0;i<ArtifactUIObjects.Count;i++){
			var Saved = Saver.GetInt("Artifact"+i);
			if (Saved!=0){
				T++;
			}
		}
		return T;
	}
	public virtual int ArtifactsOwnedRegularYou(){
		int T = 0;
		for (var i=0;i<ArtifactUIObjects.Count;i++){
			var Saved = Saver.GetInt("Artifact"+i);
			if (Saved==1){
				T++;
			}
		}
		return T;
	}
	public virtual int ArtifactsOwnedShinyYou(){
		int T = 0;
		for (var i=0;i<ArtifactUIObjects.Count;i++){
			var Saved = Saver.GetInt("Artifact"+i);
			if (Saved==2){
				T++;
			}
		}
		return T;
	}
	public virtual int ArtifactsOwnedRegular(){
		int T = 0;
		for (var i=0;i<ArtifactUIObjects.Count;i++){
			var Clan = ClanOwnsArtifact(i);
			var Saved = Saver.GetInt("Artifact"+i);
			// This is true when both codes are 0 or 1 and at least one of them is 1. A shiny in
			// either source excludes the artifact, so for codes 0–2 the regular and shiny counts
			// add up to ArtifactsOwned.
			if (Saved==1 && (Clan==1 || Clan==0) || (Clan==1 && (Saved==1 || Saved==0))){
				T++;
			}
		}
		return T;
	}
	public virtual int ArtifactsOwnedShiny() {
		int T = 0;
		for (var i=0;i<ArtifactUIObjects.Count;i++){
			var Clan = ClanOwnsArtifact(i);
			var Saved = Saver.GetInt("Artifact"+i);
			if (Saved==2 || Clan==2){
				T++;
			}
		}
		return T;
	}
	/// <summary>
	/// Returns true if the type is already in the list. Otherwise it announces the discovery and
	/// returns false. In most branches the type is added at once; when naming is offered, adding
	/// waits for ResourceName or the naming flow.
	/// </summary>
	public virtual bool ResourceOwned(int TypeIndex){
		var Owned = System.Text.RegularExpressions.Regex.Split(Saver.Get("ResourcesOwned"),",");
		for (var i=0;i<Owned.Length;i++){
			int Parsed;
			if (int.TryParse(Owned[i],out Parsed)){
				if (Parsed==TypeIndex){
					return true;
				}
			}
		}
		print(TypeDictionary[TypeIndex].PlayerName);
		if (TypeDictionary[TypeIndex].PlayerName!=""){
			if (!Saver.GetBoolean("TutorialResourceMenu")){
				Saver.Set("TutorialResourceMenu",true);
				Saver.Save();
				Menu.Popup(Loc.L("FoundStone")+" "+ResourceDiscoveryText(TypeIndex),ResourceMenu,1.5f);
			}else{
				Menu.Popup(Loc.L("FoundStone")+" "+ResourceDiscoveryText(TypeIndex),1.5f);
			}
			AddToOwnedResources(TypeIndex);
		}else if (Saver.Get("Res"+TypeIndex)=="x"){
			if (!Saver.GetBoolean("NamedAStone")){
				ResourceBeingNamed = TypeIndex;
				if (Menus.Tune("TuneAllowNaming")>0){
					if (Settings.Language=="English"){
						Menu.Popup("You are the first person in the world to discover this stone! Would you like to name it?",ResourceName,1.5f);
					}else{
						Menu.Popup(Loc.L("DiscoveredStone"),ResourceName,1.5f);
					}
				}else{
					AddToOwnedResources(TypeIndex);
				}
			}else if (!Saver.GetBoolean("SeenNamedAlready")){
				Saver.Set("SeenNamedAlready",true);
				Saver.Save();
				if (Settings.Language=="English"){
					Menu.Popup("You have discovered a new stone, but you already named a stone previously. Another player will have to name this one.");
				}
				AddToOwnedResources(TypeIndex);
			}else{
				AddToOwnedResources(TypeIndex);
			}
		}else{
			if (!Saver.GetBoolean("TutorialResourceMenu")){
				Saver.Set("TutorialResourceMenu",true);
				Saver.Save();
				Menu.Popup(Loc.L("FoundStone"),ResourceMenu,1.5f);
			}
			AddToOwnedResources(TypeIndex);
		}
		return false;
	}
	/// <summary>
	/// Appends with a comma unless the list is empty, so "" becomes "3" and then "3,7". Duplicates
	/// are not checked.
	/// </summary>
	public virtual void AddToOwnedResources(int Index){
		var Save = "";
		if (Saver.Get("ResourcesOwned")!=""){
			Save += ",";
		}
		Save += Index.ToString();
		Saver.Set("ResourcesOwned",Saver.Get("ResourcesOwned")+Save);
		Saver.Save();
	}
	public virtual void ResourceMenu(){
		Menu.Popup(Loc.L("Tut15"),0.5f);
		ShowBuildingNotification();
	}
	public virtual void RelicMenu(){
		Menu.Popup(Loc.L("Tut16"),1.5f);
		ShowUpgradeNotification();
	}
	public virtual int ResourcesOwned() {
		var Owned = System.Text.RegularExpressions.Regex.Split(Saver.Get("ResourcesOwned"),",");
		// Splitting an empty string gives one empty element, which has to count as zero.
		if (Owned.Length==1 && Owned[0]==""){
			return 0;
		}else{
			return Owned.Length;
		}
	}
	/// <summary>
	/// EnteringResourceName is started by name so ConfirmResourceName can stop it by name.
	/// Declining adds the stone to the owned list without naming it.
	/// </summary>
	public virtual void ResourceName(bool Which){
		if (Which){
			Menu.Popup("",ConfirmResourceName);
			PopupNameEntryPlaceholder.text = "...";
			PopupNameEntry.text = "";
			PopupNameEntry.gameObject.SetActive(true);
			PopupNameEntry.characterLimit = 12;
			PopupNameEntry.Select();
			EnteringPopupName = true;
			StartCoroutine("EnteringResourceName");
			NamingStoneStone.SetActive(true);
			NamingStoneStone.renderer.material.shader = ArtifactDiffuseShader;
			NamingStoneStone.renderer.material.mainTexture = TypeDictionary[ResourceBeingNamed].Mats[0].GetTexture("_MainTex");
		}else{
			AddToOwnedResources(ResourceBeingNamed);
		}
	}
	public virtual IEnumerator EnteringResourceName(){
		while (EnteringPopupName){
			// The confirm button stays disabled while the parsed name is just "stone", that is,
			// while nothing is left once "stone" is stripped.
			PopupButton2.interactable = StoneNameParse(PopupNameEntryText.text)!="stone";
			if (StoneNameParse(PopupNameEntryText.text)=="stone"){
				PopupNameEntryPlaceholder.text = "Name Stone...";
			}
			yield return null;
		}
		PopupButton2.interactable = true;
	}
	/// <summary>
	/// Strips every lowercase "stone" and then appends one. Example: "redstone" becomes "red" and
	/// then "redstone". The result is never empty.
	/// </summary>
	public virtual string StoneNameParse(string TheText) {
		TheText = Regex.Replace(TheText,"stone","");
		TheText = Menu.KeyboardNameNoSpaces(TheText);
		return TheText+"stone";
	}
	public virtual void ConfirmResourceName(bool Which){
		// Clearing the flag ends the coroutine's loop, and StopCoroutine also ends it at once.
		EnteringPopupName = false;
		StopCoroutine("EnteringResourceName");
		if (Which){
			StartCoroutine(SendResource(PopupNameEntryText.text));
		}
		NamingStoneStone.SetActive(false);
		PopupButton2.interactable = true;
	}
	public virtual void ResourceInitialized(int TypeIndex){
		InitInit();
		// Picks the batch of ResourcesToGetAtATime ids that holds TypeIndex+2. With TypeIndex 7
		// and a batch size of 5, LowRange is 5 and MaxRange is 10.
		int LowRange = Mathf.FloorToInt((TypeIndex+2)*1.0f/ResourcesToGetAtATime)*ResourcesToGetAtATime;
		int MaxRange = LowRange+ResourcesToGetAtATime;
		// The scan starts at 0, not LowRange. At most one request is started per call, for the
		// first unstored id i; it asks for i up to the highest unstored id below MaxRange, or for
		// i alone.
		for (var i=0;i<MaxRange;i++){
			if (!GettingResources && TimeSinceLastResourceGet>=30 && !ResourceStored(i)){
				TimeSinceLastResourceGet = 0;
				GettingResources = true;
				bool Got = false;
				for (var x=MaxRange-1;x>i;x--){
					if (!ResourceStored(x)){
						StartCoroutine(GetStoneInfo(i,x));
						Got = true;
						break;
					}
				}
				if (!Got){
					StartCoroutine(GetStoneInfo(i,i));
				}
				break;
			}
		}
	}
	public virtual void InitInit(){
		// Seeds the entries for ids 0–9 only while "Res0" is empty. Nothing is saved here; saving
		// is left to a later Save.
		if (!Inited && Saver.Get("Res0")==""){
			Inited = true;
			StoreResourceNoSave(0,"Miner01","Crumble","2015-06-15");
			StoreResourceNoSave(1,"Miner02","Sprak","2015-06-15");
			StoreResourceNoSave(2,"Miner03","Clay","2015-06-15");
			StoreResourceNoSave(3,"Miner04","Fohg","2015-06-15");
			StoreResourceNoSave(4,"Miner05","Pie","2015-06-15");
			StoreResourceNoSave(5,"Miner06","Dot","2015-06-15");
			StoreResourceNoSave(6,"Miner07","Rhye","2015-06-15");
			StoreResourceNoSave(7,"Miner08","Burn","2015-06-16");
			StoreResourceNoSave(8,"Miner09","Leaf","2015-06-16");
			StoreResourceNoSave(9,"Miner10","Ark","2015-06-16");
		}
	}
	public virtual bool ResourceStored(int TypeIndex){
		// A length above 1 means the empty value and the single-character "x" marker both count as
		// not stored.
		return Saver.Get("Res"+TypeIndex).Length>1;
	}
	public virtual void StoreResourceNoSave(int ID, string Player, string Name, string TheDate){
		// Entries are kept as "player;name;date". The only difference from StoreResource is the
		// missing Saver.Save.
		Saver.Set("Res"+ID,Player+";"+Name+";"+TheDate);
		ResourceApplyName(ID);
	}
	public virtual void StoreResource(int ID, string Player, string Name, string TheDate){
		Saver.Set("Res"+ID,Player+";"+Name+";"+TheDate);
		ResourceApplyName(ID);
		Saver.Save();
	}
	public virtual void ShowFragments(Vector3 Norm, Vector3 Location, Texture2D Tex, bool IsDrill){
		GameObject Frag = null;
		List<GameObject> FList = null;
		if (!IsDrill){
			FList = Fragments;
		}else{
			FList = Fragment;
		}
		// Takes the first inactive fragment group from the pool picked by IsDrill. If every group
		// is busy, no fragments are shown.
		for (var i=0;i<FList.Count;i++){
			if (!FList[i].activeSelf){
				Frag = FList[i];
				break;
			}
		}
		if (Frag==null){
			return;
		}
		Frag.SetActive(true);
		foreach (Transform child in Frag.transform){
			child.renderer.material.mainTexture = Tex;
			child.transform.position = Location;
			StartCoroutine(HandleChild(child,Norm));
		}
	}
	public virtual IEnumerator HandleChild(Transform Child, Vector3 Norm){
		float Size = Random.Range(0.05f,0.15f);
		// These use the int overload of Random.Range, so the values are whole numbers and the
		// upper bound is excluded; -20..20 gives -20 to 19.
		var Rot = new Vector3(UnityEngine.Random.Range(-20,20),UnityEngine.Random.Range(-20,20),UnityEngine.Random.Range(8,14));
		var Speed = new Vector3(UnityEngine.Random.Range(-10,10),UnityEngine.Random.Range(5,15),UnityEngine.Random.Range(5,15))/5+Norm*2;
		// Pushes each piece sideways away from this object's x, twice as hard the farther off it
		// is.
		Speed = new Vector3(Speed.x+(Child.position.x-transform.position.x)*2,Speed.y,Speed.z);
		var MaxLife = 2.0f;
		float Counter = 0;
		var Life = Random.Range(0.5f,MaxLife);
		while (Counter<Life){
			Counter += Time.deltaTime;
			// Gravity takes 30 units per second off the vertical speed while the piece shrinks to
			// zero over its Life.
			Speed.y -= Time.deltaTime*30;
			Child.position += Speed*Time.deltaTime;
			Child.Rotate(Rot*Time.deltaTime*30);
			Child.localScale = Vector3.one*Mathf.Lerp(Size,0,Counter/Life);
			yield return null;
		}
		// Every child waits the full 2 seconds, so no child can hide the shared group while its
		// siblings, whose Life is 2 seconds at most, are still moving.
		while (Counter<MaxLife){
			Counter += Time.deltaTime;
			yield return null;
		}
		Child.parent.gameObject.SetActive(false);
	}
	/// <summary>
	/// CameraLookState picks the mode used elsewhere: 0 for a point, 1 for an angle, 2 for one
	/// transform and 3 for two transforms blended by the ratio.
	/// </summary>
	public virtual void CameraLookAngle(Vector3 Rot){
		CameraLookState = 1;
		CameraTargetRotation = Rot;
	}
	public virtual void CameraLookAt(Vector3 PointInSpace){
		CameraLookState = 0;
		CameraTargetLook = PointInSpace;
	}
	public virtual void CameraLookAt(Transform Target){
		CameraLookState = 2;
		CameraTarget = Target;
	}
	public virtual void CameraLookAt(Transform Target, Transform Target2, float Ratio){
		CameraLookState = 3;
		CameraTarget = Target;
		CameraTarget2 = Target2;
		CameraTargetRatio = Ratio;
	}
	/// <summary>
	/// After 1.5 seconds this clears AtBoss and BarrierFound, then waits until other code sets
	/// BarrierFound again. A caller that yields on DropIn resumes only at that point.
	/// </summary>
	public virtual IEnumerator DropIn(){
		LastLevel = -1;
		StopCoroutine("FadeBossStuff");
		StartCoroutine("FadeBossStuff");
		BossQuitButton.SetActive(false);
		NextBossToFight++;
		yield return new WaitForSeconds(1.5f);
		AtBoss = false;
		BarrierFound = false;
		while (!BarrierFound){
			yield return null;
		}
	}
	/// <summary>
	/// After 2 seconds the boss menu fades from 1 to 0 over one second. The dig menus are then
	/// swapped in, with the powerups menu only after a boost has been picked up. The alpha is set
	/// back to 1 so the next showing is opaque.
	/// </summary>
	public virtual IEnumerator FadeBossStuff(){
		yield return new WaitForSeconds(2.0f);
		CanvasGroup Group = TapBossMenu.GetComponent<CanvasGroup>();
		float Counter = 0;
		while (Counter<1){
			Group.alpha = Mathf.Lerp(1,0,Counter/1);
			yield return null;
			Counter += Time.deltaTime*1;
		}
		if (Saver.GetBoolean("PickedUpBoost")){
			TapPowerupsMenu.SetActive(true);
		}
		TapDigMenu.SetActive(true);
		TapBossMenu.SetActive(false);
		Group.alpha = 1;
	}
	public virtual IEnumerator Spinna(){
		while (true){
			// Turns this object's own transform at 150 degrees per second around z, forever.
			transform.Rotate(Vector3.forward*Time.deltaTime*150);
			yield return null;
		}
	}
}
