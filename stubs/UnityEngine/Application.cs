// Stand-in for Unity's UnityEngine (application services): Application.OpenURL (printed and recorded), Debug (printed), ColorUtility, Resources/TextAsset (files beside the build), PlayerPrefs (saved to a file).
using System.Globalization;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary> OpenURL された URL (順に). </summary>
		public static readonly List<string> OpenedURLs = new List<string>();

		public static void OpenURL(string url)
		{
			// Unity opens the URL in a browser or app; here it is only printed and appended to
			// OpenedURLs.
			Console.WriteLine("OpenURL: " + url);
			OpenedURLs.Add(url);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class ColorUtility
	{
		/// <summary> "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA". </summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = default;
			// Unity also accepts a set of color names such as red; this stub returns false for any
			// string that does not start with '#'.
			if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
			if (hex.Length == 6) v = (v << 8) | 0xFF;
			color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
			return true;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	/// <summary> 実行中のアセンブリの横の Resources/ から読む. </summary>
	public static class Resources
	{
		/// <summary> TextAsset: ファイル Resources/&lt;path&gt;.* (無ければ null). Sprite: 名前 (path の最後) だけの空の Sprite. ほかは null. </summary>
		public static T Load<T>(string path) where T : Object
		{
			// Unity returns null when no sprite exists at the path; here any path gives a new,
			// empty Sprite named after its last segment.
			if (typeof(T) == typeof(Sprite)) return (T)(Object)new Sprite { name = Path.GetFileName(path) };
			if (typeof(T) != typeof(TextAsset)) return null;
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(full);
			if (!Directory.Exists(folder)) return null;
			string file = Directory.GetFiles(folder, Path.GetFileName(full) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
			return file == null ? null : (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
	}

	/// <summary> メモリに持ち, 変えるたびに FilePath (JSON) へ書く. Host.Reset で消える (ファイルも). </summary>
	public static class PlayerPrefs
	{
		private static string filepath = Path.Combine(Path.GetTempPath(), "UnityPlayerPrefs.json");
		private static Dictionary<string, object> store;

		/// <summary> 保存先. 変えるとそのファイルから読み直す. </summary>
		public static string FilePath
		{
			get { return filepath; }
			set
			{
				filepath = value;
				store = null;
			}
		}

		private static Dictionary<string, object> Store { get { return store ??= Load(); } }

		private static Dictionary<string, object> Load()
		{
			var loaded = new Dictionary<string, object>();
			if (!File.Exists(filepath)) return loaded;
			foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(filepath)))
				loaded[pair.Key] = pair.Value[0] == "i" ? int.Parse(pair.Value[1], CultureInfo.InvariantCulture)
					: pair.Value[0] == "f" ? float.Parse(pair.Value[1], CultureInfo.InvariantCulture) : pair.Value[1];
			return loaded;
		}

		public static void Save()
		{
			var saved = Store.ToDictionary(p => p.Key, p => new[] { p.Value is int ? "i" : p.Value is float ? "f" : "s", Convert.ToString(p.Value, CultureInfo.InvariantCulture) });
			File.WriteAllText(filepath, JsonSerializer.Serialize(saved));
		}

		private static T Get<T>(string key, T defaultValue) { return Store.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
		private static void Set(string key, object value)
		{
			Store[key] = value;
			// Unity keeps changes in memory until Save or quit; this stub rewrites the file on
			// every change.
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Store.ContainsKey(key); }
		public static void DeleteKey(string key)
		{
			Store.Remove(key);
			Save();
		}
		public static void DeleteAll()
		{
			Store.Clear();
			Save();
		}

		internal static void Reset()
		{
			store = new Dictionary<string, object>();
			if (File.Exists(filepath)) File.Delete(filepath);
		}
	}
}

namespace UnityEngine.Advertisements
{
	/// <summary> 名前空間だけ (広告は再現しない). </summary>
	internal static class Placeholder { }
}
