/*
 * Runs an on-screen stream of cross-promotion ad bubbles over a GUI camera. Start finds the
 * camera, scales this object to the camera's orthographic size, builds four border colliders and a
 * bounds box sized to the view, then waits for the ad manager to initialize and requests the first
 * ad. Each ready ad becomes a bubble that spawns outside the dock point and is slid into it by a
 * coroutine; while that slide runs, _isDocking blocks further requests. The active-bubble count
 * drives a dimmed background and the manager's bubble mode, and Update rebuilds the borders,
 * bounds and dock when the camera aspect changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrossPromotionController : MonoBehaviour
{
    /// <summary>
    /// Screen anchor for the dock. GetDockPosition maps each value to a point on cameraBounds, and
    /// GetDockOffset maps it to a direction pointing outward from that point.
    /// </summary>
    private enum DockPosition {TopLeft, TopCenter, TopRight, MiddleLeft, MiddleRight, BottomLeft, BottomCenter, BottomRight};

    [SerializeField] private bool is3D = true;
    [SerializeField] public float bubbleInitialScale;
    [SerializeField] public float bubbleFinalScale;
    /// <summary>
    /// When true, the ad manager's sequence is restarted both in OnEnable and in Start.
    /// </summary>
    [SerializeField] private bool resetAdList = true;
    [SerializeField] private bool showPopup = true;
    [SerializeField] private Camera _guiCamera;
    [SerializeField] private string cameraName;
    [SerializeField] private DockPosition dockPosition;
    [SerializeField] private Vector3 dockOffset;

    [HideInInspector]
    [SerializeField] private GameObject bubblePrefab;
    [HideInInspector]
    [SerializeField] private GameObject bubblePrefab2D;
    [HideInInspector]
    [SerializeField] private TextMesh popUp;
    [HideInInspector]
    [SerializeField] private GameObject background;
    /// <summary>
    /// Vertical shift for the bounds and borders: their center moves down by this value, and the
    /// usable height shrinks by twice its absolute value.
    /// </summary>
    [SerializeField] private float boundOffset;
    [HideInInspector]
    private bool resetOnEnable = true;
    /// <summary>
    /// Target alpha passed to the background fade-in when the bubble count first becomes positive.
    /// </summary>
    [SerializeField] private float backgroundAlpha = .6f;

    /// <summary>
    /// Last seen camera aspect; Update compares against it to detect a resize.
    /// </summary>
    private float _aspect;

    private BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetNextAdDelegate getNextAdDelegate;

    private GameObject[] borders;

    /// <summary>
    /// True while DockBubble runs. GetNextAd and onNextAdReady return early while it is set, so
    /// only one bubble docks at a time.
    /// </summary>
    private bool _isDocking;
    /// <summary>
    /// Cleared when the first bubble finishes docking, and that bubble is then clicked
    /// automatically.
    /// </summary>
    private bool _firstBubble;

    /// <summary>
    /// Bubble most recently spawned; it is the one undocked when the next ad arrives.
    /// </summary>
    private BubbleController _lastBubble;
    private List<BubbleController> _activeBubbles;

    private Bounds cameraBounds;

    private int _bubbleCount;
    private int _activeBubbleCount;

    private int lastFadeState;

    #region PROPERTIES
    public bool Is3D { get { return is3D; } }
    public List<BubbleController> activeBubbles { get { return _activeBubbles; } set { _activeBubbles = value; } }
    public int activeBubbleCount
    {
        get { return _activeBubbleCount; }
        // Every write refreshes the background, so decrementing in a loop reevaluates the fade on
        // each step.
        set
        {
            _activeBubbleCount = value;
            UpdateBackground();
        }
    }
    public int bubbleCount { get { return _bubbleCount; } set { _bubbleCount = value; } }
    public Camera guiCamera { get { return _guiCamera; }}

    #endregion
    // Use this for initialization
    void Start()
    {
        // Camera lookup order: the serialized reference, then the object named cameraName, then
        // the first orthographic camera found. If no camera is orthographic, the last one
        // enumerated is used.
        if (!_guiCamera)
        {
            GameObject go = GameObject.Find(cameraName);
            if(go)
            {
                _guiCamera = go.GetComponent<Camera>();
            }
            if(!_guiCamera)
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    _guiCamera = cam;
                    if (cam.isOrthoGraphic) break;
                }
            }
        }

        _isDocking = false;
        _firstBubble = true;

        _aspect = _guiCamera.aspect;

        _bubbleCount = 0;
        activeBubbleCount = 0;

        _activeBubbles = new List<BubbleController>();

        // Sets localScale to orthographicSize / 5, divided per axis by the current world scale;
        // e.g. orthographicSize 10 with a world scale of (1,1,1) gives (2,2,2).
        Vector3 newLocalScale = Vector3.one * _guiCamera.orthographicSize / 5;
        newLocalScale.x /= transform.lossyScale.x;
        newLocalScale.y /= transform.lossyScale.y;
        newLocalScale.z /= transform.lossyScale.z;
        transform.localScale = newLocalScale;
        
        if(resetAdList)BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetInstance().RestartAdSequence();

        // Borders must exist before AdjustBorders runs, and cameraBounds must be set before
        // AdjustDocks, which reads it through GetDockPosition.
        SpawnBorders();
        AdjustBorders();
        CreateCameraBounds();
        AdjustCameraBounds();

        getNextAdDelegate = onNextAdReady;

        StartCoroutine(GetFirstAd());

        // The physics controller does no stepping until Init has been called.
        UnscaledPhysicsController.instance.Init();
        GetComponentInChildren<AdBubbleUIController>().Init();

        // Polls the popup counter every two unscaled seconds for as long as this object runs
        // coroutines.
        StartCoroutine(CheckPopupRoutine(2.0f));

        AdjustDocks();
    }

    void OnEnable()
    {
        if (resetAdList)
        {
            BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetInstance().RestartAdSequence();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A change in camera aspect triggers repositioning of the docked bubble, the popup, the
        // borders and the bounds.
        if (_aspect != _guiCamera.aspect)
        {
            if (_lastBubble && _lastBubble.docked)
                _lastBubble.transform.localPosition = transform.InverseTransformPoint(GetDockPosition());

            _aspect = _guiCamera.aspect;
            AdjustDocks();
            AdjustBorders();
            AdjustCameraBounds();
        }
    }

    #region BACKGROUND
    void UpdateBackground()
    {
        // A zero or negative count fades the background out and leaves bubble mode. A positive
        // count fades it in only if it is not already active, and re-enables its collider so it
        // can receive touches again.
        if (_activeBubbleCount <= 0)
        {
            if (background.GetComponent<BackgroundController>().isActive) background.GetComponent<BackgroundController>().FadeOut(1);
            
            BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetInstance().isInBubbleMode = false;
        }
        else
        {
            if (!background.GetComponent<BackgroundController>().isActive)
            {
                background.collider.enabled = true;
                background.GetComponent<BackgroundController>().FadeIn(1, backgroundAlpha);
            }
            BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetInstance().isInBubbleMode = true;
        }
    }

    public void OnBackgroundTouch()
    {
        // Each bubble is faded out and the count is decremented once per bubble, so the count
        // falls by the list length. The list is cleared after the loop because it cannot be
        // modified while being enumerated.
        foreach (BubbleController bubble in _activeBubbles)
        {
            bubble.FadeDestroy(1);
            activeBubbleCount--;
        }
        _activeBubbles.Clear();
    }

    public void OnBackgroundRelease()
    {
        StartCoroutine(DisableBackgroundCollider());
    }

    /// <summary>
    /// Disabling happens after WaitForEndOfFrame, so the collider stays enabled for the rest of the
    /// frame in which the release occurred.
    /// </summary>
    IEnumerator DisableBackgroundCollider()
    {
        yield return new WaitForEndOfFrame();
        background.collider.enabled = false;
    }

    
    #endregion

    #region BORDERS
    private void CreateCameraBounds()
    {
        // The bounds span the full camera width and the camera height minus twice |boundOffset|,
        // centered boundOffset below the camera at this object's depth; e.g. orthographicSize 5,
        // aspect 2 and boundOffset 1 give a 20 by 8 box.
        Vector3 center = guiCamera.transform.position - Vector3.up * boundOffset;
        center.z = transform.position.z;

        cameraBounds = new Bounds(center, new Vector3(
            guiCamera.orthographicSize * guiCamera.aspect * 2,
            guiCamera.orthographicSize * 2 - Mathf.Abs(boundOffset) * 2));

        // The background's scale is the camera's half-extents divided by this object's world scale
        // on each axis.
        background.transform.localScale = new Vector3(guiCamera.orthographicSize * guiCamera.aspect / transform.lossyScale.x,
                                                     guiCamera.orthographicSize / transform.lossyScale.y, 1);
    }

    private void AdjustCameraBounds()
    {
        Vector3 center = guiCamera.transform.position - Vector3.up * boundOffset;
        center.z = transform.position.z;

        cameraBounds.center = center;
        cameraBounds.size = new Vector3(
            guiCamera.orthographicSize * guiCamera.aspect * 2,
            guiCamera.orthographicSize * 2 - Mathf.Abs(boundOffset) * 2,
            1);

        // Bounds is a struct, so the physics controller receives a copy. It uses that copy to push
        // escaped bubbles back inward, so it must be reassigned after every change.
        UnscaledPhysicsController.instance.cameraBounds = cameraBounds;

        background.transform.localScale = new Vector3(guiCamera.orthographicSize * guiCamera.aspect / transform.lossyScale.x,
                                                    guiCamera.orthographicSize / transform.lossyScale.y, 1);
    }

    private void AdjustDocks()
    {
        Vector3 dockPosition = GetDockPosition();
        // The popup sits at the dock point, one unit lower on z than this object.
        dockPosition.z = transform.position.z - 1;
        popUp.gameObject.transform.position = dockPosition;
    }

    private void AdjustBorders()
    {
        float width = _guiCamera.orthographicSize * _guiCamera.aspect;
        float height = _guiCamera.orthographicSize - Mathf.Abs(boundOffset);

        Vector3 localScale = Vector3.one;
        localScale.x = width * 2;
        localScale.y = height * 2;

        // Each border is unparented while it is scaled, so localScale equals its world scale, and
        // then reattached. Every border gets the full view size on both axes.
        for (int i = 0; i < 4; i++)
        {
            Transform parent = borders[i].transform.parent;
            borders[i].transform.parent = null;
            borders[i].transform.localScale = localScale;
            borders[i].transform.parent = parent;
        }

        Vector3 center = transform.position - Vector3.up * boundOffset;

        // Each border is pushed out by half its own world size plus the half-extent, so its inner
        // face lies on the view edge. With width 10 and a 20-wide left border, its center sits 20
        // left of center and its right face sits at -10.
        borders[0].transform.position = center + Vector3.left * (borders[0].transform.lossyScale.x / 2 + width);
        borders[1].transform.position = center + Vector3.up * (borders[1].transform.lossyScale.y/2 + height);
        borders[2].transform.position = center + Vector3.right * (borders[2].transform.lossyScale.x/2 + width);
        borders[3].transform.position = center + Vector3.down * (borders[3].transform.lossyScale.y/2 + height);
    }

    private void SpawnBorders()
    {
        // A new parent named Borders is created on each call, and any previous border objects are
        // destroyed.
        GameObject bordersParent = new GameObject();
        bordersParent.name = "Borders";
        bordersParent.transform.parent = this.transform;
        bordersParent.transform.localPosition = Vector3.zero;

        if (borders != null)
            foreach (GameObject go in borders)
                Destroy(go);

        borders = new GameObject[4];
        for(int i = 0; i < 4; i++)
        {
            borders[i] = new GameObject();
            borders[i].transform.parent = bordersParent.transform;
            // The collider type follows is3D, and each border also gets a physics object flagged
            // the same way.
            if (is3D) borders[i].AddComponent<BoxCollider>();
            else borders[i].AddComponent<BoxCollider2D>();
            UnscaledPhysicsObject po = borders[i].AddComponent<UnscaledPhysicsObject>();
            po.Is3D = is3D;
        }

        // Indices 0 to 3 are left, up, right and down, and AdjustBorders relies on this order.
        borders[0].name = "Left";
        borders[1].name = "Up";
        borders[2].name = "Right";
        borders[3].name = "Down";
    }

    #endregion

    #region BUBBLES
    IEnumerator GetFirstAd()
    {
        // Polls once per frame until the manager reports it is initialized, then requests the
        // first ad with the same callback used for later ads.
        while (!BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetInstance().IsInitialized)
        {
            yield return null;
        }

        BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetInstance().GetNextAd(getNextAdDelegate);
    }

    public void GetNextAd()
    {
        if (_isDocking) return;
        BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetInstance().GetNextAd(getNextAdDelegate);
    }

    public void GetNextAd(float time)
    {
        // Requests the next ad after the given unscaled delay. WaitRealSeconds invokes the
        // parameterless GetNextAd by name, so the _isDocking check applies at the moment the delay
        // ends.
        StartCoroutine(WaitRealSeconds(time, "GetNextAd"));
    }

    private IEnumerator WaitRealSeconds(float seconds, string invokeOnFinish = "")
    {
        float elapsedTime = 0;

        // Counts unscaled time, so the wait proceeds even when Time.timeScale is zero. An empty
        // name skips the invoke.
        while (elapsedTime < seconds)
        {
            elapsedTime += Time.unscaledDeltaTime;
            yield return null;
        }

        if (invokeOnFinish != string.Empty) Invoke(invokeOnFinish, 0);
    }

    IEnumerator CheckPopupRoutine(float checkTime)
    {
        float elapsedTime = 0.0f;
        while(true)
        {
            elapsedTime += Time.unscaledDeltaTime;
            if(elapsedTime >= checkTime)
            {
                elapsedTime = 0.0f;
                CheckPopup();
            }
            yield return null;
        }
    }

    public void CheckPopup()
    {
        if (showPopup)
        {
            // The shown count is downloaded ads minus spawned bubbles minus one; e.g. 5 downloaded
            // and 2 bubbles gives 2, shown as "2". Values of 1 or more show the popup and values
            // below 1 hide it. Nothing changes when showPopup is false.
            int availableBubbles = BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetInstance().AdsDownloaded - _bubbleCount - 1;
            if (availableBubbles > 1)
            {
                popUp.gameObject.SetActive(true);
                popUp.text = availableBubbles.ToString("n0");
            }
            else if (availableBubbles < 1)
            {
                popUp.gameObject.SetActive(false);
            }
            else
            {
                popUp.gameObject.SetActive(true);
                popUp.text = availableBubbles.ToString("n0");
            }
        }
    }

    Vector3 GetDockOffset()
    {
        Vector3 offset;
        // Picks a direction of length 1 or about 1.41 pointing outward from the dock anchor. The
        // result is that direction scaled by this object's world y scale, plus the serialized
        // dockOffset.
        switch (dockPosition)
        {
            case DockPosition.TopLeft: offset = Vector3.up + Vector3.left; break;
            case DockPosition.TopCenter: offset = Vector3.up; break;
            case DockPosition.TopRight: offset = Vector3.up + Vector3.right; break;
            case DockPosition.MiddleLeft: offset = Vector3.left; break;
            case DockPosition.MiddleRight: offset = Vector3.right; break;
            case DockPosition.BottomLeft: offset = Vector3.down + Vector3.left; break;
            case DockPosition.BottomCenter: offset = Vector3.down; break;
            case DockPosition.BottomRight: offset = Vector3.down + Vector3.right; break;
            default: offset = Vector3.up + Vector3.right; break;
        }
        return offset * transform.lossyScale.y + dockOffset;
    }

    Vector3 GetDockPosition()
    {
        Vector3 position;
        switch (dockPosition)
        {
            case DockPosition.TopLeft: position = new Vector3(cameraBounds.min.x, cameraBounds.max.y, transform.position.z); break;
            case DockPosition.TopCenter: position = new Vector3(cameraBounds.center.x, cameraBounds.max.y, transform.position.z); break;
            case DockPosition.TopRight: position = new Vector3(cameraBounds.max.x, cameraBounds.max.y, transform.position.z); break;
            case DockPosition.MiddleLeft: position = new Vector3(cameraBounds.min.x, cameraBounds.center.y, transform.position.z); break;
            case DockPosition.MiddleRight: position = new Vector3(cameraBounds.max.x, cameraBounds.center.y, transform.position.z); break;
            case DockPosition.BottomLeft: position = new Vector3(cameraBounds.min.x, cameraBounds.min.y, transform.position.z); break;
            case DockPosition.BottomCenter: position = new Vector3(cameraBounds.center.x, cameraBounds.min.y, transform.position.z); break;
            case DockPosition.BottomRight: position = new Vector3(cameraBounds.max.x, cameraBounds.min.y, transform.position.z); break;
            default: position = new Vector3(cameraBounds.max.x, cameraBounds.max.y, transform.position.z); break;
        }

        // Pulls the anchor inward by half the offset; e.g. TopRight with a world y scale of 2 and
        // zero dockOffset gives an offset of (2,2,0) and a dock point at (max.x - 1, max.y - 1).
        return position - GetDockOffset() * .5f;
    }

    void onNextAdReady(BxLib.BxAds.CrossPromotion.CrossPromotionAd theAd)
    {
        // !this is true once this component has been destroyed, so a late callback does nothing.
        if (_isDocking || !this) return;

        // Remove docked bubble undocking it
        if (_lastBubble && _lastBubble.docked)
        {
            _lastBubble.docked = false;
        }
        
        GameObject toInstantiate;
        if (is3D)
        {
            // Spawns the bubble two offsets past the dock point. In the TopRight example above,
            // that is (max.x + 3, max.y + 3), outside the bounds corner.
            toInstantiate = Instantiate(bubblePrefab, GetDockPosition() + GetDockOffset()*2, Quaternion.identity) as GameObject;
        }
        else
        {
            toInstantiate = Instantiate(bubblePrefab2D, GetDockPosition() + GetDockOffset() * 2, Quaternion.identity) as GameObject;
        }
        
        toInstantiate.transform.parent = this.transform;
        toInstantiate.transform.localScale = Vector3.one * bubbleInitialScale;
        // SetLayer recurses through every descendant, so all parts of the bubble share this
        // object's layer.
        SetLayer(toInstantiate.transform, gameObject.layer);
        BubbleController bubble = toInstantiate.GetComponent<BubbleController>();
        bubble.adSprite = theAd.sprite;
        bubble.url = theAd.url;
        bubble.docked = true;
        bubble._rotate = false;
        bubble.finalScale = bubbleFinalScale;

        bubble.GetComponent<Animator>().SetInteger("state", 0);

        // Start slow routine to fit bubble in dock position
        StartCoroutine(DockBubble(toInstantiate.transform, GetDockPosition() - GetDockOffset() * .35f, 1.0f));

        _lastBubble = bubble;
    }

    private void SetLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        foreach(Transform t in root)
        {
            SetLayer(t, layer);
        }
    }
    
    /// <summary>
    /// Lerps the bubble's local position toward finalPosition, converted into this object's space,
    /// over the given unscaled seconds, and stops early if the bubble is destroyed. In the TopRight
    /// example, the target from onNextAdReady lies 0.85 offsets inside the corner, at (max.x - 1.7,
    /// max.y - 1.7).
    /// </summary>
    IEnumerator DockBubble(Transform bubble, Vector3 finalPosition, float time)
    {
        float elapsedTime = 0;
        float percent = 0;

        _isDocking = true;

        Vector3 startPosition = bubble.localPosition;
        Vector3 endPosition = transform.InverseTransformPoint(finalPosition);
        while (percent < 1 && bubble)
        {
            elapsedTime += Time.unscaledDeltaTime;
            percent = Mathf.Clamp01(elapsedTime / time);
            bubble.localPosition = Vector3.Lerp(startPosition, endPosition, percent);
            yield return null;
        }

        // Only the first bubble to finish docking is clicked automatically. _isDocking is cleared
        // last, so ad requests are accepted again only after this point.
        if (_firstBubble && bubble)
        {
            _firstBubble = false;
            bubble.GetComponent<AdBubbleEventHandler>().OnClick();
        }

        _isDocking = false;
    }

    #endregion
}
