// The start: hosts the game in the stand-in engine, plays the first level from the mission map
// with scripted mouse input, and prints what the game did at each step, read from the objects
// and PlayerPrefs.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		Host.Load(Scenes.Map);
		Host.Seconds(1);
		Step("The mission map");
		PrintTiles();

		Host.Seconds(0.5f);
		Host.Tap(Scenes.Level);
		Host.Frames(2);
		Step("Tapped the first level's tile");
		Console.WriteLine("  start menu: title '{0}', rewards {1} / {2} / {3}, time costs {4}, bomb costs {5}",
			Text("LevelTitle"), Text("RewardGold"), Text("RewardSilver"), Text("RewardBronze"), Text("TimePrice"), Text("BombPrice"));
		PrintClock();

		Host.Buy("BuyTime");
		Step("Bought a time powerup");
		Console.WriteLine("  time powerup shows '{0}', coin bar shows {1}", Text("TimeAmount"), Text("Coins"));
		PrintClock();

		Host.StartGame();
		Step("Started the game");
		Console.WriteLine("  games played {0}, design at {1}", PlayerPrefs.GetInt("Stat/GamesPlayed"), GameObject.Find("Design").transform.position);

		// GetComponent(Type) returns a Component, hence the cast. The manager is fetched once,
		// after StartGame, and its Completed and Total counts are read after every drag.
		GameManager gameManager = (GameManager)GameObject.Find("GameManager").GetComponent(typeof(GameManager));
		// Each child of Design is a target cell named after the sprite it was built with, so the
		// inventory entry that fits it has the same name. The design holds two block_square cells
		// and the inventory only one block_square entry, so FindChild returns that one entry both
		// times.
		foreach (Transform cell in GameObject.Find("Design").transform)
		{
			Transform piece = GameObject.Find("Inventory").transform.FindChild(cell.name);
			Host.DragOnto(piece, cell.position);
			Console.WriteLine("  dragged {0} onto its cell at {1}: now at {2}, {3} of {4} placed",
				cell.name, cell.position, piece.position, gameManager.Completed, gameManager.Total);
		}
		PrintClock();

		// No event is awaited: the end state below is whatever the game has written to PlayerPrefs
		// after eight more seconds of frames.
		Host.Seconds(8);
		Step("Level complete");
		Console.WriteLine("  star {0}, coins earned {1}, coin bar shows {2}",
			PlayerPrefs.GetString("Game/" + Scenes.Level + "/Star"), PlayerPrefs.GetInt("Stat/CoinEarned"), Text("Coins"));
		foreach (string stat in new[] { "GamesPlayed", "GamesCompleted", "CoinsUsed", "PowerupsTimeUsed", "CoinEarned", "StarsGold", "GoldStreakCount", "LongestStreakOfGold" })
			Console.WriteLine("  Stat/{0} = {1}", stat, PlayerPrefs.GetInt("Stat/" + stat));

		Host.Tap(16, 16);
		Host.Seconds(4);
		Step("Back on the map");
		PrintTiles();
		// Prints the three stored values beside the sum they are expected to meet; nothing here
		// checks it, so a mismatch shows only in the output.
		Console.WriteLine("  coins {0} = 2250 - time powerup {1} + reward {2}",
			PlayerPrefs.GetInt("Game/Coins"), PlayerPrefs.GetInt("Stat/CoinsUsed"), PlayerPrefs.GetInt("Stat/CoinEarned"));
	}

	static void Step(string what)
	{
		// The coin bar is built in both the map and the level scenes, so Text("Coins") resolves in
		// either.
		Console.WriteLine("{0} (level {1}, coins {2})", what, Application.loadedLevelName, Text("Coins"));
	}

	static string Text(string name)
	{
		// GameObject.Find gives null for a name that is not in the scene, so a missing name throws
		// a NullReferenceException here instead of printing.
		return ((tk2dTextMesh)GameObject.Find(name).GetComponent(typeof(tk2dTextMesh))).text;
	}

	static void PrintClock()
	{
		Clock clock = (Clock)GameObject.Find("Clock").GetComponent(typeof(Clock));
		Console.WriteLine("  clock: {0} s of {1} s, running {2}", clock.Seconds, clock.InitSeconds, clock.TimerActive);
	}

	static void PrintTiles()
	{
		// Only the map builder makes these tiles, so this is called only while the map is loaded.
		foreach (string level in new[] { Scenes.Level, "Level_2", "Level_3" })
		{
			Transform tile = GameObject.Find(level).transform;
			Transform star = tile.FindChild("Star");
			Console.WriteLine("  tile {0}: state '{1}', sprite {2}, star {3}", level,
				PlayerPrefs.GetString("Game/" + level + "/State"),
				((tk2dSprite)tile.GetComponent(typeof(tk2dSprite))).CurrentSprite.name,
				star.gameObject.activeSelf ? ((tk2dSprite)star.GetComponent(typeof(tk2dSprite))).CurrentSprite.name : "none");
		}
	}
}
