/*
 * Steps a small collision system on unscaled time at a fixed interval. Objects register through
 * AddPhysicsObject. On each step, every live object is asked for its collisions against the whole
 * list, and bubbles outside the camera bounds are pushed back. The step's collisions are then
 * diffed against the previous set to send enter, exit and stay messages. Init must run before any
 * stepping, and the bounds are supplied from outside through cameraBounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnscaledPhysicsController : MonoBehaviour
{
    private static UnscaledPhysicsController _instance;
    #region PROPERTIES
    /// <summary>
    /// Lazily finds the first controller in the scene on first access and caches it.
    /// </summary>
    public static UnscaledPhysicsController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<UnscaledPhysicsController>();

            }
            return _instance;
        }
    }
    #endregion

    [SerializeField]
    private float _timeStep;
    private float _elapsedTime;

    private List<UnscaledPhysicsObject> _physicsObjects;

    private List<UnscaledCollision> _collisions;

    private Bounds _cameraBounds;

    private bool _initialized;

    // -------- PROPERTIES --------

    private List<UnscaledPhysicsObject> physicsObjects
    {
        get
        {
            if (_physicsObjects == null)
                _physicsObjects = new List<UnscaledPhysicsObject>();
            return _physicsObjects;
        }
    }

    public Bounds cameraBounds{ get{ return _cameraBounds; } set{ _cameraBounds = value; } }
    
    // -------- END OF PROPERTIES --------

    public void Init()
    {
        _elapsedTime = 0.0f;
        _collisions = new List<UnscaledCollision>();
        _initialized = true;
    }

    // -------- This runs on Real Time --------
    void Update()
    {
        if (!_initialized) return;

        _elapsedTime += Time.unscaledDeltaTime;
        
        // Elapsed time resets to zero rather than having the step subtracted, so leftover time is
        // dropped and at most one step runs per frame.
        if(_elapsedTime >= _timeStep)
        {
            _elapsedTime = 0.0f;

            // Create a new list of the current collitions
            List<UnscaledCollision> currentCollisions = new List<UnscaledCollision>();

            // Iterate though our list of objects
            foreach (UnscaledPhysicsObject po in physicsObjects)
            {
                if (po)
                {
                    bool inBounds = false;

                    if (po.Is3D) {
                        inBounds = _cameraBounds.Contains(po.transform.position);
                    }
                    else {
                        inBounds = _cameraBounds.Contains(po.transform.position);
                    }
                    
                    // Check collisions on physic objects
                    List<UnscaledCollision> newCollisions = po.CheckCollision(physicsObjects);
                    if (newCollisions.Count > 0)
                    {
                        foreach (UnscaledCollision col in newCollisions)
                        {
                            currentCollisions.Add(col);
                        }
                    }
                    // Check if obj is inside window bounds

                    if (!inBounds)
                    {
                        BubbleController bubble = po.GetComponent<BubbleController>();
                        if (bubble)
                        {
                            // Adds velocity opposite to the object's local position, scaled by 0.2
                            // and this controller's world x scale; e.g. local position (10,0,0) at
                            // scale 1 adds (-2,0,0) on every step it stays outside.
                            bubble._velocity += (-po.transform.localPosition * .2f * transform.lossyScale.x);
                        }
                    }
                }
            }


            // Collisions enter is new collisions - old collisions
            List<UnscaledCollision> newCols = currentCollisions.FindAll((col) => { return !_collisions.Contains(col); });
            // Collisions exit is old collisions - new collisions
            List<UnscaledCollision> oldCol = _collisions.FindAll((col) => { return !currentCollisions.Contains(col); });
            // Collisions stay is old collisions intersected by new collisions
            List<UnscaledCollision> stayCol = _collisions.FindAll((col) => { return currentCollisions.Contains(col); });
            
            // (Send messages)

            if (newCols != null)
                foreach (UnscaledCollision nC in newCols)
                {
                    if(nC.thisObject) nC.thisObject.SendUnscaledCollisionEnter(nC);
                }

            if (oldCol != null)
                foreach (UnscaledCollision oC in oldCol)
                {
                    if (oC.thisObject) oC.thisObject.SendUnscaledCollisionExit(oC);
                }

            if (stayCol != null)
                if(stayCol.Count > 0)
                    foreach (UnscaledCollision tC in stayCol)
                    {
                        if (tC.thisObject) tC.thisObject.SendUnscaledCollisionStay(tC);
                    }

            // Matching uses UnscaledCollision.Equals, so entries are compared by object pair. Stay
            // entries come from the old list, so the original instances and their start times
            // survive; only entering collisions are taken from this step.
            stayCol.AddRange(newCols);
            _collisions = stayCol;
        }
    }
    
    // -------- END OF UPDATE --------
    public void AddPhysicsObject(UnscaledPhysicsObject toAdd)
    {
        // Duplicates are ignored, so each object is checked once per step.
        if (!physicsObjects.Contains(toAdd))
        {
            physicsObjects.Add(toAdd);
        }
    }

    public void RemovePhysicsObject(UnscaledPhysicsObject toRemove)
    {
        physicsObjects.Remove(toRemove);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(_cameraBounds.center, _cameraBounds.size);
    }
}
