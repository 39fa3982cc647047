// Stand-in for the Unity engine (not Unity's code): the player's services that the scripts call:
// application, resources, input, time, saved settings, logging and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
   public static class Application
   {
      internal static string s_persistentDataPath = ".";
      internal static string s_dataPath = ".";

      public static string persistentDataPath { get { return s_persistentDataPath; } }
      public static string dataPath { get { return s_dataPath; } }

      /// <summary>Happens at the end of the frame.</summary>
      public static void LoadLevel(string name) { Host.s_levelToLoad = name; }

      /// <summary>
      /// Only prints the address, unlike Unity, which opens it in the system browser.
      /// </summary>
      public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL(" + url + ")"); }

      /// <summary>
      /// Only prints, unlike Unity, where a built player closes.
      /// </summary>
      public static void Quit() { Console.WriteLine("Application.Quit()"); }
   }

   public static class Resources
   {
      public static Object Load(string path)
      {
         Object o;
         return Host.s_resources.TryGetValue(path, out o) ? o : null;
      }
   }

   public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

   public enum KeyCode { None = 0, Escape = 27 }

   public struct Touch
   {
      public Vector2 position { get; internal set; }
      public Vector2 deltaPosition { get; internal set; }
      public TouchPhase phase { get; internal set; }
   }

   public static class Input
   {
      internal static readonly List<Touch> s_touches = new List<Touch>();
      internal static readonly List<KeyCode> s_keys = new List<KeyCode>();
      internal static Vector3 s_acceleration;
      internal static Touch[] s_frameTouches = new Touch[0];
      internal static KeyCode[] s_frameKeys = new KeyCode[0];

      public static Touch[] touches { get { return (Touch[])s_frameTouches.Clone(); } }
      public static Vector3 acceleration { get { return s_acceleration; } }
      public static bool GetKeyDown(KeyCode key) { return s_frameKeys.Contains(key); }

      /// <summary>No keyboard or joystick on this host: the axes rest at 0.</summary>
      public static float GetAxis(string axisName) { return 0f; }

      /// <summary>What the host set becomes this frame's input.</summary>
      internal static void NextFrame()
      {
         s_frameTouches = s_touches.ToArray();
         s_frameKeys = s_keys.ToArray();
         s_touches.Clear();
         s_keys.Clear();
      }
   }

   public static class Time
   {
      public static float timeScale { get; set; } = 1f;
      public static float deltaTime { get; internal set; }
      public static float unscaledDeltaTime { get; internal set; }
      public static float unscaledTime { get; internal set; }
   }

   /// <summary>Kept in a file under persistentDataPath, so the values outlive a restart.</summary>
   public static class PlayerPrefs
   {
      internal static Dictionary<string, int> s_values;

      private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

      private static Dictionary<string, int> Values
      {
         get
         {
            if (s_values == null)
            {
               s_values = new Dictionary<string, int>();
               if (File.Exists(FilePath))
               {
                  foreach (string line in File.ReadAllLines(FilePath))
                  {
                     int eq = line.LastIndexOf('=');
                     if (eq > 0) s_values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                  }
               }
            }
            return s_values;
         }
      }

      public static int GetInt(string key, int defaultValue)
      {
         int v;
         return Values.TryGetValue(key, out v) ? v : defaultValue;
      }

      public static void SetInt(string key, int value)
      {
         Values[key] = value;
         // Writes the whole file on every change, unlike Unity, which holds changes in memory
         // until PlayerPrefs.Save or the application quits.
         Save();
      }

      public static void DeleteAll()
      {
         Values.Clear();
         Save();
      }

      private static void Save()
      {
         Directory.CreateDirectory(Application.persistentDataPath);
         File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
      }
   }

   public static class Debug
   {
      public static void Log(object message) { Console.WriteLine(message); }
      public static void LogError(object message) { Console.WriteLine("Error: " + message); }
      /// <summary>
      /// Draws nothing, unlike Unity, which shows the line in the editor's Scene view.
      /// </summary>
      public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
   }

   public static class Gizmos
   {
      public static Color color { get; set; }
      public static void DrawWireCube(Vector3 center, Vector3 size) { }
   }

   /// <summary>
   /// A Java object seen from C#: calls go by reflection to the stand-in .NET class whose full name
   /// is the Java class name, or to the wrapped object.
   /// </summary>
   public class AndroidJavaObject
   {
      private readonly Type m_type;
      private readonly object m_instance;

      internal AndroidJavaObject(Type type, object instance) { m_type = type; m_instance = instance; }

      public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
      public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(null, methodName, args)); }
      public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(m_instance, methodName, args)); }

      public T GetStatic<T>(string fieldName)
      {
         FieldInfo f = m_type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
         object value = f != null ? f.GetValue(null) : m_type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null);
         return Wrap<T>(value);
      }

      private object Invoke(object target, string methodName, object[] args)
      {
         Type type = target == null ? m_type : target.GetType();
         BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
         foreach (MethodInfo m in type.GetMethods(flags))
         {
            ParameterInfo[] ps = m.GetParameters();
            if (m.Name != methodName || ps.Length != args.Length) continue;
            bool fits = true;
            for (int i = 0; i < ps.Length; i++) fits &= args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]);
            if (fits) return m.Invoke(target, args);
         }
         throw new MissingMethodException(type.FullName, methodName);
      }

      private static T Wrap<T>(object value)
      {
         if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value.GetType(), value);
         return (T)value;
      }
   }

   public class AndroidJavaClass : AndroidJavaObject
   {
      public AndroidJavaClass(string className) : base(Find(className), null) { }

      private static Type Find(string className)
      {
         foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
         {
            Type t = a.GetType(className);
            if (t != null) return t;
         }
         throw new TypeLoadException("No class " + className);
      }
   }
}
