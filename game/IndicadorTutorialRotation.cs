/*
 * Rocks a tutorial hint about its z axis between -10 and 10 degrees at 45 degrees per second of
 * unscaled time. It reverses direction each time it passes the current target angle.
 */
using UnityEngine;

public class IndicadorTutorialRotation : MonoBehaviour {
	
	private int _targetRotation;
	private float _step;
	
	void Start () {
		
	}
	
	void Update () {
		
		float rot = transform.eulerAngles.z;
		// Euler z comes back in the range 0 to 360. Mapping values above 180 to negative ones, for
		// example 350 to -10, makes the signed comparisons below work.
		if(rot > 180){
			rot = rot - 360;
		}
		// Passing the target flips both the target and the step. For example, rot 10.3 past target
		// 10 gives target -10 and step -45.
		if(_targetRotation < 0 && rot < _targetRotation){
			_targetRotation = -_targetRotation;
			_step = -_step;
		}
		if(_targetRotation > 0 && rot > _targetRotation){
			_targetRotation = -_targetRotation;
			_step = -_step;
		}

		// Frames whose unscaled time is one second or more are skipped, so a long pause cannot
		// jump the angle far past the target.
		if(Time.deltaTime/Time.timeScale < 1){
			transform.eulerAngles = new Vector3(0, 0, rot + (_step * Time.deltaTime/Time.timeScale));
		}
		
	}
	
	public void setActive(){
		gameObject.SetActive(true);
		_targetRotation = 10;
		_step = 45;
		
		transform.eulerAngles = new Vector3(0,0,0);
	}

	public void setInactive(){
		gameObject.SetActive(false);
	}
	
}
