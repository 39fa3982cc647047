using UnityEngine;

public class PrefabsList : MonoBehaviour {

	//objetos de uso comun

	[SerializeField]
	private GameObject[] Street;
	[SerializeField]
	private GameObject[] Skater;
	[SerializeField]
	private GameObject SkaterTutorial;

	[SerializeField]
	private GameObject[] Gui;

	//prefabs para el pool

	[SerializeField]
	private GameObject[] Obstacles;
	[SerializeField]
	private GameObject[] ObstaclesHard;
	[SerializeField]
	private GameObject[] Cars;

	[SerializeField]
	private GameObject Coin;

	[SerializeField]
	private GameObject Iman;
	[SerializeField]
	private GameObject Multiplicador;

	//prefabs objetos tutorial
	[SerializeField]
	private GameObject ObstacleToJump;
	[SerializeField]
	private GameObject ObstacleToDuck;
	[SerializeField]
	private GameObject[] ObstaclesTutorial;

	// Use this for initialization
	void Start () {
		//preparo el objeto para que no se destruya entre escenas
		DontDestroyOnLoad (gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	}

	//skaters

	//retorna el skater del tipo pasado por parametro
	public GameObject getSkater(eSkaterType pType){

		GameObject go = null;

		foreach(GameObject char_go in this.Skater){
			Skater ch = char_go.GetComponent<Skater>();

			if(ch._skaterType == pType ){
				go = char_go;
			}
		}
		
		return go;
	}

	//devuelte el skater del tutorial
	public GameObject getSkaterTutorial(){
		return this.SkaterTutorial;
	}

	//retorna una calle al azar
	public GameObject getStreet(){
		return this.Street [Random.Range (0, Street.Length)];	
	}

	//retorna un obstaculo al azar del pool de obstaculos
	public GameObject getObstacle(){
		return this.Obstacles [Random.Range (0, Obstacles.Length)];	
	}

	public GameObject getObstacleHard(){
		return this.ObstaclesHard [Random.Range (0, ObstaclesHard.Length)];	
	}

	//retorna un auto
	public GameObject getCar(){
		return this.Cars [Random.Range (0, Cars.Length)];	
	}

	//retorna una moneda
	public GameObject getCoin(){
		return this.Coin;	
	}

	//retorna el power up iman
	public GameObject getIman(){
		return this.Iman;	
	}

	//retorna el power up multiplicador
	public GameObject getMultiplicador(){
		return this.Multiplicador;	
	}

	//retorna los objetos del tutorial
	public GameObject getObstacleToDuck(){
		return this.ObstacleToDuck;	
	}

	public GameObject getObstacleToJump(){
		return this.ObstacleToJump;	
	}

	//retorna un objeto al azar del array de objetos del tutorial
	public GameObject getObstacleTutorial(){
		return this.ObstaclesTutorial[Random.Range(0, ObstaclesTutorial.Length)];	
	}

	//gui

	//retorna el gui con el nombre que se pasa por parametro
	public GameObject getGui(string pName){
		GameObject go = null;
	
		foreach (GameObject gui in Gui) {
			if(gui.name == pName){
				go = gui;
			}
		}
		
		return go;	
	}
}
