// The start: the Unity player's part. It puts the first scene's start class on a GameObject,
// as the first scene would, and plays the frame loop for a number of frames.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
	public const int DefaultFrames = 600;

	// The class the first scene holds; the scene names its script, so it is looked up by name.
	public const string StartClass = "LoadStartScene";

	// What the first scene holds: one GameObject with the start class on it (null while that class is not built).
	public static GameObject LoadFirstScene(string persistentDataPath)
	{
		Player.Reset();
		Player.SetPersistentDataPath(persistentDataPath);
		Type startType = typeof(MonoSingleton<>).Assembly.GetType(StartClass);
		if (startType == null)
		{
			return null;
		}
		var start = new GameObject(StartClass);
		start.AddComponent(startType);
		return start;
	}

	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : DefaultFrames;
		string dataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
		Directory.CreateDirectory(dataPath);
		// The game's server stand-in, at the address of the general settings.
		Backend.GameBackend.Start(new Uri(ResourceManager.GetGeneralSettings().serverBaseUrl).Port);
		if (LoadFirstScene(dataPath) == null)
		{
			Console.Error.WriteLine(StartClass + " is not in the build yet (see src/Game.csproj)");
			return 1;
		}
		for (int i = 0; i < frames && !Player.QuitRequested; i++)
		{
			Player.Step();
		}
		Debug.Log("Played " + Time.frameCount + " frames");
		Backend.GameBackend.Stop();
		return 0;
	}
}
