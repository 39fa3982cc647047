/*
 * Tutorial counterpart of the rider's trigger handler: it finds the rider and the tutorial by
 * object name, sends pickups to the tutorial instead of the game, and turns any other contact on
 * the masked layers into a fall.
 */
using UnityEngine;

public class SkaterColliderTutorial : MonoBehaviour {

	private SkaterTutorial _skater;
	[SerializeField]
	LayerMask _layer;

	// Use this for initialization
	void Start () 
	{
        // Needs a scene object named exactly Skater that carries SkaterTutorial.
        _skater = GameObject.Find("Skater").GetComponent<SkaterTutorial>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnCollisionEnter(Collision col)
	{
		Debug.Log("col");
	}

	void OnTriggerEnter(Collider col)
	{
		if((_layer.value & (1 << col.gameObject.layer)) > 0)
		{
			switch(col.gameObject.tag)
			{
				case "Iman":
					// The tutorial is looked up by name again on every pickup.
					GameObject.Find("Tutorial").GetComponent<Tutorial>().setIman();
					break;

				case "Multiplicador":
					GameObject.Find("Tutorial").GetComponent<Tutorial>().setMultiplicador();
					break;

				case "Coin":
					GameObject.Find("Tutorial").GetComponent<Tutorial>().addCoin();
				break;

				case "CollisionBack":
					_skater.setCollision(true);
				break;

				default:
					_skater.setCollision(false);
				break;
			}
		}
	}
}
