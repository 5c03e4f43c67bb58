// Stand-in for the Unity engine (UnityEngine): the player's frame loop and the host API (Engine), and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> sGameObjects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static string sPendingLevel;
		static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();

		// Set by the host: the folder Resources.Load reads, the folder of Application.dataPath and PlayerPrefs, the build order,
		// the builder of a scene that Application.LoadLevel loads, and where the stand-ins report what the game shows or does.
		public static string ResourcesPath;
		public static string DataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn");
		public static List<string> Scenes = new List<string>();
		public static Action<string> SceneBuilder;
		public static Action<string> Output = Console.WriteLine;
		public static bool QuitRequested;

		public static void Report(string line) { Output(line); }

		// Frames until that much time has passed.
		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			float end = Time.sRealtime + seconds;
			while (Time.sRealtime < end - 0.0001f)
				Frame(deltaTime);
		}

		// One frame: Start for new behaviours, Update, coroutines, LateUpdate, end-of-frame coroutines, destroys, level load.
		public static void Frame(float deltaTime = 1f / 30f)
		{
			Time.sFrameCount++;
			Time.sDeltaTime = deltaTime * Time.timeScale;
			Time.sTime += Time.sDeltaTime;
			Time.sRealtime += deltaTime;

			GameObject[] objects = sGameObjects.ToArray();
			ForEachRunning(objects, b => { if (!b.mStarted) { b.mStarted = true; Call(b, "Start"); } });
			Physics.Step();
			ForEachRunning(objects, b => { if (b.mStarted) Call(b, "Update"); });
			RunCoroutines(false);
			ForEachRunning(objects, b => { if (b.mStarted) Call(b, "LateUpdate"); });
			RunCoroutines(true);

			foreach (KeyValuePair<Object, float> pending in sDestroyQueue.ToArray())
				if (pending.Value <= Time.sTime)
				{
					sDestroyQueue.Remove(pending);
					if (pending.Key)
						pending.Key.DestroyNow();
				}
			if (sPendingLevel != null)
				LoadLevel();
			Input.EndFrame();
		}

		// For the tests: every object, time, input, preferences, registered assets and hooks are dropped.
		public static void Reset()
		{
			foreach (GameObject go in sGameObjects)
			{
				go.mDestroyed = true;
				foreach (Component c in go.mComponents)
					c.mDestroyed = true;
			}
			sGameObjects.Clear();
			sDestroyQueue.Clear();
			sCoroutines.Clear();
			sPendingLevel = null;
			Physics.Reset();
			Time.sTime = Time.sDeltaTime = Time.sRealtime = 0f;
			Time.sFrameCount = 0;
			Time.timeScale = 1f;
			Input.Reset();
			Screen.Reset();
			PlayerPrefs.sPrefs = null;
			Resources.sAssets.Clear();
			SceneBuilder = null;
			Output = Console.WriteLine;
			QuitRequested = false;
			Application.sLogCallback = null;
			Application.sLoadedLevel = -1;
			Application.sLoadedLevelName = "";
		}

		static void ForEachRunning(GameObject[] objects, Action<MonoBehaviour> action, bool disabledToo = false)
		{
			foreach (GameObject go in objects)
				foreach (Component c in go.mComponents.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b.mDestroyed && (b.mEnabled || disabledToo) && go.activeInHierarchy)
						action(b);
				}
		}

		static void LoadLevel()
		{
			string name = sPendingLevel;
			sPendingLevel = null;
			foreach (GameObject go in sGameObjects.ToArray())
				if (go.transform.parent == null && !go.mDontDestroyOnLoad)
					go.DestroyNow();
			Application.sLoadedLevelName = name;
			Application.sLoadedLevel = Scenes.IndexOf(name);
			Report("scene: " + name);
			if (SceneBuilder != null)
				SceneBuilder(name);
			ForEachRunning(sGameObjects.ToArray(), b => Call(b, "OnLevelWasLoaded", Application.sLoadedLevel), true);
		}

		// Components and activation

		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			// as a scene object deserialized by Unity: its serialized arrays and lists are empty, not null
			if (c is MonoBehaviour)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (IsSerialized(f) && f.GetValue(c) == null
						&& ((f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1) || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))))
						f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
			c.mGameObject = go;
			go.mComponents.Add(c);
			return c;
		}

		internal static void SetComponentActive(Component c, bool active)
		{
			Behaviour b = c as Behaviour;
			if (active)
			{
				if (!c.mAwake)
				{
					c.mAwake = true;
					Call(c, "Awake");
				}
				if (b != null && b.mEnabled && !c.mDestroyed)
					Call(c, "OnEnable");
			}
			else
			{
				if (b != null && b.mEnabled && c.mAwake)
					Call(c, "OnDisable");
				if (c is MonoBehaviour)
					StopCoroutines(co => co.mOwner == c);
			}
		}

		internal static void SetHierarchyActive(GameObject go, bool active)
		{
			foreach (Component c in go.mComponents.ToArray())
				SetComponentActive(c, active);
			foreach (Transform child in go.transform.mChildren.ToArray())
				if (child.gameObject.mActiveSelf)
					SetHierarchyActive(child.gameObject, active);
		}

		// Messages: a method of that name with no parameter or one, public or not, on the class or a base class.

		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (sMethods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
			sMethods[key] = found;
			return found;
		}

		internal static bool Call(Object target, string name) { return Call(target, name, null); }

		internal static bool Call(Object target, string name, object arg)
		{
			object result;
			bool found = Call(target, name, arg, out result);
			if (result is IEnumerator && target is MonoBehaviour)
				StartCoroutine((MonoBehaviour)target, (IEnumerator)result, name);
			return found;
		}

		internal static bool Call(Object target, string name, object arg, out object result)
		{
			result = null;
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null)
				return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { mOwner = owner, mMethodName = methodName };
			c.mStack.Push(routine);
			sCoroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in sCoroutines)
				if (match(c))
					c.mDone = true;
		}

		static void Step(Coroutine c)
		{
			while (c.mStack.Count > 0 && !c.mDone)
			{
				IEnumerator top = c.mStack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (!moved)
				{
					c.mStack.Pop();
					continue;
				}
				object wait = top.Current;
				if (wait is IEnumerator)
				{
					c.mStack.Push((IEnumerator)wait);
					continue;
				}
				c.mWait = wait;
				c.mWaitFrame = Time.sFrameCount;
				if (wait is WaitForSeconds)
					c.mResumeTime = Time.sTime + ((WaitForSeconds)wait).mSeconds;
				// as in Unity, coroutines resume in the order they yielded, not in the order they started
				sCoroutines.Remove(c);
				sCoroutines.Add(c);
				return;
			}
			c.mDone = true;
			foreach (Coroutine waiting in sCoroutines.ToArray())
				if (waiting.mWait == c && !waiting.mDone)
					Step(waiting);
		}

		static bool IsReady(Coroutine c, bool endOfFrame)
		{
			object wait = c.mWait;
			if (wait is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (wait is Coroutine)
				return ((Coroutine)wait).mDone;
			if (Time.sFrameCount <= c.mWaitFrame)
				return false;
			return !(wait is WaitForSeconds) || Time.sTime >= c.mResumeTime;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (c.mOwner.mDestroyed)
					c.mDone = true;
				if (!c.mDone && IsReady(c, endOfFrame))
					Step(c);
			}
			sCoroutines.RemoveAll(c => c.mDone);
		}

		// Instantiate: the hierarchy is copied, its serialized fields too, and references inside it point to the copies.

		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			Component comp = original as Component;
			GameObject go = comp != null ? comp.gameObject : original as GameObject;
			if (go == null)
				return original.CloneObject();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(go, null, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			copy.name = go.name + "(Clone)";
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation;
			}
			// A GameObject registered with Resources gives an active copy even when it is itself
			// inactive, whereas Unity gives a prefab's copy the prefab's own active flag.
			copy.SetActive(go.mActiveSelf || Resources.sAssets.ContainsValue(go));
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.mActiveSelf = false;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.mComponents)
				if (!(c is Transform))
					map[c] = CreateComponent(copy, c.GetType());
			foreach (Transform child in source.transform.mChildren)
				CloneTree(child.gameObject, copy.transform, map).mActiveSelf = child.gameObject.mActiveSelf;
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			if (source is Behaviour)
				((Behaviour)copy).mEnabled = ((Behaviour)source).mEnabled;
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				CopyFields(t, source, copy, map, 0);
		}

		// Engine-side classes keep all their state; the game's scripts, as in Unity, only their serialized fields.
		static void CopyFields(Type t, object source, object copy, Dictionary<Object, Object> map, int depth)
		{
			bool all = t.Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (all || IsSerialized(f))
					f.SetValue(copy, CopyValue(f.GetValue(source), map, depth));
		}

		// Unity serializes a script's public fields and the ones marked SerializeField, unless marked NonSerialized.
		static bool IsSerialized(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			Object o = value as Object;
			Object mapped;
			if ((object)o != null)
				return map.TryGetValue(o, out mapped) ? mapped : o;
			if (value == null || value is Delegate)
				return null;
			Type t = value.GetType();
			if (t.IsValueType || value is string || depth > 7)
				return value;
			Array array = value as Array;
			if (array != null)
			{
				Array a = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					a.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly)
				return value;
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				CopyFields(b, value, copy, map, depth + 1);
			return copy;
		}
	}

	public static class Time
	{
		internal static float sTime;
		internal static float sDeltaTime;
		internal static float sRealtime;
		internal static int sFrameCount;

		public static float timeScale = 1f;
		public static float time { get { return sTime; } }
		public static float deltaTime { get { return sDeltaTime; } }
		/// <summary>
		/// Equal to deltaTime; Unity smooths this value over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return sDeltaTime; } }
		/// <summary>
		/// The sum of the unscaled steps passed to Frame, not wall-clock time as in Unity, so it
		/// advances only as frames are run.
		/// </summary>
		public static float realtimeSinceStartup { get { return sRealtime; } }
		public static int frameCount { get { return sFrameCount; } }
	}
}
