/*
 * Drives a floating ad bubble by writing a velocity into its UnscaledPhysicsObject each frame.
 * That velocity is a drag-damped _velocity plus a drifting _rotationVelocity. Collision callbacks
 * bounce the bubble and switch drifting: entering any collision stops drift, lingering on anything
 * other than a Bubble or ExtraBubbleCollider restarts it, and so does leaving. Docked or paused
 * bubbles ignore updates and collisions. Coroutines fade and destroy the bubble or grow it to
 * finalScale, all on unscaled time.
 */
using UnityEngine;
using System.Collections;

public class BubbleController : MonoBehaviour
{
    [SerializeField]
    private bool nudge = false;

    [SerializeField]
    private bool _docked;
    /// <summary>
    /// Setting the property also toggles collisions on the physics object; a value set on _docked
    /// in the inspector skips that call.
    /// </summary>
    public bool docked
    {
        get { return _docked; }
        set
        {
            _docked = value;
            physicsObject.SetCollisionDisabled(value);
        }
    }

    [SerializeField]
    private float drag;

    private UnscaledPhysicsObject _physicsObject;
    /// <summary>
    /// Lazily cached; GetComponent runs again whenever the cached reference is missing.
    /// </summary>
    public UnscaledPhysicsObject physicsObject
    {
        get
        {
            if (!_physicsObject)
            {
                _physicsObject = GetComponent<UnscaledPhysicsObject>();
            }
            return _physicsObject;
        }
    }

    private Animator _animator;
    private Animator animator
    {
        get {
            if(!_animator)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    [SerializeField]
    private float rotationMagnitude = 0.5f;

    /// <summary>
    /// Switched by the collision callbacks. Update starts RotateAround when it turns on, and that
    /// coroutine ends once it turns off.
    /// </summary>
    public bool _rotate = false;

    /// <summary>
    /// Stops Update from starting a second RotateAround while one is running.
    /// </summary>
    public bool _isRotating = false;

    public bool popped = false;

    private Vector3 _rotationVelocity;
    private Vector3 _acceleration;

    public Vector3 _velocity;

    [SerializeField]
    private bool _paused;

    private string _url;

    [SerializeField]
    private SpriteRenderer _adSpriteRenderer;
    public string url {
        get { return _url; }
        set { _url = value; }
    }

    public Sprite adSprite {
        set { if (_adSpriteRenderer) { _adSpriteRenderer.sprite = value; } }
    }

    public float finalScale = 1f;

    void Update()
    {
        // While docked or paused, no drift starts and no new velocity is written.
        if (_docked || _paused)
        {
            return;
        }

        if (_rotate && !_isRotating)
        {
            _isRotating = true;
            StartCoroutine(RotateAround());
        }

        UpdateFakePhysics();
    }

    /// <summary>
    /// Does nothing once popped; each call starts another fade coroutine.
    /// </summary>
    public void FadeDestroy(float fadeTime)
    {
        if (!popped)
        {
            StartCoroutine(FadeDestroyRoutine(fadeTime));
        }
    }

    private IEnumerator FadeDestroyRoutine(float fadeTime)
    {
        float elapsed = 0;
        float perc = 0;

        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();

        // Each frame alpha is lerped from its current value toward zero, so it falls faster than
        // linearly. The object is destroyed on the frame perc first equals 1. If popped turns true
        // midway, fading stops but destruction still happens.
        while (perc <= 1)
        {
            if (!popped)
            {
                foreach (SpriteRenderer sprite in sprites)
                {
                    Color color = sprite.color;
                    color.a = Mathf.Lerp(color.a, 0, perc);
                    sprite.color = color;
                }
            }

            if (perc == 1)
            {
                Destroy(gameObject);
            }

            elapsed += Time.unscaledDeltaTime;
            perc = Mathf.Clamp01(elapsed / fadeTime);
            yield return null;
        }
    }


    void Awake()
    {
        _rotationVelocity = Vector3.zero;
    }

    void UpdateFakePhysics()
    {
        if (_paused)
        {
            return;
        }

        // With drag 2 and a 0.016 s frame, _velocity keeps 1 - 2 × 0.016 = 96.8% of itself.
        _velocity += -_velocity * drag * Time.unscaledDeltaTime;

        Vector3 resultingForce = _velocity + _rotationVelocity;
        resultingForce.z = 0;
        // Both axes are clamped to ±25 times the world x scale; at scale 0.5 the limit is ±12.5.
        resultingForce.x = Mathf.Clamp(resultingForce.x, -25f*transform.lossyScale.x, 25f*transform.lossyScale.x);
        resultingForce.y = Mathf.Clamp(resultingForce.y, -25f*transform.lossyScale.x, 25f*transform.lossyScale.x);
        physicsObject.velocity = resultingForce;
    }

    /// <summary>
    /// If the bubble is nearly still (speed at most 0.1 × scale), it is kicked with
    /// -rotationMagnitude on every axis; z is later zeroed. Each frame the drift is the current
    /// physics direction, rotated by 15 × dt degrees and scaled to the magnitude; a 0.02 s frame
    /// gives 0.3 degrees.
    /// </summary>
    IEnumerator RotateAround()
    {
        if (!_docked && !_paused)
        {
            float _rotationMagnitude = rotationMagnitude * transform.lossyScale.x;
            if (_velocity.magnitude <= 0.1f*transform.lossyScale.x)
            {
                _velocity = -Vector3.one * _rotationMagnitude;
            }
            while (_rotate)
            {
                if (!_docked && !_paused)
                {
                    _rotationVelocity = physicsObject.velocity.normalized;
                    _rotationVelocity = Quaternion.AngleAxis(15f*Time.unscaledDeltaTime, Vector3.forward) * _rotationVelocity * _rotationMagnitude;
                }
                yield return null;
            }
            // Clearing drift and the flag lets Update start a fresh coroutine when _rotate next
            // turns on.
            _rotationVelocity = Vector3.zero;
            _isRotating = false;
        }
    }

    public void ZoomBubble()
    {
        StartCoroutine(ZoomBubbleRoutine(0.8f));
    }

    /// <summary>
    /// Lerps from the current x scale each frame, so growth eases out. perc is clamped, so the loop
    /// keeps running, and from the frame perc hits 1 it holds the scale at finalScale.
    /// </summary>
    IEnumerator ZoomBubbleRoutine(float zoomTime)
    {
        float elapsed = 0;
        float perc = 0;
        while (perc <= 1)
        {
            perc = Mathf.Clamp01(elapsed / zoomTime);
            float scale = transform.localScale.x;
            transform.localScale = Vector3.one * Mathf.Lerp(scale, finalScale, perc);
            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    void OnUnscaledCollisionEnter(UnscaledCollision collision)
    {
        if (_docked || _paused)
        {
            return;
        }

        if (collision.otherObject.gameObject.CompareTag("Bubble"))
        {
            // Another bubble sets speed to half the relative speed along the normal: a relative
            // speed of 4 gives 2.
            _velocity = collision.relativeVelocity.magnitude*0.5f * collision.normal;
        }
        else
        {
            // Any other surface reflects 60% of the current velocity about the normal.
            _velocity = Vector3.Reflect(physicsObject.velocity * 0.6f, collision.normal);
        }
        if (_rotate)
        {
            _rotate = false;
        }
    }

    void OnUnscaledCollisionStay(UnscaledCollision collision)
    {
        if (_docked || _paused)
        {
            return;
        }

        if (collision.otherObject.gameObject.CompareTag("Bubble"))
        {
            // The push grows with collisionTime. ExtraBubbleCollider pushes ten times harder (2
            // against 0.2). The animator runs at speed 15 while pressed against a bubble, and Exit
            // sets it back to 1.
            _velocity += Vector3.Scale(collision.normal, transform.lossyScale) * collision.collisionTime * 0.2f;
            if (animator.speed != 15)
            {
                animator.speed = 15;
            }
            if (_rotate)
            {
                _rotate = false;
            }
        }
        else if (collision.otherObject.gameObject.CompareTag("ExtraBubbleCollider"))
        {
            _velocity += Vector3.Scale(collision.normal, transform.lossyScale) * collision.collisionTime * 2;
        }
        else
        {
            if (!_rotate)
            {
                _rotate = true;
            }
        }
    }

    void OnUnscaledCollisionExit()
    {
        if (_docked || _paused)
        {
            return;
        }

        if (!_rotate)
        {
            _rotate = true;
        }
        if (animator.speed != 1)
        {
            animator.speed = 1;
        }
    }
    void OnDrawGizmos()
    {
        if (physicsObject)
        {
            Debug.DrawRay(transform.position, physicsObject.velocity, Color.white);
        }
    }
}
