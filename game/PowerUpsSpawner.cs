using UnityEngine;

public class PowerUpsSpawner : MonoBehaviour {
	
	[SerializeField]
	private LayerMask _layer;
	[SerializeField]
	private int _distance;
	
	//flag utilizado para hacer la alternancia entre IMAN y Multiplicador
	private bool _multiplicador;

	private GameObject _powerUps;
	
	private PrefabsList _prefabs;

	private Transform _skater;
	
	//resetea todos los valores y elimina todos los power ups
	public void reset()
	{
		_skater = Game.Instance.getSkater ().transform;

		if (_powerUps != null) {
			Destroy(_powerUps);
		}
		
		_powerUps = new GameObject ();
		_powerUps.name = "PowerUps";
		
		//reinicia la posicion del spawner
		transform.position = new Vector3 (0, 0, _distance);

		//inicializo el flag del spawneo de power ups
		_multiplicador = false;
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
		if(transform.position.z < _skater.position.z)
		{
			//cambia la posicion
			transform.position = new Vector3(0,0, transform.position.z  + _distance);	
			
			//spawnea los power ups
			spawnPowerUps();			
		}
	}
	
	//spawnea los power ups
	void spawnPowerUps(){
		
		int lane = Random.Range (-1, 2);
		lane *= 2;
			
		Vector3 pos = new Vector3 (lane, 1 , transform.position.z + _distance);
		
		RaycastHit[] m_Hit = Physics.RaycastAll (pos - Vector3.up * 0.65f - Vector3.forward * 7.0f,
		                                         Vector3.forward,
		                                         10,
		                                         _layer);
		
		//si no esta muy pegado a lo que haya adelante lo spawneo
		if (m_Hit.Length == 0) {
			GameObject go;

			//consigo la alternancia entre los power ups utilizando el flag
			//el flag cambia su valor en cada spawn
			if(_multiplicador)
				go = (GameObject)Instantiate(_prefabs.getMultiplicador(), pos, Quaternion.identity);
			else
				go = (GameObject)Instantiate(_prefabs.getIman(), pos, Quaternion.identity);
			
			go.transform.parent = _powerUps.transform;

			//cambio el estado del flag para alternar los power ups
			_multiplicador = !_multiplicador;
		}
	}
}
