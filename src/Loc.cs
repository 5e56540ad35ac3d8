using System.Collections.Generic;

/// <summary>
/// Texts by key. Only texts the game's English code shows are held; a key with no text gives the
/// key itself. Values fill the placeholders "{0}", "{1}", ... in order.
/// </summary>
public static class Loc
{
	/// <summary>
	/// A stone's name already ends in "stone" (Game.StoneNameParse), so in English the suffixed
	/// name is the name itself.
	/// </summary>
	static Dictionary<string, string> Texts = new Dictionary<string, string> {
		// The civ's banner title and its ruler (Game.GetProperCivName, Game.GetProperRulerName).
		{ "CivDescription_1", "The" },
		{ "CivDescription_2", "of" },
		{ "CivRuler_1", "Ruler" },
		// The buildings pane's first visit once a stone is found (Game.paneSelect).
		{ "Tut20", "Every stone you discover is kept here. Find them all! Now, back to the mines!" },
		// The popup once a CivCrafter civ is linked (Game.CivLinkCompleteText): the player's and the civ's name.
		{ "Tut3", "Your civ is linked! Welcome, {0} of {1}." },
		// The first launch asks whether to rename the civ it picked (Game.NamingComplete): the civ's name.
		{ "Tut2", "Your people live in the land of {0}. Would you like to give it a new name?" },
		// A crew invite code or a civ friend code that the server does not know (Game.SearchCrew, Game.CivLinkSubmitExecute).
		{ "NoCode", "That code was not found." },
		// Finding a stone someone has named (Game.ResourceOwned): the stone's name, who named it, the date.
		{ "FoundStone", "You found a new stone!" },
		{ "ResourceDiscovery", "It was named {0} by {1} on {2}." },
		{ "LanguageInitials", "en" },
		{ "StoneSuffix", "{0}" }
	};

	public static string L(string Key, params string[] Values)
	{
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
