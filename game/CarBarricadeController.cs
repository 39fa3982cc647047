using UnityEngine;

public class CarBarricadeController : MonoBehaviour {

	private bool _colision;

	// Use this for initialization
	void Start () {
		_colision = false;
	}
	
	// Update is called once per frame
	void Update () {

		if(!_colision)
		{
			if(transform.position.z - Game.Instance.getSkater().transform.position.z < 20)
			{
				rigidbody.velocity = new Vector3(0,0,-5);
			}
		}
	}


	void OnCollisionEnter(Collision col)
	{
		_colision = true;
	}
}
