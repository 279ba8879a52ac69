// Stand-in for the game engine (UnityEngine): objects, components and the transform hierarchy,
// holding only the members that src/ calls and the few that the host's part needs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>The object goes at the end of the frame; null is ignored.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
				Scene.Destroy(obj);
		}

		/// <summary>Copies the object with its components, their field values and its children.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = ((GameObject)original).Clone();
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Scene.Wake(clone);
			return clone;
		}

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return this == other as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;

		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Scene.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }

		/// <summary>Active in the scene: this object and all its parents are active.</summary>
		internal bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			if (value)
				Scene.Wake(this);
		}

		/// <summary>Finds an object of this name among those active in the scene.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Scene.objects)
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Scene.Wake(this);
			return c;
		}

		/// <summary>This object's component, else the first one found among its active children.</summary>
		public Component GetComponentInChildren(Type type)
		{
			Component c = GetComponent(type);
			if (c != null && activeInHierarchy)
				return c;
			foreach (Transform child in transform)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		internal GameObject Clone()
		{
			GameObject clone = new GameObject(name);
			clone.active = active;
			clone.tag = tag;
			clone.transform.localScale = transform.localScale;
			foreach (Component c in components)
				if (!(c is Transform) && !c.destroyed)
				{
					Component copy = c.Copy();
					copy.gameObject = clone;
					clone.components.Add(copy);
				}
			foreach (Transform child in transform)
			{
				GameObject childClone = child.gameObject.Clone();
				childClone.transform.parent = clone.transform;
				childClone.transform.localPosition = child.localPosition;
				childClone.transform.rotation = child.rotation;
			}
			return clone;
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		internal Component Copy()
		{
			Component copy = (Component)MemberwiseClone();
			copy.awoken = false;
			copy.started = false;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine at once up to its first yield; the scene resumes it frame by frame.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scene.StartCoroutine(this, routine);
		}
	}

	/// <summary>
	/// A child's world position is its parent's plus its local position; rotation and scale move
	/// no children.
	/// </summary>
	public sealed class Transform : Component, IEnumerable
	{
		private readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion rotation { get; set; } = Quaternion.identity;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = world;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>Looks at direct children, active or not.</summary>
		public Transform FindChild(string name)
		{
			foreach (Transform child in children)
				if (child.name == name)
					return child;
			return null;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Vector3 e = rotation.eulerAngles;
			rotation = Quaternion.Euler(e.x + xAngle, e.y + yAngle, e.z + zAngle);
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		internal void Detach()
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
		}
	}

	/// <summary>The art is missing, so the host gives each renderer its size.</summary>
	public class Renderer : Component
	{
		public Vector3 size;

		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public class AudioSource : Behaviour
	{
	}

	/// <summary>
	/// The view spans 32 by 18 world units with the camera's position at its lower-left corner.
	/// </summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Scene.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera camera = (Camera)go.GetComponent(typeof(Camera));
						if (camera != null && camera.enabled)
							return camera;
					}
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(transform.position + new Vector3(position.x / Screen.width * 32, position.y / Screen.height * 18, 0), Vector3.forward);
		}
	}
}
