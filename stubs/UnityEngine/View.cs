// Stand-in for the Unity engine (not Unity's code): the view, sound and animation components. They
// keep the state that the scripts set and read, and draw or play nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
   public class Animator : Behaviour
   {
      private readonly Dictionary<string, float> m_values = new Dictionary<string, float>();
      [SerializeField] private float m_speed = 1f;

      public float speed { get { return m_speed; } set { m_speed = value; } }

      public void SetInteger(string name, int value) { m_values[name] = value; }
      public void SetFloat(string name, float value) { m_values[name] = value; }
      public void SetTrigger(string name) { m_values[name] = 1f; }
      public float GetFloat(string name) { float v; return m_values.TryGetValue(name, out v) ? v : 0f; }
   }

   public class Animation : Behaviour
   {
      private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

      public AnimationState this[string name]
      {
         get
         {
            AnimationState s;
            if (!m_states.TryGetValue(name, out s)) m_states[name] = s = new AnimationState();
            return s;
         }
      }

      public bool Play(string name) { this[name].m_playing = true; return true; }
   }

   public class AnimationState
   {
      internal bool m_playing;

      public float speed { get; set; } = 1f;
   }

   public class AudioClip : Object { }

   public class AudioSource : Behaviour
   {
      [SerializeField] private AudioClip m_clip;
      [SerializeField] private float m_volume = 1f;

      public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
      public float volume { get { return m_volume; } set { m_volume = value; } }
      public bool isPlaying { get; private set; }

      /// <summary>
      /// isPlaying stays true until Stop is called, unlike Unity, where it turns false once a clip
      /// that does not loop reaches its end.
      /// </summary>
      public void Play() { isPlaying = true; }
      public void Stop() { isPlaying = false; }
      public void PlayOneShot(AudioClip clip) { }
   }

   public class Material : Object
   {
      public Color color { get; set; } = Color.white;

      /// <summary>Shader values draw nothing here.</summary>
      public void SetFloat(string name, float value) { }
   }

   public class Renderer : Component
   {
      [SerializeField] private Material m_material;

      /// <summary>
      /// Returns the one stored material, creating a blank one if none is set, unlike Unity, which
      /// gives each renderer its own copy of the shared material.
      /// </summary>
      public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
   }

   public class MeshRenderer : Renderer { }

   public class SpriteRenderer : Renderer
   {
      [SerializeField] private Sprite m_sprite;
      [SerializeField] private Color m_color = Color.white;

      public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
      public Color color { get { return m_color; } set { m_color = value; } }
   }

   public class Texture2D : Object
   {
      internal Texture2D(int width, int height) { this.width = width; this.height = height; }

      public int width { get; private set; }
      public int height { get; private set; }
   }

   public class Sprite : Object
   {
      public Texture2D texture { get; private set; }

      public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
      {
         if (texture == null) throw new ArgumentNullException("texture");
         return new Sprite { texture = texture };
      }
   }

   public class TextMesh : Component
   {
      [SerializeField] private string m_text = "";

      public string text { get { return m_text; } set { m_text = value; } }
   }

   /// <summary>Fetches a file:// or http(s):// address at once; the coroutine that yields it goes on next frame.</summary>
   public class WWW : YieldInstruction
   {
      private static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
      private readonly byte[] m_bytes;

      public WWW(string url)
      {
         try
         {
            m_bytes = url.StartsWith("file://") ? File.ReadAllBytes(new Uri(url).LocalPath) : s_http.GetByteArrayAsync(url).Result;
         }
         catch (Exception e)
         {
            error = (e.InnerException ?? e).Message;
         }
      }

      public string error { get; private set; }

      /// <summary>A texture sized from the PNG header, or null when what came is no PNG.</summary>
      public Texture2D texture
      {
         get
         {
            // Only PNG data gives a texture here, and only its size is read, unlike Unity, which
            // also decodes JPG data.
            if (m_bytes == null || m_bytes.Length < 24 || m_bytes[1] != 'P' || m_bytes[2] != 'N' || m_bytes[3] != 'G') return null;
            return new Texture2D(BigEndian(16), BigEndian(20));
         }
      }

      private int BigEndian(int at) { return m_bytes[at] << 24 | m_bytes[at + 1] << 16 | m_bytes[at + 2] << 8 | m_bytes[at + 3]; }
   }
}
