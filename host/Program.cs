// The start: `dotnet run --project host`, then type lines (tap [X Y], press Method [argument], type Field text,
// wait S, quit). Settings come from the environment: GAME_SERVER and GAME_PREFS (see README.md).
using System;

static class Program
{
	static void Main()
	{
		var player = new Player(Scene.Build());
		foreach (var change in player.Changes())
			Console.WriteLine(change);
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			foreach (var change in player.Do(line))
				Console.WriteLine(change);
		// The engine writes the save to disk when the app quits.
		UnityEngine.PlayerPrefs.Save();
	}
}
