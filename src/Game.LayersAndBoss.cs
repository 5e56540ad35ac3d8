/*
 * Lays down block layers beneath the player as they descend, picks each block's type from depth,
 * noise and saved flags, and handles death, boss skip and boss quit. Depth boundaries come from
 * DepthForCompletingLevel, which DepthLevel, DepthProgress, DepthToType, Died and BossSkip all
 * build on, so changing its formula moves every level edge at once. BuildLayer and InitializeBlock
 * share TargetDictionary, DestroyedBlockList and the Deepest/Highest row markers with Died and
 * BossSkip, which reset them. Currency, trader offers, purchases and raid notices are kept in
 * Saver and shown through menu objects.
 */
using UnityEngine;

public partial class Game : UnityEngine.MonoBehaviour {
 /// <summary>
 /// Coroutine run on death: counts one more play of the current level, plays a red fade, clears the
 /// dug-block record and every placed block, then moves the player up to 30% of the way through the
 /// previous level and resets the depth markers. YouDied stays true until the last step.
 /// </summary>
 public virtual   System.Collections.IEnumerator Died() {
    YouDied = true;
    // The key is "PlaysOfLevel" plus EffectiveLevel; setting LastLevel to -1 right after makes
    // PlaysOfLevel reload this count instead of returning its cached value.
    Saver.Set(Boo.Lang.Runtime.RuntimeServices.op_Addition("PlaysOfLevel", EffectiveLevel.ToString()), Saver.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition("PlaysOfLevel", EffectiveLevel.ToString())) + 1);
    LastLevel = -1;
    Saver.Save();
   if( Saver.GetBoolean("PickedUpBoost") ) {
      TapPowerupsMenu.SetActive(true);
   }
    TapDigMenu.SetActive(true);
    TapBossMenu.SetActive(false);
    StopCoroutine("Spinna");
    StartCoroutine("Spinna");
    // Only the first fade is awaited; Spinna runs for its length and is stopped before the second
    // fade starts, which runs on unawaited.
    yield return StartCoroutine_Auto(Menu.FadeColor((float)0.5, UnityEngine.Color.red, 0.6f));
    StopCoroutine("Spinna");
    StartCoroutine_Auto(Menu.FadeColor(((float)0), UnityEngine.Color.red, 0.2f));
    // Emptying both the in-memory list and its saved copy means blocks rebuilt after respawn
    // aren't treated as dug.
    DestroyedBlockList = new System.Collections.Generic.List<UnityEngine.Vector3>();
    TargetDictionary = new System.Collections.Generic.Dictionary<VoxPos, Voxel>();
    Saver.Set("DestroyedBlockList", string.Empty);
    Saver.Save();
   {
      // Each child's mesh is destroyed along with its GameObject, leaving TargetSet for BuildLayer
      // to refill.
      System.Collections.IEnumerator childEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(TargetSet);
      while( childEnumerator.MoveNext() ) {
          object current = childEnumerator.Current;
          if( !(current is UnityEngine.Transform) ) {
                current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(UnityEngine.Transform));
          }
      UnityEngine.Transform Child = ((UnityEngine.Transform)current);
      UnityEngine.Object.Destroy(((UnityEngine.MeshFilter)Child.GetComponent(typeof(UnityEngine.MeshFilter))).mesh);
      UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, Child);
      UnityEngine.Object.Destroy(Child.gameObject);
      UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, Child);
      }
   }
      // UsableDepth isn't changed until further down, so both DepthLevel calls return the same
      // level L. With L = 2: start = -DepthForCompletingLevel(0) = 6, end =
      // -DepthForCompletingLevel(1) = -5, so respawnDepth = 6 + (-11 * 0.3) = 2.7.
      float PreviousLevelStart = -DepthForCompletingLevel((DepthLevel() - 2));
      float PreviousLevelEnd = -DepthForCompletingLevel((DepthLevel() - 1));
      float respawnDepth = PreviousLevelStart + ((PreviousLevelEnd - PreviousLevelStart) * 0.3f);
      UnityEngine.Vector3 respawnPosition = transform.position;
      respawnPosition.y = respawnDepth;
      transform.position = respawnPosition;
   // CanAffordNextUpgrade also fills the Next* fields. The one-time defeat hint flag is saved for
   // any language, but its text is shown only in English.
   if( CanAffordNextUpgrade() ) {
      Menu.Popup(Loc.L("ToolUpgradeReady"));
      ShowPopulationNotification();
   } else if( !Saver.GetBoolean("SeenDiedPopup") ) {
      Saver.Set("SeenDiedPopup", true);
      if( Settings.Language == "English" ) {
         Menu.Popup("You were defeated! Collect some more rubies to upgrade your tool and take that boss down!");
      }
   }
    UsableDepth = transform.position.y - 2;
    EndSpot = transform.position.y;
    // The int cast truncates toward zero, so a respawn height of 2.7 gives Deepest 2.
    Deepest = (int)transform.position.y;
    Highest = Deepest - 1;
    AtBoss = false;
    PreviousLevel = DepthLevel();
    YouDied = false;
}
 /// <summary>
 /// Works out the next step after the highest owned tool, upgrade and condition, stores both
 /// triples in fields, and reports whether saved Currency covers that step's cost. Conditions fill
 /// first, then upgrades, then tools: a condition and upgrade both at their last button index roll
 /// over to (tool + 1, 0, 0), while on the last tool only the condition keeps rising.
 /// </summary>
 public virtual   bool CanAffordNextUpgrade() {
      int highestTool = ToolHighest();
      int highestUpgrade = ToolHighestUpgrade(highestTool);
      int highestCondition = ToolHighestCondition(highestTool, highestUpgrade);
    CurrentHighestTool = highestTool;
    CurrentHighestUpgrade = highestUpgrade;
    CurrentHighestCondition = highestCondition;
    NextTool = highestTool;
    NextUpgrade = highestUpgrade;
    NextCondition = highestCondition;
   if( highestCondition >= (UnityScript.Lang.Extensions.get_length(((System.Array)ToolConditionButtons)) - 1) ) {
      if( highestUpgrade >= (UnityScript.Lang.Extensions.get_length(((System.Array)ToolUpgradeButtons)) - 1) ) {
         if( highestTool == (UnityScript.Lang.Extensions.get_length(((System.Array)ToolNames)) - 1) ) {
            NextCondition++;
         } else {
            NextCondition = 0;
            NextUpgrade = 0;
            NextTool++;
         }
      } else {
         NextCondition = 0;
         NextUpgrade++;
      }
   } else {
      NextCondition++;
   }
      // Currency equal to the cost counts as affordable.
      return (((Saver.GetInt("Currency") < CalculateToolUpgradeCost(NextTool, NextUpgrade, NextCondition)) ? 0 : 1) != 0);
}
 public virtual   System.Collections.IEnumerator BossNameSequence() {
   return BossAppear();
}
 /// <summary>
 /// Resets both panels to unit scale, then grows them with no end condition: the title by 0.06 and
 /// the name by 0.1 per second, so after 2 seconds they stand at 1.12 and 1.2.
 /// </summary>
 public virtual   System.Collections.IEnumerator BossNameSequenceGrow() {
   BossTitlePanel.localScale = UnityEngine.Vector3.one;
   BossNameRect.localScale = UnityEngine.Vector3.one;
   while( true ){
      BossTitlePanel.localScale = BossTitlePanel.localScale + ((UnityEngine.Vector3.one * UnityEngine.Time.deltaTime) * 0.06f);
      BossNameRect.localScale = BossNameRect.localScale + ((UnityEngine.Vector3.one * UnityEngine.Time.deltaTime) * 0.1f);
      yield return null;
   }
}
 public virtual   System.Collections.IEnumerator BossSequence() {
   return new Game.BossSequenceGenerator(this).GetEnumerator();
}
 /// <summary>
 /// Puts the player 0.1 below the current level's completion depth, e.g. y = -5.1 for level 1, so
 /// DepthLevel then reports the next level; the dug-block record is cleared so the layers ahead
 /// rebuild whole.
 /// </summary>
 public virtual   void  BossSkip() {
      float skipDepth = (-DepthForCompletingLevel(DepthLevel()) - 0.1f);
      UnityEngine.Vector3 skipPosition = transform.position;
      skipPosition.y = skipDepth;
      transform.position = skipPosition;
    UsableDepth = transform.position.y - 2;
    DestroyedBlockList = new System.Collections.Generic.List<UnityEngine.Vector3>();
    Saver.Set("DestroyedBlockList", string.Empty);
    Saver.Save();
    EndSpot = transform.position.y;
}
 /// <summary>
 /// Both languages route the answer to BossQuitConfirm, and only a confirmed answer resets
 /// BossCount to 0.
 /// </summary>
 public virtual   void  BossQuit() {
   if( Settings.Language == "English" ) {
      Menu.Popup("Are you sure you want to give up on this boss?", this.BossQuitConfirm, 1f);
   } else {
      Menu.Popup((Boo.Lang.Runtime.RuntimeServices.op_Addition(Loc.L("Quit"), "?")), this.BossQuitConfirm, 0.5f);
   }
}
 public virtual   void  BossQuitConfirm(bool Which) {
   if( Which ) {
      BossCount = 0;
   }
}
 /// <summary>
 /// For 3.5 seconds, adds amounts that grow with elapsed time to the sway and look factors every
 /// frame, starting from the fixed speed and look values.
 /// </summary>
 public virtual   System.Collections.IEnumerator ShakeCam() {
    CameraSwaySpeed = 40;
    CameraLookFactor = 30;
      float Counter = default(float);
    while( Counter < 3.5f ){
      CameraSwayFactor += (Counter * 0.014f);
      CameraLookFactor += (Counter * 10);
    Counter += UnityEngine.Time.deltaTime;
    yield return null;
 }
}
 /// <summary>
 /// Waits a random 0–0.3 s, then moves the block down Accel units per frame for up to 5 seconds,
 /// with Accel rising 0.2 per second from its 0.3–0.7 start. If the block still exists afterwards,
 /// it is hidden and put back at its start so it can be reused.
 /// </summary>
 public virtual   System.Collections.IEnumerator DropBlock(UnityEngine.Transform Obj) {
      float Counter = default(float);
      float Accel = UnityEngine.Random.Range(0.3f, 0.7f);
      UnityEngine.Vector3 OG = Obj.position;
    yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(((float)0), ((float)0.3f)));
    while( Counter < 5 && Obj != null ){
      Accel += (UnityEngine.Time.deltaTime * 0.2f);
      Counter += UnityEngine.Time.deltaTime;
      UnityEngine.Vector3 dropPosition = Obj.position;
      dropPosition.y = Obj.position.y - Accel;
      Obj.position = dropPosition;
      yield return null;
    }
      if( Obj != null ) {
    ((UnityEngine.Component)Obj).gameObject.SetActive(false);
    Obj.position = OG;
      }
}
 /// <summary>
 /// Level 0 or below gives -6. Each level i adds fogEndDistance * (i - 1) plus 11.3 * step^0.8,
 /// where step is i except at i = 2, where it is 1.5. Level 1: -6 + 11.3 = 5.3, truncated to 5
 /// whatever the fog; level 2 with fogEndDistance 10: 5.3 + 10 + 11.3 * 1.5^0.8 ≈ 30.93, giving 30.
 /// Callers negate the result to get a world y.
 /// </summary>
 public virtual   int DepthForCompletingLevel(int Level) {
      int depth = default(int);
   if( Level <= 0 ) {
      depth = -6;
   } else {
      float res = -6;
         for( int i = 1; i <= Level; i++  ){
       float step = ((float)i);
         if( i == 2 ) {
      step = ((float)(i * 0.75f));
         }
      res += (RenderSettings.fogEndDistance * (i - 1)) + (Mathf.Pow(step, 0.8f) * 11.3f);
         }
      int result = (((int)(res)));
      depth = result;
   }
      return depth;
}
 /// <summary>
 /// Returns the fraction of the current level covered by UsableDepth: 0 at its top edge and 1 at
 /// its bottom. With level 2 and fog 10, the edges are y = -5 and -30, so UsableDepth -17.5 gives
 /// -12.5 / -25 = 0.5. At 0.9 a warning is saved as seen and then shown once.
 /// </summary>
 public virtual   float DepthProgress() {
      float levelStart = -DepthForCompletingLevel(DepthLevel() - 1);
      float levelEnd = -DepthForCompletingLevel(DepthLevel());
      float progress = (UsableDepth - levelStart) / (levelEnd - levelStart);
   if( progress >= 0.9f && !Saver.GetBoolean("SeenBossWarning") ) {
      Saver.Set("SeenBossWarning", true);
      Saver.Save();
      Menu.Popup(Loc.L("tut17"), 1.5f);
   }
      return (((UsableDepth - levelStart) / (levelEnd - levelStart)));
}
 /// <summary>
 /// Finds the first level from 1 up whose completion depth exceeds -UsableDepth: UsableDepth -3
 /// gives level 1 because 5 &gt; 3, and -10 with fog 10 gives level 2. Returns 0 only if no level
 /// below 9999 qualifies.
 /// </summary>
 public virtual   int DepthLevel() {
    for( int l = 1; l < 9999; l++  ){
   if( !(DepthForCompletingLevel(l) <= -UsableDepth) ) {
      return l;
   }
    }
      return 0;
}
 public virtual   int DepthLevel(float Dept) {
    for( int l = 1; l < 9999; l++  ){
   if( !(DepthForCompletingLevel(l) <= -Dept) ) {
      return l;
   }
    }
      return 0;
}
 /// <summary>
 /// Gives a block a type index from its position. Negative results come from a density mask, a
 /// height limit, fixed placements tied to saved flags, and random rolls; otherwise it returns a
 /// depth- and noise-driven index clamped to 0..NumberOfTypes-1. Reads the static TheGame
 /// throughout.
 /// </summary>
 public static   int DepthToType(UnityEngine.GameObject Obj) {
      int X = ((int)(Obj.transform.position.x));
      int Y = ((int)(Obj.transform.position.y));
      int Z = ((int)(Obj.transform.position.z));
      UnityEngine.Vector3 Size = UnityEngine.Vector3.one * ((10 * 4));
      float Throw = 0.5f;
      int Ans = -1;
      float Top = 0.5f;
      float Strength = 1.0f;
      float Shift = -0.2f;
   // With these constants Top always ends as 0.5 * 1.0 - 0.2 = 0.3.
   if( Ans == -1 ) {
      Top = 0.5f;
      Top = Mathf.Clamp(Top, 0.5f, 1.0f);
   if( Top != 1.0f ) {
      Top = Top * Strength + Shift;
   }
   }
   if( Ans == -1 ) {
      float baseNoise = 0.29f;
      float noiseScale = 1.75f;
      // Density is (0.29 + noise) * 1.75, clamped to 0..1. Above 0.3, a second noise gives 1..4
      // (typeNoise 0.6 gives ceil(2.4) = 3); only the noise term is tripled there. Ans is used
      // only to decide the -1 return below.
      float density = (baseNoise + noise(((X + (Size.x / 2)) * 0.11f), Y * 0.12f + Throw, Z * 0.13f + Throw)) * noiseScale;
      density = Mathf.Clamp(density, ((float)0), 1);
   if( !(density <= Top) ) {
      float typeNoise = baseNoise + noise(((X + (Size.x / 2)) * 0.09f + Throw), Y * 0.08f, Z * 0.07f + Throw) * 3;
      Ans = ((int)(Mathf.Ceil(Mathf.Clamp(typeNoise, 0.01f, 1) * 4)));
   } else {
      Ans = 0;
   }
   }
   // Cells below y -4 that failed the density test return -1, except on the OriginalDeepest row.
   if( Obj.transform.position.y != TheGame.OriginalDeepest && Ans == 0 && Y < -4 ) {
      return -1;
   }
      // Perlin value in 0..1 that scales the depth-based index and, below 0.3, switches to the
      // repeated throwback type.
      float NoiseScaler = Mathf.PerlinNoise(Obj.transform.position.x * 0.2f + Obj.transform.position.y * 0.2f, Obj.transform.position.z * 0.2f + Obj.transform.position.y * 0.2f);
      int DepthLevelNow = TheGame.DepthLevel(((float)Y));
      // YEnd is the level's top boundary depth and YStart its bottom one, both positive; for level
      // 2, YEnd is 5.
      float YEnd = TheGame.DepthForCompletingLevel(DepthLevelNow - 1);
      float YStart = TheGame.DepthForCompletingLevel(DepthLevelNow);
      float rubyChance = default(float);
   if( WithinRequiredArea(Obj.transform.position) ) {
   if( Obj.transform.position.y != TheGame.OriginalDeepest ) {
   // Blocks not strictly below floor(player y) minus MinimumDistanceFromBarrier return -1.
   if( !(Y < Mathf.Floor(((UnityEngine.Component)TheGame).transform.position.y) - MinimumDistanceFromBarrier) ) {
      return -1;
   }
   // Row -2 is fixed: 0 everywhere except -3 at (1, 0) until PickedUpRuby is saved.
   if( Y == -2 ) {
   if( X == 1 && Z == 0 && !Saver.GetBoolean("PickedUpRuby") ) {
      return -3;
   }
      return 0;
   }
   // Placements sit at set offsets below the level's top edge. In level 2 (YEnd 5), row -29 gives
   // -8 at (1, 0) until PickedUpBoost, and its other cells go on to the rolls. Row -31 gives -2 at
   // (0, 1) until PickedUpFirstGold and 0 elsewhere in the row.
   if( DepthLevelNow == 2 && Y == -Mathf.Round(YEnd) - (24) && !Saver.GetBoolean("PickedUpBoost") ) {
   if( X == 1 && Z == 0 ) {
      return -8;
   }
   } else if( DepthLevelNow == 2 && Y == -Mathf.Round(YEnd) - (26) && !Saver.GetBoolean("PickedUpFirstGold") ) {
   if( X == 0 && Z == 1 ) {
      return -2;
   }
      return 0;
   } else if( DepthLevelNow == 3 && Y == -Mathf.Round(YEnd) - (14) ) {
   if( !Saver.GetBoolean("PickedUpArtifact") ) {
   if( X == 0 && Z == 1 ) {
      return -4;
   }
   } 
   }
   {
   if( ToolCurve == 0 ) {
      rubyChance = 0.1f;
   } else {
      // With ToolCurve 1 and TuneRubyReduce 1, the clamp gives 0.5, so the chance is 0.1 * 0.5 =
      // 0.05, halved below to 0.025.
      rubyChance = 0.1f * Mathf.Clamp((ToolCurve * 0.25f + 0.25f) * Menus.Tune("TuneRubyReduce"), 0.5f * Menus.Tune("TuneRubyReduce"), 1.0f);
   }
      rubyChance = rubyChance * 0.5f;
   // Each roll draws a fresh Random.value. The -4 roll is tried only when the -6 roll or its Cull
   // fails. A roll that passes below level 3 returns nothing here and falls through.
   if( Y < -31 && !(Random.value >= Menus.Tune("TuneGoldChance")) ) {
      return -2;
   }
   if( !(Random.value >= rubyChance) ) {
      return -3;
   }
   if( !(Random.value >= Menus.Tune("TuneOilChance")) && Cull() )
   {
      if( DepthLevelNow >= 3 ) {
      return -6;
      }
   }
   else if( !(Random.value >= Menus.Tune("TuneArtifactChance")) && Cull() )
   {
      if( DepthLevelNow >= 3 ) {
      return -4;
      }
   }
   }
   }
   }
   // Uses the area widened by one cell on each side, so it also covers required-area cells that
   // got this far.
   if( WithinRequiredAreaPlusOne(Obj.transform.position) )
   {
   if( Obj.transform.position.y != TheGame.OriginalDeepest )
   {
   if( !(Random.value >= Menus.Tune("TuneBoostChance")) && Cull() )
   {
      if( DepthLevelNow >= 3 ) {
      return -8;
      }
   }
   }
   }
   PlaysOfLevel();
   // Index = level - 1 + round((0.45 + 0.55 * f) * NoiseScaler), where f runs from 0 to 1 through
   // the level. Halfway through level 2 with NoiseScaler 0.8: 0.725 * 0.8 = 0.58, which rounds to
   // 1, giving index 2. Mathf.Round sends exact halves to the even integer.
   int typeIndex = ((int)(TheGame.DepthLevel(((float)Y)) - 1 + Mathf.Round(((Mathf.Abs(Y) - YEnd) / (YStart - YEnd) * 1 * 0.55f + 0.45f) * NoiseScaler)));
   // CurrentThrowback is static and stays fixed across consecutive low-noise calls until a call
   // with NoiseScaler ≥ 0.3 resets it to the -99 sentinel. Random.Range's int max is exclusive, so
   // the +1 makes the clamped index a possible pick.
   if( NoiseScaler < 0.3f ) {
   if( CurrentThrowback == -99 ) {
      CurrentThrowback = UnityEngine.Random.Range(0, Mathf.Clamp(typeIndex, 0, NumberOfTypes - 1) + 1);
   }
      return CurrentThrowback;
   } else {
      CurrentThrowback = -99;
      return Mathf.Clamp(typeIndex, 0, NumberOfTypes - 1);
   }
}
 /// <summary>
 /// Returns true with probability 1 - plays * TuneCullScalar, floored at TuneCullMinimum. For
 /// example, 4 plays with a scalar of 0.1 give 0.6, so replaying a level makes Cull-gated blocks
 /// rarer.
 /// </summary>
 public static   bool Cull() {
      float Chance = 1 - PlaysOfLevel() * Menus.Tune("TuneCullScalar");
      Chance = Mathf.Clamp(Chance, Menus.Tune("TuneCullMinimum"), 9999);
      return (((Random.value >= Chance ? 0 : 1) != 0));
}
 /// <summary>
 /// Rereads Saver only when EffectiveLevel differs from LastLevel, which Died forces by setting
 /// LastLevel to -1.
 /// </summary>
 public static   int PlaysOfLevel() {
   if( LastLevel != EffectiveLevel ) {
      PlaysOfLevelCached = Saver.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition("PlaysOfLevel", EffectiveLevel.ToString()));
      LastLevel = EffectiveLevel;
   }
      return PlaysOfLevelCached;
}
 /// <summary>
 /// Both bounds are inclusive.
 /// </summary>
 public static   bool WithinRequiredArea(UnityEngine.Vector3 Pos) {
      return !(Pos.x < ReqXStart) && !(Pos.x > ReqXEnd) && !(Pos.z < ReqZStart) && !(Pos.z > ReqZEnd);
}
 public static   bool WithinRequiredAreaPlusOne(UnityEngine.Vector3 Pos) {
      return !(Pos.x < ReqXStart - 1) && !(Pos.x > ReqXEnd + 1) && !(Pos.z < ReqZStart - 1) && !(Pos.z > ReqZEnd + 1);
}
 /// <summary>
 /// Adds rows until Deepest is fogEndDistance + 2 below transform y; at y = 0 with fog 10 it stops
 /// at -12. Each pass lowers Deepest first. It then either moves Highest-row blocks lying above the
 /// player down to the new row or, if none moved, creates a fresh grid over the build bounds.
 /// </summary>
 public virtual   void  BuildLayer() {
   while( transform.position.y - UnityEngine.RenderSettings.fogEndDistance - 2 < Deepest ) {
   Deepest--;
      bool SwapCompleted = false;
   {
      System.Collections.IEnumerator childEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(TargetSet);
      while( childEnumerator.MoveNext() ) {
          object current = childEnumerator.Current;
          if( !(current is UnityEngine.Transform) ) {
                current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof(UnityEngine.Transform));
          }
      UnityEngine.Transform Child = ((UnityEngine.Transform)current);
   if( Child.position.y == Highest ) {
   if( !(Child.position.y - BlockSize / 2 <= transform.position.y) ) {
      SwapCompleted = true;
      // The old key is removed before the move and InitializeBlock adds the new one, keeping
      // TargetDictionary keyed by current positions.
      TargetDictionary.Remove(new VoxPos(Child.position));
      UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, Child);
      UnityEngine.Vector3 swappedPosition = Child.position;
      swappedPosition.y = ((float)Deepest);
      Child.position = swappedPosition;
      UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, Child);
      InitializeBlock(((UnityEngine.Component)Child).gameObject);
      UnityScript.Lang.UnityRuntimeServices.Update(childEnumerator, Child);
   }
   }
      }
   }
   // Highest steps down only when at least one block was moved.
   if( SwapCompleted ) {
      Highest -= 1;
   } else {
      for( int x = BuildXStart; x <= BuildXEnd; x++ ) {
      for( int z = BuildZStart; z <= BuildZEnd; z++ ) {
      UnityEngine.GameObject NewBlock = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.Block);
      NewBlock.transform.SetParent(TargetSet);
   NewBlock.transform.localScale = UnityEngine.Vector3.one * BlockSize;
      NewBlock.transform.position = new UnityEngine.Vector3(((float)x), ((float)Deepest), ((float)z));
      InitializeBlock(NewBlock);
      }
      }
   }
      for( int x = BuildXStart; x <= BuildXEnd; x++ ) {
      for( int z = BuildZStart; z <= BuildZEnd; z++ ) {
      // Lighting is refreshed for the row just above the new bottom row.
      Blocks.SetLighting(new UnityEngine.Vector3(((float)x), ((float)(Deepest + 1)), ((float)z)));
      }
   }
      FirstPass = false;
   }
}
 /// <summary>
 /// Keeps the type Voxel assigned unless the position is in DestroyedBlockList (Vector3 == allows a
 /// small tolerance). In that case the block is hidden and left out of TargetDictionary. The scan
 /// grows with the list's length.
 /// </summary>
 public virtual   void  InitializeBlock(UnityEngine.GameObject Obj) {
      Voxel NewVoxel = new Voxel(Obj);
    for( int k = 0; k < DestroyedBlockList.Count; k++  ){
   if( Obj.transform.position == DestroyedBlockList[k] ) {
   NewVoxel.TypeIndex = -1;
   break;
   }
    }
   if( NewVoxel.TypeIndex == -1 ) {
    Obj.SetActive(false);
   } else {
    Obj.SetActive(true);
    Obj.collider.enabled = true;
    // ResourceSetup ensures the TypeDictionary entry that the material line reads exists.
    ResourceSetup(NewVoxel.TypeIndex);
   if( NewVoxel.TypeIndex >= 0 ) {
    ResourceInitialized(NewVoxel.TypeIndex);
   }
    Obj.renderer.material = TypeDictionary[NewVoxel.TypeIndex].Mats[8];
    TargetDictionary[new VoxPos(Obj.transform.position)] = NewVoxel;
   }
}
 /// <summary>
 /// The entry is added before ResourceApplyName runs, so that method's own ResourceSetup call finds
 /// the key and returns. Reversing the two lines would recurse without end.
 /// </summary>
 public virtual   void  ResourceSetup(int TypeIndex) {
   if( !TypeDictionary.ContainsKey(TypeIndex) ) {
      TypeDictionary[TypeIndex] = new Type(TypeIndex);
      ResourceApplyName(TypeIndex);
   }
}
 /// <summary>
 /// Fills the name only while PlayerName is empty. The saved "Res" + index text must split on ';'
 /// into exactly three parts: player name, resource name passed through Loc with StoneSuffix, and a
 /// date. DateTime.Parse throws if the date part doesn't parse.
 /// </summary>
 public virtual   void  ResourceApplyName(int TypeIndex) {
      ResourceSetup(TypeIndex);
   if( TypeDictionary[TypeIndex].PlayerName == string.Empty && Saver.Get(Boo.Lang.Runtime.RuntimeServices.op_Addition("Res", TypeIndex.ToString())) != string.Empty ) {
      string[] elements = System.Text.RegularExpressions.Regex.Split(Saver.Get(Boo.Lang.Runtime.RuntimeServices.op_Addition("Res", TypeIndex.ToString())), ";");
   if( UnityScript.Lang.Extensions.get_length(((System.Array)elements)) == 3 ) {
      TypeDictionary[TypeIndex].PlayerName = elements[0];
      TypeDictionary[TypeIndex].ResourceName = Loc.L("StoneSuffix", elements[1]);
      TypeDictionary[TypeIndex].DiscoveryDate = System.DateTime.Parse(elements[2]);
   }
   }
}
 public virtual   System.Collections.IEnumerator SetColors(UnityEngine.GameObject Block) {
   return new Game.HighlightBlockGenerator(Block).GetEnumerator();
}
 /// <summary>
 /// The fixed seed gives T the same eight values on every run, so the noise repeats. It must run
 /// before noise, which reads A and T.
 /// </summary>
 public static   void  SimplexNoiseGenerator() {
      A = new int[3];
      System.Random random = new System.Random(24145);
      T = new int[8];
    for( int i = 0; i < 8; i++  ){
      T[i] = random.Next();
    }
}
 /// <summary>
 /// Simplex noise: skews the point to find its cell origin (i, j, k) and offsets (u, v, w), then
 /// sums four corner contributions. hi is the axis with the largest offset and lo the smallest, so
 /// the walk goes origin, +hi, +hi+middle, then all three axes. State passes through static fields,
 /// so calls must not interleave.
 /// </summary>
 public static   float noise(float x, float y, float z) {
      s = (x + y + z) * onethird;
      i = fastfloor(x + s);
      j = fastfloor(y + s);
      k = fastfloor(z + s);
      s = (i + j + k) * onesixth;
      u = x - i + s;
      v = y - j + s;
      w = z - k + s;
      A[0] = 0;
      A[1] = 0;
      A[2] = 0;
      int hi = u < w ? (v < w ? 2 : 1) : (u < v ? 1 : 0);
      int lo;
      if( u >= w ) {
       lo = v >= w ? 2 : 1;
      } else {
       lo = u >= v ? 1 : 0;
      }
      // The trailing kay(0) reads the last corner; its bump of A has no further use.
      return kay(hi) + kay(3 - hi - lo) + kay(lo) + kay(0);
}
 /// <summary>
 /// Weight t = 0.6 - distance² gives 0 outside the radius; otherwise the result is 8 * t^4 times a
 /// gradient dot product chosen by hash bits. A is bumped before the early return so the walk still
 /// advances.
 /// </summary>
 public static   float kay(int corner) {
      s = (A[0] + A[1] + A[2]) * onesixth;
      float x = u - A[0] + s;
      float y = v - A[1] + s;
      float z = w - A[2] + s;
      float t = 0.6f - x * x - y * y - z * z;
      int h = shuffle(i + A[0], j + A[1], k + A[2]);
      A[corner] = A[corner] + 1;
   if( t < 0 ) {
      return ((float)0);
   }
      // The low two bits set the axis order; bits 2–5 choose which components count and their
      // signs.
      int b5 = h >> 5 & 1;
      int b4 = h >> 4 & 1;
      int b3 = h >> 3 & 1;
      int b2 = h >> 2 & 1;
      int b1 = h & 3;
      float p = b1 == 1 ? x : (b1 == 2 ? y : z);
      float q = b1 == 1 ? y : (b1 == 2 ? z : x);
      float r = b1 == 1 ? z : (b1 == 2 ? x : y);
      p = b5 != b3 ? p : -p;
      q = b5 != b4 ? q : -q;
      r = b5 == (b4 ^ b3) ? r : -r;
      t *= t;
      return ((float)(8 * t * t * (p + (b1 != 0 ? (b2 != 0 ? r : q) : q + r))));
}
 /// <summary>
 /// Sums eight T lookups, each indexed by bit B of i, j and k in rotating order, so every index is
 /// 0–7.
 /// </summary>
 public static   int shuffle(int i, int j, int k) {
      return (((b(i, j, k, 0) + b(j, k, i, 1)) + b(k, i, j, 2)) + b(i, j, k, 3) + b(j, k, i, 4) + b(k, i, j, 5) + b(i, j, k, 6) + b(j, k, i, 7));
}
 public static   int b(int i, int j, int k, int B) {
      return (((int)(T[b(i, B) << 2 | b(j, B) << 1 | b(k, B)])));
}
 /// <summary>
 /// The arithmetic shift keeps bit extraction defined for negative coordinates.
 /// </summary>
 public static   int b(int N, int B) {
      return (((int)((N >> B) & 1)));
}
 /// <summary>
 /// For negative non-integers, truncating and subtracting 1 gives the floor: -1.5 gives -1 - 1 =
 /// -2.
 /// </summary>
 public static   int fastfloor(float n) {
      // Values at or below zero truncate and then subtract 1, so an exact 0 gives -1.
      return (((int)(n <= 0 ? (int)n - 1 : (int)n)));
}
 public virtual   System.Collections.IEnumerator FlashNotifications() {
   return new Game.PulseNotificationsGenerator(this).GetEnumerator();
}
 /// <summary>
 /// While a name is being entered, focuses the name field; otherwise acts as exit only when that
 /// button is interactable, running any stored single callback.
 /// </summary>
 public virtual   void  PopupSpeechBubblePressed() {
   if( EnteringPopupName ) {
      PopupNameEntry.Select();
   } else if( ((UnityEngine.UI.Selectable)PopupExit).interactable ) {
      PopupMenu.SetActive(false);
   if( Menus.PopupSingleCallback != null ) {
      Menus.PopupSingleCallback();
   }
   }
}
 /// <summary>
 /// Opens the upgrade menu either way; a true answer also switches to the trade pane.
 /// </summary>
 public virtual   void  PopupGetMoreGold(bool Which) {
      UICamera.enabled = true;
      ToolUpgradeButtonMenu.SetActive(true);
   if( Which ) {
      paneSelect("trade");
   }
}
 public virtual   void  ShowTrade() {
   if( !Saver.GetBoolean("UnlockedTrade") ) {
      TradeRow.SetActive(true);
   } else {
      TradeRow.SetActive(false);
   }
}
 /// <summary>
 /// Charges the absolute value of TradeRow's first shown amount; int.Parse throws if that text
 /// isn't an integer.
 /// </summary>
 public virtual   void  GainedTradeUpgrade() {
      Saver.Set("UnlockedTrade", true);
      AddStone(-Mathf.Abs(((int)(int.Parse(Rows["TradeRow"].ReqAmounts[0].text)))));
      ShowTrade();
}
 public virtual   System.Collections.IEnumerator CheckAsyncRaid(bool OpeningCheck) {
   return new Game.CheckAsyncRaidGenerator(this).GetEnumerator();
}
 /// <summary>
 /// Sets a new session trigger and clears the saved raid data and grab counter.
 /// </summary>
 public virtual   void  ResetAsyncRaid() {
      ScheduleAsyncSessionRaid();
      ClearRaidNotification();
      AsyncRaidDataGrabCounter = 0;
      Saver.Set("NextRaidData", string.Empty);
      Saver.Save();
}
 public virtual   void  ScheduleAsyncSessionRaid() {
      // Random.Range with ints excludes the max, so 60–1199 is scaled by TuneAsyncRaidSession and
      // truncated.
      AsyncSessionRaidTrigger = (((int)(UnityEngine.Random.Range(60, 1200) * Menus.Tune("TuneAsyncRaidSession"))));
   AsyncSessionRaidCounter = 0;
      print(Boo.Lang.Runtime.RuntimeServices.op_Addition("esssiontriggertimer: ", AsyncSessionRaidTrigger));
}
 /// <summary>
 /// Reads parts 1–4 of the backtick-split text and ignores part 0; fewer than five parts, or a
 /// non-integer icon part, throws.
 /// </summary>
 public virtual   void  GatherAsyncRaidData() {
      string[] dataElements = System.Text.RegularExpressions.Regex.Split(Saver.Get("NextRaidData"), "`");
      AsyncRaid = true;
      AsyncRaidPlayerName = dataElements[1];
      AsyncRaidCivName = dataElements[2];
      AsyncRaidTag = (((string)(dataElements[3].ToUpper())));
      AsyncRaidIcon = int.Parse(dataElements[4]);
}
 public virtual   void  ExecuteAsyncRaid(int TimePassed) {
      // Gathering must come first, since invade is passed the fields it sets.
      GatherAsyncRaidData();
      AsyncRaidTimePassed = TimePassed;
   if( Settings.Language == "English" ) {
      Menu.Popup("Your oil field is being raided!", 1.0f);
   } else {
      Menu.Popup(Loc.L("BeingRaided"));
   }
   if( ActivePane != "conquest" ) {
      ConquestNotification.SetActive(true);
   }
      invade(0, AsyncRaidPlayerName, AsyncRaidCivName, AsyncRaidTag.ToUpper(), AsyncRaidIcon);
}
 public virtual   void  YouGotPlundered() {
      string tempTag = string.Empty;
   // Random.value above 0.2 puts the tag in parentheses before the name about 80% of the time.
   if( UnityEngine.Random.value > 0.2f ) {
      tempTag = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("(", AsyncRaidTag.ToUpper()), ")");
   }
      // The int range excludes 10, so OilStolen is -3 to -9.
      OilStolen = -UnityEngine.Random.Range(3, 10);
   if( Settings.Language == "English" ) {
      Menu.Popup(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("You were raided by ", tempTag), AsyncRaidPlayerName), "!"), 1.5f);
   } else {
      Menu.Popup(Boo.Lang.Runtime.RuntimeServices.op_Addition(Loc.L("Raided"), "! "), 1.5f);
   }
      StartCoroutine_Auto(EndBattle());
}
 public virtual   void  ClearRaidNotification() {
}
 /// <summary>
 /// Maps a product message to a ruby amount. "boosts" calls AddBoosts for every PowerupButtonBases
 /// index once per pack count and leaves amount 0, as does an unknown message. During an offer,
 /// TraderBonus percent is added and truncated: 100 at 3% gives 103. Clearing HoldTraderForIAP lets
 /// the trader timer resume.
 /// </summary>
 public virtual   void  CompletePurchase(string message) {
       int amount = default(int);
   if( message == "rubies0" ) {
      amount = ((int)(Mathf.Ceil(Menus.Tune("TuneIAPAmount0"))));
   } else if( message == "rubies1" ) {
      amount = ((int)(Mathf.Ceil(Menus.Tune("TuneIAPAmount1"))));
   } else if( message == "rubies2" ) {
      amount = ((int)(Mathf.Ceil(Menus.Tune("TuneIAPAmount2"))));
   } else if( message == "rubies3" ) {
      amount = ((int)(Mathf.Ceil(Menus.Tune("TuneIAPAmount3"))));
   } else if( message == "rubies4" ) {
      amount = ((int)(Mathf.Ceil(Menus.Tune("TuneIAPAmount4"))));
   } else if( message == "boosts" ) {
      int count = default(int);
   for( count = 0; count < Mathf.Round(Menus.Tune("TuneBoostsInPack")); count++  ){
      int i = default(int);
   for( i = 0; i < UnityScript.Lang.Extensions.get_length(((System.Array)PowerupButtonBases)); i++  ){
      AddBoosts(i);
   }
   }
   }
   if( TraderTimer > 0 ) {
      AddCurrency(((int)(amount * (1 + TraderBonus * 0.01f))));
   } else {
      AddCurrency(amount);
   }
      HoldTraderForIAP = false;
}
 public virtual   void  UnibillPurchaseFailed() {
      HoldTraderForIAP = false;
}
 public virtual   void  UnibillPurchaseCancelled() {
      HoldTraderForIAP = false;
}
 public virtual   void  ForceTrader() {
      ForceTraderAppearance = true;
}
 /// <summary>
 /// Each call advances the trader cycle. TradeCounter grows only while trade is unlocked and the
 /// store is ready, and the trader appears once the counter passes delayMult or is forced. An
 /// appearance resets the counter, saves a new delay, and opens a 120-tick offer with a 2–4% bonus.
 /// </summary>
 public virtual   void  tickTraders() {
   if( Saver.GetBoolean("UnlockedTrade") && Menus.UnibillIsReady ) {
      TradeCounter++;
   }
      var delayMult = Saver.GetInt("delayMult");
   // A zero saved delay counts as unset and is replaced with 120–999 times TuneTraderAppearance.
   if( delayMult == 0 ) {
      Saver.Set("delayMult", (UnityEngine.Random.Range(120, 1000) * Menus.Tune("TuneTraderAppearance")));
      delayMult = Saver.GetInt("delayMult");
   }
      Saver.Set("TradeCounter", TradeCounter);
   if( TradeCounter > delayMult || true.Equals(ForceTraderAppearance) ) {
      ForceTraderAppearance = false;
      TradeCounter = 0;
      Saver.Set("delayMult", (UnityEngine.Random.Range(120, 1000) * Menus.Tune("TuneTraderAppearance")));
      TradeTrader.SetActive(true);
      TradeTrader.transform.SetSiblingIndex(3);
   if( ActivePane != "trade" ) {
      TradeNotification.SetActive(true);
   }
      TraderBonus = UnityEngine.Random.Range(2, 5);
      TraderTimer = 120;
   }
   if( TraderTimer > 0 ) {
      // Formats the remaining ticks as m:ss, so 65 shows as "1:05"; the countdown pauses while
      // HoldTraderForIAP is set.
      int totalSeconds = (((int)(TraderTimer)));
      int minutes = ((int)(Mathf.Floor((float)(totalSeconds / 60))));
      int seconds = totalSeconds % 60;
      string secondsText = seconds.ToString();
   if( seconds < 10 ) {
      secondsText = Boo.Lang.Runtime.RuntimeServices.op_Addition("0", seconds.ToString());
   }
      TradeTraderTimer.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(minutes.ToString(), ":"), secondsText);
   if( !HoldTraderForIAP ) {
      TraderTimer--;
   }
   if( TraderTimer <= 0 ) {
      TradeTrader.SetActive(false);
      TradeNotification.SetActive(false);
   }
    // During an offer, labels show the tuned amounts with the bonus applied; otherwise, the plain
    // rounded-up amounts.
    for( int i = 0; i < IAPRows.Count; i++  ){
      IAPRows[i].Name.text = Boo.Lang.Runtime.RuntimeServices.op_Addition("+", (Mathf.Ceil(Menus.Tune(Boo.Lang.Runtime.RuntimeServices.op_Addition("TuneIAPAmount", i.ToString()))) * (1 + TraderBonus * 0.01f)).ToString());
    }
      TradeTraderBonusValue.text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("+", TraderBonus.ToString()), "%");
   } else {
      TradeTrader.SetActive(false);
    for( int i = 0; i < IAPRows.Count; i++  ){
      IAPRows[i].Name.text = Boo.Lang.Runtime.RuntimeServices.op_Addition("+", ((int)Mathf.Ceil(Menus.Tune(Boo.Lang.Runtime.RuntimeServices.op_Addition("TuneIAPAmount", i.ToString())))).ToString());
    }
   }
      Rows["TradeBoosts"].Top.text = Loc.ReplaceValue(App.IAPProducts[5].DescriptionLocalized.Invoke(), ((string)(Mathf.Round(Menus.Tune("TuneBoostsInPack")).ToString("F0")))).ToUpper();
}
 public virtual   void  CompletedRewardedVideo(int Amount) {
      StartCoroutine_Auto(RotateVideoChest());
}
 /// <summary>
 /// Only gains restart the ruby animation. The total is clamped to 0–999999 and saved: 999990 + 20
 /// stores 999999, and 30 - 50 stores 0.
 /// </summary>
 public virtual   void  AddCurrency(int Amount) {
   if( Amount > 0 ) {
      StopCoroutine("AnimateRuby");
      StartCoroutine("AnimateRuby");
   }
      int newCurrency = (((int)(Mathf.Round(Mathf.Clamp(Saver.GetInt("Currency") + Amount, 0, 999999)))));
      Saver.Set("Currency", newCurrency);
      Saver.Save();
      TapRubyValue.text = Saver.GetInt("Currency").ToString();
}
}
