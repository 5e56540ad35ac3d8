// Test helpers: a game started through the start's own set-up (Scene.Build, Player), and the game server
// stand-in started on a free port of this machine.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
	public Game Game;
	public Player Player;
	public string Prefs;
	/// <summary>What the game printed (Debug, OpenURL, Social lines).</summary>
	public StringWriter Output = new StringWriter();
	/// <summary>What the screen showed once the game had started.</summary>
	public List<string> Launched;

	/// <summary>A first launch: an empty save.</summary>
	public static Play Fresh()
	{
		return Launch(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs"));
	}

	/// <summary>A second launch on the save that this game wrote.</summary>
	public Play Again()
	{
		PlayerPrefs.Save();
		return Launch(Prefs);
	}

	static Play Launch(string prefs)
	{
		var play = new Play { Prefs = prefs };
		Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
		Console.SetOut(play.Output);
		play.Game = Scene.Build();
		play.Player = new Player(play.Game);
		play.Launched = play.Player.Changes();
		return play;
	}

	/// <summary>A private field of the game, as its own code reads it.</summary>
	public object Field(string name)
	{
		return typeof(Game).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
	}

	/// <summary>Does the typed lines and returns all that changed on the screen.</summary>
	public List<string> Do(params string[] lines)
	{
		var changes = new List<string>();
		foreach (var line in lines)
			changes.AddRange(Player.Do(line));
		return changes;
	}

	/// <summary>Answers the first-launch popups: the player's name and the civ's name.</summary>
	public void Named(string player, string civ)
	{
		Do("wait 2", "press PopupYes", "type PopupNameEntry " + player, "wait 2", "press PopupYes",
			"wait 2", "press PopupYes", "type PopupNameEntry " + civ, "wait 2", "press PopupYes", "wait 2");
	}
}

/// <summary>The game server stand-in, one process for a test class, reached through GAME_SERVER.</summary>
public sealed class ServerFixture : IDisposable
{
	readonly Process server;

	public ServerFixture()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		server = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\" " + port)
			{ RedirectStandardOutput = true, UseShellExecute = false });
		while (!server.StandardOutput.ReadLine().StartsWith("listening")) { }
		server.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
	}

	static readonly HttpClient Http = new HttpClient();

	/// <summary>What another device posts to the server, as the game posts it (a PHP page, or an admin path).</summary>
	public static string Post(string path, params string[] fields)
	{
		var form = new Dictionary<string, string>();
		for (int i = 0; i < fields.Length; i += 2)
			form[fields[i]] = fields[i + 1];
		var url = Environment.GetEnvironmentVariable("GAME_SERVER") + (path.StartsWith("/") ? path : "/" + path);
		return Http.PostAsync(url, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", null);
		server.Kill();
	}
}
