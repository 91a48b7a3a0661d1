using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Shared helpers: a fresh process for each test, and the frames and touches a player makes.</summary>
public static class World
{
	/// <summary>Starts as a new process would: no objects, the game's statics at their initial values, and an empty save folder unless keepSave.</summary>
	public static void Fresh(bool keepSave = false)
	{
		if (!keepSave)
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		}
		Host.Reset();
		ResetStatics(typeof(Game).Assembly);
		ResetStatics(typeof(Playhaven).Assembly);
	}

	static void ResetStatics(Assembly assembly)
	{
		foreach (Type t in assembly.GetTypes())
		{
			if (t.IsGenericTypeDefinition) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
			if (t.TypeInitializer == null) continue;
			// Reflection's Invoke of a type initializer does not run it again; a call emitted to it does.
			DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			((Action)rerun.CreateDelegate(typeof(Action)))();
		}
	}

	/// <summary>Runs frames of 1/60 s for the given seconds.</summary>
	public static void Run(float seconds) { Host.Run(seconds); }

	/// <summary>A tap at a screen point (y up, as Input gives it): a frame with the touch down, then one with it up.</summary>
	public static void Tap(float x, float y)
	{
		Input.SetTouches(new Touch(new Vector2(x, y), TouchPhase.Began));
		Host.Frame(1f / 60);
		Input.SetTouches(new Touch(new Vector2(x, y), TouchPhase.Ended));
		Host.Frame(1f / 60);
	}

	/// <summary>A drag from one screen point to another in the given number of moves.</summary>
	public static void Drag(Vector2 from, Vector2 to, int moves = 5)
	{
		Input.SetTouches(new Touch(from, TouchPhase.Began));
		Host.Frame(1f / 60);
		for (int i = 1; i <= moves; i++)
		{
			Input.SetTouches(new Touch(from + (to - from) * ((float)i / moves), TouchPhase.Moved));
			Host.Frame(1f / 60);
		}
		Input.SetTouches(new Touch(to, TouchPhase.Ended));
		Host.Frame(1f / 60);
	}
}
