// Stand-in for the Unity engine (not Unity's code): plain physics and cameras. Rigidbodies move by
// their velocity, colliders are axis-aligned boxes, rays are cast through orthographic cameras.
using System.Collections.Generic;

namespace UnityEngine
{
   public class Rigidbody : Component
   {
      [SerializeField] private Vector3 m_velocity;
      [SerializeField] private Vector3 m_centerOfMass;

      public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
      public Vector3 centerOfMass { get { return m_centerOfMass; } set { m_centerOfMass = value; } }
   }

   public class Collider : Component
   {
      [SerializeField] private bool m_enabled = true;
      [SerializeField] private bool m_isTrigger;

      public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
      public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }

      public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

      /// <summary>Whether it takes part in contacts and rays (a wheel has no volume).</summary>
      internal virtual bool solid { get { return true; } }

      public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
      {
         hitInfo = new RaycastHit();
         float d;
         if (!solid || !bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
         hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = this };
         return true;
      }

      internal Rigidbody attachedRigidbody
      {
         get
         {
            for (Transform t = transform; t != null; t = t.parent)
            {
               Rigidbody r = t.GetComponent<Rigidbody>();
               if (r) return r;
            }
            return null;
         }
      }
   }

   public class BoxCollider : Collider
   {
      [SerializeField] private Vector3 m_size = Vector3.one;

      public Vector3 size { get { return m_size; } set { m_size = value; } }

      public override Bounds bounds { get { return BoxBounds(transform, m_size); } }

      internal static Bounds BoxBounds(Transform t, Vector3 size)
      {
         // The box keeps its axes fixed whatever the transform's rotation, unlike Unity, whose box
         // collider turns with its transform.
         Vector3 s = Vector3.Scale(t.lossyScale, size);
         return new Bounds(t.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
      }
   }

   public class WheelCollider : Collider
   {
      [SerializeField] private float m_steerAngle;

      public float steerAngle { get { return m_steerAngle; } set { m_steerAngle = value; } }

      internal override bool solid { get { return false; } }
   }

   public class Collider2D : Behaviour
   {
      public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

      internal bool Contains(Vector2 p)
      {
         Bounds b = bounds;
         return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
      }
   }

   public class BoxCollider2D : Collider2D
   {
      [SerializeField] private Vector2 m_size = Vector2.one;

      public Vector2 size { get { return m_size; } set { m_size = value; } }

      public override Bounds bounds { get { return BoxCollider.BoxBounds(transform, new Vector3(m_size.x, m_size.y, 0f)); } }
   }

   public class Collision
   {
      internal Collision(Collider collider) { this.collider = collider; }

      public Collider collider { get; private set; }
      public GameObject gameObject { get { return collider.gameObject; } }
      public Transform transform { get { return collider.transform; } }
   }

   public static class Physics
   {
      internal static readonly HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();

      public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
      {
         hitInfo = new RaycastHit();
         bool found = false;
         // Each enabled solid collider is tested on any layer, unlike Unity, whose overload
         // without a layer mask skips the Ignore Raycast layer.
         foreach (Collider c in Colliders())
         {
            RaycastHit hit;
            if (c.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
            {
               hitInfo = hit;
               found = true;
            }
         }
         return found;
      }

      public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
      {
         List<RaycastHit> hits = new List<RaycastHit>();
         Ray ray = new Ray(origin, direction);
         foreach (Collider c in Colliders())
         {
            RaycastHit hit;
            if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, distance)) hits.Add(hit);
         }
         return hits.ToArray();
      }

      private static List<Collider> Colliders()
      {
         List<Collider> list = new List<Collider>();
         foreach (GameObject go in Host.LiveObjects())
         {
            if (!go.activeInHierarchy) continue;
            foreach (Component c in go.m_components) if (c is Collider col && col.enabled && col.solid) list.Add(col);
         }
         return list;
      }

      /// <summary>Moves the rigidbodies, then tells both sides of each contact that began.</summary>
      internal static void Step()
      {
         foreach (GameObject go in Host.LiveObjects())
         {
            Rigidbody r = go.GetComponent<Rigidbody>();
            // The position moves by velocity alone, with no gravity and no push apart at contacts,
            // unlike Unity, which adds gravity by default and separates colliding bodies.
            if (r && go.activeInHierarchy) go.transform.position += r.velocity * Time.deltaTime;
         }
         List<Collider> all = Colliders();
         HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
         for (int i = 0; i < all.Count; i++)
         {
            for (int j = i + 1; j < all.Count; j++)
            {
               Collider a = all[i], b = all[j];
               Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
               if ((ra == null && rb == null) || ra == rb || !a.bounds.Intersects(b.bounds)) continue;
               now.Add((a, b));
               // A pair already touching last step gets no message. Only the Enter messages are
               // sent, unlike Unity, which also sends the Stay and Exit messages for collisions
               // and triggers.
               if (s_contacts.Contains((a, b))) continue;
               if (a.isTrigger || b.isTrigger)
               {
                  Tell(a, "OnTriggerEnter", b);
                  Tell(b, "OnTriggerEnter", a);
               }
               else
               {
                  Tell(a, "OnCollisionEnter", new Collision(b));
                  Tell(b, "OnCollisionEnter", new Collision(a));
               }
            }
         }
         s_contacts.Clear();
         s_contacts.UnionWith(now);
      }

      private static void Tell(Collider c, string message, object argument)
      {
         if (!c) return;
         c.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
         Rigidbody r = c.attachedRigidbody;
         if (r && r.gameObject != c.gameObject) r.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
      }
   }

   public static class Physics2D
   {
      public static Collider2D OverlapPoint(Vector2 point)
      {
         Collider2D[] all = OverlapPointAll(point);
         return all.Length > 0 ? all[0] : null;
      }

      public static Collider2D[] OverlapPointAll(Vector2 point)
      {
         List<Collider2D> found = new List<Collider2D>();
         foreach (GameObject go in Host.LiveObjects())
         {
            if (!go.activeInHierarchy) continue;
            foreach (Component c in go.m_components)
            {
               if (c is Collider2D col && col.enabled && col.Contains(point)) found.Add(col);
            }
         }
         return found.ToArray();
      }
   }

   public class Camera : Behaviour
   {
      [SerializeField] private float m_orthographicSize = 5f;
      [SerializeField] private bool m_orthographic = true;

      public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
      public bool isOrthoGraphic { get { return m_orthographic; } set { m_orthographic = value; } }
      public float aspect { get { return (float)Host.s_screenWidth / Host.s_screenHeight; } }

      public static Camera[] allCameras
      {
         get
         {
            List<Camera> found = new List<Camera>();
            foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.enabled) found.Add(c);
            return found.ToArray();
         }
      }

      public Ray ScreenPointToRay(Vector3 position)
      {
         // The ray is built as for an orthographic camera even when isOrthoGraphic is false,
         // unlike Unity, where a perspective camera's rays spread out from its position.
         return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
      }

      /// <summary>Orthographic: the screen maps onto the view rectangle, z is the depth along the view.</summary>
      public Vector3 ScreenToWorldPoint(Vector3 position)
      {
         float h = m_orthographicSize, w = h * aspect;
         Vector3 local = new Vector3((position.x / Host.s_screenWidth * 2f - 1f) * w, (position.y / Host.s_screenHeight * 2f - 1f) * h, position.z);
         return transform.position + transform.rotation * local;
      }
   }
}
