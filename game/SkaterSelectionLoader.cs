using UnityEngine;

public class SkaterSelectionLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		//cargo el gui de la lista de prefabs
		Instantiate(GameObject.Find("PrefabsList").GetComponent<PrefabsList>().getGui("GuiSkaterSelection"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
