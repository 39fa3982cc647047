/*
 * Handles touches on a cross-promotion bubble that sits under a CrossPromotionController. The
 * first press sends the bubble flying and registers it with the controller. After 0.3 real seconds
 * the bubble is undocked. A click on a flying bubble that has not yet popped pops it; one real
 * second later the bubble's url is opened and the object is destroyed. All timers count unscaled
 * time, so they keep running while the game is paused.
 */
using UnityEngine;
using System.Collections;
public class AdBubbleEventHandler : MonoBehaviour {

    public string url;

    BubbleController _bubble;
    /// <summary>
    /// Looks up the BubbleController on first use and keeps it.
    /// </summary>
    BubbleController bubble
    {
        get
        {
            if (!_bubble)
            {
                _bubble = GetComponent<BubbleController>();
            }
            return _bubble;
        }
    }
	// Use this for initialization
	void Awake () {
        clicked = false;
	}
    private bool clicked;
    private Vector3 lastPoint;

    public void OnPointerUp()
    {}
    
    public void OnClick()
    {
        if (!bubble.docked && !bubble.popped)
        {
            // Both timers wait the same second: the url is opened and the object is destroyed
            // together, once the pop animation (state 2) has run.
            StartCoroutine(WaitRealSeconds(1f, "OpenURL"));
            StartCoroutine(WaitRealSeconds(1f, "DestroySelf"));
            bubble.GetComponent<Animator>().SetInteger("state", 2);
            bubble.popped = true;
            CrossPromotionController controller = transform.parent.GetComponent<CrossPromotionController>();
            controller.activeBubbles.Remove(bubble);
            controller.activeBubbleCount--;
            // Once the last active bubble is popped, the controller releases the background.
            if (controller.activeBubbleCount <= 0)
            {
                controller.OnBackgroundRelease();
            }
        }
    }


    public void OnPointerDown()
    {

        // The clicked flag makes this happen only once for each bubble object.
        if (!clicked)
        {
            // The bubble is aimed back toward the parent's origin, shifted by up to 2 units on x
            // and y, and scaled by 0.6 times the bubble's world scale.
            Vector3 vel = (-transform.localPosition + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0)) * 0.6f * bubble.transform.lossyScale.x;
            vel.z = 0;
            bubble.physicsObject.velocity = vel;
            bubble._velocity = vel;
            CrossPromotionController controller = transform.parent.GetComponent<CrossPromotionController>();
            controller.bubbleCount++;
            controller.activeBubbleCount++;
            controller.activeBubbles.Add(bubble);
            controller.GetNextAd(1f);
            controller.CheckPopup();
            bubble.ZoomBubble();
            bubble.GetComponent<Animator>().SetInteger("state", 1);

            StartCoroutine(WaitRealSeconds(0.3f, "GetNext"));
            clicked = true;
        }
    }


    void OpenURL()
    {
        Application.OpenURL(bubble.url);
    }


    void DestroySelf()
    {
        Destroy(gameObject);
    }


    /// <summary>
    /// Counts Time.unscaledDeltaTime, one frame per step, then calls the named method through
    /// Invoke; an empty name only waits.
    /// </summary>
    IEnumerator WaitRealSeconds(float seconds, string invokeOnFinish = "")
    {
        float elapsedTime = 0;

        while (elapsedTime < seconds)
        {
            elapsedTime += Time.unscaledDeltaTime;
            yield return null;
        }

        if (invokeOnFinish != string.Empty)
			Invoke (invokeOnFinish, 0.0f);
    }


    public void GetNext()
    {
        bubble._velocity = bubble.physicsObject.velocity;
        bubble.docked = false;
        Debug.Log(bubble._velocity.magnitude);
        bubble._rotate = true;
    }

    public void OnPointerHold(Vector3 worldPoint)
    {

        var point = worldPoint;
        point.z = bubble.transform.position.z;
        // The pull is twice the distance from the bubble to the touch, in the xy plane. A docked
        // bubble is moved by its physics velocity; a free one gets it as its own _velocity.
        var direction = (point - bubble.transform.position) * 2;
        direction.z = 0;
        if (bubble.docked)
        {
            bubble.physicsObject.velocity = direction;
        }
        else
        {
            bubble._velocity = direction;
        }
    }
}
