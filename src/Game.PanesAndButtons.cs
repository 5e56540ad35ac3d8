/*
 * Runs the game's tabbed menu. paneSelect first resets everything: it hides every pane, re-enables
 * every tab button and stops the pane coroutines. It then shows the requested pane, runs that
 * pane's one-time tutorial popups, which saved flags gate, and clears its notification badge. The
 * other methods support those panes: a clan-artifact cache parsed from a saved string, the profile
 * delivery menu, crew sub-tabs, and floating number labels recycled from a fixed pool. ActivePane
 * is shared state that the Show*Notification methods read so they never badge the pane already
 * open.
 */
using UnityEngine;
using System;

public partial class Game : MonoBehaviour {
/// <summary>
/// Resets to a neutral state before selecting. A name that matches no branch leaves every pane
/// hidden but is still stored in ActivePane. Coroutines are stopped by string name, which only
/// affects those started with the string overload, and that is how the branches below start these
/// four.
/// </summary>
public virtual void paneSelect(string name){
TapPane.SetActive(false);
PopulationPane.SetActive(false);
BuildingsPane.SetActive(false);
UpgradesPane.SetActive(false);
ConquestPane.SetActive(false);
TradePane.SetActive(false);
CrewPane.SetActive(false);
ProfilePane.SetActive(false);
TapPaneButton.interactable = true;
PopulationPaneButton.interactable = true;
BuildingsPaneButton.interactable = true;
UpgradesPaneButton.interactable = true;
ConquestPaneButton.interactable = true;
TradePaneButton.interactable = true;
CrewPaneButton.interactable = true;
ProfilePaneButton.interactable = true;
StopCoroutine("RotateArtifacts");
this.RotatingArtifacts = false;
StopCoroutine("RotateTools");
ToolUpgradeButtonMenu.SetActive(false);
StopCoroutine("Hide3D");
StopCoroutine("BoostResetButtonCheck");
// Redraws the equipped tool from saved keys. The tool index picks the upgrade key, and the tool
// index and upgrade joined as text pick the condition key. For example, tool 2 with upgrade 1
// reads ActiveToolCondition21.
this.ShowTool(Saver.GetInt("ActiveTool"), Saver.GetInt("ActiveToolUpgrade" + Saver.GetInt("ActiveTool")), Saver.GetInt("ActiveToolCondition" + Saver.GetInt("ActiveTool") + Saver.GetInt("ActiveToolUpgrade" + Saver.GetInt("ActiveTool"))));
if (name == "tap") {
CanvasWood.enabled = false;
} else {
CanvasWood.enabled = true;
// The return ad is skipped for the conquest pane and whenever TimeSinceLastAd is 800 or less.
// Showing an ad resets the counter to zero.
if (name != "conquest" && TimeSinceLastAd > 800) {
TimeSinceLastAd = 0;
Menu.MenuReturnAd();
}
}
if (name == "tap") {
TapPane.SetActive(true);
TapPaneButton.interactable = false;
TapNotification.SetActive(false);
// BackToIt makes this popup appear once, and only after the buildings pane has set StoneTease.
// BackToIt2 is set at the same time.
if (!Saver.GetBoolean("BackToIt") && Saver.GetBoolean("StoneTease")) {
Saver.Set("BackToIt", true);
Saver.Save();
Saver.Set("BackToIt2", true);
Saver.Save();
if (Settings.Language == "English") Menu.Popup("I have heard tales of fierce beasts roaming beneath the earth. Be careful as you make your way down...", 1.5f);
else Menu.Popup(Loc.L("Tut18"), 1.5f);
}
}
else if (name == "population") {
PopulationPane.SetActive(true);
PopulationPaneButton.interactable = false;
StartCoroutine("RotateTools");
StartCoroutine("Hide3D");
StartCoroutine("BoostResetButtonCheck");
print(ToolBoostNotification.activeInHierarchy);
if (Saver.GetBoolean("UpgradeReady") && !Saver.GetBoolean("SeenToolUpgrade")) {
Saver.Set("SeenToolUpgrade", true);
Saver.Save();
if (Settings.Language == "English") Menu.Popup("Upgrade to a SOLID stone shovel to dig faster and deal more damage to bosses!", 1.5f);
}
else if (ToolBoostNotification.activeInHierarchy) {
}
// Flashes the button for the next affordable step, checking in order: a new tool, then a new
// upgrade, then a condition. The length check stops NextCondition from indexing past
// ToolConditionButtons.
if (this.CanAffordNextUpgrade()) if (this.NextTool != this.CurrentHighestTool) StartCoroutine("FlashToolButton", ToolButtons[NextTool]); else if (this.NextUpgrade != this.CurrentHighestUpgrade) StartCoroutine("FlashToolButton", ToolUpgradeButtons[NextUpgrade]); else if (this.NextCondition < ToolConditionButtons.Length) StartCoroutine("FlashToolButton", ToolConditionButtons[NextCondition]);
}
else if (name == "buildings") {
BuildingsPane.SetActive(true);
BuildingsPaneButton.interactable = false;
// a is the number of resources owned. The loop runs to a inclusive so one extra slot, the next
// undiscovered stone, appears greyed out as ???. With a = 3, slots 0 to 2 get texture and name and
// slot 3 is the placeholder, so the stone arrays need at least a + 1 entries.
var a = ResourcesOwned();
for (var i = 0; i < a + 1; i++) {
SetupStoneButton(i);
if (i < a) {
StoneIcons[i].renderer.material.shader = ArtifactDiffuseShader as Shader;
StoneIcons[i].renderer.material.mainTexture = TypeDictionary[i].Mats[0].GetTexture("_MainTex") as Texture;
StoneNames[i].text = TypeDictionary[i].ResourceName.ToUpper();
// The discovery line only appears when a discoverer name is stored. English shows "Discovered"
// followed by the date and name; other languages show name then date, both as month/day/year.
if (TypeDictionary[i].PlayerName != string.Empty) if (Settings.Language == "English") StoneDescriptions[i].text = "Discovered " + TypeDictionary[i].DiscoveryDate.ToString("M/d/yyyy") + " by " + TypeDictionary[i].PlayerName;
else StoneDescriptions[i].text = TypeDictionary[i].PlayerName + " - " + TypeDictionary[i].DiscoveryDate.ToString("M/d/yyyy");
else StoneDescriptions[i].text = string.Empty;
}
else {
StoneIcons[i].renderer.material.shader = ArtifactSolidShader as Shader;
StoneIcons[i].renderer.material.color = new Color(0.6f, 0.6f, 0.6f, 0.4f);
StoneNames[i].text = "???";
StoneDescriptions[i].text = string.Empty;
}
}
ShowStatues();
if (!Saver.GetBoolean("SeenStoneTapText")) StoneTapText.SetActive(true);
StoneCollectedValue.text = a.ToString();
if (Saver.GetBoolean("NamedAStone")) StoneDiscoveredYouValue.text = "1"; else StoneDiscoveredYouValue.text = "0";
StoneDiscoveredWorldValue.text = Saver.GetInt("StoneDiscoveredWorld").ToString();
StartCoroutine("RotateArtifacts", StoneIcons);
StartCoroutine("Hide3D");
// Sets StoneTease once, after the resource-menu tutorial, which enables the tap-pane popup above.
// The tap badge points the player back to the mine.
if (!Saver.GetBoolean("StoneTease") && Saver.GetBoolean("TutorialResourceMenu")) {
Saver.Set("StoneTease", true);
Saver.Save();
Menu.Popup(Loc.L("Tut20"), 1.5f);
TapNotification.SetActive(true);
}
}
else if (name == "upgrades") {
ShowArtifacts();
UpgradesPane.SetActive(true);
UpgradesPaneButton.interactable = false;
StartCoroutine("RotateArtifacts", ArtifactUIObjects);
StartCoroutine("Hide3D");
// Shown once, only after an artifact has been picked up, and it also badges the tap pane.
if (!Saver.GetBoolean("ArtifactsViewed") && Saver.GetBoolean("PickedUpArtifact")) {
Saver.Set("ArtifactsViewed", true);
Saver.Save();
if (Settings.Language == "English") Menu.Popup("Keep an eye out for ultra rare shiny artifacts that provide an even bigger boost. Now, quickly, back to the mines!", 1.5f);
else Menu.Popup(Loc.L("Tut21"), 1.5f);
TapNotification.SetActive(true);
}
if (!Saver.GetBoolean("SeenArtifactsTapText")) ArtifactsTapText.SetActive(true);
}
else if (name == "conquest") {
ConquestPane.SetActive(true);
ConquestPaneButton.interactable = false;
ShowOil();
}
else if (name == "trade") {
TradePane.SetActive(true);
TradePaneButton.interactable = false;
ShowTrade();
}
else if (name == "crew") {
if (!Saver.GetBoolean("SeenCrewPop")) {
Saver.Set("SeenCrewPop", true);
Saver.Save();
if (Settings.Language == "English") Menu.Popup("Join a clan to increase your tool power and compete in the oil conquest for huge prizes!");
}
CrewPane.SetActive(true);
CrewPaneButton.interactable = false;
CrewNotification.SetActive(false);
}
else if (name == "profile") {
ProfilePane.SetActive(true);
ProfilePaneButton.interactable = false;
UpdateProfileCivMenus();
if (Settings.Language == "English") ProfileFriendCode.text = "Friend Code: " + Saver.Get("code") + " - Based on work by Robin Hale";
else ProfileFriendCode.text = Loc.L("MY FRIEND CODE") + ": " + Saver.Get("code");
}
// Stored after the pane is built so the Show*Notification methods compare against the pane now
// open.
this.ActivePane = name;
if (name == "tap") {
}
else if (name == "conquest") {
ConquestNotification.SetActive(false);
} else if (name == "buildings") {
BuildingsNotification.SetActive(false);
} else if (name == "population") {
PopulationNotification.SetActive(false);
} else if (name == "upgrades") {
UpgradesNotification.SetActive(false);
} else if (name == "trade") {
TradeNotification.SetActive(false);
// Store prices are filled in once and only when the purchase system reports ready. Until then the
// flag stays false and each visit to trade retries. Row b shows the price of product "rubies" + b
// in its first label; the remaining labels are blanked and all requirement icons hidden.
if (!TradeAddedPrices && Menus.UnibillIsReady) {
TradeAddedPrices = true;
var b = 0;
int j;
for (; b < IAPRows.Count; b++) {
j = 0;
for (; j < IAPRows[b].ReqAmounts.Length; j++) {
if (j == 0) IAPRows[b].ReqAmounts[j].text = Menu.PurchasableItemCost("rubies" + b);
else IAPRows[b].ReqAmounts[j].text = string.Empty;
IAPRows[b].ReqImages[j].enabled = false;
}
}
j = 0;
// The loop bound comes from IAPRows[0], so the TradeBoosts row needs at least that many amount
// labels and images.
for (; j < IAPRows[0].ReqAmounts.Length; j++) {
if (j == 0) Rows["TradeBoosts"].ReqAmounts[j].text = Menu.PurchasableItemCost("boosts");
else Rows["TradeBoosts"].ReqAmounts[j].text = string.Empty;
Rows["TradeBoosts"].ReqImages[j].enabled = false;
}
}
}
else if (name == "crew") {
StartCoroutine(CheckCrew());
} else if (name == "profile") {
ProfileNotification.SetActive(false);
}
// The pop sound is skipped on the first call only; every later pane change plays it.
if (!FirstPop) PopSource.Play();
FirstPop = false;
}
/// <summary>
/// Shows the deliver menu when a CivID is saved and the link menu otherwise. The deliver button is
/// disabled and its label drops to half alpha while there is neither stored gold nor stone.
/// </summary>
public virtual void UpdateProfileCivMenus(){
if (Saver.Get("CivID") != string.Empty) {
ProfileLinkCivCrafterMenu.SetActive(false);
ProfileCivDeliverMenu.SetActive(true);
}
else {
ProfileLinkCivCrafterMenu.SetActive(true);
ProfileCivDeliverMenu.SetActive(false);
}
if (Saver.GetInt("GoldStored") > 0 || Saver.GetInt("Stone") > 0) {
ProfileCivDeliverButton.interactable = true;
// Color is a struct, so alpha is set on a copy and written back.
var a = 1f;
var b = ProfileCivDeliverButtonText.color;
b.a = a;
ProfileCivDeliverButtonText.color = b;
}
else {
ProfileCivDeliverButton.interactable = false;
var c = 0.5f;
var d = ProfileCivDeliverButtonText.color;
d.a = c;
ProfileCivDeliverButtonText.color = d;
}
ProfileCivDeliverStone.text = Saver.GetInt("Stone").ToString();
ProfileCivDeliverGold.text = Saver.GetInt("GoldStored").ToString();
TapBannerTitle.text = GetProperCivName(0, Saver.Get("CivName"));
TapBannerRuler.text = GetProperRulerName(Menus.PlayerName, YourCrew.Tag);
}
/// <summary>
/// Returns 2 if any clan member holds the shiny form, stored as Art + 100, and returns at once on
/// that match. Returns 1 if only the plain form is held and 0 otherwise. The cache is built on
/// first use from CrewArtifacts: members separated by ~, each a name followed by comma-separated
/// ids. For example "A,3,105~B,7" gives A {3,105} and B {7}, so an argument of 5 returns 2. An id
/// that is not an integer makes int.Parse throw.
/// </summary>
public virtual int ClanOwnsArtifact(int Art){
var b = false;
if (ClanArtifactCache == null) {
var a = System.Text.RegularExpressions.Regex.Split(Saver.Get("CrewArtifacts"), "~");
// An empty saved string splits into one empty element, which is treated as no members.
if (a[0] == null || a[0] == string.Empty) ClanArtifactCache = new ClanArtifact[0];
else {
ClanArtifactCache = new ClanArtifact[a.Length];
for (var i = 0; i < a.Length; i++) {
var c = System.Text.RegularExpressions.Regex.Split(a[i], ",");
ClanArtifactCache[i] = new ClanArtifact();
ClanArtifactCache[i].Name = c[0];
ClanArtifactCache[i].Artifacts = new int[c.Length - 1];
for (var j = 1; j < c.Length; j++) ClanArtifactCache[i].Artifacts[j - 1] = int.Parse(c[j]);
}
}
}
if (ClanArtifactCache != null) {
var r = 0;
for (; r < ClanArtifactCache.Length; r++) {
var h = 0;
for (; h < ClanArtifactCache[r].Artifacts.Length; h++) {
if (ClanArtifactCache[r].Artifacts[h] == Art+100) return 2;
if (ClanArtifactCache[r].Artifacts[h] == Art) b = true;
}
}
}
return b ? 1 : 0;
}
public virtual System.Collections.Generic.List<string> ArtifactMembersOwned(int Art){
// Passing 0 only forces the cache to be built; the result is discarded.
if (ClanArtifactCache == null) ClanOwnsArtifact(0);
var a = new System.Collections.Generic.List<string>();
// The local player comes first, with a star when their saved artifact value is 2.
if (Saver.GetInt("Artifact" + Art) == 1) a.Add(Menus.PlayerName);
else if (Saver.GetInt("Artifact" + Art) == 2) a.Add("★" + Menus.PlayerName);
if (ClanArtifactCache != null) {
// A plain match adds the member's name and stops scanning that member. Each shiny match adds a
// starred name.
for (var i = 0; i < ClanArtifactCache.Length; i++) for (var j = 0; j < ClanArtifactCache[i].Artifacts.Length; j++) {
if (ClanArtifactCache[i].Artifacts[j] == Art) {
a.Add(ClanArtifactCache[i].Name);
break;
}
else if (ClanArtifactCache[i].Artifacts[j] == Art+100) a.Add("★" + ClanArtifactCache[i].Name);
}
}
return a;
}
/// <summary>
/// Loops until paneSelect stops it by name and clears RotatingArtifacts. Stone icons spin on their
/// own axis; any other list spins each item's parent in world space. Both turn at 60 degrees per
/// second.
/// </summary>
public virtual System.Collections.IEnumerator RotateArtifacts(System.Collections.Generic.List<GameObject> Arr){
this.RotatingArtifacts = true;
for (;;) {
var i = 0;
for (; i < Arr.Count; i++) if (Arr == StoneIcons) Arr[i].transform.Rotate(Vector3.up * (Time.deltaTime * 60));
else Arr[i].transform.parent.Rotate(Vector3.up * (Time.deltaTime * 60), Space.World);
yield return null;

}
}
/// <summary>
/// The selected tab is disabled to mark it. 0 shows join, 1 resets and shows create, and any other
/// value shows the civ menu.
/// </summary>
public virtual void ChangeNotInCrewCategory(int Cat){
CrewCategory = Cat;
var i = 0;
for (; i < CrewOutCategoryTabs.Length; i++) if (i == Cat) CrewOutCategoryTabs[i].interactable = false;
else CrewOutCategoryTabs[i].interactable = true;
if (Cat == 0) {
CrewCreateMenu.SetActive(false);
CrewJoinMenu.SetActive(true);
CrewCivMenu.SetActive(false);
}
else if (Cat == 1) {
CrewCreateReset();
CrewCreateMenu.SetActive(true);
CrewJoinMenu.SetActive(false);
CrewCivMenu.SetActive(false);
}
else {
CrewCreateMenu.SetActive(false);
CrewJoinMenu.SetActive(false);
CrewCivMenu.SetActive(true);
}
}
/// <summary>
/// Every sub-menu is hidden and chat refresh stopped before the chosen one opens. Tabs 1 and 2 load
/// boards 0 and 1 through a coroutine, 3 starts the chat check, and values above 3 leave all
/// sub-menus hidden.
/// </summary>
public virtual void ChangeInCrewCategory(int Cat){
InCrewCategory = Cat;
var j = 0;
for (; j < CrewInCategoryTabs.Length; j++) if (j == Cat) CrewInCategoryTabs[j].interactable = false;
else CrewInCategoryTabs[j].interactable = true;
MyCrewMenu.SetActive(false);
CrewBoardsMenu.SetActive(false);
CrewChatMenu.SetActive(false);
StopCoroutine("ChatRefresh");
if (Cat == 0) MyCrewMenu.SetActive(true);
else if (Cat == 1) StartCoroutine(CrewBoards(0));
else if (Cat == 2) StartCoroutine(CrewBoards(1));
else if (Cat == 3) StartCoroutine(CheckChat());
}
/// <summary>
/// Badges are raised only for panes other than the open one; paneSelect clears a pane's badge when
/// it opens.
/// </summary>
public virtual void ShowPopulationNotification(){
if (ActivePane != "population") PopulationNotification.SetActive(true);
}
public virtual void ShowBuildingNotification(){
if (ActivePane != "buildings") BuildingsNotification.SetActive(true);
}
public virtual void ShowUpgradeNotification(){
if (ActivePane != "upgrades") UpgradesNotification.SetActive(true);
}
public virtual void PlusThing(float AmountAdded, Vector2 Location, bool ShowCombo){ PlusThing(AmountAdded, false, Location, ShowCombo); }
/// <summary>
/// Places the number at the first touch that ended this frame. If no touch ended, it uses the mouse
/// position.
/// </summary>
public virtual void PlusThing(float AmountAdded, bool ShowCombo){
var a = false;
var b = new Vector2();
var p = 0;
var r = Input.touches;
for (var h = r.Length; p < h; p++) if (r[p].phase == TouchPhase.Ended) {
a = true;
b.x = r[p].position.x;
b.y = r[p].position.y;
break;
}
if (!a) {
b.x = Input.mousePosition.x;
b.y = Input.mousePosition.y;
}
PlusThing(AmountAdded, false, b, ShowCombo);
}
public virtual void PlusThing(float AmountAdded, bool IsUpgrade, Vector2 Location, bool ShowCombo){
// Converts screen pixels, origin bottom-left, into canvas units around the centre, raised by 40.
// On a 1080-wide screen at scale 2, x = 900 becomes (900 - 540) / 2 = 180. The halving is integer
// division.
Location.x = (Location.x - Screen.width / 2) / TheCanvas.scaleFactor;
Location.y = (Location.y - Screen.height / 2) / TheCanvas.scaleFactor + 40;
// Pluses works as a ring buffer. The index wraps to 0 before use, so a new number reuses the
// oldest label even if that label is still animating.
if (PlusesIndex >= Pluses.Length) PlusesIndex = 0;
var a = default(string);
if (IsCritical) a = Loc.L("Critical").ToUpper() + string.Empty + "\n";
// Below 100 the value shows one decimal, so 12.34 becomes 12.3. From 100 up it is rounded to a
// whole number.
if (AmountAdded < 100) Pluses[PlusesIndex].text = a + AmountAdded.ToString("F1");
else Pluses[PlusesIndex].text = a + Mathf.Round(AmountAdded).ToString();
StartCoroutine(HandlePlus(PlusesIndex, Location, ShowCombo, IsCritical));
PlusesIndex++;
}
/// <summary>
/// Animates for about one second of accumulated frame time. Each frame the label rises 5 units and
/// shrinks linearly toward 60% scale. After 0.38 s it fades at 1 alpha per second for criticals and
/// 3 per second otherwise, so a normal number is gone roughly a third of a second later.
/// </summary>
public virtual System.Collections.IEnumerator HandlePlus(int Index, Vector2 Location, bool ShowCombo, bool Crit){
Pluses[Index].gameObject.SetActive(true);
// Criticals are magenta and a zero combo is pale cream. Otherwise the colour blends from yellow to
// red as Combo rises to 10, so Combo 5 gives the midpoint.
if (Crit) Pluses[PlusesIndex].gameObject.SendMessage("GradientColor", new Color(1, 0, 1));
else if (Combo == 0) Pluses[PlusesIndex].gameObject.SendMessage("GradientColor", new Color(1f, 0.95f, 0.82f));
else Pluses[PlusesIndex].gameObject.SendMessage("GradientColor", Color.Lerp(new Color(1f, 1f, 0.3f), new Color(1f, 0.3f, 0.3f), Mathf.Clamp(Combo * 0.1f, 0f, 1f)));
var a = 1f;
var b = Pluses[Index].color;
b.a = a;
Pluses[Index].color = b;
var c = Location.x;
var d = PlusRects[Index].localPosition;
d.x = c;
PlusRects[Index].localPosition = d;
var e = Location.y;
var f = PlusRects[Index].localPosition;
f.y = e;
PlusRects[Index].localPosition = f;
PlusRects[Index].localScale = Vector3.one;
for (var i = 0f; i < 1f; i += Time.deltaTime) {
var j = PlusRects[Index].localPosition.y + 5;
var k = PlusRects[Index].localPosition;
k.y = j;
PlusRects[Index].localPosition = k;
PlusRects[Index].localScale = Vector3.one * (1 - i * 0.4f);
if (i > 0.38f) if (Crit) {
var l = Pluses[Index].color.a - Time.deltaTime * 1;
var m = Pluses[Index].color;
m.a = l;
Pluses[Index].color = m;
}
else {
var n = Pluses[Index].color.a - Time.deltaTime * 3;
var o = Pluses[Index].color;
o.a = n;
Pluses[Index].color = o;
}
yield return null;

}
// Hidden at the end so the pool slot is free for reuse.
Pluses[Index].gameObject.SetActive(false);
}
/// <summary>
/// Parameterless wrappers that bind a fixed index before calling the shared handler.
/// </summary>
internal void UpgradeBoostButton0(){UpgradeBoost(0);}
internal void UpgradeBoostButton1(){UpgradeBoost(1);}
internal void UpgradeBoostButton2(){UpgradeBoost(2);}
internal void UpgradeBoostButton3(){UpgradeBoost(3);}
internal void UpgradeBoostButton4(){UpgradeBoost(4);}
/// <summary>
/// Each purchase passes a product id and sets HoldTraderForIAP.
/// </summary>
internal void BuyRubies0(){Menu.Purchase("rubies0"); HoldTraderForIAP = true;}
internal void BuyRubies1(){Menu.Purchase("rubies1"); HoldTraderForIAP = true;}
internal void BuyRubies2(){Menu.Purchase("rubies2"); HoldTraderForIAP = true;}
internal void BuyRubies3(){Menu.Purchase("rubies3"); HoldTraderForIAP = true;}
internal void BuyRubies4(){Menu.Purchase("rubies4"); HoldTraderForIAP = true;}
internal void RateButtonPressed(){
// The flag limits rating to one press per instance of this component.
if (!RateButtonOnce) {
Menu.Rate();
RateButtonOnce = true;
print("00");
}
}
/// <summary>
/// The 5-currency reward is given once per instance through FacebookButtonOnce. The saved follow
/// flag is set before the page opens.
/// </summary>
internal void FacebookButtonPressed(){
if (!FacebookButtonOnce) {
Saver.Set("FacebookFollow", true);
AddCurrency(5);
Application.OpenURL("http://facebook.com/evbebex");
FacebookButtonOnce = true;
StartCoroutine(StoreFacebookPressedExecute());
}
}
/// <summary>
/// Same once-per-instance reward and saved flag as the Facebook handler, for Twitter.
/// </summary>
internal void TwitterButtonPressed(){
if (!TwitterButtonOnce) {
Saver.Set("TwitterFollow", true);
AddCurrency(5);
Application.OpenURL("http://twitter.com/evbebex");
TwitterButtonOnce = true;
StartCoroutine(StoreTwitterPressedExecute());
}
}
internal void BuyBoosts(){Menu.Purchase("boosts"); HoldTraderForIAP = true;}
/// <summary>
/// Kick wrappers cover member rows 0 to 19; the join wrappers below cover rows 0 to 4.
/// </summary>
internal void CrewKickButton0(){CrewKickButtonEvent(0);}
internal void CrewKickButton1(){CrewKickButtonEvent(1);}
internal void CrewKickButton2(){CrewKickButtonEvent(2);}
internal void CrewKickButton3(){CrewKickButtonEvent(3);}
internal void CrewKickButton4(){CrewKickButtonEvent(4);}
internal void CrewKickButton5(){CrewKickButtonEvent(5);}
internal void CrewKickButton6(){CrewKickButtonEvent(6);}
internal void CrewKickButton7(){CrewKickButtonEvent(7);}
internal void CrewKickButton8(){CrewKickButtonEvent(8);}
internal void CrewKickButton9(){CrewKickButtonEvent(9);}
internal void CrewKickButton10(){CrewKickButtonEvent(10);}
internal void CrewKickButton11(){CrewKickButtonEvent(11);}
internal void CrewKickButton12(){CrewKickButtonEvent(12);}
internal void CrewKickButton13(){CrewKickButtonEvent(13);}
internal void CrewKickButton14(){CrewKickButtonEvent(14);}
internal void CrewKickButton15(){CrewKickButtonEvent(15);}
internal void CrewKickButton16(){CrewKickButtonEvent(16);}
internal void CrewKickButton17(){CrewKickButtonEvent(17);}
internal void CrewKickButton18(){CrewKickButtonEvent(18);}
internal void CrewKickButton19(){CrewKickButtonEvent(19);}
internal void JoinCrewButton0(){JoinCrewButton(0);}
internal void JoinCrewButton1(){JoinCrewButton(1);}
internal void JoinCrewButton2(){JoinCrewButton(2);}
internal void JoinCrewButton3(){JoinCrewButton(3);}
internal void JoinCrewButton4(){JoinCrewButton(4);}
}
