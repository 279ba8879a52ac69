// The engine's part of the example: frames of a fixed length, and mouse input given in world
// units, turned into the screen pixels that the camera sees; with it, the start menu's taps that
// buy a powerup and start the game.
using System;
using UnityEngine;

public static class Host
{
	public const float FrameTime = 1f / 30;

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Application.RunFrame(FrameTime);
	}

	public static void Seconds(float seconds)
	{
		Frames((int)Math.Ceiling(seconds / FrameTime));
	}

	/// <summary>Loads the level at the end of a frame; its first frame runs Start.</summary>
	public static void Load(string level)
	{
		Input.SetMouse(Vector3.zero, false);
		Application.LoadLevel(level);
		Frames(2);
	}

	public static Vector3 ToScreen(float x, float y)
	{
		Vector3 camera = Camera.main.transform.position;
		return new Vector3((x - camera.x) * Screen.width / 32f, (y - camera.y) * Screen.height / 18f, 0);
	}

	public static void Press(float x, float y)
	{
		Input.SetMouse(ToScreen(x, y), true);
		Frames(1);
	}

	public static void Move(float x, float y)
	{
		Press(x, y);
	}

	public static void Release()
	{
		Input.SetMouse(Input.mousePosition, false);
		Frames(1);
	}

	public static void Tap(float x, float y)
	{
		Press(x, y);
		Release();
	}

	/// <summary>Taps the middle of the named object's box.</summary>
	public static void Tap(string name)
	{
		Vector3 p = Centre(name);
		Tap(p.x, p.y);
	}

	public static Vector3 Centre(string name)
	{
		GameObject go = GameObject.Find(name);
		return go.transform.position + ((BoxCollider)go.GetComponent(typeof(BoxCollider))).center;
	}

	/// <summary>Drags a piece by its middle so that it lands on the cell's corner.</summary>
	public static void DragOnto(Transform piece, Vector3 cell)
	{
		Vector3 grab = ((BoxCollider)piece.GetComponent(typeof(BoxCollider))).center;
		Vector3 from = piece.position + grab;
		Drag(from.x, from.y, cell.x + grab.x, cell.y + grab.y);
	}

	/// <summary>Grabs at one point, moves to another and lets go, a frame each.</summary>
	public static void Drag(float fromX, float fromY, float toX, float toY)
	{
		Press(fromX, fromY);
		Move(toX, toY);
		Release();
		Frames(3);
	}

	/// <summary>Taps a powerup on the start menu, then Yes on its confirmation.</summary>
	public static void Buy(string powerup)
	{
		Tap(powerup);
		Seconds(1);
		Tap("Yes");
		Seconds(2);
	}

	public static void StartGame()
	{
		Tap("StartGameButton");
		Seconds(1);
	}
}
