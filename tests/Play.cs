// Test helpers: each test starts from fresh saved values in a scene of the example's, or in
// one of the fewest objects that its job needs, and plays it as the example's host does.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static void Fresh(string level)
	{
		PlayerPrefs.DeleteAll();
		Scenes.Register();
		Host.Load(level);
	}

	/// <summary>A scene of the given objects only, made by the builder.</summary>
	public static void Scene(string name, System.Action build)
	{
		PlayerPrefs.DeleteAll();
		Application.RegisterLevel(name, build);
		Host.Load(name);
	}

	public static T Find<T>(string name) where T : Component
	{
		return (T)GameObject.Find(name).GetComponent(typeof(T));
	}

	public static string Text(string name)
	{
		return Find<tk2dTextMesh>(name).text;
	}

	public static void StartGame()
	{
		Fresh(Scenes.Level);
		Host.Tap("StartGameButton");
		Host.Seconds(1);
	}
}
