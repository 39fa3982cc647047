/*
 * Moves an object by its own velocity each frame, using unscaled time, and tests it against other
 * such objects for overlapping bounds. While enabled, it is registered with
 * UnscaledPhysicsController, if one exists. CheckCollision turns each overlap into an
 * UnscaledCollision with a contact point and a normal. The three Send methods pass collisions on
 * to the object's GameObject as messages.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnscaledPhysicsObject : MonoBehaviour
{
    [SerializeField]
    private bool is3D = true;

    [SerializeField]
    private Vector3 _velocity;

    private bool _collisionDisabled;

    #region PROPERTIES
    public bool Is3D { get { return is3D; } set { is3D = value; } }
    public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
    #endregion

    void OnEnable()
    {
        // With no controller present, the object is never registered and stays unregistered even
        // if a controller appears later.
        if (UnscaledPhysicsController.instance) UnscaledPhysicsController.instance.AddPhysicsObject(this);
    }

    void OnDisable()
    {
        if (UnscaledPhysicsController.instance) UnscaledPhysicsController.instance.RemovePhysicsObject(this);
    }

    // -------- This runs on Real Time, so it moves while the game is paused --------
    void Update()
    {
        transform.position += _velocity * Time.unscaledDeltaTime;
    }

    public void SetCollisionDisabled(bool value)
    {
        _collisionDisabled = value;
    }

    private Bounds bounds
    {
        // is3D chooses between the 3D collider and the 2D collider; the chosen one must be on the
        // object.
        get { return is3D ? collider.bounds : collider2D.bounds; }
    }

    public List<UnscaledCollision> CheckCollision(List<UnscaledPhysicsObject> objects)
    {
        List<UnscaledCollision> collisions = new List<UnscaledCollision>();
        if (_collisionDisabled) return collisions;

        Bounds own = bounds;
        foreach (UnscaledPhysicsObject other in objects)
        {
            // Skips this object, any destroyed object, and any object with collisions turned off.
            if (other == this || !other || other._collisionDisabled) continue;

            Bounds theirs = other.bounds;
            float overlapX = Mathf.Min(own.max.x, theirs.max.x) - Mathf.Max(own.min.x, theirs.min.x);
            float overlapY = Mathf.Min(own.max.y, theirs.max.y) - Mathf.Max(own.min.y, theirs.min.y);
            // Only overlaps that are negative are skipped, so bounds that just touch still count
            // as a collision.
            if (overlapX < 0 || overlapY < 0) continue;
            // In 3D mode the boxes must also meet along z.
            if (is3D && !own.Intersects(theirs)) continue;

            // The normal is the axis of least overlap, pointing from the other object towards this one
            Vector3 normal = overlapX < overlapY
                ? Vector3.right * (own.center.x < theirs.center.x ? -1 : 1)
                : Vector3.up * (own.center.y < theirs.center.y ? -1 : 1);
            // The point is the centre of the overlap rectangle. Example: own x spans 0 to 2 and
            // theirs 1 to 5, while both y spans are 0 to 4. Then overlapX is 1 and overlapY is 4,
            // so the normal lies along x. Because own centre 1 is less than 3, the normal is
            // (-1,0,0). The point is (1.5, 2, own z).
            Vector3 point = new Vector3(
                (Mathf.Max(own.min.x, theirs.min.x) + Mathf.Min(own.max.x, theirs.max.x)) * .5f,
                (Mathf.Max(own.min.y, theirs.min.y) + Mathf.Min(own.max.y, theirs.max.y)) * .5f,
                transform.position.z);
            collisions.Add(new UnscaledCollision(point, normal, other, this));
        }
        return collisions;
    }

    public void SendUnscaledCollisionEnter(UnscaledCollision collision)
    {
        // DontRequireReceiver means no error is raised if no component handles the message.
        gameObject.SendMessage("OnUnscaledCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
    }

    public void SendUnscaledCollisionStay(UnscaledCollision collision)
    {
        gameObject.SendMessage("OnUnscaledCollisionStay", collision, SendMessageOptions.DontRequireReceiver);
    }

    public void SendUnscaledCollisionExit(UnscaledCollision collision)
    {
        gameObject.SendMessage("OnUnscaledCollisionExit", collision, SendMessageOptions.DontRequireReceiver);
    }
}
