using System;

/// <summary>
/// The player's device settings. "English" uses the game's own English texts; any other language
/// goes through Loc.
/// </summary>
public static class Settings
{
	public static string Language = "English";

	/// <summary>
	/// Quality level 0 to 5; 4 or less takes the low-quality path. A phone of today runs at the top
	/// level.
	/// </summary>
	public static int Quality = 5;

	/// <summary>
	/// Screen dots per inch, at the baseline density of an Android phone.
	/// </summary>
	public static float DPI = 160f;

	/// <summary>
	/// Made once for this install and kept in the save; hex digits only, so it is safe in a URL.
	/// </summary>
	public static string DeviceID
	{
		get
		{
			if (Saver.Get("DeviceID") == string.Empty)
			{
				Saver.Set("DeviceID", Guid.NewGuid().ToString("N"));
				Saver.Save();
			}
			return Saver.Get("DeviceID");
		}
	}
}
