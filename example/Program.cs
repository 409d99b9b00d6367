// The host's part, as Unity plays it: points the game at the server given, builds the title scene's
// root objects through the view loader, runs frames, and takes a person's taps and keys from standard input.
using System;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Example
{
public static class Program
{
	// The title scene's root objects (views under Resources/Scene/), which the game finds rather than creates.
	public static readonly string[] SceneRoots = { "ResourceManager", "Main", "UIManager", "PopUpManager", "CameraManager", "EffectManager",
		"SoundManager", "AssetManager", "ImageManager", "SkillManager", "InGameItemManager", "UnitPoolManager", "TutoManager", "StoryManager", "NetSockets" };

	public static int Main(string[] args)
	{
		// The GAME_SERVER variable gives the default server, and a local one on port 8080 is used
		// when the variable is not set.
		string server = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8080";
		// A "--server X" pair overrides the default, and the last pair wins. A "--server" with
		// nothing after it is ignored, because the loop stops before the last word.
		for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--server") server = args[i + 1];
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "game-example-data");
		Start(server);
		// Each line read is queued for the main loop. When input ends, a "quit" is queued so the
		// loop still stops.
		Thread input = new Thread(() => { string line; while ((line = Console.ReadLine()) != null) lock (lines) lines.Enqueue(line); lock (lines) lines.Enqueue("quit"); });
		// A background thread does not keep the process alive once Main returns, even while it is
		// blocked in ReadLine.
		input.IsBackground = true;
		input.Start();
		// Each pass either runs one queued command or runs one frame.
		while (!EngineHost.QuitRequested)
		{
			string line = null;
			lock (lines) if (lines.Count > 0) line = lines.Dequeue();
			// Frames run only while no command is waiting, so several lines pasted at once run
			// back to back with no frames between them. The sleep is FixedStep seconds in
			// milliseconds: 0.02 gives 20 ms.
			if (line != null) Command(line, Console.Out);
			else { EngineHost.Frame(); Thread.Sleep((int)(EngineHost.FixedStep * 1000)); }
		}
		return 0;
	}
	/// <summary>
	/// This queue is shared by the reader thread and the main loop, so every use of it holds the
	/// lock.
	/// </summary>
	static readonly System.Collections.Generic.Queue<string> lines = new System.Collections.Generic.Queue<string>();

	// Points the game at the server, then loads the scene.
	public static void Start(string server)
	{
		PointAt(server);
		foreach (string root in SceneRoots)
		{
			// Objects are built in the order of SceneRoots.
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Scene/" + root));
			// Unity names an instantiated copy "X(Clone)". Renaming it back to the root's own name
			// lets the game find it by that name.
			go.name = root;
		}
	}

	// Every fixed address of URLData at the server (keeping each path), and the socket's host.
	public static void PointAt(string server)
	{
		// The trailing slash is trimmed so that the server plus a path that starts with "/" never
		// gives a double slash.
		server = server.TrimEnd('/');
		URLData.m_BaseURL = Rehost(URLData.m_BaseURL, server);
		URLData.m_BaseURLDev = Rehost(URLData.m_BaseURLDev, server);
		URLData.m_EmergencyURL = Rehost(URLData.m_EmergencyURL, server);
		URLData.m_BaseURLTWD = Rehost(URLData.m_BaseURLTWD, server);
		URLData.m_BaseURLDevGALDAVIA = Rehost(URLData.m_BaseURLDevGALDAVIA, server);
		URLData.m_EmergencyURLTWD = Rehost(URLData.m_EmergencyURLTWD, server);
		URLData.Day20RwdUserURL = Rehost(URLData.Day20RwdUserURL, server);
		URLData.FirstUserURL = Rehost(URLData.FirstUserURL, server);
		URLData.Day5EventURL = Rehost(URLData.Day5EventURL, server);
		SocketData.ServerIp = SocketData.TestServerIp = new Uri(server).Host;
	}

	static string Rehost(string url, string server)
	{
		// The scheme, host and port come from the server, while the url's path and query are kept.
		// The url must be absolute, or the Uri constructor throws.
		return server + new Uri(url).PathAndQuery;
	}

	// tap NAME[#N] | click (a touch anywhere) | type NAME TEXT (into a text field) | key NAME | show | wait N | quit
	public static void Command(string line, TextWriter output)
	{
		// The line is split in two at most, so the rest (a name, or a name with its text) may hold
		// spaces.
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
		case "tap":
			// NAME#N: the Nth active button of that name (0 is the first)
			int hash = arg.LastIndexOf('#'), nth = 0;
			// When the part after '#' is not a number, TryParse leaves nth at 0 and the whole
			// argument stays the name. A '#' in the first position is never taken as the mark.
			if (hash > 0 && int.TryParse(arg.Substring(hash + 1), out nth)) arg = arg.Substring(0, hash);
			// Because of &&, nth is counted down only on buttons whose name matches.
			foreach (tk2dUIItem item in UnityEngine.Object.FindObjectsOfType(typeof(tk2dUIItem)))
				if (item.gameObject.name == arg && nth-- == 0)
				{
					// the tutorial's touch cover lies in front of every button: the touch lands on the cover, and the
					// tutorial's arrow takes it when the button under it is the one it points at
					if (TutoManager.instance != null && TutoManager.instance.TouchColider != null && TutoManager.instance.TouchColider.activeInHierarchy)
					{
						// The press and the release get a frame each, so the cover's handlers see
						// a touch go down and then come up.
						Input.SetMouse(item.transform.position, true, item.gameObject); EngineHost.Frame();
						Input.SetMouse(item.transform.position, false); EngineHost.Frame(); return;
					}
					// as Unity does, an exception in an event handler is logged and the next frame goes on
					try { item.SimulateTap(); } catch (Exception e) { Console.WriteLine(e); }
					EngineHost.Frame(); return;
				}
			// This is also reached when fewer than N+1 buttons have that name.
			output.WriteLine("no active button " + arg);
			break;
		case "click":
			// A press and a release at one fixed point, with a frame after each.
			Input.SetMouse(new Vector3(640f, 360f, 0f), true); EngineHost.Frame(); Input.SetMouse(new Vector3(640f, 360f, 0f), false); EngineHost.Frame();
			break;
		case "type":
			string[] field = arg.Split(new[] { ' ' }, 2);
			// Only the first label with that name is set, and no frame runs. A missing text clears
			// the field.
			foreach (TextLabel label in UnityEngine.Object.FindObjectsOfType(typeof(TextLabel)))
				if (label.gameObject.name == field[0]) { label.text = field.Length > 1 ? field[1] : ""; return; }
			output.WriteLine("no active text field " + field[0]);
			break;
		case "key":
			// Enum.TryParse is case-sensitive here and also accepts a number.
			if (!Enum.TryParse(arg, out KeyCode key)) { output.WriteLine("no key " + arg); break; }
			Input.SetKey(key, true); EngineHost.Frame(); Input.SetKey(key, false); EngineHost.Frame();
			break;
		case "show":
			foreach (tk2dUIItem item in UnityEngine.Object.FindObjectsOfType(typeof(tk2dUIItem))) output.WriteLine("button " + item.gameObject.name);
			foreach (tk2dTextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh)))
				if (!string.IsNullOrEmpty(text.text)) output.WriteLine("text " + text.gameObject.name + ": " + text.text);
			foreach (TextLabel label in UnityEngine.Object.FindObjectsOfType(typeof(TextLabel)))
				if (!string.IsNullOrEmpty(label.text)) output.WriteLine("text " + label.gameObject.name + ": " + label.text);
			// A TextMesh that shares its object with a TextLabel is left out, since that object
			// was printed by the loop above.
			foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
				if (!string.IsNullOrEmpty(text.text) && text.GetComponent<TextLabel>() == null) output.WriteLine("text " + text.gameObject.name + ": " + text.text);
			break;
		case "wait":
			// With no argument, one frame runs.
			int frames = 1;
			if (arg.Length > 0 && !int.TryParse(arg, out frames)) { output.WriteLine("not a number " + arg); break; }
			EngineHost.Run(frames);
			break;
		case "quit":
			// The main loop stops at its next check of EngineHost.QuitRequested.
			EngineHost.Quit();
			break;
		}
	}
}
}
