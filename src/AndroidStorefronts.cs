/// <summary>
/// The Android store the game was installed from; links go to Google Play or else to Amazon.
/// </summary>
public enum AndroidStorefronts
{
	Google,
	Amazon
}
