/*
 * Turns the first touch each frame into press, drag and release events for ad bubbles, and into
 * background events when no bubble handler is found. Update polls the touch once Init has run. A
 * press picks the object under the finger and remembers it in _lastClickedGO: in 3D mode by
 * raycasting each UnscaledPhysicsObject collider, otherwise by a 2D point overlap. Holds with
 * enough finger movement mark the gesture as moved and send the world position to that bubble. A
 * release fires a click only if the finger never moved and is still over the same collider. In 3D
 * mode a hidden child collider is shown under the finger while a bubble is held.
 */
using UnityEngine;

public class AdBubbleUIController : MonoBehaviour
{

    private Camera guiCamera;

    /// <summary>
    /// Minimum per-frame touch delta, as reported by Touch.deltaPosition, that counts as a drag.
    /// With 0.1, almost any real movement marks the gesture as moved and so suppresses the click.
    /// </summary>
    [SerializeField]
    private float moveThreshold = 0.1f;
    /// <summary>
    /// Reset to false on each press and set to true once a hold passes moveThreshold; a true value
    /// at release skips OnClick.
    /// </summary>
    private bool moved;
    private bool _is3D = true;

    /// <summary>
    /// Object hit by the last press; it is cleared only when the release reaches a bubble handler.
    /// </summary>
    private GameObject _lastClickedGO;
    private bool _initialized;

    private GameObject _blockingCollider;
    private Vector2 _lastMousePosition;

    /// <summary>
    /// Needs a CrossPromotionController on the same object for the mode and camera. Builds an
    /// inactive child collider one unit forward in local space, on this object's layer. It is a
    /// unit box 0.1 deep in 3D, or a unit square in 2D. Each call creates another such child.
    /// </summary>
    public void Init()
    {
        _is3D = GetComponent<CrossPromotionController>().Is3D;
        guiCamera = GetComponent<CrossPromotionController>().guiCamera;
        _initialized = true;
        _blockingCollider = new GameObject();
        _blockingCollider.transform.parent = transform;
        _blockingCollider.transform.localPosition = Vector3.forward;
        _blockingCollider.layer = gameObject.layer;
        if (_is3D)
        {
            _blockingCollider.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
        }
        else
        {
            _blockingCollider.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        }
        _blockingCollider.SetActive(false);
    }
    /// <summary>
    /// Nothing happens until Init has set _initialized, so guiCamera and the child collider exist
    /// before any touch is handled.
    /// </summary>
    void Update()
    {
        if (_initialized)
        {
            ReadTouch();
        }
    }

    void OnPointerDown(Vector2 position)
    {
        if (_is3D)
        {
            Ray ray = guiCamera.ScreenPointToRay(position);
            RaycastHit hit;

            Vector3 worldPoint = guiCamera.ScreenToWorldPoint(position);
            worldPoint.z = transform.position.z;


            // Colliders are tested in the order FindObjectsOfType returns them, and the first hit
            // carrying an AdBubbleEventHandler wins. A hit without a handler still overwrites
            // _lastClickedGO, and the search goes on.
            foreach (UnscaledPhysicsObject obj in FindObjectsOfType<UnscaledPhysicsObject>())
            {
                if (obj.collider && obj.collider.Raycast(ray, out hit, Mathf.Infinity) && hit.collider)
                {
                    _lastClickedGO = hit.collider.gameObject;
                    moved = false;

                    AdBubbleEventHandler b = hit.collider.GetComponent<AdBubbleEventHandler>();
                    if (b)
                    {
                        // Moves the collider to the hit point in x and y but keeps its own z
                        // depth.
                        _blockingCollider.transform.position = new Vector3(hit.point.x, hit.point.y, _blockingCollider.transform.position.z);
                        _blockingCollider.SetActive(true);
                        b.OnPointerDown();
                        return;
                    }
                }
            }
        }
        else
        {
            Vector3 worldPoint = guiCamera.ScreenToWorldPoint(position);
            Vector2 point = new Vector2(worldPoint.x, worldPoint.y);
            // OverlapPoint yields a single collider, so where 2D colliders overlap, only that one
            // is considered.
            Collider2D collider = Physics2D.OverlapPoint(point);
            if (collider)
            {
                _lastClickedGO = collider.gameObject;
                moved = false;

                AdBubbleEventHandler b = collider.GetComponent<AdBubbleEventHandler>();
                if (b)
                {
                    b.OnPointerDown();
                    return;
                }
            }
        }

        // Reached whenever no bubble handler was found, including after hitting a collider that
        // has none.
        CrossPromotionController c = GetComponent<CrossPromotionController>();
        c.OnBackgroundTouch();
    }


    /// <summary>
    /// Only frames whose delta reaches moveThreshold act. Once moved is true it stays true until
    /// the next press. Example: a delta of (0.05, 0.05) has magnitude about 0.07 and is ignored.
    /// </summary>
    void OnPointerHold(Vector2 position, Vector2 deltaPosition)
    {
        if (!_lastClickedGO)
        {
            return;
        }
        if (deltaPosition.magnitude >= moveThreshold)
        {
            moved = true;
            AdBubbleEventHandler b = _lastClickedGO.GetComponent<AdBubbleEventHandler>();
            if (b)
            {
                // The z of 1 is the distance from the camera at which the screen point is
                // converted.
                Vector3 worldPos = guiCamera.ScreenToWorldPoint(new Vector3(position.x, position.y, 1));
                _blockingCollider.transform.position = new Vector3(worldPos.x, worldPos.y, _blockingCollider.transform.position.z);
                b.OnPointerHold(worldPos);
            }
        }
    }

    void OnPointerUp(Vector2 position)
    {
        // Hidden on every release, before it is checked what was pressed.
        _blockingCollider.SetActive(false);

        if (_lastClickedGO)
        {
            AdBubbleEventHandler b = _lastClickedGO.GetComponent<AdBubbleEventHandler>();
            if (b)
            {
                // A click needs the finger still over the pressed collider. 3D casts a ray against
                // just that collider; 2D searches every collider at the point for it.
                if (!moved)
                {

                    if (_is3D)
                    {
                        Ray ray = guiCamera.ScreenPointToRay(position);
                        RaycastHit hit;
                        if (_lastClickedGO.collider.Raycast(ray, out hit, Mathf.Infinity))
                        {
                            b.OnClick();
                        }
                    }
                    else
                    {
                        Vector3 worldPoint = guiCamera.ScreenToWorldPoint(position);
                        Vector2 point = new Vector2(worldPoint.x, worldPoint.y);
                        Collider2D[] colliders = Physics2D.OverlapPointAll(point);
                        foreach (Collider2D col in colliders)
                        {
                            if (col == _lastClickedGO.collider2D)
                            {
                                b.OnClick();
                                break;
                            }
                        }
                    }
                }

                // Sent whether or not a click fired.
                b.OnPointerUp();
                _lastClickedGO = null;
                return;
            }
        }

        // Reached when nothing was pressed or the pressed object has no bubble handler.
        CrossPromotionController c = GetComponent<CrossPromotionController>();
        c.OnBackgroundRelease();
    }
    /// <summary>
    /// Only touch 0 is read, so other fingers are ignored. Stationary is passed on as a hold, but
    /// its zero delta stays under the threshold.
    /// </summary>
    void ReadTouch()
    {
        if (Input.touches.Length > 0)
        {
            Touch touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began)
            {
                OnPointerDown(touch.position);
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                OnPointerUp(touch.position);
            }
            else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
            {
                OnPointerHold(touch.position, touch.deltaPosition);
            }
        }
    }

}
