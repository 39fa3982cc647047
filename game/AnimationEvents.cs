using UnityEngine;

public class AnimationEvents : MonoBehaviour {

	[SerializeField]
	private Skater _skater;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void CrouchEnd(){
		_skater.setCrouchEnd ();
	}
	
	public void JumpEnd(){
		_skater.setJumpEnd ();
	}
}
