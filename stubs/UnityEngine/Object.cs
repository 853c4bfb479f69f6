// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour): objects live in the stand-in world that Player runs frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// This gives the short type name, as "Cube (GameObject)", where Unity shows the full
			// one, as "Cube (UnityEngine.GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>Destroys at the end of the frame; a component or a whole object.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj != null)
			{
				// The delay t is ignored: the object goes at the end of this frame, whereas Unity
				// waits t seconds before destroying it.
				World.QueueDestroy(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj != null)
			{
				World.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.keptOnLoad = true;
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate(original);
			Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go)
			{
				return World.Clone(go);
			}
			if (original is Component c)
			{
				GameObject clone = World.Clone(c.gameObject);
				return clone.GetComponent(c.GetType());
			}
			// Any other kind of object comes back as the same instance, while Unity's Instantiate
			// returns a copy.
			return original;
		}

	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool isAsset;
		internal bool keptOnLoad;
		internal int sceneIndex;
		/// <summary>
		/// Any string is accepted as a tag, while Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = World.BuildingAssets;
			sceneIndex = World.CurrentSceneIndex;
			AddComponentInternal(typeof(Transform), false);
			if (!isAsset)
			{
				World.Objects.Add(this);
			}
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return active && !destroyed && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			active = value;
			World.ActiveChanged(this, wasActive);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			return AddComponentInternal(type, true);
		}

		internal Component AddComponentInternal(Type type, bool wake)
		{
			if (type == typeof(RectTransform) && !(components.Count > 0 && components[0] is RectTransform))
			{
				// A RectTransform takes the Transform's place, keeping its place in the hierarchy.
				RectTransform rect = new RectTransform();
				rect.gameObject = this;
				if (components.Count > 0)
				{
					rect.CopyFrom((Transform)components[0]);
					components[0] = rect;
				}
				else
				{
					components.Add(rect);
				}
				return rect;
			}
			if (type == typeof(Transform) && components.Count > 0)
			{
				return components[0];
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (wake)
			{
				World.ComponentAdded(component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return transform.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return transform.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			// Inactive objects are searched too, while Unity's GetComponentInParent by default
			// passes over components on inactive GameObjects.
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		/// <summary>Finds an active object by name, or by a "Root/Child" path.</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in World.Objects.ToList())
				{
					if (root.transform.parent == null && root.name == parts[0] && root.activeInHierarchy)
					{
						Transform child = root.transform.Find(parts[1]);
						if (child != null && child.gameObject.activeInHierarchy)
						{
							return child.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in World.Objects)
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>
		/// Without includeInactive, children switched off (and what is under them) are left out;
		/// the inactivity of this object's own parents does not count.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			found.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t.children.ToList())
			{
				if (includeInactive || child.gameObject.activeSelf)
				{
					Collect(child, includeInactive, found);
				}
			}
		}

		public T GetComponentInParent<T>()
		{
			return gameObject.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				bool was = isActiveAndEnabled;
				isEnabled = value;
				World.EnabledChanged(this, was);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && !destroyed && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return World.StartCoroutine(this, routine);
		}

	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

}
