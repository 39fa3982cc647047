// Stand-in for the Unity engine (not Unity's code): the object model that the game's scripts run
// on. GameObjects, components and MonoBehaviours live here; Host runs the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
   public class Object
   {
      [SerializeField] private string m_name = "";
      internal bool m_destroyed;

      public virtual string name { get { return m_name; } set { m_name = value; } }

      public override string ToString() { return name + " (" + GetType().Name + ")"; }
      public override bool Equals(object other) { return ReferenceEquals(this, other); }
      public override int GetHashCode() { return base.GetHashCode(); }

      internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

      public static bool operator ==(Object a, Object b)
      {
         if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
         return ReferenceEquals(a, b);
      }
      public static bool operator !=(Object a, Object b) { return !(a == b); }
      public static implicit operator bool(Object o) { return !IsNull(o); }

      public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }

      public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
      {
         return Cloner.Clone(original, position, rotation);
      }

      public static void Destroy(Object obj) { if (!IsNull(obj)) Host.s_pendingDestroys.Add(obj); }

      public static void DontDestroyOnLoad(Object target)
      {
         GameObject go = target as GameObject ?? (target as Component)?.gameObject;
         if (go) go.m_keep = true;
      }

      public static T FindObjectOfType<T>() where T : Object
      {
         foreach (T t in FindObjectsOfType<T>()) return t;
         return null;
      }

      public static T[] FindObjectsOfType<T>() where T : Object
      {
         List<T> found = new List<T>();
         foreach (GameObject go in Host.LiveObjects())
         {
            if (!go.activeInHierarchy) continue;
            if (go is T g) found.Add(g);
            foreach (Component c in go.m_components) if (c is T t) found.Add(t);
         }
         return found.ToArray();
      }
   }

   public sealed class GameObject : Object
   {
      internal readonly List<Component> m_components = new List<Component>();
      internal Transform m_transform;
      internal bool m_prefab;
      internal bool m_keep;
      [SerializeField] private bool m_active = true;
      [SerializeField] private string m_tag = "Untagged";
      [SerializeField] private int m_layer;

      public GameObject() : this("New Game Object") { }

      public GameObject(string name) : this(name, false) { }

      internal GameObject(string name, bool prefab)
      {
         this.name = name;
         m_prefab = prefab;
         m_transform = new Transform();
         m_transform.m_gameObject = this;
         m_components.Add(m_transform);
         Host.s_objects.Add(this);
      }

      public Transform transform { get { return m_transform; } }
      public GameObject gameObject { get { return this; } }
      public string tag { get { return m_tag; } set { m_tag = value; } }
      public int layer { get { return m_layer; } set { m_layer = value; } }
      public bool activeSelf { get { return m_active; } }
      public bool activeInHierarchy
      {
         get { return m_active && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
      }

      /// <summary>In the scene (not a prefab, not destroyed): only such objects wake, update and are found.</summary>
      internal bool live
      {
         get
         {
            Transform t = m_transform;
            while (!ReferenceEquals(t.m_parent, null)) t = t.m_parent;
            return !m_destroyed && !t.m_gameObject.m_prefab;
         }
      }

      /// <summary>
      /// Unity reports an error when the tag is not in the project's tag list. This stub only
      /// compares the two strings, so any tag, defined or not, gives true or false.
      /// </summary>
      public bool CompareTag(string tag) { return m_tag == tag; }

      public void SetActive(bool value)
      {
         if (m_active == value) return;
         bool was = activeInHierarchy;
         m_active = value;
         if (live && was != activeInHierarchy) Host.ActivationChanged(this, !was);
      }

      public T AddComponent<T>() where T : Component
      {
         T c = (T)Activator.CreateInstance(typeof(T), true);
         Attach(c);
         if (live && activeInHierarchy) Host.Wake(c);
         return c;
      }

      internal void Attach(Component c)
      {
         c.m_gameObject = this;
         m_components.Add(c);
      }

      public T GetComponent<T>()
      {
         foreach (Component c in m_components) if (!c.m_destroyed && c is T t) return t;
         return default(T);
      }

      public T GetComponentInChildren<T>()
      {
         foreach (T t in GetComponentsInChildren<T>()) return t;
         return default(T);
      }

      public T[] GetComponentsInChildren<T>()
      {
         List<T> found = new List<T>();
         Collect(this, found);
         return found.ToArray();
      }

      private static void Collect<T>(GameObject go, List<T> found)
      {
         if (!go.activeInHierarchy && !go.m_prefab && go.live) return;
         foreach (Component c in go.m_components) if (!c.m_destroyed && c is T t) found.Add(t);
         foreach (Transform child in go.m_transform.m_children) Collect(child.m_gameObject, found);
      }

      public static GameObject Find(string name)
      {
         // Unity reads a name that holds '/' as a path down the hierarchy. This stub only matches
         // whole names, so such a path finds nothing unless an object's own name contains those
         // slashes.
         foreach (GameObject go in Host.LiveObjects()) if (go.name == name && go.activeInHierarchy) return go;
         return null;
      }

      public static GameObject FindGameObjectWithTag(string tag)
      {
         foreach (GameObject go in FindGameObjectsWithTag(tag)) return go;
         return null;
      }

      public static GameObject[] FindGameObjectsWithTag(string tag)
      {
         List<GameObject> found = new List<GameObject>();
         // Unity throws a UnityException for a tag that is not defined. This stub returns an empty
         // array for it.
         foreach (GameObject go in Host.LiveObjects()) if (go.m_tag == tag && go.activeInHierarchy) found.Add(go);
         return found.ToArray();
      }

      public void SendMessage(string methodName, object value, SendMessageOptions options)
      {
         bool received = false;
         foreach (Component c in m_components.ToArray())
         {
            if (c is MonoBehaviour mb && !mb.m_destroyed) received |= Host.Call(mb, methodName, value);
         }
         if (!received && options == SendMessageOptions.RequireReceiver)
         {
            Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
         }
      }

      public Collider collider { get { return GetComponent<Collider>(); } }
      public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
      public Animation animation { get { return GetComponent<Animation>(); } }
   }

   public class Component : Object
   {
      internal GameObject m_gameObject;

      public GameObject gameObject { get { return m_gameObject; } }
      public Transform transform { get { return m_gameObject.m_transform; } }
      public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
      public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

      public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
      public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
      public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
      public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

      public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
      public Collider collider { get { return m_gameObject.collider; } }
      public Collider2D collider2D { get { return m_gameObject.collider2D; } }
      public AudioSource audio { get { return GetComponent<AudioSource>(); } }
      public Renderer renderer { get { return GetComponent<Renderer>(); } }
   }

   public class Behaviour : Component
   {
      [SerializeField] private bool m_enabled = true;

      public bool enabled
      {
         get { return m_enabled; }
         set
         {
            if (m_enabled == value) return;
            m_enabled = value;
            if (this is MonoBehaviour mb && mb.m_awake && m_gameObject.live && m_gameObject.activeInHierarchy)
            {
               Host.Call(mb, value ? "OnEnable" : "OnDisable", null);
            }
         }
      }
   }

   public class MonoBehaviour : Behaviour
   {
      internal bool m_awake;
      internal bool m_started;

      /// <summary>
      /// Unity refuses to start a coroutine on a MonoBehaviour whose GameObject is inactive and
      /// logs an error. This stub starts it anyway and steps it at once.
      /// </summary>
      public Coroutine StartCoroutine(IEnumerator routine)
      {
         Coroutine c = new Coroutine(this, routine);
         Host.Step(c);
         if (!c.m_done) Host.s_coroutines.Add(c);
         return c;
      }

      public void StopAllCoroutines()
      {
         foreach (Coroutine c in Host.s_coroutines) if (ReferenceEquals(c.m_owner, this)) c.m_done = true;
      }

      public void Invoke(string methodName, float time)
      {
         Host.s_invokes.Add(new Host.PendingInvoke { owner = this, method = methodName, time = time });
      }
   }

   public class Transform : Component, IEnumerable
   {
      [SerializeField] private Vector3 m_localPosition;
      [SerializeField] private Quaternion m_localRotation = Quaternion.identity;
      [SerializeField] private Vector3 m_localScale = Vector3.one;
      internal Transform m_parent;
      internal readonly List<Transform> m_children = new List<Transform>();

      public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
      public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
      public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

      public Vector3 position
      {
         get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
         set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
      }

      public Quaternion rotation
      {
         get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
         set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
      }

      public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

      public Vector3 lossyScale
      {
         get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
      }

      public Transform parent
      {
         get { return m_parent; }
         set
         {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (!ReferenceEquals(m_parent, null)) m_parent.m_children.Remove(this);
            m_parent = value;
            if (!ReferenceEquals(value, null)) value.m_children.Add(this);
            position = pos;
            rotation = rot;
            Vector3 ps = value == null ? Vector3.one : value.lossyScale;
            m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
         }
      }

      private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

      public Vector3 TransformPoint(Vector3 p)
      {
         Vector3 local = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
         return m_parent == null ? local : m_parent.TransformPoint(local);
      }

      public Vector3 InverseTransformPoint(Vector3 p)
      {
         if (m_parent != null) p = m_parent.InverseTransformPoint(p);
         Vector3 v = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
         return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
      }

      public void RotateAround(Vector3 point, Vector3 axis, float angle)
      {
         Quaternion q = Quaternion.AngleAxis(angle, axis);
         position = point + q * (position - point);
         rotation = q * rotation;
      }

      public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
   }

   public sealed class Coroutine : YieldInstruction
   {
      internal readonly MonoBehaviour m_owner;
      internal readonly IEnumerator m_routine;
      internal object m_wait;
      internal int m_frame;
      internal bool m_done;

      internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_routine = routine; }
   }

   public class YieldInstruction { }

   public sealed class WaitForEndOfFrame : YieldInstruction { }

   public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

   [AttributeUsage(AttributeTargets.Field)]
   public sealed class SerializeField : Attribute { }

   [AttributeUsage(AttributeTargets.Field)]
   public sealed class HideInInspector : Attribute { }

   /// <summary>Instantiate: a deep copy of a hierarchy, references inside it pointed at the copies.</summary>
   internal static class Cloner
   {
      internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
      {
         // Unity can also copy Objects that are neither GameObjects nor Components, such as
         // ScriptableObjects. Here such an Object fails this cast with an InvalidCastException.
         GameObject source = original as GameObject ?? ((Component)original).gameObject;
         Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
         GameObject copy = CopyTree(source, null, map);
         foreach (KeyValuePair<Object, Object> pair in map) CopyFields(pair.Key, pair.Value, map);
         if (position.HasValue) copy.transform.position = position.Value;
         if (rotation.HasValue) copy.transform.rotation = rotation.Value;
         if (source.name.Length > 0) copy.name = source.name + "(Clone)";
         Host.WakeTree(copy);
         return map[original];
      }

      private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
      {
         GameObject copy = new GameObject(source.name, false);
         map[source] = copy;
         map[source.transform] = copy.transform;
         if (parent != null)
         {
            copy.transform.m_parent = parent;
            parent.m_children.Add(copy.transform);
         }
         foreach (Component c in source.m_components)
         {
            if (c is Transform || c.m_destroyed) continue;
            Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
            copy.Attach(cc);
            map[c] = cc;
         }
         foreach (Transform child in source.transform.m_children) CopyTree(child.gameObject, copy.transform, map);
         return copy;
      }

      private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
      {
         for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
         {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
               if (f.IsInitOnly) continue;
               // Unity leaves out public fields marked [NonSerialized] and fields of types it
               // cannot serialize, such as dictionaries. This stub copies every public or
               // [SerializeField] field that is not readonly.
               if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
               f.SetValue(to, Remap(f.GetValue(from), map));
            }
         }
      }

      private static object Remap(object value, Dictionary<Object, Object> map)
      {
         if (value is Object o) return map.TryGetValue(o, out Object c) ? c : o;
         if (value is Array a && a.GetType().GetElementType().IsSubclassOf(typeof(Object)))
         {
            Array copy = (Array)a.Clone();
            for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
            return copy;
         }
         // Unity gives the clone its own copies of serialized arrays, lists and [Serializable]
         // class values. Here every value except an Object or an array of Objects is the same
         // instance the original holds, including arrays of numbers and lists.
         return value;
      }
   }
}
