// Stand-in for the game engine (UnityEngine): input, physics raycasts, saved preferences and
// the device and editor calls. Input.SetMouse, Input.PressKey and Input.SetTouches are the host's
// part; the rest is what src/ calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The host sets the input for the next frame; each frame takes it as it starts.</summary>
	public static class Input
	{
		private static bool mouseHeld;
		private static bool mouseWasHeld;
		private static bool mouseDown;
		private static bool mouseUp;
		private static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
		private static readonly List<KeyCode> keysDown = new List<KeyCode>();
		private static Touch[] pendingTouches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }

		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		/// <summary>Host: the mouse position in pixels and whether the left button is held.</summary>
		public static void SetMouse(Vector3 position, bool held)
		{
			mousePosition = position;
			mouseHeld = held;
		}

		/// <summary>Host: a key goes down in the next frame.</summary>
		public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

		/// <summary>Host: the touches of the next frames.</summary>
		public static void SetTouches(params Touch[] current) { pendingTouches = current; }

		internal static void BeginFrame()
		{
			mouseDown = mouseHeld && !mouseWasHeld;
			mouseUp = !mouseHeld && mouseWasHeld;
			mouseWasHeld = mouseHeld;
			keysDown.Clear();
			keysDown.AddRange(pendingKeys);
			pendingKeys.Clear();
			touches = pendingTouches;
		}
	}

	/// <summary>Rays hit each enabled box collider on an object active in the scene.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float nearest = float.PositiveInfinity;
			foreach (KeyValuePair<float, RaycastHit> hit in Hits(ray.origin, ray.direction))
				if (hit.Key < nearest)
				{
					nearest = hit.Key;
					hitInfo = hit.Value;
				}
			return nearest != float.PositiveInfinity;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
		{
			List<RaycastHit> all = new List<RaycastHit>();
			foreach (KeyValuePair<float, RaycastHit> hit in Hits(origin, direction))
				all.Add(hit.Value);
			return all.ToArray();
		}

		private static IEnumerable<KeyValuePair<float, RaycastHit>> Hits(Vector3 origin, Vector3 direction)
		{
			foreach (GameObject go in Scene.objects.ToArray())
			{
				BoxCollider box = (BoxCollider)go.GetComponent(typeof(BoxCollider));
				if (box == null || !box.enabled || !go.activeInHierarchy)
					continue;
				Vector3 scale = WorldScale(go.transform);
				Vector3 center = go.transform.position + Scaled(box.center, scale);
				Vector3 half = Scaled(box.size, scale) * 0.5f;
				float enter = 0;
				float exit = float.PositiveInfinity;
				if (Slab(origin.x, direction.x, center.x - half.x, center.x + half.x, ref enter, ref exit)
					&& Slab(origin.y, direction.y, center.y - half.y, center.y + half.y, ref enter, ref exit)
					&& Slab(origin.z, direction.z, center.z - half.z, center.z + half.z, ref enter, ref exit))
				{
					RaycastHit hit = new RaycastHit();
					hit.transform = go.transform;
					hit.point = origin + direction * enter;
					yield return new KeyValuePair<float, RaycastHit>(enter, hit);
				}
			}
		}

		// A box is scaled with its object and the object's parents.
		private static Vector3 WorldScale(Transform transform)
		{
			Vector3 scale = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent)
				scale = Scaled(scale, t.localScale);
			return scale;
		}

		private static Vector3 Scaled(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		// Narrows the ray's span [enter, exit] to the part inside min..max on one axis.
		private static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
		{
			if (direction == 0)
				return origin >= min && origin <= max;
			float t1 = (min - origin) / direction;
			float t2 = (max - origin) / direction;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
			return enter <= exit;
		}
	}

	/// <summary>Values are kept for the whole run of the process, across level loads.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }

		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static float GetFloat(string key) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : 0; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : string.Empty; }
	}

	/// <summary>Stands in for the editor's console: lines drawn are only recorded.</summary>
	public static class Debug
	{
		public static readonly List<Vector3[]> lines = new List<Vector3[]>();

		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { lines.Add(new[] { start, end }); }
	}

	/// <summary>Stands in for the editor's gizmos: lines drawn are only recorded.</summary>
	public static class Gizmos
	{
		public static readonly List<Vector3[]> lines = new List<Vector3[]>();

		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new[] { from, to }); }
	}

	/// <summary>Stands in for the device: a vibration is only counted.</summary>
	public static class Handheld
	{
		public static int vibrations { get; private set; }

		public static void Vibrate() { vibrations++; }
	}
}
