// The start: does the engine's part for the game. It builds the scenes in code (Scenes.cs), runs the
// player loop at 60 frames per simulated second, and turns typed lines into Daydream controller input.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	const float FrameTime = 1f / 60f;

	public static void Main()
	{
		EngineHost.SceneLoaded += inName => Console.WriteLine("[scene] " + inName);
		Scenes.Register();
		SceneManager.LoadScene(Scenes.First);
		Frames(2);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
			Console.WriteLine("> " + line.Trim());
			switch (words[0])
			{
				case "look":
					Look(argument);
					break;
				case "click":
					Press("Click");
					break;
				case "app":
					Press("App");
					break;
				case "swipe":
					Swipe(argument);
					break;
				case "key":
					KeyCode key;
					if (Enum.TryParse(argument, true, out key))
					{
						EngineHost.SetKey(key, true);
						Frames(1);
						EngineHost.SetKey(key, false);
						Frames(1);
					}
					else
					{
						Console.WriteLine("unknown key " + argument);
					}
					break;
				case "wait":
					float seconds;
					if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					{
						Frames(Mathf.RoundToInt(seconds / FrameTime));
					}
					break;
				case "quit":
					return;
				default:
					Console.WriteLine("commands: look <object>, click, app, swipe left|right|up|down, key <KeyCode>, wait <seconds>, quit");
					break;
			}
		}
	}

	/// <summary>
	/// Steps frames; an exception from the game is printed, as the engine's console would show it,
	/// and play goes on.
	/// </summary>
	static void Frames(int inCount)
	{
		for (int i = 0; i < inCount && !EngineHost.QuitRequested; ++i)
		{
			try
			{
				EngineHost.Step(FrameTime);
			}
			catch (Exception e)
			{
				Console.WriteLine("[exception] " + e);
			}
		}
	}

	static void Press(string inButton)
	{
		EngineHost.SetButton(inButton, true);
		Frames(1);
		EngineHost.SetButton(inButton, false);
		Frames(1);
	}

	/// <summary>
	/// Turns the controller so the active ray giver's ray points at the object, then reports what
	/// the ray hits.
	/// </summary>
	static void Look(string inName)
	{
		GameObject target = Scenes.Find(inName);
		IRayGiver rayGiver = Scenes.RayGiver();
		if (target == null || rayGiver == null)
		{
			Console.WriteLine("[ray] cannot point at " + inName);
			return;
		}
		EngineHost.ControllerOrientation = Quaternion.LookRotation(target.transform.position - rayGiver.GetRay().origin);
		Frames(5);
		rayGiver = Scenes.RayGiver();
		Ray ray = rayGiver.GetRay();
		RaycastHit hit;
		bool hasHit = Physics.Raycast(ray, out hit) && hit.collider;
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[ray] from ({0:0.0}, {1:0.0}, {2:0.0}) at {3}", ray.origin.x, ray.origin.y, ray.origin.z, hasHit ? hit.collider.name : "nothing"));
	}

	/// <summary>
	/// A finger drawn across the touchpad over a few frames: ControllerSwipe sees one swipe.
	/// </summary>
	static void Swipe(string inDirection)
	{
		float x = inDirection == "left" ? -1f : inDirection == "right" ? 1f : 0f;
		float y = inDirection == "down" ? -1f : inDirection == "up" ? 1f : 0f;
		if (x == 0f && y == 0f)
		{
			Console.WriteLine("swipe left|right|up|down");
			return;
		}
		EngineHost.Touching = true;
		for (int i = 0; i < 4; ++i)
		{
			float along = -0.2f + 0.07f * i;
			EngineHost.TouchPos = new Vector2(0.5f + x * along, 0.5f + y * along);
			Frames(1);
		}
		EngineHost.Touching = false;
		Frames(1);
	}
}
