using System;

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
}
