using UnityEngine;

public class MainMenuLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {

		//cargo el gui de la lista de prefabs
		Instantiate(GameObject.Find("PrefabsList").GetComponent<PrefabsList>().getGui("GuiMainMenu"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
