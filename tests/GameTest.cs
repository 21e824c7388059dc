using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine, an own save folder and the game's singletons reset.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(SaveFolder);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
		Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", "English");
		ResetGame();
	}

	/// <summary>A fresh engine and the game's singletons reset, as on a restart of the game.</summary>
	internal static void ResetGame()
	{
		EngineHost.Reset();
		foreach (Type type in typeof(GameInstance).Assembly.GetTypes())
		{
			FieldInfo instance = type.GetField("_Instance", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
			if (instance != null && !type.IsGenericTypeDefinition)
				instance.SetValue(null, null);
		}
	}

	public void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
	}

	/// <summary>A new object holding a component of type T, as a scene would hold it.</summary>
	protected static T Make<T>(string inName, Transform inParent = null) where T : Component
	{
		GameObject go = new GameObject(inName);
		if (inParent != null)
			go.transform.SetParent(inParent, false);
		return go.AddComponent<T>();
	}

	protected static GameObject MakeObject(string inName, Transform inParent = null)
	{
		GameObject go = new GameObject(inName);
		if (inParent != null)
			go.transform.SetParent(inParent, false);
		return go;
	}

	protected static void Set(object inTarget, string inField, object inValue)
	{
		EngineHost.Set(inTarget, inField, inValue);
	}

	protected static void Frames(int inCount = 1)
	{
		for (int i = 0; i < inCount; ++i)
			EngineHost.Step();
	}

	/// <summary>A press and release of a controller button ("Click" or "App"), one frame each.</summary>
	protected static void Press(string inButton)
	{
		EngineHost.SetButton(inButton, true);
		EngineHost.Step();
		EngineHost.SetButton(inButton, false);
		EngineHost.Step();
	}

	protected static void PressKey(KeyCode inKey)
	{
		EngineHost.SetKey(inKey, true);
		EngineHost.Step();
		EngineHost.SetKey(inKey, false);
		EngineHost.Step();
	}

	/// <summary>Turns the controller so a ray from inFrom points at inTarget.</summary>
	protected static void PointAt(Vector3 inFrom, Vector3 inTarget)
	{
		EngineHost.ControllerOrientation = Quaternion.LookRotation(inTarget - inFrom);
	}
}
