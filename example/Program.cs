// The host's part (what Unity does on launch): builds the boot scene, steps frames in simulated time (in real time,
// between commands too, while a network session is open), and reads commands from standard input, one a line:
//   <method> or <object> <method>   a button: the public method called by name on the active script that has it
//                                   (an EZ GUI control named with its method: pressed, so a toggle steps first)
//   wait N                          run the game for N seconds (simulated, or real while a network session is open)
//   key <KeyCode> down|up           hold or release a key;  press <KeyCode>  press and release it (back = Escape)
//   slide <object> <0..1>           drag the EZ GUI slider on that object there (it calls its method, as EZ GUI does)
// After each command it prints a short state line: level, career cash, the race or lobby, the preferences that changed.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Engine.PrefsFolder = System.IO.Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_PREFS_DIR") ?? "prefs");   // before the folder changes
		Application.systemLanguage = Host.Language(Environment.GetEnvironmentVariable("LANG"));   // the phone's, from its settings
		System.IO.Directory.SetCurrentDirectory(AppContext.BaseDirectory); // the game's files (Assets/LanguageText.txt) lie beside it
		Host.Boot();
		// the commands as they come; while a network session is open the game runs on in real time between them
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => { string typed; while ((typed = Console.ReadLine()) != null) lines.Add(typed); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		while (!lines.IsCompleted) {
			if (!lines.TryTake(out string line, Host.InSession ? 0 : Timeout.Infinite)) {
				if (Host.InSession) Host.Run(Engine.frameDelta);
				continue;
			}
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			Host.Command(line);
			if (Engine.QuitRequested) break;   // the game called Application.Quit
		}
		return 0;
	}
}

public static class Host
{
	static Dictionary<string, string> lastPrefs = new Dictionary<string, string>();

	// Starts the game as Unity would: the cross-promotion scene, which the player skips, the boot scene, then on
	// until the main menu takes input.
	public static void Boot()
	{
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;   // Unity's runtime on a phone: LANG gives the language only
		Scenes.Register();
		lastPrefs = PrefsSnapshot();
		Engine.LoadLevel("CrossPromotion");
		Engine.Run(1f);
		Press(null, "skipToGame");
		Engine.Run(3f);
		Console.WriteLine("career cash " + GameManager.careerCash + ", quick-race tracks open: " + string.Join(" ",
			Enumerable.Range(0, GameManager.quickraceTrackLocked.Length).Where(i => !GameManager.quickraceTrackLocked[i])));
		Console.WriteLine(State());
	}

	public static void Command(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (words[0]) {
		case "wait":
			Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
			break;
		case "key":
			Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]), words.Length < 3 || words[2] != "up");
			Run(0.1f);
			break;
		case "press":
		case "back":
			KeyCode key = words[0] == "back" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
			Input.SetKey(key, true);
			Run(Engine.frameDelta);
			Input.SetKey(key, false);
			Run(1f);
			break;
		case "slide":
			UISlider slider = Scripts().OfType<UISlider>().First(c => c.gameObject.name == words[1]);
			slider.Value = float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture);
			slider.Press();
			Run(1f);
			break;
		default:
			if (!Press(words.Length > 1 ? words[0] : null, words[words.Length - 1]))
				Console.WriteLine("no active script has " + line);
			Run(1f);
			break;
		}
		Console.WriteLine(State());
	}

	// A network session is open (hosting, joined, or looking for a game): two phones run all the time.
	public static bool InSession { get { return NetService.connection != null; } }

	static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
	static double nextFrame;   // when the next frame is due on the wall clock, in a session

	// Runs the game for that many seconds: simulated at once, or in real time while a session is open.
	public static void Run(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds - Engine.frameDelta * 0.5f;
		while (Time.realtimeSinceStartup < end) {
			if (InSession) {
				double now = clock.Elapsed.TotalSeconds;
				if (nextFrame < now - 0.25) nextFrame = now;   // just back in real time, or fallen behind: from now on
				else if (nextFrame > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrame - now));
				nextFrame += Engine.frameDelta;
			}
			Engine.Frame();
		}
	}

	// A button press as EZ GUI makes it: the public method of that name on the active script that has it, called as
	// Unity sends a message (an exception in it is logged as Unity logs it, and the game goes on).
	public static bool Press(string objectName, string method)
	{
		foreach (MonoBehaviour script in Scripts()) {
			if (objectName != null && script.gameObject.name != objectName) continue;
			if (objectName != null && script is AutoSpriteControlBase control && control.methodToInvoke == method)
				return control.Press();   // the control named: its own press (a toggle steps its state first)
			MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if (m == null || m.DeclaringType.Assembly == typeof(MonoBehaviour).Assembly || !Pressable(script, method)) continue;
			script.SendMessage(method);
			return true;
		}
		return false;
	}

	// What a player can press: never Unity's messages (Main, Awake, Start, the updates, every On...), which the engine
	// calls; on a store item only its button, Buy, as the store's answers come from the billing service alone.
	static bool Pressable(MonoBehaviour script, string method)
	{
		if (script is PurchasingTriggers) return method == "Buy";
		return !method.StartsWith("On") && Array.IndexOf(new[] { "Main", "Awake", "Start", "Update", "FixedUpdate", "LateUpdate" }, method) < 0;
	}

	// The active scripts of the scene, game scripts first in the order the screens are searched.
	public static IEnumerable<MonoBehaviour> Scripts()
	{
		return Engine.AllObjects.Where(go => go.activeInHierarchy)
			.SelectMany(go => go.GetComponents<MonoBehaviour>())
			.Where(s => s.enabled).OrderBy(s => s is MenuLogic ? 1 : 0);
	}

	public static string State()
	{
		string s = "[" + Application.loadedLevelName + " t=" + Time.time.ToString("0.0") + "] cash " + GameManager.careerCash;
		if (MenuLogic.isBusy && Application.loadedLevelName == GameManager.levelFileName[0]) s += " busy";
		s += Scenes.MenuState() + Scenes.RaceState() + Scenes.LobbyState();
		Dictionary<string, string> now = PrefsSnapshot();
		List<string> changed = now.Where(kv => !lastPrefs.TryGetValue(kv.Key, out string v) || v != kv.Value)
			.Select(kv => kv.Key + "=" + kv.Value).ToList();
		lastPrefs = now;
		if (changed.Count > 0) s += " | saved " + string.Join(", ", changed.Take(12)) + (changed.Count > 12 ? ", ..." : "");
		return s;
	}

	static Dictionary<string, string> PrefsSnapshot()
	{
		return PlayerPrefs.Entries();
	}

	// The language of a LANG setting such as fr_FR.UTF-8, among the eight of the game's language table; any other is English.
	static readonly Dictionary<string, SystemLanguage> languages = new Dictionary<string, SystemLanguage> {
		{ "fr", SystemLanguage.French }, { "it", SystemLanguage.Italian }, { "de", SystemLanguage.German }, { "es", SystemLanguage.Spanish },
		{ "ko", SystemLanguage.Korean }, { "ja", SystemLanguage.Japanese }, { "zh", SystemLanguage.Chinese } };

	public static SystemLanguage Language(string lang)
	{
		return languages.TryGetValue((lang ?? "").Split('_', '.')[0], out SystemLanguage language) ? language : SystemLanguage.English;
	}
}
