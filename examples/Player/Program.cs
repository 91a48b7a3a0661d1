// The host's part, as the Unity player plays it: scene 0 holds one object with s_bootstrap, and the
// player runs frames. Usage: Player [seconds] (default 3), frames of 1/60 s in real time.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 3;
		Debug.Log("Boot: scene 0 with s_bootstrap");
		new GameObject("bootstrap").AddComponent<s_bootstrap>();
		// Frames keep real time, as a player's do, so that a download the game waits for can finish.
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int frame = 1; frame <= (int)Math.Round(seconds * 60); frame++)
		{
			Host.Frame(1f / 60);
			long ahead = frame * 1000L / 60 - clock.ElapsedMilliseconds;
			if (ahead > 0) Thread.Sleep((int)ahead);
		}
		Debug.Log("Stopped after " + Host.frameCount + " frames; level " + Host.loadedLevel + " loaded");
	}
}
