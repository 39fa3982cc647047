using UnityEngine;

public class StreetSpawner : MonoBehaviour {
	
	private Transform _lastLimit;

	private GameObject _calles;

	private Transform _skater;

	//resetea todos los valores y calles
	public void reset()
	{

		if (_calles != null) {
			Destroy (_calles);
		}

		_calles = new GameObject();
		_calles.name = "Streets";

		//reinicia la posicion del spawner
		this.transform.position = new Vector3 (0, 0, -10);

		//reinicia la posicion de la ultima calle spawneada
		_lastLimit = this.transform;

		_skater = Game.Instance.getSkater ().transform;
	}

	// Use this for initialization
	void Start () {

		reset ();

		//spawnea una calle cuando aparece la escena
		spawnStreet ();
	}
	
	// Update is called once per frame
	void Update () {
	
		//si la calle esta cerca al jugador pido que me spawneen
		//de nuevo una nueva calle
		if(transform.position.z < _skater.position.z)
		{
			//spawneo otra calle adelante
			spawnStreet();
		}
	}

	//spawnea una calle
	private void spawnStreet()
	{
		//Spawn a road block
		GameObject Cll = (GameObject)Instantiate(Game.Instance.getPrefabs().getStreet(), 
		                                          _lastLimit.position, 
		                                          Quaternion.identity);

		//guardo las calles en un child para despues eliminar las calles attrasadas
		Cll.transform.parent = _calles.transform;

		//cambio la posicion del spawneador de calles para que quede
		//en la misma posicion de la ultima calle spawneada
		this.transform.position = Cll.transform.position;

		//me fijo cual es el ultimo limite
		foreach(Transform t in Cll.transform)
		{
			if(t.name == "Limit")
				_lastLimit = t;
		}

		//elimina las calles que quedaron muy por detras del jugador
		foreach (Transform child in _calles.transform) {
			if(child.position.z < _skater.position.z - 100)
				Destroy(child.gameObject);
		}
	}
}
