// The host's part, as the Unity player plays it: scene 0 holds one object with s_bootstrap, and the
// player runs frames. Usage: Player [seconds] (default 3), frames of 1/60 s.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 3;
		Debug.Log("Boot: scene 0 with s_bootstrap");
		new GameObject("bootstrap").AddComponent<s_bootstrap>();
		Host.Run(seconds);
		Debug.Log("Stopped after " + Host.frameCount + " frames; level " + Host.loadedLevel + " loaded");
	}
}
