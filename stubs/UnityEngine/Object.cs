// Stand-in for the Unity engine (UnityEngine): the object model (Object, Component, Behaviour, GameObject).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Object
	{
		static int sNextID = 1;

		internal int mInstanceID = sNextID++;
		internal bool mDestroyed;
		internal bool mDontDestroyOnLoad;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override int GetHashCode() { return mInstanceID; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		static bool IsNull(Object o) { return (object)o == null || o.mDestroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj)
				Engine.sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj)
				obj.DestroyNow();
		}

		internal virtual void DestroyNow() { mDestroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			Component c = target as Component;
			GameObject go = c != null ? c.gameObject : target as GameObject;
			if (go != null)
				go.transform.root.gameObject.mDontDestroyOnLoad = true;
			else
				target.mDontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		internal Object CloneObject()
		{
			Object copy = (Object)MemberwiseClone();
			copy.mInstanceID = sNextID++;
			copy.mDontDestroyOnLoad = false;
			copy.name = name + "(Clone)";
			return copy;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.sGameObjects.ToArray())
			{
				if (!go || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.mComponents)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			// as in Unity, the array's element type is the type asked for ("as MenuButton[]" works)
			Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(typed);
			return typed;
		}

		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
	}

	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwake;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }

		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { mGameObject.SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }

		// Unity 4 shortcut properties.
		public Renderer renderer { get { return mGameObject.renderer; } }
		public Collider collider { get { return mGameObject.collider; } }
		public AudioSource audio { get { return mGameObject.audio; } }
		public Camera camera { get { return mGameObject.camera; } }

		internal override void DestroyNow()
		{
			// Destroying a Transform is silently ignored in this stub, whereas Unity refuses it
			// with an error.
			if (mDestroyed || this is Transform)
				return;
			if (mGameObject.activeInHierarchy)
				Engine.SetComponentActive(this, false);
			if (mAwake)
				Engine.Call(this, "OnDestroy");
			mGameObject.mComponents.Remove(this);
			mDestroyed = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
					return;
				mEnabled = value;
				if (mAwake && mGameObject.activeInHierarchy)
					Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		Transform mTransform;

		/// <summary>
		/// Any string can be stored as a tag here, whereas Unity rejects a tag that is not defined
		/// in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mTransform.mAwake = true;
			mComponents.Add(mTransform);
			Engine.sGameObjects.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy { get { return mActiveSelf && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			mActiveSelf = value;
			if (was != activeInHierarchy)
				Engine.SetHierarchyActive(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>
		/// Only the first type named by each RequireComponent is added here, whereas Unity also
		/// adds that attribute's second and third types.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null)
					AddComponent(required.m_Type0);
			Component c = Engine.CreateComponent(this, type);
			if (activeInHierarchy)
				Engine.SetComponentActive(c, true);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in mComponents)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents)
				if (c.GetType().Name == type)
					return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found)
		{
			if (!activeInHierarchy)
				return;
			foreach (Component c in mComponents)
				if (c is T)
					found.Add((T)(object)c);
			foreach (Transform child in mTransform.mChildren)
				child.gameObject.CollectInChildren(found);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in mComponents.ToArray())
				received |= Engine.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] path = name.TrimStart('/').Split(new char[] { '/' }, 2);
				foreach (GameObject go in Engine.sGameObjects)
					if (go.transform.parent == null && go.name == path[0] && go.activeInHierarchy)
					{
						Transform t = path.Length > 1 ? go.transform.Find(path[1]) : go.transform;
						if (t != null && t.gameObject.activeInHierarchy)
							return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Engine.sGameObjects)
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}

		/// <summary>
		/// An undefined tag just finds nothing in this stub and gives null, unlike Unity, which
		/// throws for it.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.sGameObjects.Find(go => go.tag == tag && go.activeInHierarchy); }

		// Unity 4 shortcut properties.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		internal override void DestroyNow()
		{
			if (mDestroyed)
				return;
			if (activeInHierarchy)
				Engine.SetHierarchyActive(this, false);
			foreach (Transform child in mTransform.mChildren.ToArray())
				child.gameObject.DestroyNow();
			foreach (Component c in mComponents.ToArray())
				if (c.mAwake && !(c is Transform))
					Engine.Call(c, "OnDestroy");
			foreach (Component c in mComponents)
				c.mDestroyed = true;
			if (mTransform.parent != null)
				mTransform.parent.mChildren.Remove(mTransform);
			Engine.sGameObjects.Remove(this);
			mDestroyed = true;
		}
	}
}
