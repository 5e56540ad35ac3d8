using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;//regex

[System.Serializable]
public partial class Game : MonoBehaviour{
	/// <summary>
	/// Applies one hit to the block at HitObject and returns true only when the block is removed.
	/// Damage is chosen by the first matching rule: a fixed PercentageOfHealth, then a flat 0.25
	/// for negative (special) types, then UltraTap, then a slow 0.025 for type 2 until it has been
	/// broken once, else Amount/Toughness. Health is clamped at 0 and never rises here.
	/// </summary>
	public virtual bool DamageBlock(GameObject HitObject, int TypeIndex, float Amount, float PercentageOfHealth){
		var Pos = HitObject.transform.position;
		if (PercentageOfHealth>0){
			TargetDictionary[new VoxPos(Pos)].Health = Mathf.Clamp(TargetDictionary[new VoxPos(Pos)].Health-PercentageOfHealth,0,Mathf.Infinity);
		}else if (TypeIndex<0){
			TargetDictionary[new VoxPos(Pos)].Health = Mathf.Clamp(TargetDictionary[new VoxPos(Pos)].Health-0.25f,0,Mathf.Infinity);
		}else if (UltraTap){
			TargetDictionary[new VoxPos(Pos)].Health = Mathf.Clamp(TargetDictionary[new VoxPos(Pos)].Health-99999,0,Mathf.Infinity);
		}else if (TypeIndex==2 && !Saver.GetBoolean("BrokeA3Block")){
			TargetDictionary[new VoxPos(Pos)].Health = Mathf.Clamp(TargetDictionary[new VoxPos(Pos)].Health-0.025f,0,Mathf.Infinity);
		}else{
			// Example: Amount 1 on Toughness 4 removes 0.25 health, so a full-health block takes
			// four hits.
			TargetDictionary[new VoxPos(Pos)].Health = Mathf.Clamp(TargetDictionary[new VoxPos(Pos)].Health-Amount/TypeDictionary[TypeIndex].Toughness,0,Mathf.Infinity);
		}
		// Mats is indexed by Health*8, so health 1.0 needs index 8 and Mats must hold nine
		// materials; health 0.5 picks index 4.
		HitObject.renderer.material = TypeDictionary[TypeIndex].Mats[(int)(TargetDictionary[new VoxPos(Pos)].Health*8)];
		// Blocks on the OriginalDeepest layer break on the first hit whatever their health.
		if (TargetDictionary[new VoxPos(Pos)].Health<=0 || Pos.y==OriginalDeepest){
			TargetDictionary.Remove(new VoxPos(Pos));
			HitObject.SetActive(false);
			// Removes the grass tile above a block on that layer, matched on x and z only; the
			// first match wins.
			if (Pos.y==OriginalDeepest){
				foreach (Transform child in GrassSet){
					if (child.position.x==Pos.x){
						if (child.position.z==Pos.z){
							Destroy(child.gameObject);
							break;
						}
					}
				}
			}
			// Negative type indices are special drops (-2 gold, -3 ruby, -4 artifact, -5 fossil,
			// -6 oil, -8 boost). Everything else falls through to the stone drop.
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
				// The first boost ever picked up is always BoostPrefabs[4]; later drops are
				// random.
				if (Saver.GetBoolean("PickedUpBoost")){
					PickupCreate(HitObject,BoostPrefabs[Random.Range(0,BoostPrefabs.Length)],TypeIndex);
				}else{
					PickupCreate(HitObject,BoostPrefabs[4],TypeIndex);
				}
			}else if (DepthLevel(Pos.y)>=3 && TimeSinceVideo>Menus.Tune("TuneTimeBetweenVideos") && !(Random.value>=0.1f)){
				if (ChartboostSDK.CBExternal.hasRewardedVideo(ChartboostSDK.CBLocation.Quests)){
					TimeSinceVideo = 0;
					// The video pickup is created with -7, not this block's type, so CountPickup
					// handles it as a video.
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
			// Relights the neighbours in every direction of Blocks.dir, because removing this
			// block exposes them.
			foreach (Vector3 i in Blocks.dir){
				Blocks.SetLighting(Pos+i);
			}
			// Drops saved positions above this object's height, one per pass, until none remain.
			// This stops the saved list from growing with blocks that are no longer relevant.
			bool Applied = true;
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
			// Saved format is "x,y,z;x,y,z", e.g. "1,-3,2;0,-4,2". The order matches
			// DestroyedBlockList.
			string SaveString = string.Empty;
			for (var i=0;i<DestroyedBlockList.Count;i++){
				if (SaveString!=string.Empty){
					SaveString += ";";
				}
				SaveString += (DestroyedBlockList[i].x).ToString()+","+(DestroyedBlockList[i].y).ToString()+","+(DestroyedBlockList[i].z).ToString();
			}
			Saver.Set("DestroyedBlockList",SaveString);
			// One-time step for the first type-2 block. It tops currency up to exactly the first
			// tool upgrade cost, then opens the tools button so the upgrade can be bought at once.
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
	/// The very first artifact generated is always index 0; afterwards any prefab index is chosen.
	/// The flag is saved before returning, so index 0 is given only once.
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
	/// Repeatedly damages one block while it exists and powerup 0 is active. Each DrillDelay
	/// interval removes 0.2 health, so a full block takes five ticks.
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
					// Pitch rises as health falls, with random spread; this runs only while the
					// block still exists.
					AudioDig.pitch = (1-TargetDictionary[new VoxPos(Pos)].Health)*0.5f+Random.Range(0.4f,0.9f);
					AudioDig.Play();
				}
				Counter = 0;
			}
			yield return null;
		}
		// Cleared whether the block broke or the powerup ended.
		DrillTarget = null;
	}
	public virtual IEnumerator RotateDrill(){
		while (true){
			Drill.transform.Rotate(new Vector3(0,0,Time.deltaTime*500));
			yield return null;
		}
	}
	public virtual void PickupCreate(GameObject Obj, GameObject PickupObject, int TypeIndex){
		StartCoroutine(PickupCreate(Obj.transform.position,PickupObject,TypeIndex));
	}
	/// <summary>
	/// Animates a dropped pickup in stages. First it bursts out and lands, then it waits to be
	/// collected near the player or carried by a tube, then it grows, and finally it shrinks away.
	/// Counter starts negative to give a random hold before the burst.
	/// </summary>
	public virtual IEnumerator PickupCreate(Vector3 OriginalPosition, GameObject PickupObject, int TypeIndex){
		yield return new WaitForSeconds(Random.Range(0.0f,0.3f));
		// Spawned a quarter unit above the block's origin corner, with no rotation.
		var Pickup = (GameObject)Instantiate(PickupObject,OriginalPosition+Vector3.one*0.5f/2,new Quaternion(0,0,0,1));
		if (TypeIndex==-6){
			// Oil pickups are kept at half scale.
			Pickup.transform.localScale = Vector3.one*0.5f;
		}
		float Counter = Random.Range(-2.0f,-0.5f);
		var Impact = new Vector3(Random.Range(-0.5f,0.5f),Random.Range(1.0f,20.0f),Random.Range(-1.5f,1.5f));
		float TubeDistance = Vector3.Distance(Vector3.one*0.5f,new Vector3(0.5f,0,0));
		Transform TubePos = null;
		float TubePosNormal = 0;
		var Grounded = false;
		var CachedScale = Pickup.transform.localScale;
		var Size = CachedScale.x;
		var BasePos = OriginalPosition+Impact;
		Pickup.transform.position = new Vector3(BasePos.x,OriginalPosition.y+0.5f,BasePos.z);
		while (Counter<0.25f){
			Counter += Time.deltaTime;
			Impact = Vector3.Lerp(Impact,Vector3.zero,Time.deltaTime*1.75f);
			if (Counter>=0){
				BasePos = OriginalPosition+Impact;
				if (!Grounded){
					if (TypeIndex==-6){
						// Oil lands at Height; every other pickup lands at the block's own y.
						if (Pickup.transform.position.y<=Height){
							Grounded = true;
						}
					}else{
						if (Pickup.transform.position.y<=OriginalPosition.y){
							Grounded = true;
						}
					}
				}
				if (!Grounded){
					Pickup.transform.position = Vector3.Lerp(new Vector3(BasePos.x,OriginalPosition.y+0.5f,BasePos.z),Pickup.transform.position,Time.deltaTime*1);
					if (TypeIndex==-6){
						Pickup.transform.localScale = CachedScale*0.5f;
					}else{
						// Non-oil pickups grow from 0 to full scale over the first half second of
						// the burst.
						Pickup.transform.localScale = CachedScale*Mathf.Clamp01(Counter*2);
					}
				}else{
					Pickup.transform.position = new Vector3(Pickup.transform.position.x,OriginalPosition.y,Pickup.transform.position.z);
					Pickup.transform.position = Vector3.Lerp(Pickup.transform.position,BasePos,Time.deltaTime*3);
					if (TypeIndex==-6){
						Pickup.transform.localScale = CachedScale*Mathf.Lerp(CachedScale.x*0.5f,CachedScale.x,Mathf.Clamp01(1-Counter));
					}
				}
			}else{
				Pickup.transform.position = new Vector3(BasePos.x,OriginalPosition.y+0.5f,BasePos.z);
			}
			yield return null;
		}
		// The collider is disabled once the burst ends, before the collection phase.
		if (Pickup.GetComponent<BoxCollider>().enabled){
			Pickup.GetComponent<BoxCollider>().enabled = false;
		}
		// Type 0 keeps the TypeIndex already set on the PickupScript prefab.
		if (TypeIndex!=0){
			Pickup.GetComponent<PickupScript>().TypeIndex = TypeIndex;
		}
		float CastCounter = 0;
		// HighPoint is 2 units above where the burst ended. Pickups rise toward it during
		// collection.
		var HighPoint = new Vector3(Pickup.transform.position.x,Pickup.transform.position.y+2,Pickup.transform.position.z);
		Vector3 PrevHit = Vector3.zero;
		// Size is reset so the grow stage after this loop starts from zero.
		Size = 0;
		while (CastCounter<Pickup.GetComponent<PickupScript>().MaxTime){
			CastCounter += Time.deltaTime;
			if (Counter>0){
				Pickup.transform.position = Vector3.Lerp(HighPoint,Pickup.transform.position,Time.deltaTime*7);
				if (Ray3D(Pickup.transform.position,Vector3.down,0.5f,1<<LayerPlayer)){
					Pickup.transform.position = Vector3.Lerp(Ray().point+Vector3.up*0.5f,Pickup.transform.position,Time.deltaTime*5);
					Pickup.transform.localScale = Vector3.Lerp(Vector3.one*0.5f,Vector3.one,Counter*7);
				}else{
					var GrabDist = PointDistance(Pickup.transform.position,new Vector3(Player.transform.position.x,Pickup.transform.position.y,Player.transform.position.z));
					// Within 0.5 of the player's x/z the pickup sinks, then homes in; below 0.35
					// it counts as collected and leaves the loop early.
					if (GrabDist<0.5f){
						Pickup.transform.localScale = Vector3.Max(Pickup.transform.localScale*0.9f,Vector3.one*0.0001f);
						if (Pickup.transform.position.y>Player.transform.position.y){
							Pickup.transform.position -= Vector3.up*Time.deltaTime*5;
						}else{
							Pickup.transform.position = Vector3.MoveTowards(Pickup.transform.position,Player.transform.position,Time.deltaTime*5);
							Pickup.transform.localScale = Vector3.one*Mathf.Clamp01(PointDistance(Pickup.transform.position,Player.transform.position)/0.5f);
							if (GrabDist<0.35f){
								break;
							}
						}
					}else{
						Pickup.transform.localScale = Vector3.Max(Pickup.transform.localScale*0.9f,Vector3.one*0.0001f);
					}
				}
			}else{
				Pickup.transform.position = HighPoint;
				Pickup.transform.localScale *= 0.9f;
			}
			// Oil stops collection early on reaching its previous wall hit or on hitting a wall
			// along x.
			if (TypeIndex==-6){
				if (PrevHit.x>0){
					if (Pickup.transform.position.x<=PrevHit.x){
						break;
					}
					if (Ray3D(Pickup.transform.position,Vector3.right,0.5f,1<<LayerWall)){
						PrevHit = Ray().point;
						break;
					}
				}else{
					if (Pickup.transform.position.x>=PrevHit.x){
						break;
					}
					if (Ray3D(Pickup.transform.position,-Vector3.right,0.5f,1<<LayerWall)){
						PrevHit = Ray().point;
						break;
					}
				}
			}
			// Once attached to a tube the pickup orbits its centre in y/z at TubeDistance.
			// TubePosNormal/30*PI is in radians, so one full orbit spans 60 units of
			// TubePosNormal.
			if (TubePos!=null){
				Pickup.transform.position = new Vector3(Pickup.transform.position.x,Pickup.transform.position.y,TubePos.position.z+Mathf.Cos(TubePosNormal/30*Mathf.PI)*TubeDistance);
				Pickup.transform.position = new Vector3(Pickup.transform.position.x,TubePos.position.y+Mathf.Sin(TubePosNormal/30*Mathf.PI)*TubeDistance,Pickup.transform.position.z);
				TubePosNormal += Time.deltaTime*BigTubeSpeed;
				// Wrapped at 360 to keep the value bounded.
				if (TubePosNormal>=360){
					TubePosNormal = 0;
				}
			}else{
				if (Ray3D(Pickup.transform.position,-Vector3.right,0.5f,1<<LayerWall)){
					TubePos = Ray().transform;
					Pickup.transform.position = TubePos.position;
					Pickup.transform.position -= Vector3.right;
					// Picks a random start angle on the tube, keyed to the side the wall ray hit.
					if (Random.value<0.5f){
						if (HitNormal.x>0){
							TubePosNormal = 0;
						}else{
							TubePosNormal = 180;
						}
					}else{
						if (HitNormal.x>0){
							TubePosNormal = 270;
						}else{
							TubePosNormal = 90;
						}
					}
				}else if (Ray3D(Pickup.transform.position,-Vector3.forward,0.5f,1<<LayerWall)){
					TubePos = Ray().transform;
					Pickup.transform.position = TubePos.position;
					Pickup.transform.position -= Vector3.forward;
					if (Random.value<0.5f){
						if (HitNormal.z<0){
							TubePosNormal = 0;
						}else{
							TubePosNormal = 180;
						}
					}else{
						if (HitNormal.z<0){
							TubePosNormal = 90;
						}else{
							TubePosNormal = 270;
						}
					}
				}
			}
			yield return null;
		}
		// Grows on x and z only (Vector3Up scales those axes) while spinning. It rises toward
		// HighPoint if Counter is positive, else it holds there.
		while (Size<1 && Pickup!=null){
			Size += Time.deltaTime*4;
			Pickup.transform.localScale = Vector3Up(2.0f)*Size;
			Pickup.transform.Rotate(new Vector3(0,360*Time.deltaTime*2,0));
			if (Counter>0){
				if (Pickup!=null){
					Pickup.transform.position = Vector3.Lerp(HighPoint,Pickup.transform.position,Time.deltaTime*5);
				}
			}else{
				if (Pickup!=null){
					Pickup.transform.position = HighPoint;
				}
			}
			yield return null;
		}
		// Shrinks and spins until the x scale goes negative, then the object is destroyed.
		while (Pickup!=null){
			Pickup.transform.localScale -= Vector3Up(Time.deltaTime*2);
			Pickup.transform.Rotate(new Vector3(0,360*Time.deltaTime*2,0));
			if (Pickup.transform.localScale.x<0){
				Destroy(Pickup);
				break;
			}
			if(Counter>0){
				Pickup.transform.position = Vector3.Lerp(HighPoint,Pickup.transform.position,Time.deltaTime*5);
			}else{
				Pickup.transform.position = HighPoint;
			}
			yield return null;
		}
	}
	/// <summary>
	/// Credits a collected pickup by type, then plays an effect. Non-negative indices are stones:
	/// their TypeDictionary entry is Index+2, since dictionary slots 0 and 1 sit below stone 0.
	/// </summary>
	public virtual IEnumerator CountPickup(GameObject Obj){
		if (Obj==null) yield break;
		int Index = Obj.GetComponent<PickupScript>().TypeIndex;
		bool LightOn = true;
		bool HasFlashed = false;
		float Counter = 0.0f;
		var CachedPickupPos = Obj.transform.position;
		if (Obj!=null && Obj.GetComponent<BoxCollider>()!=null){
			Obj.GetComponent<BoxCollider>().enabled = false;
		}
		if (Index>=0){
			// Example: Index 50 with multiplier 4 gives floor(50/100*4) = 2 currency.
			AddCurrency(Mathf.FloorToInt((Index+0.0f)/100*TypeDictionary[Index+2].CurrencyMultiplier));
			if (TimeSinceTap>Menu.Pause){
				// Waits while more than 50 shards exist, then trims the oldest down to 25, to cap
				// live fragments.
				while (me.mecanim.fluffypillows.shatter.Shard.shards.Count>50){
					yield return null;
				}
				GameObject Frags = me.mecanim.fluffypillows.shatter.ShatterUtils.createFragments(me.mecanim.fluffypillows.shatter.Shard.shatterComponents[(Index+2)%me.mecanim.fluffypillows.shatter.Shard.shatterComponents.Count], Vector3.zero, 1);
				while (me.mecanim.fluffypillows.shatter.Shard.shards.Count>25){
					Destroy(me.mecanim.fluffypillows.shatter.Shard.shards[0].gameObject);
					me.mecanim.fluffypillows.shatter.Shard.shards.RemoveAt(0);
				}
				// Picks the resource batch from Index+2 divided by ResourcesToGetAtATime, clamped
				// to the last ResourcePicker entry.
				Frags.GetComponent<DestroyWhenFinished>().Break = ResourcePicker[Mathf.Min(Mathf.FloorToInt((Index+2)*1.0f/ResourcesToGetAtATime),ResourcePicker.Length-1)];
				Frags.transform.position = Obj.transform.position+new Vector3(0,-0.1f+BlockSize/2,0);
				for (var i=0;i<Frags.transform.childCount;i++){
					if (TypeDictionary[Index+2].NameOverride==""){
						Frags.transform.GetChild(i).renderer.material.mainTexture = TypeDictionary[Index+2].Mats[0].GetTexture("_MainTex");
					}else{
						Frags.transform.GetChild(i).renderer.material = TypeDictionary[Index+2].Mats[0];
					}
					float ratio = 0.5f;
					// Pushes outer fragments farther out: the lerp weight runs from 0.5 at the
					// centre up to 1 (three times the offset).
					Frags.transform.GetChild(i).localPosition = Vector3.Lerp(Frags.transform.GetChild(i).localPosition,Frags.transform.GetChild(i).localPosition*3,Mathf.Clamp01(ratio+Vector3.Distance(Frags.transform.GetChild(i).localPosition,new Vector3(0.5f,0,0.5f))*(1.0f-ratio)));
				}
			}else{
				GameObject Frags = null;
				// Uses the last inactive fragment set. If every set is active the effect is
				// skipped, and so is the rest of the animation.
				for (var i=0;i<Fragment.Count;i++){
					if (!Fragment[i].activeSelf){
						Frags = Fragment[i];
					}
				}
				if (Frags==null){
					yield break;
				}
				Frags.SetActive(true);
				foreach (Transform child in Frags.transform){
					child.position = Obj.transform.position;
					child.position += Vector3.up*BlockSize/2;
					if (TypeDictionary[Index+2].NameOverride==""){
						child.renderer.material.mainTexture = TypeDictionary[Index+2].Mats[0].GetTexture("_MainTex");
					}else{
						child.renderer.material = TypeDictionary[Index+2].Mats[0];
					}
					StartCoroutine(HandleChild(child,Vector3.up));
				}
				Frags.GetComponent<DestroyWhenFinished>().Break = ResourcePicker[Mathf.Min(Mathf.FloorToInt((Index+2)*1.0f/ResourcesToGetAtATime),ResourcePicker.Length-1)];
			}
		}else if (Index==-2){
			AddCurrency((int)Menus.Tune("TuneWorthGold"));
			PlayCreateSound(PickupClipsGold);
		}else if (Index==-3){
			AddResource(ResearchGetCategory("Crystal"),BestDuneDepth,Gest.LowQuality?"*":"**");
			AddCurrency((int)Menus.Tune("TuneWorthRubies"));
			PlayCreateSound(PickupClipsGlass);
		}else if (Index==-4){
			StartCoroutine(AddArtifacts(Obj.GetComponent<PickupScript>().ArtifactIndex,Obj.GetComponent<PickupScript>().ArtifactShiny,true));
			AddCoordinatedGoal(0,1);
			PlayCreateSound(PickupClipsArtifact);
			AddCurrency((int)Menus.Tune("TuneWorthArtifact"));
		}else if (Index==-5){
			AddResource(ResearchGetCategory("Organic"),BestDuneDepth,Gest.LowQuality?"*":"**");
			AddCurrency((int)Menus.Tune("TuneWorthFossil"));
			AddCoordinatedGoal(2,20);
			PlayCreateSound(PickupClipsFossil);
		}else if (Index==-6){//oil
			AddCurrency((int)Menus.Tune("TuneWorthOil"));
			AddCoordinatedGoal(3,100);
			AddResource(ResearchGetCategory("Liquid"),BestDuneDepth,Gest.LowQuality?"*":"**");
			// Delays the oil sound by one frame after crediting.
			yield return null;
			PlayCreateSound(PickupClipsOil);
		}else if (Index==-7){
			bool Waiting = true;
			AddCurrency((int)Menus.Tune("TuneWorthVideo"));
			if (!Saver.GetBoolean("EarnedAVideoBefore")){
				Saver.Set("EarnedAVideoBefore",true);
				Saver.Save();
				Menu.Popup(Loc.L("ChartboostVideoDescription"),1.0f);
			}else{
				PlayCreateSound(PickupClips);
				Shatter();
			}
			PlayCreateSound(PickupClipsFossil);
			// Waits up to 1.2 s for the video's full-screen view to open, then waits for it to
			// close before recording the view.
			while (!ChartboostSDK.CBUIManager.isShowingFullscreenView && Waiting){
				Counter += Time.deltaTime;
				if (Counter>1.2f){
					Waiting = false;
					break;
				}
				yield return null;
			}
			while (ChartboostSDK.CBUIManager.isShowingFullscreenView){
				yield return null;
			}
			Analytics.ShowVideo();
		}else if (Index==-8){//powerups
			int PickupIndex = Obj.GetComponent<PickupScript>().PowerupIndex;
			switch (PickupIndex){
				case 0: AddCoordinatedGoal(7,1); break;
				case 1: AddCoordinatedGoal(9,1); break;
				case 2: AddCoordinatedGoal(7,1); break;
				case 3: AddCoordinatedGoal(9,1); break;
				case 4: AddCoordinatedGoal(0,1); break;
			}
			var PowerupStrings = new string[]{"Drill","AutoMine","Increaser","Dynamite","Area"};
			var PowerupNames = new string[]{"Drill","Auto-Mine","Smash","Dynamite","Splash"};
			var NextBoost = -1;
			// Before any boost has been recorded, the picked-up index is always applied as new.
			// After that a known boost levels up and an unknown one is added.
			if (!Saver.GetBoolean("PickedUpBoost") || Saver.GetString("AppliedPowerups")==""){
				switch (PickupIndex){
					case 0: NextBoost = 0; break;
					case 1: NextBoost = 1; break;
					case 2: NextBoost = 2; break;
					case 3: NextBoost = 3; break;
					case 4: NextBoost = 4; break;
				}
			}else{
				if (Saver.GetString("AppliedPowerups").Contains(PowerupStrings[PickupIndex])){
					SetPowerupLevel(PickupIndex,PowerupLevel(PickupIndex)+1);
				}else{
					NextBoost = PickupIndex;
				}
			}
			if (NextBoost>-1){
				// AppliedPowerups is a comma-terminated list, e.g. "Drill,Area,". Membership above
				// uses Contains on it.
				Saver.Set("AppliedPowerups",Saver.GetString("AppliedPowerups")+PowerupStrings[NextBoost]+",");
				SetPowerupLevel(PickupIndex,1);
			}
			Saver.Set("PickedUpBoost",true);
			Saver.Save();
			LightOn = false;
			if (Settings.Language=="English"){
				Menu.Popup("You found the "+PowerupNames[PickupIndex]+" boost! We are always mining out more during the beta, so your boosts will arrive periodically. <i> Boosts activate when you mine and require drill currency. Read up on these boosts in the Resource Compendium (Power) to discover new ways to use them!</i>",Gest.LowQuality?10.0f:4.0f);
			}else{
				Menu.Popup(Loc.L("WhichBoost").Replace("<<name>>",PowerupNames[PickupIndex]),Gest.LowQuality?10.0f:4.0f);
			}
			TapPowerupsMenu.SetActive(true);
			InitBoost(PickupIndex);
			// Closes any open tutorial before the boost tutorial, and again before the upgrade
			// instruction.
			while (Menus.MenuActive("tut")>0){
				StopTutorial(0);
				yield return null;
			}
			yield return new WaitForSeconds(3.0f);
			ShowTutorialBoost(PickupIndex);
			while (Menus.MenuActive("tut")>0){
				StopTutorial(0);
				yield return null;
			}
			BoostUpgradeInstruction(PickupIndex);
		}
		// Holds while the camera is more than 100 units from the origin.
		while (Camera.main.transform.position.sqrMagnitude>10000){
			yield return null;
		}
		// Counter only grows in the video branch, so it stays under 3 and the method returns here.
		// The rise-and-light sequence below is never reached.
		if (Counter<3){
			yield break;
		}
		while (Obj!=null && Obj.transform.position.y<0.5f){
			yield return null;
			Obj.transform.position = new Vector3(Obj.transform.position.x,Mathf.Lerp(Obj.transform.position.y,0.5f+0.25f,Time.deltaTime*6),Obj.transform.position.z);
		}
		var TubeDist = 0.75f;
		float TubeChange = 0;
		Transform TubeHit = null;
		float TubeAngle = Random.value;
		TubeChange = Random.Range(0.0f,360.0f);
		while (Obj!=null && Obj.transform.position.y>Height){
			var Down = Ray3D(Obj.transform.position,Vector3.down,1.1f,1<<LayerPlayer);
			if (Down){
				Destroy(Obj);
				break;
			}
			if (TubeHit!=null){
				Obj.transform.position = new Vector3(Obj.transform.position.x,Obj.transform.position.y,TubeHit.position.z+Mathf.Cos((TubeChange/360.0f)*2*Mathf.PI)*TubeDist);
				Obj.transform.position = new Vector3(Obj.transform.position.x,TubeHit.position.y+Mathf.Sin((TubeChange/360.0f)*2*Mathf.PI)*TubeDist,Obj.transform.position.z);
				TubeChange += 60*Time.deltaTime;
				if (TubeChange>360){
					TubeChange = 0;
				}
			}else{
				for (var i=0;i<4;i++){
					Vector3 V = Vector3.zero;
					switch (i){
						case 0: V = Vector3.forward;break;
						case 1: V = -Vector3.forward;break;
						case 2: V = Vector3.right;break;
						case 3: V = -Vector3.right;break;
					}
					V *= 0.5f+TubeDist;
					var Hit = Ray3D(Obj.transform.position,V,0,1<<8);
					if (Hit){
						TubeHit = Ray().transform;
						Obj.transform.position = TubeHit.position;
						if (TubeAngle<0.5f){
							TubeChange = 0;
						}else{
							TubeChange = 180;
						}
						if (i<2){
							Obj.transform.position -= Vector3.right;
						}else{
							Obj.transform.position -= Vector3.forward;
						}
						break;
					}
				}
				Obj.transform.position -= Vector3.up*Time.deltaTime*6;
			}
			yield return null;
		}
		if (Obj!=null){
			var Min = new Vector3(Obj.transform.position.x,Height,Obj.transform.position.z)+Vector3.one*0.5f/2;
			var Max = new Vector3(Obj.transform.position.x,Min.y+BlockSize*2.5f,Obj.transform.position.z)+Vector3.one*0.5f/2;
			while (Obj!=null && Obj.transform.position.y>Min.y){
				yield return null;
				Obj.transform.position -= Vector3.up*Time.deltaTime*2;
			}
			while (Obj!=null && Obj.transform.position.y<Max.y && LightOn){
				Obj.transform.position = new Vector3(Obj.transform.position.x,Mathf.Lerp(Obj.transform.position.y,Max.y,Time.deltaTime*0.75f),Obj.transform.position.z);
				yield return null;
				if (Obj.transform.position.y>=Max.y-0.01f){
					LightOn = false;
				}
			}
			float LightTime = 0;
			float Radius = 0.25f;
			float LightDuration = 3.0f;
			while (Obj!=null && LightTime<LightDuration){
				LightTime += Time.deltaTime;
				// The light shrinks from radius 7.5 to 0.25 over three seconds, with one extra
				// full-size flash at 75%.
				Radius = Mathf.Lerp(7.5f,0.25f,Clerp(LightTime,LightDuration,1));
				CreateBlueLight(new Vector3(Obj.transform.position.x,Max.y,Obj.transform.position.z),Radius);
				if (LightTime>LightDuration*0.75f && !HasFlashed){
					HasFlashed = true;
					CreateBlueLight(new Vector3(Obj.transform.position.x,Max.y,Obj.transform.position.z),7.5f);
				}
				yield return new WaitForSeconds(0.05f);
			}
			while (Obj!=null && Obj.transform.position.y<CachedPickupPos.y+6){
				Obj.transform.position += Vector3.up*Time.deltaTime*2;
				yield return null;
			}
			while (Obj!=null && Obj.transform.position.y<Camera.main.transform.position.y && Obj.transform.position.y<CachedPickupPos.y+20){
				Obj.transform.position += Vector3.up*Time.deltaTime*4;
				yield return null;
			}
			while (Obj!=null){
				Obj.transform.position += Vector3.up*Time.deltaTime*6;
				yield return null;
			}
			Destroy(Obj);
		}
	}
	public virtual void FoundABoost(){
		BoostInstruction(BoostFound);
	}
	/// <summary>
	/// Shows each boost's instruction once. The seen flag is set but not saved here.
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
	public virtual IEnumerator RotateFilmReel(){
		PopupFilmReel.gameObject.SetActive(true);
		while (PopupMenu.activeInHierarchy){
			PopupFilmReel.transform.Rotate(Vector3.up*Time.deltaTime*60.0f);
			yield return null;
		}
		PopupFilmReel.gameObject.SetActive(false);
	}
	/// <summary>
	/// Records an artifact as owned: 1 for regular, 2 for shiny. It can also push a shiny artifact
	/// to the shared server when logged in. The incoming Shiny flag is recomputed at the start.
	/// </summary>
	public virtual IEnumerator AddArtifacts(int Index, bool Shiny, bool Report){
		var WhichArtifact = Index;
		// Shiny ends up true only when it came in false and the roll is at or above the tuned
		// chance. An incoming true always becomes false.
		if (!Shiny && Random.value>=Menus.Tune("TuneArtifactShinyChance")*1.2f){
			Shiny = true;
		}else{
			Shiny = false;
		}
		// If the clan already holds the regular copy of a shiny artifact, only messages are shown
		// and nothing local changes.
		if (ClanOwnsArtifact(Index)==1 && LoggedIn() && Internet() && Shiny){
			CloneMachineMessage(Loc.L("RegularArtifactOwned"),"You already own this artifact.",false,true);
			CloneMachineMessage("","You've shared it with your colleague.",true,false);
			Saver.Save();
			yield break;
		}
		// A duplicate regular artifact is converted into a tuned currency reward instead of being
		// recorded.
		if (Saver.GetInt("Artifact"+Index)>=1 && !Shiny){
			var Ret = Menus.Tune("TuneArtifactShinyFinding");
			CloneMachineMessage(Loc.L("RegularArtifactOwned"),"You already own this artifact.",true,false);
			AddCurrency((int)Ret);
			CloneMachineMessage("",Loc.L("Currency","You earn <<remainder>> Cub$.").Replace("<<remainder>>",Ret.ToString()),false,false);
			CloneMachineMessage(Loc.L("CurrencyShareTransfer","<<ret>> Cub$ have been transfered.").Replace("<<ret>>",Ret.ToString()),Loc.L("CurrencyShareTransferDescription","You have sent your colleague Cub$.").Replace("<<ret>>",Ret.ToString()),true,true);
			Saver.Save();
			yield break;
		}else if (Saver.GetInt("Artifact"+Index)>=1 && Shiny){
			CloneMachineMessage(Loc.L("ShinyArtifactOwned"),Loc.L("ShinyArtifactOwnedDescription"),false,true);
			CloneMachineMessage("","You've shared it with your colleague.",true,false);
			yield return new WaitForSeconds(2.0f);
			if (ClanOwnsArtifact(Index)==0){
				SetInconsolataMessage("Uploading your Shiny Artifact to your Curato.",0);
				SetInconsolataMessage("Uploaded your Shiny Artifact to your Curato.",45);
			}
			Saver.Save();
			yield break;
		}
		// A clan-owned shiny updates the server row; an unowned one adds a new row. Both need a
		// login and internet.
		if (LoggedIn() && Internet() && ClanOwnsArtifact(Index)>=1 && Shiny){
			SetInconsolata(DatabaseRequestString("updateStuff\tItem\tPlayerStone\tArtifact"+WhichArtifact+"\tCuratorID\t"+Saver.GetString("Stone")+"\t="+ClanOwnsArtifact(Index),false,false,2.0f),true);
		}else if (LoggedIn() && Internet() && ClanOwnsArtifact(Index)==0 && Shiny){
			SetInconsolataMessage("Uploading your Shiny Artifact to your Curato.");
			SetInconsolata(DatabaseRequestString("addStuff\tItem\tPlayerStone\tIdent\t+\tArtifact"+WhichArtifact+"\t1\t"+Saver.GetString("Stone"),false,false,2.0f).ToString().Replace("\t","\n"),true);
			SetInconsolataMessage("Uploaded your Shiny Artifact to your Curato.",45);
		}
		if (Shiny){
			Saver.Set("Artifact"+WhichArtifact,2);
		}else{
			Saver.Set("Artifact"+WhichArtifact,1);
		}
		if (Shiny){
			// Shiny finds add four times the coordinated progress of regular ones, split across
			// all artifacts.
			yield return StartCoroutine(AddCoordinatedDelta(8,1.0f/ArtifactUIObjects.Count));
			yield return StartCoroutine(AddScore("GroundExcavations"));
			yield return StartCoroutine(AddScore("ShinyArtifactsUncovered"));
		}else{
			yield return StartCoroutine(AddCoordinatedDelta(8,0.25f/ArtifactUIObjects.Count));
			yield return StartCoroutine(AddScore("GroundExcavations"));
			yield return StartCoroutine(AddScore("ArtifactsUncovered"));
		}
		CloneMachineMessage(Loc.L("NewArtifact"),Loc.L("NewArtifactMessage","You've uncovered a new<br>Shiny Artifact!"),false,true);
		if (Report){
			CloneMachineMessage("",Loc.L("ReportForPraise","Report For Praise"),false,false);
			CloneMachineMessage(Loc.L("Share","Share"),Loc.L("Share","Share"),false,false);
			CloneMachineMessage("",Loc.L("ResearchPriceSelf","You gain <<Ret>> Cub$.").Replace("<<Ret>>",Menus.Tune("TuneArtifactShinyFinding").ToString()),false,false);
			CloneMachineMessage(Loc.L("CurrencyShareTransfer","<<ret>> Cub$ have been transfered.").Replace("<<ret>>",Mathf.Floor(Menus.Tune("TuneArtifactShinyFinding")/5.0f).ToString()),Loc.L("CurrencyShareTransferDescription","You have sent your colleague Cub$.").Replace("<<ret>>",Mathf.Floor(Menus.Tune("TuneArtifactShinyFinding")/5.0f).ToString()),true,true);
			Saver.Set("LastShinySent",Saver.GetInt("ShiniesFound"));
		}
		Saver.Save();
		ClanGoal("artifactsYou",ArtifactsOwnedYou());
		ClanGoal("artifactsClanArea",ArtifactsOwned());
		ClanGoal("artifactsRegularYou",ArtifactsOwnedRegularYou());
		ClanGoal("artifactsShinyYou",ArtifactsOwnedShinyYou());
		ClanGoal("shinyArtifactsUncovered",Saver.GetInt("ShiniesFound"));
		ClanGoal("artifactsUncovered",Saver.GetInt("FindsFound"));
	}
	public virtual void ArtifactExcavate(){
		StartCoroutine(ArtifactExcavateExecute());
	}
	public virtual IEnumerator ArtifactExcavateExecute(){
		ArtifactExcavateButton.interactable = false;
		ExcavateSource.Play();
		yield return StartCoroutine(Menu.FadeLight(0.5f,5));
		StartCoroutine(Menu.FadeLight(0,3));
		Menus.Score("boardExcavations");
		AddCurrency((int)-Menus.Tune("TuneExcavateCost"));
		UpdateArtifactExcavateButton();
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
		// Excavation rolls its own shiny flag, but AddArtifacts recomputes it.
		int ArtifactFound = Random.Range(0,ArtifactPrefabs.Count);
		if (Random.value<Menus.Tune("TuneArtifactShinyChance")*1.2f){
			ArtifactShiny = true;
		}
		StartCoroutine(AddArtifacts(ArtifactFound,ArtifactShiny,true));
		ShowArtifactSolo(ArtifactFound);
	}
	public virtual void UpdateArtifactExcavateButton(){
		// The button is enabled only when currency covers the tuned excavation cost.
		if (Saver.GetInt("Currency")>=Menus.Tune("TuneExcavateCost")){
			ArtifactExcavateButton.interactable = true;
			ArtifactExcavateCost.color = ResourceValueColor;
		}else{
			ArtifactExcavateButton.interactable = false;
			ArtifactExcavateCost.color = LightRed;
		}
	}
	/// <summary>
	/// Counts an artifact once if either this player or the clan holds it, in any form.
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
			// Counts regular ownership by this player or the clan where neither side holds a
			// shiny.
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
	/// Returns true only if the index is already in the owned list. On a first find it records the
	/// resource and shows a discovery popup. An unnamed stone (value "x") may first offer naming,
	/// which records the stone once it ends.
	/// </summary>
	public virtual bool ResourceOwned(int TypeIndex){
		// ResourcesOwned is a comma list of type indices; entries that fail to parse are skipped.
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
				// Only one stone per player may be named; the naming popup carries
				// ResourceBeingNamed.
				ResourceBeingNamed = TypeIndex;
				if (Menus.Tune("TuneAllowNaming")>0){
					if (Settings.Language=="English"){
						Menu.Popup("You are the first person in the world to discover this stone! Would you like to name it?",ResourceName,1.5f);
					}else{
						Menu.Popup(Loc.L("DiscoveredStone"),ResourceName,1.5f);
					}
				}else{
					// Naming turned off by tuning records the stone right away.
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
	public virtual void AddToOwnedResources(int Index){
		// Appends with a comma separator, so duplicates are not checked here.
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
		// Splitting an empty string yields one empty entry, which counts as zero.
		if (Owned.Length==1 && Owned[0]==""){
			return 0;
		}else{
			return Owned.Length;
		}
	}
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
			PopupButton2.interactable = false;
			if (StoneNameParse(PopupNameEntryText.text)==""){
				PopupNameEntryPlaceholder.text = "Name Stone...";
			}
			yield return null;
		}
		PopupButton2.interactable = true;
	}
	/// <summary>
	/// Strips every lowercase "stone" and then appends one. Example: "redstone" becomes "red" and
	/// then "redstone". The result is never empty, so the length check in the submit step never
	/// fires.
	/// </summary>
	public virtual string StoneNameParse(string TheText) {
		TheText = Regex.Replace(TheText,"stone","");
		TheText = Menu.KeyboardNameNoSpaces(TheText);
		return TheText+"stone";
	}
	public virtual void ConfirmResourceName(bool Which){
		EnteringPopupName = false;
		StopCoroutine("EnteringResourceName");
		if (Which){
			StartCoroutine(ResourceNameSubmitExecute(PopupNameEntryText.text));
		}
		NamingStoneStone.SetActive(false);
		PopupButton2.interactable = true;
	}
	/// <summary>
	/// Submits a stone name. A "True" flag from the server reports a duplicate name. Otherwise the
	/// name is stored locally and on the server, and the player is rewarded.
	/// </summary>
	public virtual IEnumerator ResourceNameSubmitExecute(string TheText){
		string PrevText = TheText;
		string Input = StoneNameParse(TheText);
		print(Input);
		if (Input.Length==0){
			ResourceName(true);
			yield break;
		}
		if (Internet()){
			string Res = CheckResource("Resources",Input);
			var ResSplit = Regex.Split(Res,"\t");
			if (ResSplit!=null){
				if (ResSplit.Length>1){
					if (ResSplit[1]=="True"){
						if (Settings.Language=="English"){
							Menu.Popup("This stone already has a name in the database. Its name is "+ResSplit[3],BackToResourceName);
						}else{
							Menu.Popup(Loc.L("StoneDuplicate","This stone already has a name in the database. Its name is \"<<name>>\".").Replace("<<name>>",ResSplit[3]));
						}
					}else{
						string ArchiveName = "Res"+ResourceBeingNamed;
						string Set;
						if (!Settings.Premium){
							Set = "Res"+ResourceBeingNamed+";Unknown;"+PrevText+";"+System.DateTime.Now;
						}else{
							var Approved = "Approved";
							if (ServerPermission==""){
								Set = "Res"+ResourceBeingNamed+";"+Approved+";"+PrevText+";"+System.DateTime.Now;
							}else{
								Set = ServerArchive[System.Convert.ToInt32("0x"+ServerPermission,16)%ServerArchive.Count]+";"+Approved+";"+PrevText+";"+System.DateTime.Now;
							}
						}
						Saver.Set(ArchiveName,Set);
						ResourceApplyName(ResourceBeingNamed);
						// Tabs are stripped from the player name because the request uses tabs as
						// separators.
						SetInconsolata(DatabaseRequestString("addStuff\tResources\tStone\t"+Input+"\tSource\t"+Saver.GetString("Stone")+"\tPlayerName\t"+PrevText.Replace("\t",""),false,false,2.0f),true);
						AddCurrency((int)Menus.Tune("TuneResourceNaming"));
						// The score and goal are given only for the first named resource.
						if (Saver.GetInt("NamedResources")==0){
							Score("NamedResources");
							AddCoordinatedGoal(13,0.125f);
						}
						Saver.Set("NamedAStone",true);
						AddToOwnedResources(ResourceBeingNamed);
						if (Settings.Language=="English"){
							Menu.Popup("Excellent work! You've earned some bonus currency and you've also discovered a new stone! Share your find with your colleagues and see if you can find more stones in the other Clans!");
						}else{
							Menu.Popup(Loc.L("StoneNamed"),2.0f);
						}
					}
				}
			}
		}else{
			if (Settings.Language=="English"){
				Menu.Popup("You're not connected to the Poutine Servers! Turn the Poutine Servers back on again to name this stone.");
			}else{
				Menu.Popup(Loc.L("NotConnected"));
			}
		}
	}
	/// <summary>
	/// Fetches names for missing stored resources in the batch holding TypeIndex, at most once
	/// every 30 s and one request at a time. The request covers the first missing index up to the
	/// last missing one after it.
	/// </summary>
	public virtual void ResourceInitialized(int TypeIndex){
		InitInit();
		// Example: TypeIndex 7 with batch size 5 gives LowRange 5 and MaxRange 10. The scan runs
		// from 0, not from LowRange.
		int LowRange = Mathf.FloorToInt((TypeIndex+2)*1.0f/ResourcesToGetAtATime)*ResourcesToGetAtATime;
		int MaxRange = LowRange+ResourcesToGetAtATime;
		for (var i=0;i<MaxRange;i++){
			if (!GettingResources && TimeSinceLastResourceGet>=30 && !ResourceStored(i)){
				TimeSinceLastResourceGet = 0;
				GettingResources = true;
				bool Got = false;
				for (var x=MaxRange-1;x>i;x--){
					if (!ResourceStored(x)){
						StartCoroutine(ResourceGet(i,x));
						Got = true;
						break;
					}
				}
				if (!Got){
					StartCoroutine(ResourceGet(i,i));
				}
				break;
			}
		}
	}
	public virtual void InitInit(){
		// Seeds names for the first ten stones once, when Res0 is still unset; these entries are
		// not saved here.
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
		// Stored means longer than one character, so the "x" unnamed marker counts as not stored.
		return Saver.Get("Res"+TypeIndex).Length>1;
	}
	public virtual IEnumerator ResourceGet(int StartingPoint, int EndingPoint){
		yield return StartCoroutine( InternetCheck() );
		if (Internet() && LoggedIn()){
			var Map = "";
			// EndingPoint is exclusive and indices are sent as i+2. When start equals end, the map
			// is empty.
			for (var i=StartingPoint;i<EndingPoint;i++){
				if (Map!=""){
					Map += ",";
				}
				Map += (i+2).ToString();
			}
			string String = DatabaseRequestString("mapStuff\tResources\tSource\tStone\t*\tStone\t"+Map,false,false,2.0f);
			var Splitting = Regex.Split(String,"\t");
			// The reply is read as triples of name, player and type number, and the type number is
			// shifted back by 2.
			for (var i=0;i<Splitting.Length/3;i++){
				int Num = System.Convert.ToInt32(Splitting[i*3+2]);
				int Adjusted = Num-2;
				StoreResource(Adjusted,Splitting[i*3+1],Splitting[i*3],CorrectedDate(Splitting[i*3]));
				print(255-(Adjusted)*23);
			}
			Saver.Save();
			yield return null;
		}
		// Cleared even when offline, so a later call can retry.
		GettingResources = false;
	}
	public virtual void StoreResourceNoSave(int ID, string Player, string Name, string TheDate){
		Saver.Set("Res"+ID,Player+";"+Name+";"+TheDate);
		ResourceApplyName(ID);
	}
	public virtual void StoreResource(int ID, string Player, string Name, string TheDate){
		Saver.Set("Res"+ID,Player+";"+Name+";"+TheDate);
		ResourceApplyName(ID);
		Saver.Save();
	}
	/// <summary>
	/// Activates the first idle fragment set from the drill or normal pool. If every set is busy,
	/// it does nothing.
	/// </summary>
	public virtual void ShowFragments(Vector3 Norm, Vector3 Location, Texture2D Tex, bool IsDrill){
		GameObject Frag = null;
		List<GameObject> FList = null;
		if (!IsDrill){
			FList = Fragments;
		}else{
			FList = Fragment;
		}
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
		var Rot = new Vector3(UnityEngine.Random.Range(-20,20),UnityEngine.Random.Range(-20,20),UnityEngine.Random.Range(8,14));
		var Speed = new Vector3(UnityEngine.Random.Range(-10,10),UnityEngine.Random.Range(5,15),UnityEngine.Random.Range(5,15))/5+Norm*2;
		// Fragments are pushed outward on x in proportion to their offset from this object.
		Speed = new Vector3(Speed.x+(Child.position.x-transform.position.x)*2,Speed.y,Speed.z);
		var MaxLife = 2.0f;
		float Counter = 0;
		var Life = Random.Range(0.5f,MaxLife);
		while (Counter<Life){
			Counter += Time.deltaTime;
			Speed.y -= Time.deltaTime*30;
			Child.position += Speed*Time.deltaTime;
			Child.Rotate(Rot*Time.deltaTime*30);
			Child.localScale = Vector3.one*Mathf.Lerp(Size,0,Counter/Life);
			yield return null;
		}
		// Every child waits the full two seconds, so a set is deactivated only after its
		// longest-lived fragment is done.
		while (Counter<MaxLife){
			Counter += Time.deltaTime;
			yield return null;
		}
		Child.parent.gameObject.SetActive(false);
	}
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
	/// Leaves the boss area. It bumps the next boss, fades the boss UI after a delay, then waits
	/// until a barrier is found.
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
			transform.Rotate(Vector3.forward*Time.deltaTime*150);
			yield return null;
		}
	}
}
