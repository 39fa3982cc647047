using UnityEngine;

public class PowerUpController : MonoBehaviour {
	
	//si colisiona el power up
	private bool _collision;
	
	// Use this for initialization
	void Start () {
		
		//inicializa el power up
		_collision = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (!_collision) {
			
			//rota el power up
			transform.rotation = Quaternion.Euler(new Vector3(0,transform.rotation.eulerAngles.y + 360 * Time.deltaTime,0));				
		}
		else{
			
			transform.position = new Vector3(transform.position.x,
			                                 transform.position.y + (5 * Time.deltaTime),
			                                 transform.position.z);
		}
	}
	
	//destruye el power up
	void destroy()
	{
		Destroy (gameObject);
	}
	
	void OnTriggerEnter(Collider col){		
		if (col.gameObject.tag == "Skater") {
			if (col.isTrigger) {
				_collision = true;
				Invoke("destroy", 2.0f);
			}
		} else {
			return;
		}
	}
}
