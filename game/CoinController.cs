using UnityEngine;

public class CoinController : MonoBehaviour {

	//si colisiona la moneda
	private bool _collision;
	//si esta imantado
	private bool _imanted;

	private float _velocity;
	private Transform _skater;
	private bool _tutorial;

	//inicializa la moneda con una velocidad
	public void init(float pVelocity)
	{
		_velocity = pVelocity;
	}

	public void init(float pVelocity, bool pTutorial, Transform pSkater)
	{
		_velocity = pVelocity;
		_tutorial = pTutorial;
		_skater = pSkater;
	}

	// Use this for initialization
	void Start () {
	
		//inicializa la moneda
		_collision = false;

		if (!_tutorial)
			_skater = Game.Instance.getSkater ().transform;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (!_collision) {

			//rota la moneda
			transform.rotation = Quaternion.Euler(new Vector3(0,transform.rotation.eulerAngles.y + 100 * Time.deltaTime,0));

			//distancia entre el jugador y la moneda
			float distance = transform.position.z - _skater.position.z;

			//si la moneda esta en la distancia apropiada
			if(distance < 10 && distance > -1)
			{

				//si me imanto me muevo hacia el jugador
				if(_imanted){

					if (!_tutorial) {
						transform.position = Vector3.MoveTowards (transform.position, _skater.GetComponent<Skater> ().getColliderPosition () + Vector3.up, _velocity);		
					} else {
						transform.position = Vector3.MoveTowards (transform.position, _skater.GetComponent<SkaterTutorial> ().getColliderPosition () + Vector3.up, _velocity);		
					}
				}
				else{

					//si todavia no se imanto y existe el power up de iman en el juego, imanto la moneda
					if(!_tutorial && Game.Instance.getIman())
						_imanted = true;
						
				}
			}
		}
		else{
			
			transform.position = new Vector3(transform.position.x - (10 * Time.deltaTime),
			                                 transform.position.y + (5 * Time.deltaTime),
			                                 transform.position.z - (5 * Time.deltaTime));
		}
	}

	//destruye la moneda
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

	public void setImanted(){
		_imanted = true;
	}
}
