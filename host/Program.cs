// The start: the Unity player's part. It loads the first scene (GameStart), puts on each scene that the game
// loads what the scene holds (Scenes.Table), plays the frame loop, delivers the player's input read from
// standard input, and at the end prints a short summary of what the game holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

public static class Program
{
	public const int DefaultFrames = 600;

	// The clock of the host's own run: it plays its frames at the player's pace, 60 a second, as Unity does (the
	// tests' runs have none and keep their own pace).
	static System.Diagnostics.Stopwatch _clock;

	// A clean player whose first scene, GameStart, loads on the next frame.
	public static void LoadFirstScene(string persistentDataPath)
	{
		Player.Reset();
		Player.SetPersistentDataPath(persistentDataPath);
		Player.SetBuildScenes(Scenes.Build);
		Player.SceneContent = Scenes.OnSceneLoaded;
		SceneManager.LoadScene("GameStart");
	}

	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : DefaultFrames;
		string dataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
		Directory.CreateDirectory(dataPath);
		// The game's server stand-in, at the address of the general settings, keeping what it holds beside the program.
		Backend.GameBackend.Start(new Uri(ResourceManager.GetGeneralSettings().serverBaseUrl).Port, null, Path.Combine(AppContext.BaseDirectory, "server.json"));
		LoadFirstScene(dataPath);
		_clock = System.Diagnostics.Stopwatch.StartNew();
		Play(frames);
		if (Console.IsInputRedirected)
		{
			string line;
			while ((line = Console.In.ReadLine()) != null && !Player.QuitRequested)
			{
				Run(line);
				Pace();
			}
		}
		Debug.Log("Played " + Time.frameCount + " frames");
		Console.WriteLine(Summary());
		Player.Quit();
		Backend.GameBackend.Stop();
		return 0;
	}

	// Frames.
	static void Play(int frames)
	{
		for (int i = 0; i < frames && !Player.QuitRequested; i++)
		{
			Player.Step();
			Pace();
		}
	}

	// Waits, in the host's own run, until the clock reaches the time that the frames played so far stand for.
	static void Pace()
	{
		if (_clock == null)
			return;
		TimeSpan ahead = TimeSpan.FromSeconds(Time.realtimeSinceStartup) - _clock.Elapsed;
		if (ahead > TimeSpan.Zero)
			System.Threading.Thread.Sleep(ahead);
	}

	// One input line: "wait N", "tap PATH", "hold PATH" or "drag PATH PATH", PATH a GameObject path in the loaded scenes;
	// or a developer's (Develop), or a value for a UI control (Fill).
	public static void Run(string line)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		if (words[0] == "wait")
		{
			Play(int.Parse(words[1]));
			return;
		}
		string rest = line.Trim().Substring(words[0].Length).Trim();
		if (Develop(words[0], rest) || Fill(words[0], rest))
		{
			Player.Step();
			return;
		}
		GameObject from = Find(words[1]);
		if (from != null && words[0] == "hold")
		{
			Hold(from);
			return;
		}
		if (from == null || (words[0] != "tap" && words[0] != "drag"))
		{
			Debug.LogWarning("[Input] nothing to do for " + line);
			return;
		}
		Touch(from, words[0] == "tap" ? from : Find(words[2]));
		Player.Step();
	}

	// The active GameObject at the path, as GameObject.Find finds it; a name followed by [N] is the N-th active one of
	// that name among its siblings (Product(Clone)[2] the second), the first without.
	static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		int i = Array.FindIndex(parts, part => part.EndsWith("]"));
		if (i < 0)
			return GameObject.Find(path);
		string first = string.Join("/", parts, 0, i + 1);
		Transform t = GameObject.Find(first.Substring(0, first.LastIndexOf('[')))?.transform.parent;
		for (; t != null && i < parts.Length; i++)
		{
			int open = parts[i].LastIndexOf('[');
			string name = open < 0 ? parts[i] : parts[i].Substring(0, open);
			int n = open < 0 ? 1 : int.Parse(parts[i].Substring(open + 1, parts[i].Length - open - 2));
			t = t.Cast<Transform>().Where(child => child.name == name && child.gameObject.activeSelf).Skip(n - 1).FirstOrDefault();
		}
		return t?.gameObject;
	}

	// A developer's line: "key K" (a key pressed), "gui LABEL" (the OnGUI button of that text clicked), "type TEXT"
	// (typed into an OnGUI text field), "add CLASS" (a component of the game on a new GameObject of the current
	// scene) or "call CLASS METHOD [ARG]" (a method of that component, as a button wired to it calls it).
	static bool Develop(string command, string rest)
	{
		string[] words = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (command == "key" || command == "gui" || command == "type" || command == "add" || command == "call")
			Debug.Log("[Input] " + command + " " + rest);
		switch (command)
		{
			case "key":
				Keyboard.Press((KeyCode)Enum.Parse(typeof(KeyCode), rest));
				return true;
			case "gui":
				GuiInput.Click(rest);
				return true;
			case "type":
				GuiInput.Type(rest);
				return true;
			case "add":
				new GameObject(rest).AddComponent(typeof(MonoSingleton<>).Assembly.GetType(rest, true));
				return true;
			case "call":
				Type type = typeof(MonoSingleton<>).Assembly.GetType(words[0], true);
				try
				{
					type.GetMethod(words[1]).Invoke(UnityEngine.Object.FindObjectOfType(type), words.Length > 2 ? new object[] { words[2] } : null);
				}
				catch (System.Reflection.TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
				return true;
		}
		return false;
	}

	// A UI control at a path given a value: "text PATH TEXT" (typed into the input field there, as a player types it) or
	// "pick PATH N" (the dropdown's entry of index N chosen, or the slider moved to N).
	static bool Fill(string command, string rest)
	{
		if (command != "text" && command != "pick")
			return false;
		Debug.Log("[Input] " + command + " " + rest);
		string[] words = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		GameObject go = GameObject.Find(words[0]);
		if (go == null)
			Debug.LogWarning("[Input] nothing at " + words[0]);
		else if (command == "text")
			go.GetComponent<TMPro.TMP_InputField>().text = words.Length > 1 ? words[1] : string.Empty;
		else if (go.GetComponent<UnityEngine.UI.Dropdown>() != null)
			go.GetComponent<UnityEngine.UI.Dropdown>().value = int.Parse(words[1]);
		else
			go.GetComponent<UnityEngine.UI.Slider>().value = float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
		return true;
	}

	// A touch (the mouse's left button at the object's screen point) pressed on one object and let go on another
	// (the same for a tap): OnMouseDown on the first, OnMouseExit on it and OnMouseEnter on the other as the
	// pointer moves there, OnMouseUp on the first, and when let go where pressed, OnMouseUpAsButton and the
	// pointer click handlers, the nearest from the object up its parents (a Button's onClick among them).
	static void Touch(GameObject down, GameObject up)
	{
		Debug.Log("[Input] touch " + down.name + (up == down ? string.Empty : " to " + (up ? up.name : "nothing")));
		Mouse.Hold(ScreenPoint(down));
		Send(down, "OnMouseDown");
		if (up != down && up != null)
		{
			// The pointer is held on the pressed object for a frame, then moves onto the other one and rests
			// there for two frames before it is let go.
			Player.Step();
			Send(down, "OnMouseExit");
			Send(up, "OnMouseEnter");
			Mouse.Hold(ScreenPoint(up));
			Player.Step();
			Player.Step();
		}
		Send(down, "OnMouseUp");
		Mouse.Release();
		if (up != down)
			return;
		Send(down, "OnMouseUpAsButton");
		for (Transform t = down.transform; t != null; t = t.parent)
		{
			IPointerClickHandler[] handlers = t.GetComponents<IPointerClickHandler>();
			foreach (IPointerClickHandler handler in handlers)
				Logged(() => handler.OnPointerClick(new PointerEventData(null) { position = Vector2.zero }));
			if (handlers.Length > 0)
				break;
		}
	}

	// A long press: the mouse's left button held at the object's screen point for a second (OnMouseDown, the frames,
	// OnMouseUp), as a finger rests on it.
	static void Hold(GameObject go)
	{
		Debug.Log("[Input] hold " + go.name);
		Mouse.Hold(ScreenPoint(go));
		Send(go, "OnMouseDown");
		Play(60);
		Send(go, "OnMouseUp");
		Mouse.Release();
		Player.Step();
	}

	// Where the object stands on the screen, as the scene's camera sees it.
	static Vector2 ScreenPoint(GameObject go)
	{
		Camera camera = UnityEngine.Object.FindObjectOfType<Camera>();
		return camera != null ? (Vector2)camera.WorldToScreenPoint(go.transform.position) : Vector2.zero;
	}

	static void Send(GameObject go, string message)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			Logged(() => mb.GetType().GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(mb, null));
	}

	// A handler of the touch: an exception it throws is logged and the touch goes on, as Unity's player does.
	static void Logged(Action handler)
	{
		try
		{
			handler();
		}
		catch (Exception e)
		{
			Debug.LogException((e as System.Reflection.TargetInvocationException)?.InnerException ?? e);
		}
	}

	// Player id, coins, lives, the level reached, the current quest and the open windows.
	public static string Summary()
	{
		if (!GameController.HasInstance || !GameController.Instance.GameStarted)
			return "Summary: the game has not started";
		GameController game = GameController.Instance;
		Quest quest = QuestSystem.HasInstance ? QuestSystem.Instance.GetAnyAvailableQuest() : null;
		IEnumerable<string> windows = UnityEngine.Object.FindObjectsOfType<UIBaseWindow>().Where(w => w.IsWindowVisible()).Select(w => w.nameId);
		return "Summary: player " + AppUtils.GetActualUserId() + ", coins " + game.GetCoins() + ", lives " + game.GetHearts()
			+ ", level " + game.GetMatch3Level() + ", quest " + (quest != null ? quest.Id : "none")
			+ ", open windows [" + string.Join(", ", windows) + "]";
	}
}
