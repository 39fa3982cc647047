/*
 * Loops a tutorial pointer along a straight line. setActive fixes a start point and an offset.
 * Each frame the object moves toward start plus offset at 3 units per second of unscaled time, and
 * it snaps back to the start when it arrives.
 */
using UnityEngine;

public class IndicadorTutorial : MonoBehaviour {

	private Vector3 _direccion;
	private Vector3 _absolutePosition;
	
	void Start () {
		
	}
	
	void Update () {
		
		if(this.transform.position == _absolutePosition + _direccion){
			this.transform.position = _absolutePosition;
		}else{
			// Dividing deltaTime by timeScale undoes time scaling, so the pointer keeps its speed
			// during slowed play. For example, timeScale 0.5 with deltaTime 0.01 gives a step of
			// 0.06.
			this.transform.position = Vector3.MoveTowards(this.transform.position, _absolutePosition + _direccion, 3 * Time.deltaTime/Time.timeScale);
		}
	}

	public void setActive(Vector3 position, Vector3 direction){
		gameObject.SetActive(true);
		_direccion = direction;
		transform.localPosition = position;
		// The world position is read after the local one is set, so the loop runs in world space
		// from where the pointer was placed.
		_absolutePosition = transform.position;
	}

	public void setInactive(){
		gameObject.SetActive(false);
	}

}
