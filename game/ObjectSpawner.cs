using UnityEngine;

public class ObjectSpawner : MonoBehaviour {

	[SerializeField]
	private int _distance;
	[SerializeField]
	private int _maxObjects;
	
	
	private GameObject _obstacles;

	private Transform _skater;

	private float _distanceCount;

	private bool _spawnCars;

	private PrefabsList _prefabs;

	private float _skaterMinVelocity;
	private float _skaterMaxVelocity;

	//resetea todos los valores y elimina todos los obstaculos
	public void reset()
	{
		_distanceCount = 0;
		_spawnCars = false;

		if (_obstacles != null) {
			Destroy(_obstacles);
		}
		
		_obstacles = new GameObject ();
		_obstacles.name = "Obstacles";
		
		_skater = Game.Instance.getSkater().transform;

		//reinicia la posicion del spawner
		transform.position = new Vector3 (0, 0, -_distance * 0.5f + _skater.GetComponent<Skater>().getMinVelocity() * 4.0f);

		_skaterMinVelocity = _skater.GetComponent<Skater>().getMinVelocity();
		_skaterMaxVelocity = _skater.GetComponent<Skater>().getMaxVelocity();

	}

	// Use this for initialization
	void Start () {
		_prefabs = GameObject.Find ("PrefabsList").GetComponent<PrefabsList> ();
		reset ();
	}
	
	// Update is called once per frame
	void Update () {

		//si el child esta cerca del jugador vuelve a mover el spawner hacia el child, se
		//mueve siempre la misma distancia hacia el child
		if(transform.position.z < Game.Instance.getSkater().transform.position.z)
		{

			//cambia la posicion
			transform.position = new Vector3(0,0, transform.position.z  + calcDistance());	

			//elimina los obstaculos que quedaron muy por detras del jugador
			deleteBackObstacles();

			//distancia que dura cada tipo de obstaculo
			int distance = _spawnCars?500:1000;

			//si la distancia desde el ultimo cambio de obstaculo es mayor que la necesaria, cambio el 
			//tipo de obstaculo
			if(transform.position.z - _distanceCount > distance)
			{

				//le dejo invencible unos segundos al jugador
				transform.position = new Vector3 (0, 0, transform.position.z + 100);

				//cambio el estado de la flag
				_spawnCars = !_spawnCars;

				//actualizo la distancia contada
				_distanceCount = transform.position.z;
			}

			//si spawneo autos
			if(_spawnCars)
			{
				spawnCars();
			}
			else{
				spawnObjects();
			}
		}
	}

	//spawnea los obstaculos
	void spawnObjects(){
		float difficulty = transform.position.z;
		
		if (difficulty < 2500)
			difficulty = 1.0f;
		else if (difficulty < 7000)
			difficulty = 0.75f;
		else if (difficulty < 10000)
			difficulty = 0.5f;
		else if(difficulty < 15000)
			difficulty = 0.25f;
		else
			difficulty = 0;
		
		for(int i=0; i< (int)(_maxObjects*difficulty); i++){
			GameObject go = (GameObject)Instantiate(_prefabs.getObstacle(), new Vector3(transform.position.x, 0, transform.position.z + calcDistance() / _maxObjects * i), Quaternion.identity);
			go.transform.parent = _obstacles.transform;
		}

		for(int i=(int)(_maxObjects*difficulty); i< _maxObjects; i++){
			GameObject go = (GameObject)Instantiate(_prefabs.getObstacleHard(), new Vector3(transform.position.x, 0, transform.position.z + calcDistance() / _maxObjects * i), Quaternion.identity);
			go.transform.parent = _obstacles.transform;
		}
	}

	//spawnea los autos
	void spawnCars(){

		float lane = 0;

		float velocity = calcCarVelocity ();

		for(int i=0; i<_maxObjects*2; i++){
			lane = Random.Range(-1, 2) * 2;
			
			GameObject go = (GameObject)Instantiate(_prefabs.getCar(), new Vector3(lane, 0, transform.position.z + calcDistance() / (_maxObjects * 2) * i), Quaternion.identity);
			go.transform.parent = _obstacles.transform;
			go.GetComponent<CarController>().init(velocity);
		}
	}
	
	//elimina los obstaculos que quedaron muy por detras del jugador
	void deleteBackObstacles(){
		foreach (Transform child in _obstacles.transform) {
			if(child.position.z < _skater.position.z - 100)
				Destroy(child.gameObject);
		}
	}
	
	//elimina los obstaculos que estan muy adelante del jugador
	public void deleteFrontObstacles(){

		float skaterPosition = _skater.position.z;

		//la velocidad del jugador al limpiar un obstaculo bajo, se usa para calcular la distancia
		//a partir de la cual limpio la pantalla
		float playerVelocity = _skater.GetComponent<Skater> ().calcVelocity (skaterPosition) * 6.0f;

		//la velocidad del jugador cuando limpia un obstaculo alto, se calcula levemente inferior a la que utilizo para
		//limpiar la pantalla para los obstaculos altos, ademas se le descuenta la velocidad de un auto, ya que
		//si hay un auto cerca limpia inmediatamente la pantalla (dejandols a los que estan mas lejos) ya que esta
		//alta velocidad
		float playerVelocityWithOverCar = _skater.GetComponent<Skater> ().calcVelocity (skaterPosition) * 5.5f + ( - calcCarVelocity() * 2.0f);

		foreach (Transform child in GameObject.Find("Obstacles").transform) {
			//los autos son limpiados en la posisicon donde siempre son visibles
			if(child.tag == "Car")
			{
				if(child.position.z < (skaterPosition + playerVelocityWithOverCar))
					Destroy(child.gameObject);
			}
			else
			{
				if(child.position.z < (skaterPosition + playerVelocity)) //distancia donde siempre son visibles
					Destroy(child.gameObject);
			}
		}
	}

	//calcula la distancia del spawner hacia el jugador, esta en funcion de la velocidad del jugador
	//a mas velocidad mas lejos spawneamos los obstaculos ya que no seria muy posible esquivarlos 
	//si estan muy cerca del jugador
	float calcDistance(){
		return _distance + (_skater.rigidbody.velocity.z - _skaterMinVelocity) * (_skaterMaxVelocity * 0.1f);
	}

	//calcula la velocidad del auto, en funcion de la distancia del jugador
	float calcCarVelocity(){
		return -30.0f * (1.0f + transform.position.z / 1000.0f * 0.1f);	
	}

	//indica si se estan spawneando autos
	bool getSpawnCars(){
		return _spawnCars;
	}
}
