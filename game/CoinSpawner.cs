using UnityEngine;

public class CoinSpawner : MonoBehaviour {

	[SerializeField]
	private LayerMask _layer;
	[SerializeField]
	private int _distance;
	[SerializeField]
	private int _maxCoins;

	private GameObject _coins;

	private Transform _skater;

	private PrefabsList _prefabs;

	//resetea todos los valores y elimina todas las monedas
	public void reset()
	{
		_skater = Game.Instance.getSkater ().transform;

		if (_coins != null) {
			Destroy(_coins);
		}
			
		_coins = new GameObject ();
		_coins.name = "Coins";

		//reinicia la posicion del spawner
		transform.position = new Vector3 (0, 0, _distance);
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

			//spawnea las monedas
			spawnCoins();
		}
	}

	//spawnea las monedas
	void spawnCoins(){

		int lane = Random.Range (-1, 2);
		lane *= 2;

		for (int i = 0; i < _maxCoins; i++) {
						Vector3 pos = new Vector3 (lane,
												1,
												transform.position.z + _distance * 0.5f / _maxCoins * i);

						RaycastHit[] m_Hit = Physics.RaycastAll (pos + Vector3.up * 5 - Vector3.forward * 0.5f,
														Vector3.down,
														6,
														_layer);

						if (m_Hit.Length == 0) {
					
								//raycast utilizado para detectar si la moneda al pegar un salto no se pega en al calle
								m_Hit = Physics.RaycastAll (pos - Vector3.up * 0.5f - Vector3.forward * 0.5f,
															Vector3.forward,
															2,
															_layer);

								if (m_Hit.Length == 0) {
										GameObject go = (GameObject)Instantiate (_prefabs.getCoin (), pos, Quaternion.identity);

										go.transform.parent = _coins.transform;

										CoinController coin = go.GetComponent<CoinController> ();
										coin.init(0.1f + (_skater.rigidbody.velocity.z * 0.015f));
								}
						}
				}
	
		//elimina las monedas que quedaron muy por detras del jugador
		foreach (Transform child in _coins.transform) {
			if(child.position.z < _skater.position.z - 100)
				Destroy(child.gameObject);
		}
	}
}
