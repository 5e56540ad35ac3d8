// Stand-in for the Unity engine's services: PlayerPrefs (kept in a text file), WWW and WWWForm (real HTTP,
// pointed at this machine by GAME_SERVER), Application, Debug, Resources, Social, and the namespaces
// UnityEngine.SceneManagement and UnityEngine.Networking that the scripts name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// Values live in memory; Save writes them to the file, one "key<TAB>value" line each, with backslash,
	// tab and line breaks escaped. The file is GAME_PREFS (default "game.prefs" here).
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string path;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null) Reopen();
				return values;
			}
		}

		// Reads the values from the file; Save writes there.
		internal static void Reopen()
		{
			string setting = Environment.GetEnvironmentVariable("GAME_PREFS");
			path = string.IsNullOrEmpty(setting) ? "game.prefs" : setting;
			values = new Dictionary<string, string>();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 2) values[Unescape(parts[0])] = Unescape(parts[1]);
			}
		}

		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in Values)
				text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
			string folder = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(folder);
			File.WriteAllText(path, text.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length)
				{
					b.Append(s[i]);
					continue;
				}
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static void SetString(string key, string value) { Values[key] = value; }

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
	}

	// A GET (or, with a form, a form-urlencoded POST) that starts when it is made. GAME_SERVER (e.g.
	// http://127.0.0.1:8085) takes the place of the scheme, host and port of the URL; without it nothing is
	// sent and the request fails as on a phone without a network. Reading a result waits for the reply,
	// 10 seconds at most. A refused connection or an HTTP error status gives a non-null error.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

		readonly Task<Reply> request;
		Reply reply;

		class Reply
		{
			public byte[] bytes = new byte[0];
			public string error;
		}

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server))
			{
				reply = new Reply { error = "Cannot connect to destination host" };
				return;
			}
			request = Send(url, form, server);
		}

		static async Task<Reply> Send(string url, WWWForm form, string server)
		{
			Reply result = new Reply();
			try
			{
				Uri target = new Uri(server);
				UriBuilder address = new UriBuilder(new Uri(url)) { Scheme = target.Scheme, Host = target.Host, Port = target.Port };
				HttpResponseMessage response = form == null
					? await client.GetAsync(address.Uri)
					: await client.PostAsync(address.Uri, new FormUrlEncodedContent(form.fields));
				result.bytes = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) result.error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (TaskCanceledException)
			{
				result.error = "timeout";
			}
			catch (Exception e)
			{
				result.error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			return result;
		}

		internal void Wait()
		{
			if (reply != null) return;
			reply = request.Result;
		}

		public string text
		{
			get
			{
				Wait();
				return Encoding.UTF8.GetString(reply.bytes);
			}
		}

		public string error
		{
			get
			{
				Wait();
				return reply.error;
			}
		}
	}

	public static class Application
	{
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	// Each line goes to standard output, line breaks inside shown as "\n".
	public static class Debug
	{
		// A release build.
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write("Debug: ", message); }

		public static void LogWarning(object message) { Write("Warning: ", message); }

		public static void LogError(object message) { Write("Error: ", message); }

		static void Write(string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(kind + text.Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n"));
		}
	}

	// There are no asset files: a load gives a blank placeholder of the asked type named after the path,
	// the same one for the same path.
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Reset() { loaded.Clear(); }

		// The scripts load textures by path alone.
		public static Object Load(string path) { return Load(path, typeof(Texture2D)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object asset;
			if (!loaded.TryGetValue(key, out asset))
			{
				asset = (Object)Engine.Create(systemTypeInstance);
				asset.name = path;
				loaded[key] = asset;
			}
			return asset;
		}
	}

	// Leaderboards and achievements: no service is reached. Each call is written as a line, and its
	// callback told it succeeded.
	public static class Social
	{
		internal static void Record(string call)
		{
			Console.WriteLine("Social: " + call);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Record("ReportScore " + score + " " + board);
			if (callback != null) callback(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Record("ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
			if (callback != null) callback(true);
		}

		public static void ShowLeaderboardUI() { Record("ShowLeaderboardUI"); }

		public static void ShowAchievementsUI() { Record("ShowAchievementsUI"); }
	}
}

namespace UnityEngine.SceneManagement
{
	// Named by a using directive of the scripts; none of its members is called.
	public static class SceneManager { }
}

namespace UnityEngine.Networking
{
	// Named by a using directive of the scripts; none of its members is called.
	public class UnityWebRequest { }
}
