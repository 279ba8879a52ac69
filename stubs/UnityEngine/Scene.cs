// Stand-in for the game engine (UnityEngine): the loaded scene and its frame loop, with
// Application, Time, Screen and the coroutine waits. Application.RegisterLevel and
// Application.RunFrame are the host's part; the rest is what src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal object wait;
		internal int yieldFrame;
		internal double resumeTime;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate
	{
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 by 720 in this stub, while Unity reports the size of
		/// the actual window or screen.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Application
	{
		private static readonly List<string> levelNames = new List<string>();
		private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

		public static string loadedLevelName { get; private set; } = string.Empty;
		public static int loadedLevel { get; private set; } = -1;

		/// <summary>Set by Quit: the run has ended for the host.</summary>
		public static bool hasQuit { get; private set; }

		/// <summary>The scene goes at the end of the frame and the level's builder makes the new one.</summary>
		public static void LoadLevel(string name)
		{
			if (builders.ContainsKey(name))
				Scene.pendingLevel = name;
			else
				Debug.Log("Level '" + name + "' couldn't be loaded because it has not been registered");
		}

		public static void LoadLevel(int index)
		{
			if (index >= 0 && index < levelNames.Count)
				LoadLevel(levelNames[index]);
			else
				Debug.Log("Level " + index + " couldn't be loaded because it has not been registered");
		}

		/// <summary>
		/// In this stub, Quit only sets hasQuit and nothing stops running, while in a built player
		/// Unity's Quit closes the application.
		/// </summary>
		public static void Quit() { hasQuit = true; }

		/// <summary>The host registers each level with a builder that makes that scene's objects.</summary>
		public static void RegisterLevel(string name, Action build)
		{
			if (!builders.ContainsKey(name))
				levelNames.Add(name);
			builders[name] = build;
		}

		/// <summary>The host runs one frame of the given length.</summary>
		public static void RunFrame(float deltaTime)
		{
			Scene.RunFrame(deltaTime);
		}

		internal static void Load(string name)
		{
			loadedLevelName = name;
			loadedLevel = levelNames.IndexOf(name);
			builders[name]();
		}
	}

	internal static class Scene
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static string pendingLevel;

		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		private static bool building;
		private static int frame;
		private static double time;

		internal static void RunFrame(float deltaTime)
		{
			frame++;
			time += deltaTime;
			Time.deltaTime = deltaTime;
			Time.timeSinceLevelLoad += deltaTime;
			Input.BeginFrame();

			foreach (MonoBehaviour b in Behaviours())
				if (b.awoken && !b.started && b.enabled && !destroyQueue.Contains(b) && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
					Send(b, "Update");

			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
					co.done = true;
				else if (co.yieldFrame < frame && Ready(co))
					Step(co);
			}
			coroutines.RemoveAll(co => co.done);

			FlushDestroys();
			if (pendingLevel != null)
				LoadPending();
		}

		private static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed)
						yield return (MonoBehaviour)c;
		}

		private static void LoadPending()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
				MarkDestroyed(go);
			objects.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			Time.timeSinceLevelLoad = 0;

			// All Awakes run once the whole scene is made, before any Start.
			building = true;
			Application.Load(name);
			building = false;
			foreach (GameObject go in objects.ToArray())
				Wake(go);
			FlushDestroys();
		}

		/// <summary>Awake, once, for each component that is now active in the scene.</summary>
		internal static void Wake(GameObject go)
		{
			if (building || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
				if (!c.awoken && c is MonoBehaviour)
				{
					c.awoken = true;
					Send(c, "Awake");
				}
			foreach (Transform child in go.transform)
				Wake(child.gameObject);
		}

		internal static void Destroy(Object obj)
		{
			destroyQueue.Add(obj);
		}

		private static void FlushDestroys()
		{
			foreach (Object obj in destroyQueue.ToArray())
			{
				GameObject go = obj as GameObject;
				if (go != null)
				{
					go.transform.Detach();
					MarkDestroyed(go);
				}
				else if (obj is Component && !(obj is Transform))
				{
					((Component)obj).gameObject.components.Remove((Component)obj);
					Gone((Component)obj);
				}
			}
			destroyQueue.Clear();
		}

		private static void MarkDestroyed(GameObject go)
		{
			foreach (Transform child in go.transform)
				MarkDestroyed(child.gameObject);
			foreach (Component c in go.components)
				Gone(c);
			go.destroyed = true;
			objects.Remove(go);
		}

		/// <summary>A component goes: OnDestroy, if it woke, then it counts as destroyed.</summary>
		private static void Gone(Component c)
		{
			if (c.awoken && !c.destroyed)
				Send(c, "OnDestroy");
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		private static bool Ready(Coroutine co)
		{
			if (co.wait is WaitForSeconds)
				return time >= co.resumeTime - 1e-6;
			if (co.wait is Coroutine)
				return ((Coroutine)co.wait).done;
			// In this stub any other yielded value, including a WaitForFixedUpdate, resumes on the
			// next frame, while Unity resumes a WaitForFixedUpdate only after the next physics
			// step.
			return true;
		}

		private static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				co.done = true;
				Debug.LogException(e);
				return;
			}
			co.wait = co.routine.Current;
			co.yieldFrame = frame;
			if (co.wait is WaitForSeconds)
				co.resumeTime = time + ((WaitForSeconds)co.wait).seconds;
		}

		/// <summary>Calls a message method; a Start that returns IEnumerator runs as a coroutine.</summary>
		private static void Send(Component target, string message)
		{
			Type type = target.GetType();
			string key = type.FullName + "." + message;
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
			{
				method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				messages[key] = method;
			}
			if (method == null)
				return;
			try
			{
				IEnumerator routine = method.Invoke(target, null) as IEnumerator;
				if (routine != null)
					StartCoroutine((MonoBehaviour)target, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
