using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Texts by key. Only texts the game's English code shows are held; a key with no text gives the
/// key itself followed by its values. Values fill the placeholders "{0}", "{1}", ... in order.
/// </summary>
public static class Loc
{
	/// <summary>
	/// "StoneSuffix" holds no words of its own: in English a stone's name is shown as it was given.
	/// </summary>
	static Dictionary<string, string> Texts = new Dictionary<string, string> {
		{ "LanguageInitials", "en" },
		{ "StoneSuffix", "{0}" }
	};

	public static string L(string Key, params string[] Values)
	{
		if (!Texts.ContainsKey(Key)) return string.Join(" ", Values.Prepend(Key));
		string Text = Get(Key);
		for (int i = 0; i < Values.Length; i++)
		{
			Text = Text.Replace("{" + i + "}", Values[i]);
		}
		return Text;
	}

	public static string Get(string Key)
	{
		string Text;
		if (Texts.TryGetValue(Key, out Text)) return Text;
		return Key;
	}

	public static string ReplaceValue(string Text, string Value)
	{
		return Text.Replace("{0}", Value);
	}
}
