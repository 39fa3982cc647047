/*
 * Routes trigger contacts from the rider's collider: coins and power-ups go to the Game singleton,
 * and any other tag on the masked layers becomes a fall on the Skater fetched through
 * Game.Instance.
 */
using UnityEngine;

public class SkaterCollider : MonoBehaviour {
	
	private Skater _skater;
	[SerializeField]
	LayerMask _layer;

	// Use this for initialization
	void Start () 
	{
		if(Game.Instance != null)
		{
			_skater = Game.Instance.getSkater().GetComponent<Skater>();
		}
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
		// Bit n of the mask being set means that layer n counts; contacts on other layers are
		// ignored.
		if((_layer.value & (1 << col.gameObject.layer)) > 0)
		{
			switch(col.gameObject.tag)
			{
				case "Coin":
					Game.Instance.addCoin();
				break;

				case "Multiplicador":
					Game.Instance.setPowerUp(col.gameObject.tag);
				break;

				case "Iman":
					Game.Instance.setPowerUp(col.gameObject.tag);
				break;

				case "CollisionBack":
					_skater.setCollision(true);
                break;

				// Any other tag on a masked layer counts as a front hit.
				default:
					_skater.setCollision(false);
                break;
			}
		}
	}
}
