using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's save ("Prefs"), kept in the engine's PlayerPrefs. Every value is held as its
/// invariant-culture text, so a value written as one type can be read back as another: "Currency"
/// written as an int is read with GetDouble, "delayMult" written as a float
/// is read with GetInt. A key never set reads as "", 0 or false. Save writes the values to disk.
/// </summary>
public static class Saver
{
	public static void Set(string Key, object Value)
	{
		PlayerPrefs.SetString(Key, Convert.ToString(Value, CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// Keeps the whole part, as an (int) cast does: callers that want rounding round first.
	/// </summary>
	public static void SetInt(string Key, double Value)
	{
		Set(Key, (int)Value);
	}

	public static string Get(string Key)
	{
		return PlayerPrefs.GetString(Key, string.Empty);
	}

	/// <summary>
	/// A text with a fraction keeps its whole part, so "1.5" reads as 1.
	/// </summary>
	public static int GetInt(string Key)
	{
		return (int)GetDouble(Key);
	}

	public static float GetFloat(string Key)
	{
		return (float)GetDouble(Key);
	}

	public static double GetDouble(string Key)
	{
		double Value;
		if (double.TryParse(Get(Key), NumberStyles.Float, CultureInfo.InvariantCulture, out Value)) return Value;
		return 0;
	}

	public static bool GetBoolean(string Key)
	{
		bool Value;
		return bool.TryParse(Get(Key), out Value) && Value;
	}

	/// <summary>
	/// Reads a date written by DateTime.ToString() on this device (current culture) or the literal
	/// "01/01/2011 01:01:01". A key never set gives that same 2011 date, recent enough that the
	/// seconds since it fit in an int.
	/// </summary>
	public static DateTime GetDate(string Key)
	{
		DateTime Date;
		if (DateTime.TryParse(Get(Key), out Date)) return Date;
		if (DateTime.TryParse(Get(Key), CultureInfo.InvariantCulture, DateTimeStyles.None, out Date)) return Date;
		return new DateTime(2011, 1, 1, 1, 1, 1);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
