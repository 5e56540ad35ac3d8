using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The splash screen's verified-time state. While not Verified (as at start), the game's time is
/// the device clock; once verified, it is TheTime plus the time played since.
/// </summary>
public static class Splash
{
	public static bool Verified = false;
	public static bool VerifyKillSwitch = false;
	public static DateTime TheTime;
	public static bool PlayOffline = false;

	/// <summary>
	/// The splash screen's check, before the game scene loads: the server's time ("1:unix seconds", the
	/// request Game.OnApplicationPause repeats on resume) verifies the game's time; without it the game
	/// plays offline.
	/// </summary>
	public static IEnumerator Verify()
	{
		WWW request = new WWW("http://server.example/System/" + App.SystemName + "/firstScriptAndroid.php?" + Settings.DeviceID);
		yield return request;
		string[] parts = string.IsNullOrEmpty(request.error) ? request.text.Split(':') : new string[0];
		int serverSeconds = 0;
		Verified = parts.Length == 2 && parts[0] == "1" && int.TryParse(parts[1], out serverSeconds);
		PlayOffline = !Verified;
		TheTime = new DateTime(1970, 1, 1).AddSeconds(serverSeconds);
		Game.ReVerifySubtraction = (int)Time.time;
	}
}
