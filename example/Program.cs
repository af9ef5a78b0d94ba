/*
 * Drives the game from text commands. Main builds a Scene, then for each line read from standard
 * input prints either the error that Run returns or the new screen. Run acts on the first word of
 * the line and, on success, runs one more frame. Number, Index and Find read the arguments and
 * throw FormatException for any bad one, which Run reports as a bad number.
 */
using System;
using System.Globalization;
using UnityEngine;

// The program a player starts: one command a line on standard input, each followed by a frame
// and the screen.
public static class Program
{
	public static void Main()
	{
		Scene scene = new Scene();
		Console.Write(scene.Show());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string error = Run(scene, line);
			Console.Write(error != null ? error + "\n" : scene.Show());
		}
		// The engine saves the profile on quit.
		PlayerPrefs.Save();
	}

	public static string Run(Scene scene, string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		Gameplay game = scene.Gameplay;
		try
		{
			switch (words.Length > 0 ? words[0] : "")
			{
				case "tap":
					// The button is down for this one frame only. Run's closing Frame then sees it
					// released, so a tap counts once.
					Input.mousePosition = new Vector3(Number(words, 1), Number(words, 2), 0);
					Input.mouseButtonDown = true;
					scene.Frame();
					Input.mouseButtonDown = false;
					break;
				case "buy":
					scene.Items.GetItemEntry(Index(words, 1, Scene.Live<ItemEntry>().Length)).OnBuy();
					break;
				case "boost":
					scene.Boosting.OnBooster(Index(words, 1, game.boosterDurations.Length));
					break;
				case "hit":
					// The bound int.MaxValue lets any whole number through; Find then throws if no
					// live object has that name.
					GameObject ball = Find<BallController>("Ball" + Index(words, 1, int.MaxValue));
					ball.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = Find<CustomShape>("CustomShape" + Index(words, 2, int.MaxValue)) });
					break;
				case "wait":
					// Seconds are turned into frames of deltaTime each, rounded: wait 30 at 0.02
					// gives 1500 frames, plus Run's closing one.
					for (int frames = (int)Math.Round(Number(words, 1) / Time.deltaTime); frames > 0; --frames)
					{
						scene.Frame();
					}
					break;
				case "away":
					float seconds = Number(words, 1);
					Scene.Send("OnApplicationFocus", false);
					Scene.Send("OnApplicationPause", true);
					// The clock jumps while the app is paused, so the time away falls between the
					// pause and the resume.
					Time.realtimeSinceStartup += seconds;
					Scene.Send("OnApplicationPause", false);
					Scene.Send("OnApplicationFocus", true);
					break;
				case "collect": game.CollectGold(); break;
				case "collect2": game.CollectGoldx2(); break;
				case "rateclose": game.HideRatePopup(); break;
				case "store": game.GoToStore(); break;
				case "share": game.Share(); break;
				case "facebook": game.OpenNorvaZoFacebookPage(); break;
				case "cheatgold": game.OnCheatMultipleGold(); break;
				case "cheatreset": game.OnCheatReset(); break;
				case "cheatskill": game.OnCheatResetSkill(); break;
				default:
					return "unknown command: " + line;
			}
		}
		catch (FormatException)
		{
			return "bad number: " + line;
		}
		scene.Frame();
		return null;
	}

	static float Number(string[] words, int index)
	{
		if (index >= words.Length)
		{
			throw new FormatException();
		}
		return float.Parse(words[index], CultureInfo.InvariantCulture);
	}

	static int Index(string[] words, int index, int count)
	{
		float number = Number(words, index);
		// The last test rejects fractions: 1.5 differs from its truncation 1, so it throws.
		if (number < 0 || number >= count || number != (int)number)
		{
			throw new FormatException();
		}
		return (int)number;
	}

	static GameObject Find<T>(string name)
	{
		GameObject obj = Array.Find(Scene.Live<T>(), o => o.name == name);
		if (obj == null)
		{
			throw new FormatException();
		}
		return obj;
	}
}
