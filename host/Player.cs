// The player's hands: turns typed lines into touches, button presses, typing and waiting, and tells what
// the screen shows that changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Player
{
	public Game Game;
	readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
	readonly Dictionary<string, bool> open = new Dictionary<string, bool>();

	public Player(Game game)
	{
		Game = game;
	}

	/// <summary>Does one typed line and returns what changed on the screen.</summary>
	public List<string> Do(string line)
	{
		var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return new List<string>();
		switch (words[0])
		{
		case "tap":
			var at = words.Length >= 3
				? new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture))
				: new Vector2(Screen.width / 2f, Screen.height / 2f);
			Input.SetTouches(new Touch { phase = TouchPhase.Began, position = at });
			Engine.Frame();
			Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = at });
			Engine.Frame();
			break;
		case "press":
			Press(words[1], words.Length > 2 ? words[2] : null);
			Engine.Frame();
			break;
		case "type":
			Type(words[1], words.Length > 2 ? words[2] : "");
			Engine.Frame();
			break;
		case "wait":
			Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			break;
		case "pause":
		case "resume":
			Engine.Pause(words[0] == "pause");
			Engine.Frame();
			break;
		default:
			return new List<string> { "? tap [X Y] | press Method [argument] | type Field text | wait S | pause | resume | quit" };
		}
		return Changes();
	}

	void Press(string method, string argument)
	{
		foreach (var owner in new MonoBehaviour[] { Game, Game.GetComponent<Menus>() })
		{
			// The scene's buttons also call the game's internal click handlers (BuyRubies0, CrewKickButton0, ...).
			var m = owner.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.FirstOrDefault(x => x.Name == method && (x.IsPublic || x.IsAssembly) && x.GetParameters().Length == (argument == null ? 0 : 1));
			if (m == null)
				continue;
			var args = argument == null ? new object[0]
				: new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
			// A method that scene buttons call is pressed through them: a hidden or not interactable button does nothing.
			var buttons = Engine.Objects.SelectMany(o => o.GetComponents<Button>()).Where(b => b.onClick.Calls(owner, method, args)).ToList();
			if (buttons.Count > 0 && !buttons.Any(b => b.interactable && b.gameObject.activeInHierarchy))
			{
				Console.WriteLine(buttons[0].name + " is not interactable");
				return;
			}
			// A click handler's exception is logged and play goes on, as in Unity.
			try
			{
				var result = m.Invoke(owner, args);
				if (result is System.Collections.IEnumerator routine)
					owner.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Engine.Report(e);
			}
			return;
		}
		// A button that calls no method of Game or Menus (PlunderExitButton) is clicked by its field's name.
		var button = typeof(Game).GetField(method)?.GetValue(Game) as Button;
		if (button != null && argument == null)
		{
			if (button.interactable && button.gameObject.activeInHierarchy)
				button.onClick.Invoke();
			else
				Console.WriteLine(button.name + " is not interactable");
			return;
		}
		Console.WriteLine("no button calls " + method);
	}

	void Type(string field, string text)
	{
		var f = typeof(Game).GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		var input = f == null ? null : f.GetValue(Game) as InputField;
		if (input == null)
			Console.WriteLine("no input field " + field);
		else
			input.text = text;
	}

	/// <summary>The Texts whose text changed and the menus that opened or closed since the last call.</summary>
	public List<string> Changes()
	{
		var lines = new List<string>();
		foreach (var pair in Scene.Objects)
		{
			bool now = pair.Value != null && pair.Value.activeInHierarchy;
			bool before;
			if (open.TryGetValue(pair.Key, out before) && before != now)
				lines.Add((now ? "opened: " : "closed: ") + pair.Key);
			open[pair.Key] = now;
		}
		foreach (var go in Engine.Objects.ToList())
			foreach (var text in go.GetComponents<Text>())
			{
				string before;
				if (shown.TryGetValue(text, out before) ? before != text.text : !string.IsNullOrEmpty(text.text))
					lines.Add(go.name + ": " + text.text);
				shown[text] = text.text;
			}
		return lines;
	}
}
