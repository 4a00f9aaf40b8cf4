// Stand-in for the engine's player loop and scene manager, and the hooks its host (example/)
// uses: register a scene builder per build index, load a scene, run a frame, set the mouse,
// make a prefab and name a layer. Frame order: Start calls, FixedUpdate, the physics step,
// Update, coroutines and invokes, LateUpdate, pending destroys, then a requested scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int deferAwake;
		static int? sceneToLoad;
		static int frame;
		internal static double now;

		class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public double at;
			public float rate;
		}

		#region Host hooks

		public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

		/// <summary>Unloads every object not kept by DontDestroyOnLoad, builds the scene, then wakes it.</summary>
		public static void LoadScene(int buildIndex)
		{
			foreach (var go in objects.Where(o => ReferenceEquals(o.transform.parent, null) && !o.keepOnLoad).ToArray())
				DestroyObject(go);

			Application.loadedLevel = buildIndex;
			deferAwake++;
			try
			{
				// An index that was never registered throws KeyNotFoundException here, whereas
				// Unity logs an error instead of throwing.
				scenes[buildIndex]();
			}
			finally
			{
				deferAwake--;
			}
			FlushPending();
		}

		/// <summary>Runs one frame; true when a scene was loaded at its end.</summary>
		public static bool RunFrame(float deltaTime)
		{
			frame++;
			now += deltaTime;
			// Fixed time step equals the frame's delta, so FixedUpdate and the physics step run
			// exactly once per frame here; Unity runs them zero or more times per frame at its own
			// fixed step.
			Time.deltaTime = Time.fixedDeltaTime = deltaTime;
			Time.time = (float)now;
			Input.NextFrame();

			foreach (var behaviour in Scripts())
			{
				if (Runnable(behaviour) && !behaviour.started)
				{
					behaviour.started = true;
					if (Send(behaviour, "Start") is IEnumerator routine)
						StartCoroutine(behaviour, routine, "Start");
				}
			}

			Phase("FixedUpdate");
			PhysicsWorld.Step(deltaTime);
			Phase("Update");
			RunCoroutines();
			RunInvocations();
			Phase("LateUpdate");
			RunDestroys();

			if (!sceneToLoad.HasValue)
				return false;

			int index = sceneToLoad.Value;
			sceneToLoad = null;
			LoadScene(index);
			return true;
		}

		public static void SetMouse(Vector3 position, bool pressed) { Input.Set(position, pressed); }

		/// <summary>Takes an object built in a scene builder out of the scene: no life cycle, not found, copied by Instantiate.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (var node in Tree(go, false))
			{
				node.isPrefab = true;
				objects.Remove(node);
				pending.RemoveAll(b => ReferenceEquals(b.gameObject, node));
			}
			return go;
		}

		public static void NameLayer(int layer, string name) { LayerMask.names[name] = layer; }

		#endregion

		internal static void RequestLoad(int buildIndex) { sceneToLoad = buildIndex; }

		static MonoBehaviour[] Scripts()
		{
			return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
		}

		static bool Runnable(MonoBehaviour b)
		{
			return !b.destroyed && b.awoken && b.enabled && b.gameObject.live && b.gameObject.activeInHierarchy;
		}

		static void Phase(string message)
		{
			foreach (var behaviour in Scripts())
			{
				if (behaviour.started && Runnable(behaviour) && Method(behaviour.GetType(), message, 0) != null)
					Send(behaviour, message);
			}
		}

		internal static IEnumerable<T> Find<T>() where T : Object
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(c => !c.destroyed).OfType<T>();
		}

		/// <summary>The object and its descendants; with activeOnly, only those active in the hierarchy below it.</summary>
		internal static IEnumerable<GameObject> Tree(GameObject go, bool activeOnly)
		{
			yield return go;
			foreach (var child in go.transform.children.ToArray())
			{
				if (!activeOnly || child.gameObject.activeSelf)
				{
					foreach (var node in Tree(child.gameObject, activeOnly))
						yield return node;
				}
			}
		}

		#region Messages

		static MethodInfo Method(Type type, string name, int arguments)
		{
			string key = type.FullName + "/" + name + "/" + arguments;
			if (!methods.TryGetValue(key, out var found))
			{
				for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					found = t.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == arguments);
				methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls a message method found by name on the concrete type, whatever its access; an exception is logged.</summary>
		internal static object Send(MonoBehaviour behaviour, string name, params object[] arguments)
		{
			var method = Method(behaviour.GetType(), name, arguments.Length);
			if (method == null)
				return null;

			try
			{
				return method.Invoke(behaviour, arguments);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		internal static bool Handles(MonoBehaviour behaviour, string name, int arguments)
		{
			return Method(behaviour.GetType(), name, arguments) != null;
		}

		#endregion

		#region Life cycle

		internal static void Added(Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				if (deferAwake > 0)
					pending.Add(behaviour);
				else if (behaviour.gameObject.live && behaviour.gameObject.activeInHierarchy)
					Wake(behaviour);
			}
		}

		static void FlushPending()
		{
			var woken = pending.ToArray();
			pending.Clear();
			foreach (var behaviour in woken)
			{
				if (behaviour.gameObject.live && behaviour.gameObject.activeInHierarchy)
					Wake(behaviour);
			}
		}

		static void Wake(MonoBehaviour behaviour)
		{
			if (behaviour.awoken || behaviour.destroyed)
				return;

			behaviour.awoken = true;
			Send(behaviour, "Awake");
			Enable(behaviour);
		}

		static void Enable(MonoBehaviour behaviour)
		{
			if (behaviour.enabled && !behaviour.onEnableSent && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
			{
				behaviour.onEnableSent = true;
				Send(behaviour, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour behaviour)
		{
			if (behaviour.onEnableSent)
			{
				behaviour.onEnableSent = false;
				Send(behaviour, "OnDisable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (var node in Tree(go, true).ToArray())
			{
				foreach (var behaviour in node.components.OfType<MonoBehaviour>().ToArray())
				{
					if (!active)
					{
						Disable(behaviour);
						StopCoroutines(behaviour, null);
					}
					else if (deferAwake == 0)
					{
						if (behaviour.awoken)
							Enable(behaviour);
						else
							Wake(behaviour);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour changed)
		{
			if (changed is MonoBehaviour behaviour && behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.live)
			{
				if (behaviour.enabled)
					Enable(behaviour);
				else
					Disable(behaviour);
			}
		}

		internal static void Destroy(Object target, float delay)
		{
			if (!Object.IsNull(target))
				destroys.Add(new KeyValuePair<Object, double>(target, now + delay));
		}

		static void RunDestroys()
		{
			var due = destroys.Where(d => d.Value <= now + 1e-6).ToArray();
			destroys.RemoveAll(d => d.Value <= now + 1e-6);
			foreach (var item in due)
				DestroyNow(item.Key);
		}

		internal static void DestroyNow(Object target)
		{
			if (target is GameObject go)
				DestroyObject(go);
			else if (target is Component component && !(component is Transform) && !component.destroyed)
			{
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
			}
		}

		static void DestroyObject(GameObject go)
		{
			if (go.destroyed)
				return;

			var parent = go.transform.parent;
			if (!ReferenceEquals(parent, null))
				parent.children.Remove(go.transform);

			foreach (var node in Tree(go, false).ToArray())
			{
				foreach (var component in node.components)
					DestroyComponent(component);
				node.destroyed = true;
				objects.Remove(node);
			}
		}

		static void DestroyComponent(Component component)
		{
			if (component is MonoBehaviour behaviour)
			{
				Disable(behaviour);
				if (behaviour.awoken)
					Send(behaviour, "OnDestroy");
			}
			component.destroyed = true;
		}

		#endregion

		#region Coroutines and invokes

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}

			var coroutine = new Coroutine { owner = owner, routine = routine, name = name };
			Step(coroutine);
			if (!coroutine.done)
				coroutines.Add(coroutine);
			return coroutine;
		}

		static void Step(Coroutine coroutine)
		{
			try
			{
				if (!coroutine.routine.MoveNext())
				{
					coroutine.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				coroutine.done = true;
				return;
			}

			coroutine.yieldFrame = frame;
			// Any yielded value other than WaitForSeconds, a Coroutine included, resumes on the
			// next frame here; Unity waits for a yielded Coroutine to finish first.
			coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? now + wait.seconds : 0;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (var coroutine in coroutines)
			{
				if (ReferenceEquals(coroutine.owner, owner) && (name == null || coroutine.name == name))
					coroutine.done = true;
			}
		}

		static void RunCoroutines()
		{
			foreach (var coroutine in coroutines.ToArray())
			{
				if (coroutine.done || coroutine.yieldFrame >= frame || now + 1e-6 < coroutine.resumeAt)
					continue;

				var go = coroutine.owner.gameObject;
				if (coroutine.owner.destroyed || !go.live || !go.activeInHierarchy)
					coroutine.done = true;
				else
					Step(coroutine);
			}
			coroutines.RemoveAll(c => c.done);
		}

		/// <summary>A rate below zero calls the method once.</summary>
		internal static void InvokeRepeating(MonoBehaviour owner, string name, float delay, float rate)
		{
			invocations.Add(new Invocation { owner = owner, name = name, at = now + delay, rate = rate });
		}

		static void RunInvocations()
		{
			invocations.RemoveAll(i => i.owner.destroyed);
			foreach (var invocation in invocations.ToArray())
			{
				if (now + 1e-6 >= invocation.at)
				{
					if (invocation.rate < 0)
						invocations.Remove(invocation);
					else
						invocation.at += Math.Max(invocation.rate, 1e-3);
					Send(invocation.owner, invocation.name);
				}
			}
		}

		#endregion

		#region Instantiate

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent = null)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy;

			deferAwake++;
			try
			{
				copy = CloneTree(source, parent, map);
				foreach (var pair in map.ToArray())
				{
					if (pair.Key is Component component && !(component is Transform))
						CopyFields(component, (Component)pair.Value, map);
				}
				copy.name = source.name + "(Clone)";
				if (position.HasValue)
					copy.transform.position = position.Value;
				if (rotation.HasValue)
					copy.transform.rotation = rotation.Value;
			}
			finally
			{
				deferAwake--;
			}

			if (deferAwake == 0)
				FlushPending();
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, source.transform is RectTransform);
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActiveRaw(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;

			if (parent == null)
			{
				go.transform.localPosition = source.transform.position;
				go.transform.localRotation = source.transform.rotation;
			}
			else
			{
				go.transform.SetParentRaw(parent);
				go.transform.localPosition = source.transform.localPosition;
				go.transform.localRotation = source.transform.localRotation;
			}
			go.transform.localScale = source.transform.localScale;

			foreach (var component in source.components.ToArray())
			{
				if (!(component is Transform) && !component.destroyed)
				{
					var copy = (Component)Activator.CreateInstance(component.GetType(), true);
					go.Attach(copy);
					map[component] = copy;
				}
			}

			foreach (var child in source.transform.children.ToArray())
				CloneTree(child.gameObject, go.transform, map);

			return go;
		}

		/// <summary>Copies what the engine would serialize: a script's public and [SerializeField] fields, an engine component's state.</summary>
		static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
		{
			for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
			{
				bool engineType = type.Assembly == typeof(Object).Assembly;
				foreach (var field in type.GetFields(Members))
				{
					if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (!engineType && !field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
						continue;
					field.SetValue(target, Remap(field.GetValue(source), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object reference)
				return map.TryGetValue(reference, out var copy) ? copy : reference;

			if (value is Array array)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}

			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list)
					copy.Add(Remap(item, map));
				return copy;
			}

			// Any other value, an instance of a plain serializable class included, is shared by
			// original and clone here, while Unity gives the clone its own copy.
			return value;
		}

		#endregion
	}
}
