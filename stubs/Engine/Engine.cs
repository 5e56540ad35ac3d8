// Stand-in for the Unity engine's player loop: the driver that the host and the tests step (Engine), the
// messages it sends by name (Awake, Start, Update, OnApplicationPause, OnDestroy), coroutines, Instantiate
// and Destroy, and game time (Time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool waiting;
		internal object waitFor;
		internal int yieldFrame;
		internal double yieldTime;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		internal const float Step = 0.05f;

		// Game time at the start of this frame: frames run so far times the fixed step.
		public static float time { get { return (float)(Engine.frame * (double)Step); } }

		public static float deltaTime { get { return Step; } }
	}

	public static class Engine
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int frame;
		static bool inFrame;

		// Forgets every object, coroutine, pending input and the time; sends OnDestroy to the behaviours
		// first, as unloading a scene does. PlayerPrefs is read again from its file.
		public static void Reset()
		{
			foreach (GameObject o in all.ToArray())
			{
				if (o.destroyed) continue;
				foreach (Component c in o.components.ToArray())
				{
					if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Send((MonoBehaviour)c, "OnDestroy");
				}
			}
			all.Clear();
			coroutines.Clear();
			frame = 0;
			inFrame = false;
			Input.Reset();
			Random.Reset();
			Resources.Reset();
			RenderSettings.fogEndDistance = 300f;
			// A new launch starts with no ad cached and no purchase set to pay.
			global::ChartboostSDK.Chartboost.cachedRewardedVideos.Clear();
			global::Store.Billing.PayNextPurchase = false;
			PlayerPrefs.Reopen();
		}

		// One frame: Awake where still due, Start before the first Update, Update, then coroutines; then
		// the time moves on by Time.deltaTime and this frame's input is cleared.
		public static void Frame()
		{
			inFrame = true;
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject o in all.ToArray()) behaviours.AddRange(Behaviours(o));
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.awoken && !b.destroyed && b.owner.activeInHierarchy) Awaken(b);
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.awoken && !b.started && b.enabled && !b.destroyed && b.owner.activeInHierarchy)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.started && b.enabled && !b.destroyed && b.owner.activeInHierarchy) Send(b, "Update");
			}
			foreach (Coroutine c in coroutines.ToArray())
			{
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			all.RemoveAll(o => o.destroyed);
			frame++;
			inFrame = false;
			Input.EndFrame();
		}

		// Frames for that much game time.
		public static void Run(float seconds)
		{
			int count = (int)Math.Ceiling(seconds / Time.Step - 1e-4);
			for (int i = 0; i < count; i++) Frame();
		}

		// Every live object.
		public static IEnumerable<GameObject> Objects { get { return all.FindAll(o => !o.destroyed); } }

		// The application goes to the background (true) or comes back (false).
		public static void Pause(bool paused)
		{
			foreach (GameObject o in all.ToArray())
			{
				if (!o.activeInHierarchy) continue;
				foreach (MonoBehaviour b in Behaviours(o))
				{
					if (!b.destroyed) Send(b, "OnApplicationPause", paused);
				}
			}
		}

		static List<MonoBehaviour> Behaviours(GameObject o)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			if (o.destroyed) return list;
			foreach (Component c in o.components)
			{
				if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			}
			return list;
		}

		internal static void Register(GameObject o) { all.Add(o); }

		internal static object Create(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(type);
			}
		}

		// Messages

		internal static void Awaken(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Send(b, "Awake");
		}

		// Calls the method of that name (public or not) taking the given arguments; an IEnumerator it
		// returns runs as a coroutine. Returns false where the behaviour has no such method.
		static bool Send(MonoBehaviour b, string name, params object[] args)
		{
			MethodInfo method = FindMethod(b.GetType(), name, args.Length);
			if (method == null) return false;
			try
			{
				object result = method.Invoke(b, args);
				if (result is IEnumerator) b.StartCoroutine((IEnumerator)result);
			}
			catch (Exception e)
			{
				Report(e);
			}
			return true;
		}

		static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			string key = type.FullName + "." + name + "/" + parameterCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		// Logs an exception as Unity's console does, and play goes on.
		public static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			// Where it happened: the first place outside the .NET library.
			string where = string.Empty;
			foreach (System.Diagnostics.StackFrame f in new System.Diagnostics.StackTrace(e, true).GetFrames())
			{
				MethodBase m = f.GetMethod();
				if (m == null || m.DeclaringType == null || (m.DeclaringType.Namespace ?? string.Empty).StartsWith("System")) continue;
				where = " at " + m.DeclaringType.Name + "." + m.Name + (f.GetFileName() != null ? " (" + System.IO.Path.GetFileName(f.GetFileName()) + ":" + f.GetFileLineNumber() + ")" : string.Empty);
				break;
			}
			Debug.LogError(e.GetType().Name + ": " + e.Message + where);
		}

		internal static void SendMessage(GameObject o, string name, object value)
		{
			foreach (MonoBehaviour b in Behaviours(o))
			{
				if (b.destroyed) continue;
				if (Send(b, name, value)) continue;
				Send(b, name);
			}
		}

		// Awake for behaviours that have just become active; coroutines end on those that have stopped
		// being active, as in the engine.
		internal static void ActiveChanged(GameObject o, bool wasActive)
		{
			bool now = o.activeInHierarchy;
			if (now == wasActive) return;
			List<GameObject> tree = new List<GameObject>();
			Collect(o, tree);
			foreach (GameObject g in tree)
			{
				foreach (MonoBehaviour b in Behaviours(g))
				{
					if (now && g.activeInHierarchy) Awaken(b);
					else if (!now) StopCoroutines(b, c => true);
				}
			}
		}

		static void Collect(GameObject o, List<GameObject> tree)
		{
			tree.Add(o);
			foreach (Transform child in o.transform.children) Collect(child.owner, tree);
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.methodName = methodName;
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value, bool hasValue)
		{
			MethodInfo method = FindMethod(owner.GetType(), methodName, hasValue ? 1 : 0);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)method.Invoke(owner, hasValue ? new object[] { value } : new object[0]);
			}
			catch (Exception e)
			{
				Report(e);
				return null;
			}
			return StartCoroutine(owner, routine, methodName);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == (object)owner && match(c)) c.done = true;
			}
		}

		// Runs the coroutine until it yields something to wait for, or ends. A yielded IEnumerator runs
		// nested, its first step at once.
		static void Step(Coroutine c)
		{
			while (true)
			{
				if (c.done) return;
				if (c.owner.destroyed || (c.owner.owner != null && !c.owner.owner.activeInHierarchy))
				{
					c.done = true;
					return;
				}
				if (c.waiting)
				{
					if (!Ready(c)) return;
					c.waiting = false;
					c.waitFor = null;
				}
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					Finish(c);
					return;
				}
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator)
				{
					c.stack.Push((IEnumerator)yielded);
					continue;
				}
				c.waiting = true;
				c.waitFor = yielded;
				// Between frames (the host's or a test's own call) counts as the end of the last frame.
				c.yieldFrame = inFrame ? frame : frame - 1;
				c.yieldTime = frame * (double)Time.Step;
				return;
			}
		}

		// A coroutine that waits for this one goes on at once.
		static void Finish(Coroutine c)
		{
			c.done = true;
			foreach (Coroutine waiting in coroutines.ToArray())
			{
				if (waiting.waiting && waiting.waitFor == c) Step(waiting);
			}
		}

		static bool Ready(Coroutine c)
		{
			if (c.waitFor is Coroutine) return ((Coroutine)c.waitFor).done;
			if (frame <= c.yieldFrame) return false;
			if (c.waitFor is WaitForSeconds) return frame * (double)Time.Step >= c.yieldTime + ((WaitForSeconds)c.waitFor).seconds - 1e-4;
			if (c.waitFor is WWW) ((WWW)c.waitFor).Wait();
			return true;
		}

		// Instantiate

		// Copies an object with its children and components; references inside the copied hierarchy point
		// to the copies. Components are made anew (their field initializers run), then every instance field
		// is copied.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = (GameObject)original;
			GameObject root = CloneTree(source, null, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component) CopyComponent((Component)pair.Key, (Component)pair.Value, map);
			}
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;
			root.name = source.name + "(Clone)";
			ActiveChanged(root, false);
			return root;
		}

		static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelfValue = source.activeSelf;
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			if (source.transform.GetType() != typeof(Transform)) copy.ReplaceTransform((Transform)Create(source.transform.GetType()));
			map[source.transform] = copy.transform;
			if (parent != null)
			{
				copy.transform.parentTransform = parent.transform;
				parent.transform.children.Add(copy.transform);
			}
			foreach (Component c in source.components)
			{
				if (c.destroyed || c is Transform) continue;
				Component componentCopy = (Component)Create(c.GetType());
				copy.Attach(componentCopy);
				map[c] = componentCopy;
			}
			foreach (Transform child in source.transform.children)
			{
				if (!child.destroyed) CloneTree(child.owner, copy, map);
			}
			return copy;
		}

		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		static void CopyComponent(Component source, Component copy, Dictionary<object, object> map)
		{
			if (source is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)source).enabled;
			if (source is Transform)
			{
				Transform from = (Transform)source, to = (Transform)copy;
				to.localPosition = from.localPosition;
				to.localRotation = from.localRotation;
				to.localScale = from.localScale;
			}
			CopyFields(source, copy, source.GetType(), engineBases, map);
		}

		// Copies the instance fields declared from that type down to (not including) the engine's own
		// base classes.
		static void CopyFields(object source, object copy, Type type, Type[] stopAt, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && (stopAt == null || Array.IndexOf(stopAt, t) < 0); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t == typeof(Object) && f.Name == "destroyed") continue;
					f.SetValue(copy, CopyValue(f.GetValue(source), map));
				}
			}
		}

		// Objects of the copied hierarchy become their copies; arrays, lists and plain classes are copied
		// as the engine's serializer does; assets and everything else are shared.
		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object found;
			if (map.TryGetValue(value, out found)) return found;
			if (value is Object || value is string || value is Delegate || value is Type) return value;
			Type type = value.GetType();
			if (type.IsValueType) return value;
			if (value is Array)
			{
				Array array = (Array)((Array)value).Clone();
				map[value] = array;
				if (!type.GetElementType().IsValueType)
				{
					for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				map[value] = list;
				foreach (object item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			if (type.Namespace != null && type.Namespace.StartsWith("System")) return value;
			object copy = RuntimeHelpers.GetUninitializedObject(type);
			map[value] = copy;
			CopyFields(value, copy, type, null, map);
			return copy;
		}

		// Destroy

		internal static void Destroy(Object o)
		{
			if (o == null || o is Transform) return;
			if (o is GameObject)
			{
				GameObject g = (GameObject)o;
				Transform parent = g.transform.parentTransform;
				if (parent != null) parent.children.Remove(g.transform);
				g.transform.parentTransform = null;
				MarkDestroyed(g);
			}
			else if (o is Component)
			{
				Component c = (Component)o;
				EndComponent(c);
				if (c.owner != null) c.owner.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void MarkDestroyed(GameObject g)
		{
			foreach (Transform child in g.transform.children.ToArray()) MarkDestroyed(child.owner);
			foreach (Component c in g.components.ToArray()) EndComponent(c);
			g.destroyed = true;
		}

		static void EndComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour)
			{
				MonoBehaviour b = (MonoBehaviour)c;
				StopCoroutines(b, x => true);
				if (b.awoken) Send(b, "OnDestroy");
			}
			c.destroyed = true;
		}
	}
}
