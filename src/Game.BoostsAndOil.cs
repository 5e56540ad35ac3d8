/*
 * Runs the boost buttons, the dynamite blast, the oil raid minigame, the tap combo label and the
 * tool/boost menu tabs. The persisted state lives in Saver keys, and the live state lives in
 * fields such as PowersupsActive, OilProgress, OilStolen and Combo. Powerup starts PowerupUse,
 * which spends one use, marks the boost active and refreshes the buttons through CheckBoosts
 * before and after its timer. A raid starts in invade, which launches OilBattle by name. Opponent
 * pumps lower OilProgress and player taps raise it, while OilPumpUpdate turns each wrap past 0 or
 * 1 into a unit of OilStolen. EndBattle stops the loop by name and records the result.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

	public partial class Game : MonoBehaviour{

        /// <summary>
        /// Puts each boost button in one of three looks. With no stored uses it is dimmed, disabled
        /// and has its fill cleared. While active it is dimmed and disabled, and its fill is left
        /// for PowerupUse to animate. Otherwise it is at full alpha and enabled. The count label
        /// shows whenever uses remain or the boost is active.
        /// </summary>
        public void CheckBoosts(){
            for(int i = 0; i < PowerupButtonBases.Length; i++){
                // Saver key "Boosts" plus the index holds the remaining uses of that boost.
                int Count = Saver.GetInt("Boosts" + i.ToString());
                if(Count >= 1 || PowerupsActive[i]) PowerupButtonTimers[i].text = Count.ToString(); else PowerupButtonTimers[i].text = "";
                if(Count == 0){
                    PowerupButtons[i].interactable = false;
                    var c = PowerupButtonBases[i].color;
                    c.a = 0.5f;
                    PowerupButtonBases[i].color = c;
                    PowerupButtonImages[i].fillAmount = 0f;
                }else if(PowerupsActive[i]){
                    var c = PowerupButtonBases[i].color;
                    c.a = 0.5f;
                    PowerupButtonBases[i].color = c;
                    PowerupButtons[i].interactable = false;
                }else{
                    var c = PowerupButtonBases[i].color;
                    c.a = 1f;
                    PowerupButtonBases[i].color = c;
                    PowerupButtonImages[i].fillAmount = 0f;
                    PowerupButtons[i].interactable = true;
                }
            }
        }

        public void Powerup(int Index){
            // StartCoroutine runs PowerupUse up to its first yield right away, so the use is spent
            // and saved before the dynamite blast below.
            StartCoroutine(PowerupUse(Index));
            if(Index == 3){
                DynamiteSource.Play();
                int FirstRow = -1;
                // Rows are scanned from the rounded-up height of this object downward. For
                // example, at y 10.3 with MinimumDistanceFromBarrier 2 and DynamiteBlastRows 3,
                // the bound is 6, so rows 11 to 7 are checked.
                int y = (int)Mathf.Ceil(transform.position.y);
                //BLAST DOWN THROUGH THE ROWS, FULL DAMAGE ON THE FIRST TWO
                while(y > Mathf.Ceil(transform.position.y) - MinimumDistanceFromBarrier - DynamiteBlastRows){
                    for(int x = ReqXStart; x < ReqXEnd + 1; x++){
                        for(int z = ReqZStart; z < ReqZEnd + 1; z++){
                            // Empty cells are skipped, but rows with no blocks still count toward
                            // the scanned depth.
                            if(TargetDictionary.ContainsKey(new VoxPos(x, y, z))){
                                // FirstRow is the highest row holding any block, so full damage
                                // reaches that row and the one under it, and every deeper row gets
                                // the 0.5 value.
                                if(FirstRow == -1) FirstRow = y;
                                var Pos = new Vector3(x, y, z);
                                if(y == FirstRow || y == FirstRow - 1) DamageBlock(TargetDictionary[new VoxPos(Pos)].Obj, TargetDictionary[new VoxPos(Pos)].TypeIndex, 0f, 1f);
                                else DamageBlock(TargetDictionary[new VoxPos(Pos)].Obj, TargetDictionary[new VoxPos(Pos)].TypeIndex, 0f, 0.5f);
                            }
                        }
                    }
                    y--;
                }
                Dynamite.Play();
            }
        }

        /// <summary>
        /// The count is decremented here without a check. CheckBoosts is what disables the button
        /// once the stored count is zero.
        /// </summary>
        public IEnumerator PowerupUse(int Index){
            Saver.Set("Boosts" + Index.ToString(), Saver.GetInt("Boosts" + Index.ToString()) - 1);
            PowerupsActive[Index] = true;
            CheckBoosts();
            float Duration = 15f;
            // Dynamite stores the current time, and every other boost stores the moment its 15
            // second duration ends.
            if(Index == 3) Saver.Set("BoostUsed" + Index.ToString(), DateTime.Now.ToString());
            else{
                BoostUsedSource.Play();
                Saver.Set("BoostUsed" + Index.ToString(), DateTime.Now.AddSeconds(Duration).ToString());
            }
            Saver.Save();
            // Duration is zeroed only after the timestamp is written, so dynamite skips the fill
            // loop and becomes inactive in the same frame.
            if(Index == 3) Duration = 0f;
            float Counter = 0f;
            while(Counter < Duration){
                // Counter grows after each yield, so the first frame shows an empty fill; at 7.5
                // of 15 seconds the fill reads 0.5.
                PowerupButtonImages[Index].fillAmount = Mathf.Lerp(0f, 1f, Counter/Duration);
                yield return null;
                Counter += Time.deltaTime;
            }
            PowerupsActive[Index] = false;
            CheckBoosts();
        }
        
        public void GainedOilUpgrade(){
            // Marks oil as unlocked and then takes OilReq stone by passing its negative to
            // AddStone.
            Saver.Set("UnlockedOil", true);
            AddStone(-OilReq);
            ShowOil();
        }

        public void ShowOil(){
            // The row is shown instead of the menu until oil is unlocked and a nonzero CrewID is
            // stored.
            if(!Saver.GetBoolean("UnlockedOil") || Saver.GetInt("CrewID") == 0){
                OilRow.SetActive(true);
                OilMenu.SetActive(false);                
            }else{
                OilRow.SetActive(false);
                OilMenu.SetActive(true);
                if(!Saver.GetBoolean("SeenOilExplanation")){
                    // The flag is saved before the popup so the explanation appears only once.
                    Saver.Set("SeenOilExplanation", true);
                    Saver.Save();
                    Menu.Popup(Loc.L("Tut22"), 1f);
                }
            }

            int OilAmount = Saver.GetInt("OilGainedCareer");
            // Zero and positive totals get a leading plus sign.
            if(OilAmount >= 0) OilGainedValue.text = "+" + OilAmount.ToString(); else OilGainedValue.text = OilAmount.ToString();
            // The ratio is wins divided by all results, with the divisor clamped to at least 1.
            // Three wins and one loss give "0.75", and no results give "0.00" instead of dividing
            // by zero.
            OilWinRatio.text = ((Saver.GetInt("OilWins")/Mathf.Clamp((float)Saver.GetInt("OilLosses") + Saver.GetInt("OilWins"), 1, Mathf.Infinity))).ToString("F2");
        }

        public void RaidButtonEvent(){
            StartCoroutine(StartRaid());
        }

        public void invade(int CivSizeIndex, string OpponentRulerName, string OpponentCivName, string OpponentTag, int OpponentCrewIcon){
            // RaidInProgress is saved at once so an ongoing raid is known to the saved state.
            RaidActive = true;
            Saver.Set("RaidInProgress", true);
            Saver.Save();
            ConquestRaidMenu.SetActive(true);
            OilRaidButton.interactable = false;
            OilRaidButtonText.color = new Color(OilRaidButtonText.color.r, OilRaidButtonText.color.g, OilRaidButtonText.color.b, 0.2f);
            // A live raid starts the bulge at 0, and an async raid starts it at 1.
            if(!AsyncRaid) OilProgress = 0f;
            else OilProgress = 1f;
            OilStolen = 0;
            AudioFanfare.Play();
            var OpponentTagText = "";
            // One raid in five hides the crew icon and centres the name. Only the other case
            // passes the tag on to the ruler name.
            if(UnityEngine.Random.value <= 0.2f){
                ConquestRaidAdjustAlign.childAlignment = TextAnchor.MiddleCenter;
                ConquestRaidCrewIcon.gameObject.SetActive(false);
            }else{
                ConquestRaidAdjustAlign.childAlignment = TextAnchor.MiddleLeft;
                ConquestRaidCrewIcon.gameObject.SetActive(true);
                ConquestRaidCrewIcon.sprite = CrewIcons[OpponentCrewIcon];
                ConquestRaidCrewTag.text = OpponentTag;
                OpponentTagText = OpponentTag;
            }

            ConquestRaidCivName.text = GetProperCivName(civSizes[CivSizeIndex].min_pop + 10, OpponentCivName);
            ConquestRaidRulerName.text = GetProperRulerName(OpponentRulerName, OpponentTagText);

            OilTapText.gameObject.SetActive(true);
            // Started by its string name so that EndBattle can stop it with
            // StopCoroutine("OilBattle").
            StartCoroutine("OilBattle");
        }

        public IEnumerator OilBattle(){
            // The opponent starts pumping after 2 to 20 seconds, or after 0.1 to 1 second in an
            // async raid.
            float ArrivalDelay = UnityEngine.Random.Range(2f, 20f);
            if(AsyncRaid) ArrivalDelay = UnityEngine.Random.Range(0.1f, 1f);

            float Skill = UnityEngine.Random.Range(1f, 4f);

            float Counter = 0;
            float Duration = RaidDuration;
            float Delay = 0f;
            float ArrivalCounter = 0;
            float DelayCounter = 0;
            float SaveCounter = 0;
            // While an async raid has Counter below AsyncRaidTimePassed, the loop does not yield.
            // Many iterations then run in one frame with the same deltaTime, fast-forwarding time
            // already spent.
            while(true){
                Counter += Time.deltaTime;
                ArrivalCounter += Time.deltaTime;
                DelayCounter += Time.deltaTime;
                SaveCounter += Time.deltaTime;

                //LET THE OPPONENT PUMP BACK IF WE'VE PASSED THE DELAY
                if(ArrivalCounter > ArrivalDelay && DelayCounter > Delay){
                    // Delay starts at 0, so the first opponent pump comes as soon as the arrival
                    // delay passes. Later gaps are 0.05 to 0.1 seconds times Skill; with Skill 2
                    // that is 0.1 to 0.2 seconds, and twenty pumps lose one unit.
                    Delay = UnityEngine.Random.Range(0.05f, 0.1f)*Skill;
                    DelayCounter = 0;
                    OilProgress -= 0.05f;
                    StartCoroutine(OilPumpDown());
                }

                // The countdown formats remaining time. For example, 125.4 seconds gives 2 minutes
                // and 5 seconds, shown as "2:05" after the zero pad.
                int numminutes = (int)Mathf.Floor((Duration - Counter)/60);
                int numseconds = (int)((Duration - Counter)%60);
                var SecondText = numseconds.ToString();
                if(numseconds < 10) SecondText = "0" + numseconds.ToString();

                OilTimer.text = numminutes.ToString() + ":" + SecondText;

                //IF WE'RE LOADING THE GAME AND THERE'S AN ONGOING RAID, LOAD UP WHERE W'VE USED TO BE. UPDATE SAVE.
                if(SaveCounter > 1){
                    SaveCounter = 0;
                    // About once a second the rounded remaining time and the current OilStolen are
                    // written and saved.
                    Saver.SetInt("RaidRemaining", (int)Mathf.Round(Duration - Counter));
                    Saver.Set("RaidProgress", OilStolen);
                    Saver.Save();
                }

                OilPumpUpdate();

                // EndBattle stops this coroutine by name during that StartCoroutine call.
                if(Counter >= Duration) StartCoroutine(EndBattle());

                //IF THERE IS AN ASYNC RAID, SPREAD OUT THE ARRIVALS.
                //IF WE'VE ALREADY HAD A BIT OF ASYNC RAID TIME FROM THE LAST TIME WE PLAYED, COUNT IT AS PAST TIME
                if(!AsyncRaid || Counter >= AsyncRaidTimePassed) yield return null;
            }    
        }

        public IEnumerator OilPumpDown(){
            // Shows the pressed sprite for one frame plus 0.05 seconds.
            OilPumpOpp.sprite = OilPumpPressedSprite;
            yield return null;
            yield return new WaitForSeconds(0.05f);
            OilPumpOpp.sprite = OilPumpSprite;
        }

        public void OilPumpButtonPressed(){
            // The flag allows one press per frame, and OilPumpButtonDelay clears it on the next
            // frame. Each press adds 0.05, so twenty presses fill one unit.
            if(!AllowOilBumpButtonPress) return;
            //ADD ENERGY
            AllowOilBumpButtonPress = false;
            OilProgress += 0.05f;
            OilPumpUpdate();
            StartCoroutine(OilPumpButtonDelay());
        }

        public IEnumerator OilPumpButtonDelay(){
            yield return null;
            AllowOilBumpButtonPress = true;
        }

        public void OilPumpUpdate(){
            // The bulge moves across the panel width minus 58. At width 658 and progress 0.5 it
            // sits at x 300. It is placed before the wrap below, so on a wrapping frame it uses
            // the unwrapped value.
            float PositionX = (OilPipeBulgePanel.rect.width*OilProgress) - (58*OilProgress);
            var newpos = OilPipeBulge.anchoredPosition;
            newpos.x = PositionX;
            OilPipeBulge.anchoredPosition = newpos;

            //UPDATE STOLEN OIL AMOUNT
            if(OilProgress > 1f){
                OilProgress = 0f;
                OilStolen += 1;
            }else if(OilProgress < 0f){
                OilProgress = 1f;
                OilStolen -= 1;
            }

            if(OilStolen >= 0) OilStolenValue.text = "+" + OilStolen.ToString(); else OilStolenValue.text = OilStolen.ToString();
            PlunderOil.text = OilStolenValue.text;
        }

        public IEnumerator EndBattle(){
            if(OilStolen >= 0) OilStolenValue.text = "+" + OilStolen.ToString(); else OilStolenValue.text = OilStolen.ToString();
            PlunderOil.text = OilStolenValue.text;

            RaidActive = false;

            // This only stops an OilBattle that was started by its string name, as invade does.
            StopCoroutine("OilBattle");
            PlunderCamera.gameObject.SetActive(true);
            // The exit button stays disabled for the one-second wait below.
            PlunderExitButton.interactable = false;
            PlunderMenu.SetActive(true);
            
            Saver.Set("RaidInProgress", false);

            // A positive balance counts as a win and a negative one as a loss. Zero is a draw and
            // changes neither count.
            if(OilStolen > 0){
                PlunderSource.Play();
                PlunderTitle.text = Loc.L("Victory").ToUpper();
                Saver.Set("OilWins", Saver.GetInt("OilWins") + 1);
            }else if(OilStolen < 0){
                AudioGong.Play();
                PlunderTitle.text = Loc.L("Defeat").ToUpper();
                Saver.Set("OilLosses", Saver.GetInt("OilLosses") + 1);
            }else{
                AudioGong.Play();
                PlunderTitle.text = Loc.L("Draw").ToUpper();
            }
            AsyncRaid = false;
            // AddOil also receives a negative balance when the raid was lost.
            AddOil(OilStolen);
            ConquestRaidMenu.SetActive(false);

            yield return new WaitForSeconds(1f);

            PlunderExitButton.interactable = true;
        
            // The career total and the RaidInProgress flag set above are saved only after the
            // wait.
            Saver.Set("OilGainedCareer", Saver.GetInt("OilGainedCareer") + OilStolen);
            Saver.Save();
            ShowOil();
        }

        public void AddCombo(int Num){
            // A positive Num raises the combo by one, up to 10, and anything else resets it. The
            // Tut5 popup shows once, only after a combo has been both gained and lost.
            if(Num > 0){
                Saver.Set("GotCombo", true);
                if(!Saver.GetBoolean("SeenCombo") && Saver.GetBoolean("LostCombo")){
                    Saver.Set("SeenCombo", true);
                    Menu.Popup(Loc.L("Tut5"), 1.5f);
                }
                Combo ++;
            }else{
                if(Saver.GetBoolean("GotCombo")) Saver.Set("LostCombo", true);
                Combo = 0;
            }
            Combo = Mathf.Clamp(Combo, 0, 10);

            if(Combo == 0){
                StopCoroutine("FadeCombo");
                // Both coroutines are started by name with an argument, so the StopCoroutine calls
                // can cancel a running fade or pulse before a new one begins.
                StartCoroutine("FadeCombo", 0f);
            }else{
                TapCombo.gameObject.SetActive(true);
                // The multiplier text is 1 plus a tenth per combo step, so combo 3 reads "1.3x
                // combo". The colour moves from yellow to red as the combo nears 10.
                TapCombo.text = ((1f + (float)Combo*0.1f)).ToString("F1") + "x " + Loc.L("Combo").ToLower();
                StopCoroutine("AnimateCombo");
                StartCoroutine("AnimateCombo");
                StopCoroutine("FadeCombo");
                StartCoroutine("FadeCombo", 1f);
                TapCombo.gameObject.SendMessage("GradientColor", Color.Lerp(Color.yellow, Color.red, Mathf.Clamp((float)Combo*0.1f, 0, 1)), SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Counter advances three units per second, so the pulse lasts about a third of a second.
        /// Scale grows from 1 to 2 over the first half and returns to 1 over the second.
        /// </summary>
        public IEnumerator AnimateCombo(){
            float Counter = 0f;
            while(Counter < 1f){
                if(Counter < 0.5f) TapComboRect.localScale = Vector3.one * Mathf.Lerp(1f, 2f, Counter*2);
                else TapComboRect.localScale = Vector3.one * Mathf.Lerp(2f, 1f, Counter*2 - 1f);
                yield return null;
                Counter += Time.deltaTime*3f;
            }
            TapComboRect.localScale = Vector3.one;
        }

        /// <summary>
        /// Alpha falls at 2 per second and rises at 6 per second, then snaps to Target because the
        /// last step overshoots. A fade from 1 to 0 takes about half a second.
        /// </summary>
        public IEnumerator FadeCombo(float Target){
            if((float)TapCombo.color.a > Target){
                while((float)TapCombo.color.a > Target){
                    var c = TapCombo.color;
                    c.a = (float)TapCombo.color.a - Time.deltaTime*2f;
                    TapCombo.color = c;
                    yield return null;
                }
                var d = TapCombo.color;
                var v = Target;
                d.a = v;
                TapCombo.color = d;
            }
			if((float)TapCombo.color.a < Target){
                while((float)TapCombo.color.a < Target){
                    var c = TapCombo.color;
                    c.a = (float)TapCombo.color.a + Time.deltaTime*6f;
                    TapCombo.color = c;
                    yield return null;
                }
                var d = TapCombo.color;
                var v = Target;
                d.a = v;
                TapCombo.color = d;
            }
        }

        public IEnumerator PickupSound(int NumPicked){
            // At most four pickup sounds play, 20 to 40 milliseconds apart, and negative counts
            // play none.
            NumPicked = Mathf.Clamp(NumPicked, 0, 4);
            int i = 0;
            while(i < NumPicked){
                PickupSource.Play();
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.02f, 0.04f));
                i += 1;
            }
        }

        public void ChangeToolCategory(int Cat){
            //HIGHLIGHT THE BUTTON
            for(int i = 0; i < ToolCategoryTabs.Length; i++){
                // The chosen tab is made non-interactable so it stands out as the current one.
                if(i == Cat) ToolCategoryTabs[i].interactable = false;
                else ToolCategoryTabs[i].interactable = true;
            }
            //SHOW THE TAB
            ToolToolsMenu.SetActive(false);
            // Both tabs are hidden first, then the chosen one is turned back on.
            ToolBoostsMenu.SetActive(false);
            if(Cat == 0){
                // The condition key joins the tool and upgrade numbers, so tool 2 with upgrade 1
                // reads "ActiveToolCondition21". Category values other than 0 and 1 leave both
                // tabs hidden.
                ShowTool(
                    Saver.GetInt("ActiveTool"), 
                    Saver.GetInt("ActiveToolUpgrade" + Saver.GetInt("ActiveTool")),
                    Saver.GetInt("ActiveToolCondition" + Saver.GetInt("ActiveTool") + Saver.GetInt("ActiveToolUpgrade" + Saver.GetInt("ActiveTool")))
                    );
                ToolToolsMenu.SetActive(true);
            }
            if(Cat == 1) ToolBoostsMenu.SetActive(true);
        }

        public IEnumerator BoostResetButtonCheck(){
            ToolResetButton.gameObject.SetActive(true);
            // The reset button shows for one second and can be pressed only if the stored Currency
            // covers BoostResetCost.
            if(Saver.GetDouble("Currency") < BoostResetCost) ToolResetButton.interactable = false;
            else ToolResetButton.interactable = true;
            yield return new WaitForSeconds(1f);
            ToolResetButton.gameObject.SetActive(false);
            StopCoroutine("BoostResetButtonCheck");
        }

        public void BoostReset(){
            AddCurrency(-BoostResetCost);
            //RESET BOOSTS
            for(int i = 0; i < PowerupButtonBases.Length; i++){
                // Each BoostUsed key gets the same fixed past date, replacing the times PowerupUse
                // stored.
                Saver.Set("BoostUsed"  + i.ToString(), "01/01/2011 01:01:01");
            }
            Saver.Save();
        }

        /// <summary>
        /// The cost is (upgrades + 1) raised to the tuned power and multiplied by the tuned scalar,
        /// then truncated. With 2 upgrades, power 2 and scalar 100, the cost is 900.
        /// </summary>
        public int BoostUpgradeCost(int Index) { return (int)((Mathf.Pow(Saver.GetInt("BoostUpgrades" + Index)+1, Menus.Tune("TuneToolCostPower")))*Menus.Tune("TuneBoostUpgradeScalar")); }

        public void UpgradeBoost(int Index){
            // The first upgrade of each of the five boosts shows a one-time description.
            if(Saver.GetInt("BoostUpgrades" + Index) == 0){
                if(Index == 0) Menu.Popup("The drill targets whichever block you tap first, and remains until that block is destroyed.");
                else if(Index == 1) Menu.Popup("Automine digs automatically when you touch and hold.");
                else if(Index == 2) Menu.Popup("Smash increases the damge you tool deals.");
                else if(Index == 3) Menu.Popup("Dynamite damages multiple layers of resources.");
                else if(Index == 4) Menu.Popup("Splash deals damages to surrounding blocks as you mine.");
            }
            // The cost is read at the current level before the count is raised, so level 0 costs
            // exactly the scalar.
            AddCurrency(-BoostUpgradeCost(Index));
            Saver.Set("BoostUpgrades" + Index, (Saver.GetInt("BoostUpgrades" + Index) + 1));
            Saver.Save();
            // This refreshes the boosts tab, category 1.
            ChangeToolCategory(1);
        }

        public void ToolConditionPressed(int Index){
            // Keeps the active tool and its stored upgrade and shows the chosen condition.
            ShowTool(
                    Saver.GetInt("ActiveTool"), 
                    Saver.GetInt("ActiveToolUpgrade" + Saver.GetInt("ActiveTool")),
                    Index
                    );
        }

        public void ToolUpgradePressed(int Index){
            // Keeps the active tool and shows the chosen upgrade at its highest condition.
            ShowTool(Saver.GetInt("ActiveTool"), Index, ToolHighestCondition(Saver.GetInt("ActiveTool"), Index));
        }

        public void ToolPressed(int Index){
            // Shows the chosen tool at its highest upgrade and that upgrade's highest condition.
            ShowTool(Index, ToolHighestUpgrade(Index), ToolHighestCondition(Index, ToolHighestUpgrade(Index)));
        }

        public void ToolHardenPressed(){
            // Shows the visible tool at one condition above the condition saved for the active
            // tool and upgrade.
            ShowTool(
                ToolVisible,
                Saver.GetInt("ActiveToolUpgrade" + Saver.GetInt("ActiveTool")),
                Saver.GetInt("ActiveToolCondition" + Saver.GetInt("ActiveTool") + Saver.GetInt("ActiveToolUpgrade" + Saver.GetInt("ActiveTool"))) + 1
                );
        }
	}
