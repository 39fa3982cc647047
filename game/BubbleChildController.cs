/*
 * Orbits this object around its parent's position about the world z axis at _rotationSpeed degrees
 * per unscaled second, for as long as Rotate(true) is in effect. It needs a parent transform.
 */
using UnityEngine;

public class BubbleChildController : MonoBehaviour
{

	[SerializeField]
	private float _rotationSpeed = 30f;

	private bool _rotate = false;

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
        if(_rotate)
		{
			transform.RotateAround(transform.parent.position, Vector3.forward, _rotationSpeed * Time.unscaledDeltaTime);
		}
	}

	public void Rotate(bool value)
	{
		_rotate = value;
	}

	void OnDrawGizmos() {
		Gizmos.DrawWireCube(collider.bounds.center, collider.bounds.size);
	}
}
