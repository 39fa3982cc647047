using UnityEngine;

public class StoreLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		//cargo el gui de la lista de prefabs
		Instantiate(GameObject.Find("PrefabsList").GetComponent<PrefabsList>().getGui("GuiStore"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
