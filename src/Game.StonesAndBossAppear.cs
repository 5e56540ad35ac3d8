/*
 * Runs four coroutines. Two exchange colon-separated replies with a remote server: one claims a
 * name for the resource at ResourceBeingNamed, the other fetches names for a range of resources,
 * and both store the results through StoreResource and Saver. The third handles the player's
 * death: it counts the play, clears the dug blocks and moves the player back up. The fourth plays
 * the boss intro animation and sets AllowBossAttack only once it has finished. GetStoneInfo clears
 * GettingResources whether or not its request succeeds.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public partial class Game : MonoBehaviour{ 
/// <summary>
/// The server uses one-based IDs, so index 4 is sent as "5". A reply of exactly "1" records the
/// player as the owner. A reply of "-1" with at least three more colon-separated parts means
/// someone else named it first, and that owner's data is stored instead. Any other reply, or a
/// transport error, only shows a popup.
/// </summary>
private IEnumerator <WWW> SendResource ( string ResourceName ){
 WWWForm form = new WWWForm ();
 form.AddField("DeviceID", Settings.DeviceID );
 form.AddField("PlayerName", (Menus.NEscapeURL(Menus.PlayerName)));
 form.AddField( "ResourceName" , Menus.NEscapeURL(ResourceName ));
 form.AddField( "ResourceID" , (this.ResourceBeingNamed + 1).ToString() );
 // The nested hash combines the device ID, the one-based ID and the escaped player and resource
 // names with fixed strings into one value.
 form.AddField( "scra" , Menus.Hash(Menus.Hash(Settings.DeviceID + "SALT_1" 
 + (this.ResourceBeingNamed + 1)) + "SALT_2" + Menus.Hash("SALT_3" + Menus.NEscapeURL(Menus.PlayerName) + "SALT_4" + Menus.NEscapeURL(ResourceName))) );
var www = new WWW ("http://game-server.example/System/CivMiner/SetResource.php" , form );
 yield return www;

 if (String.IsNullOrEmpty(www.error)) {
 // The split is used only by the "-1" branch, which reads parts 1 to 3 as player, name and time.
 var scores = Regex.Split(www.text, ":");
 if (www.text == "1")
 {
 Saver.Set("NamedAStone", true);
// The local time is stored here, while the other branch stores the time string the server sent.
StoreResource(this.ResourceBeingNamed, Menus.PlayerName, ResourceName , DateTime.Now.ToString());
AddToOwnedResources(this.ResourceBeingNamed);
 Menu.Achievement("awardName", 100);
 }
 else if ( scores.Length >= 4 && scores[0] == "-1" ){
Menu.Popup("Oh no, someone named this resource while you were typing. Try to get to the next one quickly!", 1.5f);
StoreResource(this.ResourceBeingNamed, Menus.NUnEscapeURL(scores[1]) , Menus.NUnEscapeURL(scores[2]) , scores[3] );
AddToOwnedResources(this.ResourceBeingNamed);
 }
 else
{ if  (Settings.Language == "English"){
 Menu.Popup("A server error occured. Please restart the game and recollect the stone if you would like to name it"); }
 else
{
 Menu.Popup( Loc.L("Error") + ". " + Loc.L("TryLater")  + "." );
}
}
 }
 else
{
 if ( Settings.Language == "English" ) {
 Menu.Popup("A server error occured. Please restart the game and recollect the stone if you would like to name it");
}
 else
 {
 Menu.Popup( Loc.L("Error") + ". " + Loc.L("TryLater")  + "." );
 }
} 
}

 /// <summary>
 /// The inclusive range is sent as one-based IDs: indices 3..5 become "4,5,6". A reply starting "1"
 /// has the world discovered count in part 1. Each later part has five semicolon-separated fields:
 /// ID, a skipped field, player, name and time. Records with any other field count are ignored, and
 /// a non-numeric ID makes int.Parse throw.
 /// </summary>
 private IEnumerator <WWW > GetStoneInfo (  int StartingPoint , int EndingPoint ) {
string ResourceIDs = string.Empty;
 for ( var i = StartingPoint; i <= EndingPoint; i++ ){
 if ( ResourceIDs != string.Empty ) {ResourceIDs += ","; }
ResourceIDs += (i+1).ToString();
 }
  print(ResourceIDs);
 WWWForm form = new WWWForm ();
 form.AddField("rIDs", ResourceIDs );
 var www = new WWW ("http://game-server.example/System/CivMiner/GetResources.php" , form );
 yield return www;

 if (String.IsNullOrEmpty(www.error)) {
 print(www.text);
 var scores = Regex.Split(www.text, ":");
 if ( scores.Length > 1 )
 {
 if ( scores[0] == "1" )
 {
 int discovered = 0;
 if ( int.TryParse(scores[1] , out discovered ) ) { Saver.Set("StoneDiscoveredWorld" , discovered ); }
 for ( var i = 2; i < scores.Length; i++ ){
 var rawscores = Regex.Split(scores[i], ";");
 if ( rawscores.Length == 5 ){
 StoreResource(int.Parse(rawscores[0])-1 , Menus.NUnEscapeURL(rawscores[2]), Menus.NUnEscapeURL(rawscores[3]) , rawscores[4] );
 }
 } 
 }
 }

 // After any successful request, every index in the range that still has no saved value gets "x".
 // The keys use zero-based indices.
 for ( var i = StartingPoint; i <= EndingPoint; i++ ){
 if ( Saver.Get(("Res" + i)) == string.Empty ) { Saver.Set(("Res" + i) , "x" ); } 
 }

Saver.Save();
 }
// This is cleared even after a failed request, so another fetch can start.
GettingResources = false;
}

 /// <summary>
 /// The red flash fades in while the Spinna coroutine runs, then fades out. The saved
 /// destroyed-block list and the targets are cleared before the player is repositioned, so the next
 /// attempt starts on fresh terrain.
 /// </summary>
 private IEnumerator <Coroutine> DeadSequence (  ){
YouDied = true;
 Saver.Set("PlaysOfLevel" + EffectiveLevel , Saver.GetInt("PlaysOfLevel" + EffectiveLevel) + 1);
 LastLevel = -1;
Saver.Save();
 if ( Saver.GetBoolean("PickedUpBoost") ) { TapPowerupsMenu.SetActive ( true ); }
TapDigMenu.SetActive(true);
TapBossMenu.SetActive(false);
StopCoroutine("Spinna");
StartCoroutine("Spinna");
yield return StartCoroutine(Menu.FadeColor(.5f , Color.red , .6f));
StopCoroutine("Spinna");
StartCoroutine(Menu.FadeColor(0f , Color.red , .2f));
DestroyedBlockList = new List<Vector3>();
TargetDictionary = new Dictionary<VoxPos, Voxel>();
Saver.Set("DestroyedBlockList" , string.Empty);
Saver.Save();
 foreach ( Transform singletarget in TargetSet ){
 // The mesh is destroyed explicitly, because an instance made through MeshFilter.mesh is not freed
 // when its GameObject is destroyed.
 Destroy(singletarget.GetComponent<MeshFilter>().mesh);
 Destroy (singletarget.gameObject);
}
 // The player is placed 30% of the way between the two level depths. For example, XBegin -100 and
 // XEnd -200 give YPos -130.
 var XBegin = -DepthForCompletingLevel(DepthLevel()-2);
 var XEnd = -DepthForCompletingLevel(DepthLevel()-1);
 var YPos = XBegin + ((XEnd - XBegin) * .3f);
 var hooPos = transform.position;
 hooPos.y = YPos;
transform.position = hooPos;
 if ( CanAffordNextUpgrade() ){
 Menu.Popup(Loc.L("ToolUpgradeReady"));
ShowPopulationNotification();
 }
 else if ( !Saver.GetBoolean("SeenDiedPopup") ) {
 Saver.Set("SeenDiedPopup" , true);
 if ( Settings.Language == "English" ){
 Menu.Popup("You were defeated! Collect some more rubies to upgrade your tool and take that boss down!");
 }
}
// The depth trackers restart from the new position, so Highest begins one unit above Deepest.
UsableDepth = this.transform.position.y - 2;
EndSpot = transform.position.y;
Deepest = (int)transform.position.y;
Highest = Deepest - 1;
AtBoss = false;
PreviousLevel = DepthLevel();
YouDied = false;
}

 /// <summary>
 /// The name index is DepthLevel()-2, floored at 0 and wrapped by the name count. Level 7 with 4
 /// names gives 5 % 4 = 1.
 /// </summary>
 private IEnumerator <YieldInstruction> BossAppear (  ){
BossMenu.SetActive(true);
var textAlpha = 1f;
var textColor = BossTitle.color;
textColor.a = textAlpha;
BossTitle.color = textColor;
var skullAlpha = 1f;
var skullColor = BossSkull.color;
skullColor.a = skullAlpha;
BossSkull.color = skullColor;
var nameAlpha = 1f;
var nameColor = BossName.color;
nameColor.a = nameAlpha;
BossName.color = nameColor;
 var NameIndex = Mathf.Clamp(DepthLevel()-2 , 0 , 999999);
NameIndex = NameIndex % BossNames.Names.Length;
BossName.text = BossNames.Names[NameIndex];
TapBossName.text = BossName.text;
BossNameRect = BossName.gameObject.GetComponent<RectTransform>();
StartCoroutine("BossNameSequenceGrow");
 // i rises by twice the frame time, so the slide and fade-in take about half a second.
 for ( var i = 0.0f; i < 1.0f; i += Time.deltaTime * 2.0f ){
 var xPos = Mathf.Lerp ( Screen.width , 0 , i);
var localPos = BossTitlePanel.localPosition;
localPos.x = xPos;
 BossTitlePanel.localPosition = localPos;
 var xPos2 = Mathf.Lerp ( -Screen.width , 0 , i);
var localPos2 = BossNameRect.localPosition;
localPos2.x = xPos2;
 BossNameRect.localPosition = localPos2;
 var alphaFade = Mathf.Lerp ( 0 , 1f , i);
var newColor = BossBox.color;
newColor.a = alphaFade;
 BossBox.color = newColor;
yield return null;
 }
 // The loop stops with i just under 1, so both panels are snapped to exactly 0.
 var xPos3 = 0;
 var localPos3 = BossTitlePanel.localPosition;
localPos3.x = xPos3;
 BossTitlePanel.localPosition = localPos3;
var xPos4 = 0;
 var localPos4 = BossNameRect.localPosition;
localPos4.x = xPos4;
 BossNameRect.localPosition = localPos4;
// The integer Random.Range excludes its upper bound, so every song index is valid.
BossMusic.clip = BossSongs[UnityEngine.Random.Range(0 , BossSongs.Length)];
BossMusic.Stop();
 if ( !Saver.GetBoolean("MuteIt") ){ BossMusic.Play(); }
BossMusic.volume = .85f;
 yield return StartCoroutine(Menu.FadeLight(.5f , 4f ));
StartCoroutine(Menu.FadeLight (0f , 3f ));
TapBossMenu.SetActive(true);
BossCount = 30;
 yield return new WaitForSeconds(1.5f);
 for ( var i =  0.0f; i < 1.0f; i += Time.deltaTime * 2.0f ){
 var alphaFade = Mathf.Lerp ( 1f , 0 , i);
 var newColor = BossTitle.color;
newColor.a = alphaFade;
 BossTitle.color = newColor;
 var alphaFade2 =  Mathf.Lerp ( 1f , 0 , i);
 var newColor2 = BossSkull.color;
newColor2.a = alphaFade2;
 BossSkull.color = newColor2;
 var alphaFade3 =  Mathf.Lerp ( 1f , 0 , i);
 var newColor3 = BossBox.color;
newColor3.a = alphaFade3;
 BossBox.color = newColor3;
 var alphaFade4 =  Mathf.Lerp ( 1f , 0 , i);
 var newColor4 = BossName.color;
newColor4.a = alphaFade4;
 BossName.color = newColor4;
yield return null;
 }
// This stops the growth animation started above before the menu is hidden.
StopCoroutine("BossNameSequenceGrow");
BossMenu.SetActive(false);
AllowBossAttack = true;
}
}
