// Test helpers: each test starts from fresh saved values in a scene of the example's, or in
// one of the fewest objects that its job needs, and plays it as the example's host does.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static void Fresh(string level)
	{
		Scene(level, level == Scenes.Map ? (Action)Scenes.BuildMissionMap : Scenes.BuildLevel);
	}

	/// <summary>A level of the given name, made by the builder, from fresh saved values.</summary>
	public static void Scene(string name, Action build)
	{
		PlayerPrefs.DeleteAll();
		Scenes.Register();
		Application.RegisterLevel(name, build);
		Host.Load(name);
	}

	/// <summary>The example's level with one change made to its scene.</summary>
	public static void Level(string name, Action change)
	{
		Scene(name, () => { Scenes.BuildLevel(); change(); });
	}

	public static T Find<T>(string name) where T : Component
	{
		return (T)GameObject.Find(name).GetComponent(typeof(T));
	}

	public static string Text(string name)
	{
		return Find<tk2dTextMesh>(name).text;
	}

	public static string SpriteName(Component c)
	{
		return ((tk2dSprite)c.GetComponent(typeof(tk2dSprite))).CurrentSprite.name;
	}

	public static GameManager Manager { get { return Find<GameManager>("GameManager"); } }
	public static Clock Clock { get { return Find<Clock>("Clock"); } }

	public static Transform Piece(string name)
	{
		return GameObject.Find("Inventory").transform.FindChild(name);
	}

	public static Transform Cell(string name)
	{
		return GameObject.Find("Design").transform.FindChild(name);
	}

	/// <summary>Drags an inventory piece onto each design cell of its name.</summary>
	public static void PlaceAll()
	{
		foreach (Transform cell in GameObject.Find("Design").transform)
			Host.DragOnto(Piece(cell.name), cell.position);
	}
}
