using UnityEngine;

public class CarController : MonoBehaviour {

	private bool _colision;
	private Transform _skater;
	
	private float _velocity;

	public void init(float pVelocity)
	{
		_velocity = pVelocity;
	}

	// Use this for initialization
	void Start () {
		_colision = false;

		_skater = Game.Instance.getSkater ().transform;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!_colision)
		{
			if(transform.position.z - _skater.position.z < 100) //distancia a la que se tiene que ver el auto
			{
				rigidbody.velocity = new Vector3(0,0, _velocity);
			}
		}
	}

	void OnCollisionEnter(Collision col)
	{
		_colision = true;
	}
}
