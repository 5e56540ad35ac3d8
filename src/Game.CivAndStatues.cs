/*
 * Runs part of the idle loop and menu UI. A coroutine (TickCiv) makes one pass per second: it
 * advances timers, lets sculptors turn saved stone into statue progress, saves every few passes
 * and refreshes the purchase rows, the raid button and the statue panel. AddToRowDictionary
 * registers purchase rows by caching their child widgets in a RowData stored in Rows under an ID.
 * UpdatePurchaseRow later colours and enables each row by comparing the saved Stone and Currency
 * totals with the row's requirement amounts. Game state lives in Saver keys such as Stone,
 * Currency, Sculptors, StatueProgress and CompletedStatues, tuning values come from Menus.Tune,
 * and the solo-view methods share fields that record where a moved model came from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ChartboostSDK;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public partial class Game : MonoBehaviour
{
    /// <summary>
    /// Because i is a parameter, each call captures its own copy, so registering buttons in a loop
    /// through this method binds each button to the index it was given rather than to one shared
    /// loop variable.
    /// </summary>
    public virtual void AddButtonListener(Button Butt, Action<int> Func, int i)
    {
        Butt.onClick.AddListener(() => Func(i));
        return;
    }

    /// <summary>
    /// Waits one frame, then hides the TradeFacebook row and shows the TradeTwitter row; both keys
    /// must already be registered in Rows through AddToRowDictionary.
    /// </summary>
    public virtual IEnumerator StoreFacebookPressedExecute()
    {
        yield return (object)null;
        print("11");
        ((RowData)Rows["TradeFacebook"]).Row.SetActive(false);
        ((RowData)Rows["TradeTwitter"]).Row.SetActive(true);
    }

    /// <summary>
    /// Same one-frame wait as the Facebook handler, then hides the TradeTwitter row, which leaves
    /// neither trade row visible.
    /// </summary>
    public virtual IEnumerator StoreTwitterPressedExecute()
    {
        yield return (object)null;
        print("22");
        ((RowData)Rows["TradeTwitter"]).Row.SetActive(false);
    }

    /// <summary>
    /// Opens the solo view with no delay, so FinishBackdrop waits zero seconds before re-enabling
    /// the backdrop button.
    /// </summary>
    public virtual void ShowArtifactSolo(int Index)
    {
        ShowArtifactSolo(Index, (float)0);
        return;
    }

    /// <summary>
    /// Shares IsArtifact, ArtifactSoloIndex and the three Original fields with ShowStoneSolo and
    /// HideArtifactSolo, so only one solo view can be open at a time. A second Show call before
    /// HideArtifactSolo would record the backdrop as the original parent and lose the real one.
    /// Index must be valid for ArtifactUIObjects and ArtifactNames.
    /// </summary>
    public virtual void ShowArtifactSolo(int Index, float Delay)
    {
        // Stopping before starting keeps a single RotateArtifacts coroutine running; StopCoroutine
        // by name only stops coroutines that were also started by name, as this one is.
        this.StopCoroutine("RotateArtifacts");
        this.StartCoroutine("RotateArtifacts", (object)this.ArtifactUIObjects);
        this.SetupArtifacts();
        Saver.Set("SeenArtifactsTapText", true);
        this.ArtifactsTapText.SetActive(false);
        this.IsArtifact = true;
        this.ArtifactSoloIndex = Index;
        // The model that moves is the grandparent of the artifact UI object's transform, so that
        // transform's parent, scale and position are the values saved here for HideArtifactSolo to
        // restore.
        this.OriginalParent = this.ArtifactUIObjects[this.ArtifactSoloIndex].transform.parent.parent.parent;
        this.OriginalScale = this.ArtifactUIObjects[this.ArtifactSoloIndex].transform.parent.parent.localScale;
        this.OriginalPosition = this.ArtifactUIObjects[this.ArtifactSoloIndex].transform.parent.parent.localPosition;
        this.ArtifactUIObjects[this.ArtifactSoloIndex].transform.parent.parent.SetParent(this.ArtifactSoloBackdrop.transform);
        this.ArtifactUIObjects[this.ArtifactSoloIndex].transform.parent.parent.localScale = Vector3.one * (float)1400;
        this.ArtifactUIObjects[this.ArtifactSoloIndex].transform.parent.parent.localPosition = new Vector3((float)0, (float)0, (float)2400);
        // The 3D panel's parent stays hidden while the solo view shows, and HideArtifactSolo
        // reactivates it.
        this.Artifact3DPanel.transform.parent.gameObject.SetActive(false);
        this.ArtifactSoloBackdrop.SetActive(true);
        this.ArtifactSoloBackdropName.text = this.ArtifactNames[Index].ToUpper();
        this.ArtifactSoloBackdropOwners.text = Loc.L("Owned by") + ": ";
        List<string> List = this.ArtifactMembersOwned(Index);
        int i = default(int);
        // Joins owners with commas after the localized label: owners A and B give "Owned by: A,
        // B", and with no owners only the label remains.
        for (i = 0; i < List.Count; i++)
        {
            if (i != 0)
            {
                this.ArtifactSoloBackdropOwners.text = this.ArtifactSoloBackdropOwners.text + ", ";
            }

            this.ArtifactSoloBackdropOwners.text = this.ArtifactSoloBackdropOwners.text + List[i];
        }

        // Runs last, so the backdrop button stays non-interactable for Delay seconds after the
        // view opens.
        this.StartCoroutine_Auto(this.FinishBackdrop(Delay));
    }

    public virtual void ShowStoneSolo(int Index)
    {
        ShowStoneSolo(Index, (float)0);
        return;
    }

    /// <summary>
    /// Follows the same pattern as ShowArtifactSolo, but moves the stone icon's own transform
    /// rather than a grandparent. Setting IsArtifact to false tells HideArtifactSolo which list
    /// ArtifactSoloIndex refers to. The backdrop's name and owner texts are reused to show the
    /// stone's name and description.
    /// </summary>
    public virtual void ShowStoneSolo(int Index, float Delay)
    {
        Saver.Set("SeenStoneTapText", true);
        this.StoneTapText.SetActive(false);
        this.IsArtifact = false;
        this.ArtifactSoloIndex = Index;
        this.OriginalParent = this.StoneIcons[this.ArtifactSoloIndex].transform.parent;
        this.OriginalScale = this.StoneIcons[this.ArtifactSoloIndex].transform.localScale;
        this.OriginalPosition = this.StoneIcons[this.ArtifactSoloIndex].transform.localPosition;
        this.StoneIcons[this.ArtifactSoloIndex].transform.SetParent(this.ArtifactSoloBackdrop.transform);
        // Stones are scaled to 300, while artifacts use 1400.
        this.StoneIcons[this.ArtifactSoloIndex].transform.localScale = Vector3.one * (float)300;
        this.StoneIcons[this.ArtifactSoloIndex].transform.localPosition = new Vector3((float)0, (float)0, (float)2400);
        this.Stone3DPanel.transform.parent.gameObject.SetActive(false);
        this.ArtifactSoloBackdrop.SetActive(true);
        ((Text)this.ArtifactSoloBackdropName).text = ((Text)this.StoneNames[Index]).text;
        ((Text)this.ArtifactSoloBackdropOwners).text = ((Text)this.StoneDescriptions[Index]).text;
        this.StartCoroutine_Auto(this.FinishBackdrop(Delay));
    }

    /// <summary>
    /// Disables the backdrop's button, waits Delay seconds, then enables it again, so taps on the
    /// backdrop during that window do nothing. The backdrop must carry a Button component, or the
    /// interactable access fails on null.
    /// </summary>
    public virtual IEnumerator FinishBackdrop(float Delay)
    {
        ((Button)this.ArtifactSoloBackdrop.GetComponent(typeof(Button))).interactable = false;
        yield return (object)new WaitForSeconds(Delay);
        ((Button)this.ArtifactSoloBackdrop.GetComponent(typeof(Button))).interactable = true;
    }

    /// <summary>
    /// Undoes whichever Show call ran last, chosen by IsArtifact. ArtifactSoloIndex and the
    /// Original fields must still hold the values that call saved.
    /// </summary>
    public virtual void HideArtifactSolo()
    {
        if (this.IsArtifact)
        {
            this.ArtifactUIObjects[this.ArtifactSoloIndex].transform.parent.parent.SetParent(this.OriginalParent);
            this.ArtifactUIObjects[this.ArtifactSoloIndex].transform.parent.parent.localScale = this.OriginalScale;
            this.ArtifactUIObjects[this.ArtifactSoloIndex].transform.parent.parent.localPosition = this.OriginalPosition;
            this.Artifact3DPanel.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            this.StoneIcons[this.ArtifactSoloIndex].transform.SetParent(this.OriginalParent);
            this.StoneIcons[this.ArtifactSoloIndex].transform.localScale = this.OriginalScale;
            this.StoneIcons[this.ArtifactSoloIndex].transform.localPosition = this.OriginalPosition;
            this.Stone3DPanel.transform.parent.gameObject.SetActive(true);
        }

        ((GameObject)this.ArtifactSoloBackdrop).SetActive(false);
    }

    /// <summary>
    /// Caches one purchase row's widgets by fixed child paths under Parent. Each lookup is
    /// optional: Transform.Find returns null for a missing path and the field keeps its default, so
    /// callers must not assume every field is set. The row is stored in Rows under ID, replacing
    /// any earlier row with the same key.
    /// </summary>
    public virtual void AddToRowDictionary(string ID, GameObject Parent)
    {
        Transform ParentTransform = null;
        RowData NewRowData = new RowData();
        NewRowData.Row = Parent;
        ParentTransform = Parent.transform.Find("PurchaseCenter/PurchaseCenterTop");
        // Casting to UnityEngine.Object makes the comparison use Unity's overloaded equality
        // operator.
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.Top = (Text)((Component)ParentTransform).GetComponent(typeof(Text));
        }

        ParentTransform = Parent.transform.Find("PurchaseCenter/PurchaseCenterName");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.Name = (Text)((Component)ParentTransform).GetComponent(typeof(Text));
        }

        ParentTransform = Parent.transform.Find("PurchaseCenter/PurchaseCenterValue");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.Value = (Text)((Component)ParentTransform).GetComponent(typeof(Text));
        }

        ParentTransform = Parent.transform.Find("PurchaseCenter/PurchaseCenterImage");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.Image = (Image)((Component)ParentTransform).GetComponent(typeof(Image));
        }

        ParentTransform = Parent.transform.Find("PurchaseButtonPositive");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.PurchaseButtonP = (Button)((Component)ParentTransform).GetComponent(typeof(Button));
        }

        ParentTransform = Parent.transform.Find("PurchaseButtonPositive/ValueRow/PurchaseButtonValuePositive");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.PurchaseValuePText = (Text)((Component)ParentTransform).GetComponent(typeof(Text));
        }

        ParentTransform = Parent.transform.Find("PurchaseButtonNegative");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.PurchaseButtonN = (Button)((Component)ParentTransform).GetComponent(typeof(Button));
        }

        ParentTransform = Parent.transform.Find("PurchaseButtonNegative/ValueRow/PurchaseButtonValueNegative");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.PurchaseValueNText = (Text)((Component)ParentTransform).GetComponent(typeof(Text));
        }

        ParentTransform = Parent.transform.Find("PurchaseButtonPositive/ValueRow/PurchaseButtonIcon");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.PurchaseButtonIcon = (Image)((Component)ParentTransform).GetComponent(typeof(Image));
        }

        ParentTransform = Parent.transform.Find("PurchaseCenter/Requirements");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.Requirements = ((Component)ParentTransform).gameObject;
        }

        // The requirement arrays always get four slots, but only when a Requirements child exists,
        // and any missing AmountN or ImageN leaves its slot null. UpdatePurchaseRow reads all four
        // slots of both arrays, so rows passed to it need the full set.
        if ((UnityEngine.Object)(object)NewRowData.Requirements != (UnityEngine.Object)null)
        {
            NewRowData.ReqAmounts = new Text[4];
            ParentTransform = Parent.transform.Find("PurchaseCenter/Requirements/Amount0");
            if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
            {
                NewRowData.ReqAmounts[0] = (Text)((Component)ParentTransform).GetComponent(typeof(Text));
            }

            ParentTransform = Parent.transform.Find("PurchaseCenter/Requirements/Amount1");
            if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
            {
                NewRowData.ReqAmounts[1] = (Text)((Component)ParentTransform).GetComponent(typeof(Text));
            }

            ParentTransform = Parent.transform.Find("PurchaseCenter/Requirements/Amount2");
            if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
            {
                NewRowData.ReqAmounts[2] = (Text)((Component)ParentTransform).GetComponent(typeof(Text));
            }

            ParentTransform = Parent.transform.Find("PurchaseCenter/Requirements/Amount3");
            if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
            {
                NewRowData.ReqAmounts[3] = (Text)((Component)ParentTransform).GetComponent(typeof(Text));
            }

            NewRowData.ReqImages = new Image[4];
            ParentTransform = Parent.transform.Find("PurchaseCenter/Requirements/Image0");
            if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
            {
                NewRowData.ReqImages[0] = (Image)((Component)ParentTransform).GetComponent(typeof(Image));
            }

            ParentTransform = Parent.transform.Find("PurchaseCenter/Requirements/Image1");
            if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
            {
                NewRowData.ReqImages[1] = (Image)((Component)ParentTransform).GetComponent(typeof(Image));
            }

            ParentTransform = Parent.transform.Find("PurchaseCenter/Requirements/Image2");
            if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
            {
                NewRowData.ReqImages[2] = (Image)((Component)ParentTransform).GetComponent(typeof(Image));
            }

            ParentTransform = Parent.transform.Find("PurchaseCenter/Requirements/Image3");
            if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
            {
                NewRowData.ReqImages[3] = (Image)((Component)ParentTransform).GetComponent(typeof(Image));
            }
        }

        ParentTransform = Parent.transform.Find("PurchaseButtonPositive/DurationCounter");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.DurationCounter = (Text)((Component)ParentTransform).GetComponent(typeof(Text));
        }

        ParentTransform = Parent.transform.Find("PurchaseButtonPositive/ValueRow/GoldPanel/DurationGold");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.DurationGold = (Image)((Component)ParentTransform).GetComponent(typeof(Image));
            // The gold icon's parent panel starts hidden when the row is registered.
            NewRowData.DurationGold.transform.parent.gameObject.SetActive(false);
        }

        ParentTransform = Parent.transform.Find("PurchaseCenter/DurationBar");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            // The duration bar likewise starts hidden.
            NewRowData.DurationBar = ((Component)ParentTransform).gameObject;
            ((GameObject)NewRowData.DurationBar).SetActive(false);
        }

        ParentTransform = Parent.transform.Find("PurchaseCenter/DurationBar/DurationFillPanel/DurationFill");
        if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
        {
            NewRowData.DurationFill = (RectTransform)((Component)ParentTransform).GetComponent(typeof(RectTransform));
        }

        // Rows cloned from the IAP prefab keep their name text under a NamePanel, so this replaces
        // any Name found at the generic path above.
        if (Parent.name == "PurchaseRowIAP(Clone)")
        {
            ParentTransform = Parent.transform.Find("PurchaseCenter/NamePanel/PurchaseCenterName");
            if ((UnityEngine.Object)(object)ParentTransform != (UnityEngine.Object)null)
            {
                NewRowData.Name = (Text)((Component)ParentTransform).GetComponent(typeof(Text));
            }
        }

        NewRowData.ID = ID;
        Rows[ID] = NewRowData;
        return;
    }

    /// <summary>
    /// Plays one random clip from Clips on the next AudioSource in CreateSources. The pool is used
    /// round-robin, so up to CreateSources.Length sounds overlap and each new sound stops whatever
    /// its source was still playing. Clips must be non-empty.
    /// </summary>
    public virtual void PlayCreateSound(AudioClip[] Clips)
    {
        float BasedVolume = 0.5f;
        if (RuntimeServices.EqualityOperator(Clips, this.BossHitClips))
        {
            BasedVolume = 0.5f;
        }

        ((AudioSource)this.CreateSources[this.CreateSourceIndex]).clip = (AudioClip)Clips[UnityEngine.Random.Range(0, Clips.Length)];
        ((AudioSource)this.CreateSources[this.CreateSourceIndex]).Stop();
        ((AudioSource)this.CreateSources[this.CreateSourceIndex]).volume = BasedVolume;
        ((AudioSource)this.CreateSources[this.CreateSourceIndex]).pitch = UnityEngine.Random.Range(0.9f, 1.10f);
        ((AudioSource)this.CreateSources[this.CreateSourceIndex]).Play();
        // Advances and wraps the pool index: with four sources, index 3 plays and the index then
        // becomes 0.
        this.CreateSourceIndex++;
        if (this.CreateSourceIndex >= this.CreateSources.Length)
        {
            this.CreateSourceIndex = 0;
        }

        return;
    }

    /// <summary>
    /// Loops forever and never exits on its own, making one pass per second because of the
    /// WaitForSeconds at the end. The counters below gain one per pass.
    /// </summary>
    public virtual IEnumerator TickCiv()
    {
        while (true)
        {
            this.TimeSinceLastCrewButton++;
            this.LastConquestBoardUpdate++;
            this.LastCareerBoardUpdate++;
            this.LastCrewChatUpdate++;
            this.ConquestSecondsRemaining--;
            this.AsyncRaidDataGrabCounter++;
            this.AsyncSessionRaidCounter++;
            // Keeps the conquest countdown at zero once the decrement above would take it
            // negative.
            if (this.ConquestSecondsRemaining < 0)
            {
                this.ConquestSecondsRemaining = 0;
            }

            this.CrewUpdateConquestSecondsRemaining();
            // A week tune of zero disables the reset. Otherwise, when the tuned week differs from
            // the saved one, Skulls resets to 0 and the new week is saved, so the reset happens
            // once per week change.
            if (Menus.Tune("TuneConquestWeek") != 0)
                if (Menus.Tune("TuneConquestWeek") != Saver.GetInt("ConquestWeek"))
                {
                    Saver.Set("Skulls", 0);
                    Saver.SetInt("ConquestWeek", Menus.Tune("TuneConquestWeek"));
                }

            this.ArtifactExcavateCost.text = "-" + Mathf.Round(Menus.Tune("TuneExcavateCost")).ToString();
            // The check runs before the increment below and the counter resets to 0 here, so this
            // block runs once every 20 passes. A rewarded video for the Quests location is cached
            // only when Chartboost reports none available.
            if (this.RewardedVideoCounter == 20)
            {
                if (!CBExternal.hasRewardedVideo(ChartboostSDK.CBLocation.Quests))
                {
                    Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Quests);
                }

                this.RewardedVideoCounter = 0;
                // A value of -1 marks TimeSinceVideo as unset; it is then seeded with a random
                // count between a quarter and a half of TuneTimeBetweenVideos, for example 150 to
                // 300 for a tune of 600.
                if (this.TimeSinceVideo == -1)
                {
                    this.TimeSinceVideo = (int)UnityEngine.Random.Range(Menus.Tune("TuneTimeBetweenVideos") / 4, Menus.Tune("TuneTimeBetweenVideos") / 2);
                }
            }

            this.MasterCounter++;
            this.TimeSinceLastAd++;
            this.RewardedVideoCounter++;
            this.TimeSinceVideo++;
            this.CheckBoosts();
            // MasterCounter only increases here, so end ads are cached once, on the 60th pass.
            if (this.MasterCounter == 60)
            {
                Menu.CacheEndAds();
            }

            if (!this.MenuMusic.isPlaying)
            {
                if (!Saver.GetBoolean("MuteIt"))
                {
                    this.PlayNewSong(false);
                }
            }

            this.TimeSinceLastResourceGet++;
            this.SaveCounter++;
            // Saves on every third pass, storing the camera's current height along with the rest
            // of the Saver data.
            if (this.SaveCounter >= 3)
            {
                Saver.Set("CameraHeight", transform.position.y);
                Saver.Save();
                this.SaveCounter = 0;
            }

            // Sculptors add stone to the statue at the square of their count per pass, capped
            // first by the stone still needed and then by the stone owned. Example: 3 sculptors
            // give 9; with 1000 required, progress 995 and 4 stone, 9 clamps to 5 and then to 4,
            // so progress becomes 999 and 4 stone is removed.
            if (!Saver.GetBoolean("SculptorPaused"))
            {
                int StatueProgress = (int)Saver.GetInt("StatueProgress");
                int StoneChange = (int)Mathf.Clamp(Mathf.Pow(Saver.GetInt("Sculptors"), 2), 0, this.StoneRequiredForStatue() - StatueProgress);
                StoneChange = (int)Mathf.Clamp(StoneChange, 0, Saver.GetInt("Stone"));
                StatueProgress += StoneChange;
                Saver.Set("StatueProgress", StatueProgress);
                this.AddStone(-StoneChange);
            }

            this.UpdateStatues();
            this.tickTraders();
            Saver.Set("TimeSinceStoneReport", (int)Saver.GetInt("TimeSinceStoneReport") + 1);
            // The trade UI shows only when trade is unlocked and Menus.UnibillIsReady is true;
            // otherwise it is hidden again on every pass.
            if (Saver.GetBoolean("UnlockedTrade") && Menus.UnibillIsReady)
            {
                ((Component)this.TradePanel).gameObject.SetActive(true);
                this.TradeAdsRemoved.SetActive(true);
            }
            else
            {
                ((Component)this.TradePanel).gameObject.SetActive(false);
                this.TradeAdsRemoved.SetActive(false);
            }

            // Crew creation needs an approved name, an approved tag and at least
            // CrewPietyRequirement saved Stone; the button text fades to 25% alpha when creation
            // is unavailable.
            if (this.CrewNameApproved && this.CrewTagApproved && (int)Saver.GetInt("Stone") >= this.CrewPietyRequirement)
            {
                ((Selectable)this.CrewCreateButton).interactable = true;
                Color CreateColor = this.CrewCreateButtonText.color;
                CreateColor.a = 1f;
                this.CrewCreateButtonText.color = CreateColor;
            }
            else
            {
                ((Selectable)this.CrewCreateButton).interactable = false;
                Color CreateColor = this.CrewCreateButtonText.color;
                CreateColor.a = 0.25f;
                this.CrewCreateButtonText.color = CreateColor;
            }

            if ((int)Saver.GetInt("Stone") >= this.CrewPietyRequirement)
            {
                ((Graphic)this.CrewCreateRequirement).color = this.ResourceValueColor;
            }
            else
            {
                ((Graphic)this.CrewCreateRequirement).color = this.LightRed;
            }

            // The remaining raid cooldown is TuneTimeBetweenRaids minus the seconds since the
            // saved LastRaidTime. The division by 60 is integer division done before the cast, so
            // Floor changes nothing. For example, 175 seconds left shows as 2:55, and 65 seconds
            // shows as 1:05 after zero-padding.
            int Duration = (int)Menus.Tune("TuneTimeBetweenRaids");
            int Seconds = (int)DateTime.Now.Subtract(Saver.GetDate("LastRaidTime")).TotalSeconds;
            int numminutes = (int)Mathf.Floor((float)((Duration - Seconds) / 60));
            int numseconds = (Duration - Seconds) % 60;
            string SecondText = ((int)numseconds).ToString();
            if (numseconds < 10)
            {
                SecondText = "0" + (numseconds).ToString();
            }

            // While the cooldown runs, the button is disabled and faded. Once it ends, the button
            // is re-enabled only if no raid is active, but the label switches to the localized
            // Raid text either way.
            if (Duration - Seconds > 0)
            {
                ((Text)this.OilRaidButtonText).text = numminutes.ToString() + ":" + SecondText;
                ((Selectable)this.OilRaidButton).interactable = false;
                Color RaidColor = this.OilRaidButtonText.color;
                RaidColor.a = 0.4f;
                this.OilRaidButtonText.color = RaidColor;
            }
            else
            {
                if (!this.RaidActive)
                {
                    ((Selectable)this.OilRaidButton).interactable = true;
                    Color RaidColor = this.OilRaidButtonText.color;
                    RaidColor.a = 1f;
                    this.OilRaidButtonText.color = RaidColor;
                }
                ((Text)this.OilRaidButtonText).text = Loc.L("Raid").ToUpper();
            }

            this.UpdateArtifactExcavateButton();
            // Every registered row is refreshed on each pass, so every row in Rows must have the
            // full requirement arrays that UpdatePurchaseRow reads.
            foreach (string RowKey in this.Rows.Keys)
            {
                this.UpdatePurchaseRow(this.Rows[RowKey]);
            }

            // Starts a new CheckAsyncRaid coroutine on each pass; these run independently of this
            // loop.
            this.StartCoroutine_Auto(this.CheckAsyncRaid(false));
            yield return (object)new WaitForSeconds((float)1);
        }
    }

    /// <summary>
    /// First decides whether any visible requirement is unaffordable, then applies that result to
    /// all four amount colours and the positive purchase button. Amounts are stored as negative
    /// text such as "-50", so int.Parse must succeed on each checked amount, and Mathf.Abs turns it
    /// into the cost.
    /// </summary>
    public virtual void UpdatePurchaseRow(RowData TheRow)
    {
        bool Fail = false;
        int i = default(int);
        for (i = 0; i < TheRow.ReqAmounts.Length; i++)
        {
            // The else pairs with the sprite test, not the activeSelf test, so hidden requirement
            // images are skipped entirely. A stone image checks Stone, a ruby image checks
            // Currency, and other sprites are not checked. The first shortfall stops the loop.
            if (TheRow.ReqImages[i].gameObject.activeSelf)
                if (TheRow.ReqImages[i].sprite == this.StoneSprite)
                {
                    if ((int)Saver.GetInt("Stone") < Mathf.Abs(int.Parse(TheRow.ReqAmounts[i].text)))
                    {
                        Fail = true;
                        break;
                    }
                }
                else
                {
                    if (TheRow.ReqImages[i].sprite == this.RubySprite)
                        if ((int)Saver.GetInt("Currency") < Mathf.Abs(int.Parse(TheRow.ReqAmounts[i].text)))
                        {
                            Fail = true;
                            break;
                        }
                }
        }

        i = 0;
        for (i = 0; i < TheRow.ReqAmounts.Length; i++)
        {
            // Assigns the same colour and interactable state on every pass of the loop; the button
            // ends up enabled only when no requirement failed.
            if (Fail)
            {
                ((Graphic)TheRow.ReqAmounts[i]).color = this.LightRed;
                ((Selectable)TheRow.PurchaseButtonP).interactable = false;
            }
            else
            {
                ((Graphic)TheRow.ReqAmounts[i]).color = this.ResourceValueColor;
                ((Selectable)TheRow.PurchaseButtonP).interactable = true;
            }
        }

        // For OilRow, StatueRow and CrewRow, the first requirement amount is rewritten from
        // OilReq, StatueReq or CrewReq after the check above. A changed cost is therefore tested
        // against the player's totals only on the following call.
        if (RuntimeServices.EqualityOperator(TheRow.ID, "OilRow"))
        {
            // With no crew (CrewID 0), the oil row's title turns dark red and its button is
            // disabled even when the player can afford it.
            if ((int)Saver.GetInt("CrewID") == 0)
            {
                ((Graphic)TheRow.Top).color = this.DarkRed;
                if (((Selectable)TheRow.PurchaseButtonP).interactable)
                {
                    ((Selectable)TheRow.PurchaseButtonP).interactable = false;
                }
            }
            else
            {
                ((Graphic)TheRow.Top).color = this.DarkTitle;
            }

            TheRow.ReqAmounts[0].text = (-this.OilReq).ToString();
        }
        else
        {
            if (RuntimeServices.EqualityOperator(TheRow.ID, "StatueRow"))
            {
                TheRow.ReqAmounts[0].text = (-this.StatueReq).ToString();
            }
            else
                if (RuntimeServices.EqualityOperator(TheRow.ID, "CrewRow"))
                {
                    TheRow.ReqAmounts[0].text = (-this.CrewReq).ToString();
                }
        }
    }

    /// <summary>
    /// Unlocks statues, deducts StatueReq stone through AddStone, and switches from the purchase
    /// row to the statue view.
    /// </summary>
    public virtual void GainedStatueUpgrade()
    {
        Saver.Set("UnlockedStatues", true);
        this.AddStone(-StatueReq);
        this.ShowStatues();
    }

    /// <summary>
    /// Before the unlock only the StatueRow purchase row shows; afterwards the statue panel shows
    /// and is refreshed.
    /// </summary>
    public virtual void ShowStatues()
    {
        if (!Saver.GetBoolean("UnlockedStatues"))
        {
            this.StatueRow.SetActive(true);
            ((GameObject)this.StoneStatuePanel).SetActive(false);
        }
        else
        {
            this.StatueRow.SetActive(false);
            ((GameObject)this.StoneStatuePanel).SetActive(true);
            this.UpdateStatues();
        }
    }

    /// <summary>
    /// Refreshes the statue panel from Saver data and recomputes SculptorCost, which AddSculptor
    /// later charges. The cost is 1 plus sculptors times TuneSculptorCostScalar, truncated: 4
    /// sculptors with a scalar of 2.5 cost 11.
    /// </summary>
    public virtual void UpdateStatues()
    {
        this.SculptorCost = (int)(1 + Saver.GetInt("Sculptors") * Menus.Tune("TuneSculptorCostScalar"));
        ((Text)this.StoneStatueCompletedValue).text = Saver.GetInt("CompletedStatues").ToString() + "/" + this.StoneStatueCompletedImages.Length;
        ((Text)this.StoneStatueFormula).text = (this.StatuesBoost * 100).ToString() + "% x " + Saver.GetInt("CompletedStatues").ToString() + " " + Loc.L("Statues").ToLower();
        ((Text)this.StoneStatuePower).text = "+" + this.ToolStatuesPercentageBoost() * (float)100 + "%";
        RowData Row = (RowData)Rows["SculptorRow"];
        ((Text)Row.Value).text = ((int)Saver.GetInt("Sculptors")).ToString();
        ((Text)Row.Top).text = Mathf.Pow(Saver.GetInt("Sculptors"), 2).ToString() + " " + Loc.L("STONE") + " /s";
        Row.ReqAmounts[0].text = "-" + (this.SculptorCost).ToString();

        // UpdatePurchaseRow, called next, sets this button again from its own requirement check,
        // and its result is the one that stays.
        if ((int)Saver.GetInt("Currency") >= this.SculptorCost)
        {
            ((Selectable)Row.PurchaseButtonP).interactable = true;
        }
        else
        {
            ((Selectable)Row.PurchaseButtonP).interactable = false;
        }

        this.UpdatePurchaseRow(Row);
        int i = default(int);
        int result;
        // Completed statues show at full alpha with no material; the rest use
        // StatueIncompleteMaterial at 0.12 alpha.
        for (i = 0; i < this.StoneStatueCompletedImages.Length; i++)
            if (i < (int)Saver.GetInt("CompletedStatues"))
            {
                this.StoneStatueCompletedImages[i].material = null;
                Color DoneColor = this.StoneStatueCompletedImages[i].color;
                DoneColor.a = 1f;
                this.StoneStatueCompletedImages[i].color = DoneColor;
            }
            else
            {
                this.StoneStatueCompletedImages[i].material = this.StatueIncompleteMaterial;
                Color PendingColor = this.StoneStatueCompletedImages[i].color;
                PendingColor.a = 0.12f;
                this.StoneStatueCompletedImages[i].color = PendingColor;
            }

        // The sprite index is clamped to the last sprite, so completing more statues than there
        // are sprites keeps showing the final one.
        this.StoneStatue.sprite = this.StoneStatueSprites[Mathf.Clamp(Saver.GetInt("CompletedStatues"), 0, this.StoneStatueSprites.Length - 1)];
        this.StoneStatueDark.sprite = this.StoneStatue.sprite;
        // Once every sprite is used, the in-progress menu and the complete button are both hidden,
        // and the progress display below is left as it was.
        if (Saver.GetInt("CompletedStatues") >= this.StoneStatueSprites.Length)
        {
            ((GameObject)this.StoneStatueInProgressMenu).SetActive(false);
            this.StoneStatueCompleteButton.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            ((Text)this.StoneSculptorRequirement).text = (-this.SculptorCost).ToString();
            result = (int)Saver.GetInt("StatueProgress");
            // Progress is the fraction of the current statue's stone already added. For example,
            // 2250 of 4500 gives 0.5, which sets the mask to half the statue rect's height and
            // shows 50.00%.
            float Progress = (float)result / 1f / (float)this.StoneRequiredForStatue();
            float Height = this.StoneStatueRect.sizeDelta.y * Progress;
            Vector2 MaskSize = this.StoneStatueMask.sizeDelta;
            MaskSize.y = Height;
            this.StoneStatueMask.sizeDelta = MaskSize;
            ((Text)this.StoneStatueRequired).text = this.ConvertToK1((float)(this.StoneRequiredForStatue() - result), 10000).ToString();
            ((Text)this.StoneStatueProgress).text = (Progress * 100).ToString("F2") + "%";
            if (Saver.GetInt("Stone") <= 0)
            {
                ((Graphic)this.StoneStatueRequired).color = this.LightRed;
            }
            else
            {
                ((Graphic)this.StoneStatueRequired).color = new Color32(255, 242, 221, 255);
            }

            ((Graphic)this.StoneStatueProgress).color = ((Graphic)this.StoneStatueRequired).color;
            // At or above full progress, the complete button replaces the in-progress menu. The
            // building notification fires once per statue, and only when progress is at least 100
            // stone. The ShowedStatueNotification flag guards this, and StatueCompleteWasPressed
            // clears it.
            if (!(Progress < 1))
            {
                if (result >= 100)
                {
                    if (!this.ShowedStatueNotification)
                    {
                        this.ShowedStatueNotification = true;
                        this.ShowBuildingNotification();
                    }
                }

                ((GameObject)this.StoneStatueInProgressMenu).SetActive(false);
                this.StoneStatueCompleteButton.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                ((GameObject)this.StoneStatueInProgressMenu).SetActive(true);
                this.StoneStatueCompleteButton.transform.parent.gameObject.SetActive(false);
            }

            // Pausing is offered only when at least one sculptor exists.
            if ((int)Saver.GetInt("Sculptors") > 0)
            {
                ((Selectable)this.StoneSculptorPauseButton).interactable = true;
            }
            else
            {
                ((Selectable)this.StoneSculptorPauseButton).interactable = false;
            }

            if (Saver.GetBoolean("SculptorPaused"))
            {
                this.StoneSculptorPauseImage.sprite = this.StoneSculptorResumeSprite;
                ((Text)this.StoneSculptorPauseText).text = Loc.L("Resume").ToUpper();
            }
            else
            {
                this.StoneSculptorPauseImage.sprite = this.StoneSculptorPauseSprite;
                ((Text)this.StoneSculptorPauseText).text = Loc.L("Pause").ToUpper();
            }
        }
    }

    /// <summary>
    /// Finishes the current statue: resets progress, counts one more completed statue and clears
    /// the notification flag so the next statue can notify again, then saves and refreshes. The
    /// higher completed count also raises StoneRequiredForStatue for the next statue.
    /// </summary>
    public virtual void StatueCompleteWasPressed()
    {
        Menu.Achievement("awardStatue", 100);
        Saver.Set("StatueProgress", 0);
        Saver.Set("CompletedStatues", (int)Saver.GetInt("CompletedStatues") + 1);
        this.ShowedStatueNotification = false;
        Saver.Save();
        this.UpdateStatues();
    }

    /// <summary>
    /// Stone for the next statue is (completed + 1) raised to TuneStoneStatuePowerFixed, times
    /// TuneStoneStatueScalar, truncated to int. With 2 completed, power 2 and scalar 500, that is 9
    /// × 500 = 4500.
    /// </summary>
    public virtual int StoneRequiredForStatue()
    {
        return (int)(Mathf.Pow((int)Saver.GetInt("CompletedStatues") + 1, Menus.Tune("TuneStoneStatuePowerFixed")) * Menus.Tune("TuneStoneStatueScalar"));
    }

    /// <summary>
    /// Flips the saved pause flag that TickCiv checks before moving stone into the statue, then
    /// saves and refreshes the pause button.
    /// </summary>
    public virtual void SculptorTogglePause()
    {
        Saver.Set("SculptorPaused", !Saver.GetBoolean("SculptorPaused"));
        Saver.Save();
        this.UpdateStatues();
    }

    /// <summary>
    /// Charges the SculptorCost from the last UpdateStatues call, adds a sculptor and saves. It
    /// then refreshes through ShowStatues, which recomputes the cost of the next sculptor.
    /// </summary>
    public virtual void AddSculptor()
    {
        this.AddCurrency(-SculptorCost);
        Saver.Set("Sculptors", (int)Saver.GetInt("Sculptors") + 1);
        Saver.Save();
        this.ShowStatues();
    }

    /// <summary>
    /// When Splash.Verified is set and VerifyKillSwitch is not, returns Splash.TheTime advanced by
    /// Time.time minus Game.ReVerifySubtraction seconds, so the result moves with game time from
    /// that base. In every other case it falls back to the device's local DateTime.Now.
    /// </summary>
    public static DateTime NowTime()
    {
        if (Splash.Verified)
        {
            if (!(Splash.VerifyKillSwitch))
            {
                return Splash.TheTime.AddSeconds((double)(Time.time - Game.ReVerifySubtraction));
            }
        }

        return DateTime.Now;
    }
}
