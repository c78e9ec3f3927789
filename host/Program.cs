using System;
using UnityEngine;

// Plays the Unity player's part: loads InitScene, runs frames and prints the log until Application.Quit or a frame limit.
public static class Program
{
	public static int Main(string[] args)
	{
		int frameLimit = args.Length > 0 ? int.Parse(args[0]) : 600;
		Application.platform = RuntimePlatform.Android;
		Screen.width = 800;
		Screen.height = 480;
		Screen.dpi = 240f;
		InitScene.Register();
		Application.LoadLevel("InitScene");
		int frame = 0;
		while (frame < frameLimit && !Application.quitRequested)
		{
			EngineLoop.Step(1f / 30f);
			frame++;
		}
		Console.WriteLine("Stopped after " + frame + " frames in " + Application.loadedLevelName + (Application.quitRequested ? ": the game asked to quit" : ""));
		return 0;
	}
}
