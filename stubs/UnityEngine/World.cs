// Stand-in for the Unity player loop: the live objects, their messages (Awake, OnEnable, Start,
// Update, OnDisable, OnDestroy), coroutines, end-of-frame destruction, scene loading and the copy
// that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class World
	{
		internal static List<GameObject> Objects = new List<GameObject>();
		internal static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static bool BuildingAssets;
		internal static int CurrentSceneIndex;
		internal static int ActiveSceneIndex;
		internal static List<int> LoadedScenes = new List<int> { 0 };
		internal static List<KeyValuePair<int, LoadSceneMode>> PendingLoads = new List<KeyValuePair<int, LoadSceneMode>>();
		static List<Object> pendingDestroy = new List<Object>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static int deferDepth;
		static List<Component> deferred = new List<Component>();
		static readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> enabledNotified = new HashSet<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Clear()
		{
			foreach (GameObject go in Objects)
			{
				go.destroyed = true;
				go.components.ForEach(c => c.destroyed = true);
			}
			Objects = new List<GameObject>();
			Behaviours = new List<MonoBehaviour>();
			PendingLoads.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			deferred.Clear();
			deferDepth = 0;
			awoken.Clear();
			enabledNotified.Clear();
			started.Clear();
			LoadedScenes = new List<int> { 0 };
			ActiveSceneIndex = CurrentSceneIndex = 0;
			BuildingAssets = false;
		}

		/// <summary>Runs build with Awake and OnEnable held back until it has set up every object.</summary>
		internal static void Deferred(Action build)
		{
			deferDepth++;
			try
			{
				build();
			}
			finally
			{
				deferDepth--;
			}
			if (deferDepth == 0)
			{
				List<Component> toWake = deferred;
				deferred = new List<Component>();
				foreach (Component c in toWake)
				{
					Wake(c);
				}
			}
		}

		internal static void MakeAsset(GameObject go)
		{
			go.isAsset = true;
			Objects.Remove(go);
			foreach (Component c in go.components)
			{
				if (c is MonoBehaviour mb)
				{
					Behaviours.Remove(mb);
				}
			}
			foreach (Transform child in go.transform.children)
			{
				MakeAsset(child.gameObject);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c.gameObject.isAsset)
			{
				return;
			}
			if (c is MonoBehaviour mb)
			{
				Behaviours.Add(mb);
			}
			if (c.gameObject.activeInHierarchy)
			{
				if (deferDepth > 0)
				{
					deferred.Add(c);
				}
				else
				{
					Wake(c);
				}
			}
		}

		static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy)
			{
				return;
			}
			if (awoken.Add(mb))
			{
				SendMessage(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && enabledNotified.Add(mb))
			{
				SendMessage(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			StopCoroutines(mb);
			if (enabledNotified.Remove(mb))
			{
				SendMessage(mb, "OnDisable");
			}
		}

		static IEnumerable<Component> HierarchyComponents(GameObject go, bool onlyActiveSelf)
		{
			foreach (Component c in go.components.ToList())
			{
				yield return c;
			}
			foreach (Transform child in go.transform.children.ToList())
			{
				if (!onlyActiveSelf || child.gameObject.active)
				{
					foreach (Component c in HierarchyComponents(child.gameObject, onlyActiveSelf))
					{
						yield return c;
					}
				}
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset || go.destroyed)
			{
				return;
			}
			bool now = go.activeInHierarchy;
			if (now == wasActive)
			{
				return;
			}
			foreach (Component c in HierarchyComponents(go, true))
			{
				if (now)
				{
					if (deferDepth > 0)
					{
						deferred.Add(c);
					}
					else
					{
						Wake(c);
					}
				}
				else if (c is MonoBehaviour mb)
				{
					Disable(mb);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b, bool was)
		{
			if (!(b is MonoBehaviour mb) || b.gameObject.isAsset)
			{
				return;
			}
			if (b.isActiveAndEnabled && !was)
			{
				Wake(mb);
			}
			else if (!b.isActiveAndEnabled && was && enabledNotified.Remove(mb))
			{
				SendMessage(mb, "OnDisable");
			}
		}

		internal static void QueueDestroy(Object obj)
		{
			pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.components.ToList())
				{
					DestroyComponent(c);
				}
				go.destroyed = true;
				Transform parent = go.transform.parent;
				if (parent != null)
				{
					parent.children.Remove(go.transform);
				}
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Disable(mb);
				if (awoken.Remove(mb))
				{
					SendMessage(mb, "OnDestroy");
				}
				started.Remove(mb);
			}
			c.destroyed = true;
		}

		internal static void SendMessage(MonoBehaviour mb, string name)
		{
			string key = mb.GetType().FullName + "." + name;
			if (!methods.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = mb.GetType(); t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[key] = method;
			}
			if (method == null)
			{
				return;
			}
			try
			{
				object result = method.Invoke(mb, null);
				// Any message that returns an IEnumerator runs as a coroutine here, Awake and
				// Update included; Unity does this for Start but not for Awake or Update.
				if (result is IEnumerator routine)
				{
					StartCoroutine(mb, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Player.ReportError(e.InnerException);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == owner)
				{
					c.stopped = true;
				}
			}
		}

		static void Advance(Coroutine c)
		{
			try
			{
				while (c.stack.Count > 0 && !c.stopped)
				{
					IEnumerator top = c.stack.Peek();
					if (!top.MoveNext())
					{
						c.stack.Pop();
						continue;
					}
					object current = top.Current;
					if (current is IEnumerator nested)
					{
						c.stack.Push(nested);
						continue;
					}
					if (current is WaitForSeconds wait)
					{
						c.resumeAt = Time.time + wait.seconds;
					}
					c.waitingOn = current;
					c.yieldFrame = Time.frameCount;
					return;
				}
			}
			catch (Exception e)
			{
				c.stopped = true;
				Player.ReportError(e);
			}
			c.done = true;
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.waitingOn;
			if (w is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame)
			{
				return false;
			}
			if (w is WaitForSeconds)
			{
				return Time.time >= c.resumeAt;
			}
			if (w is WWW www)
			{
				return www.isDone;
			}
			if (w is Coroutine other)
			{
				return other.done || other.stopped;
			}
			return Time.frameCount > c.yieldFrame;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || c.stopped)
				{
					continue;
				}
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					c.stopped = true;
					continue;
				}
				if (Ready(c, endOfFrame))
				{
					Advance(c);
				}
			}
			coroutines.RemoveAll(c => c.done || c.stopped);
		}

		internal static void Frame()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour mb in Behaviours.ToList())
			{
				if (!mb.destroyed && awoken.Contains(mb) && mb.isActiveAndEnabled && started.Add(mb))
				{
					SendMessage(mb, "Start");
				}
			}
			// Only Start and Update are sent each frame; Unity's FixedUpdate and LateUpdate are
			// never called here.
			foreach (MonoBehaviour mb in Behaviours.ToList())
			{
				if (started.Contains(mb) && mb.isActiveAndEnabled)
				{
					SendMessage(mb, "Update");
				}
			}
			RunCoroutines(false);
			RunCoroutines(true);
			foreach (Object obj in pendingDestroy.ToList())
			{
				DestroyNow(obj);
			}
			pendingDestroy.Clear();
			Objects.RemoveAll(o => o.destroyed);
			Behaviours.RemoveAll(b => b.destroyed);
			LoadPendingScenes();
		}

		static void LoadPendingScenes()
		{
			while (PendingLoads.Count > 0)
			{
				KeyValuePair<int, LoadSceneMode> load = PendingLoads[0];
				PendingLoads.RemoveAt(0);
				if (load.Value == LoadSceneMode.Single)
				{
					foreach (GameObject go in Objects.ToList())
					{
						if (go.transform.parent == null && !go.keptOnLoad)
						{
							DestroyNow(go);
						}
					}
					Objects.RemoveAll(o => o.destroyed);
					Behaviours.RemoveAll(b => b.destroyed);
					LoadedScenes = new List<int>();
					ActiveSceneIndex = load.Key;
				}
				LoadedScenes.Add(load.Key);
				CurrentSceneIndex = load.Key;
				try
				{
					// Objects that sceneLoaded listeners create get Awake and OnEnable only after
					// every listener has returned; in Unity, the scene's own objects have already
					// woken when sceneLoaded fires.
					Deferred(() => SceneManager.NotifyLoaded(load.Key, load.Value));
				}
				finally
				{
					CurrentSceneIndex = ActiveSceneIndex;
				}
			}
		}

		internal static void UnloadScene(int index)
		{
			LoadedScenes.Remove(index);
			if (index == ActiveSceneIndex && LoadedScenes.Count > 0)
			{
				ActiveSceneIndex = CurrentSceneIndex = LoadedScenes[0];
			}
			foreach (GameObject go in Objects.ToList())
			{
				if (go.transform.parent == null && go.sceneIndex == index && !go.keptOnLoad)
				{
					QueueDestroy(go);
				}
			}
		}

		/// <summary>Copies a hierarchy and points references into it at the copy.</summary>
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = null;
			Deferred(() =>
			{
				bool assets = BuildingAssets;
				BuildingAssets = false;
				try
				{
					clone = CloneHierarchy(original, null, map);
				}
				finally
				{
					BuildingAssets = assets;
				}
				clone.name = original.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component source)
					{
						CopyFields(source, (Component)pair.Value, map);
					}
				}
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Value is Component c && !(c is Transform))
					{
						ComponentAdded(c);
					}
				}
			});
			return clone;
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.active = source.active;
			copy.tag = source.tag;
			map[source] = copy;
			foreach (Component c in source.components)
			{
				if (c.destroyed)
				{
					continue;
				}
				Component target = c is Transform ? (c is RectTransform ? copy.AddComponentInternal(typeof(RectTransform), false) : copy.transform) : copy.AddComponentInternal(c.GetType(), false);
				map[c] = target;
			}
			Transform t = copy.transform;
			t.localPosition = source.transform.localPosition;
			t.localScale = source.transform.localScale;
			t.localRotation = source.transform.localRotation;
			if (parent != null)
			{
				t.SetParent(parent, false);
			}
			foreach (Transform child in source.transform.children)
			{
				CloneHierarchy(child.gameObject, t, map);
			}
			return copy;
		}

		static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			bool gameType = source.GetType().Assembly != typeof(World).Assembly;
			for (Type type = source.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = (field.IsPublic && !field.IsNotSerialized) || field.IsDefined(typeof(SerializeField));
					// UnityEvent fields are skipped, so the copy keeps the empty events from its
					// own field initializers, whereas Unity's Instantiate copies the listeners set
					// in the Inspector.
					if ((gameType && !serialized) || typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					field.SetValue(target, Remap(field.GetValue(source), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				if (array.Rank == 1)
				{
					for (int i = 0; i < copy.Length; i++)
					{
						copy.SetValue(Remap(array.GetValue(i), map), i);
					}
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(Remap(item, map));
				}
				return copy;
			}
			return value;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeAt;
		internal int yieldFrame;
		internal bool done;
		internal bool stopped;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		public Scene(int buildIndex)
		{
			this.buildIndex = buildIndex;
		}

		public int buildIndex { get; }
	}

	public static class SceneManager
	{
		public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void ClearListeners()
		{
			sceneLoaded = null;
		}

		internal static void NotifyLoaded(int index, LoadSceneMode mode)
		{
			sceneLoaded?.Invoke(new Scene(index), mode);
		}

		/// <summary>Loads at the end of the frame, as the player does.</summary>
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
		{
			World.PendingLoads.Add(new System.Collections.Generic.KeyValuePair<int, LoadSceneMode>(sceneBuildIndex, mode));
		}

		public static bool UnloadScene(int sceneBuildIndex)
		{
			if (!World.LoadedScenes.Contains(sceneBuildIndex))
			{
				return false;
			}
			// Here even the only loaded scene is unloaded, leaving none loaded; Unity refuses to
			// unload the last loaded scene.
			World.UnloadScene(sceneBuildIndex);
			return true;
		}

		public static Scene GetActiveScene()
		{
			return new Scene(World.ActiveSceneIndex);
		}
	}
}
