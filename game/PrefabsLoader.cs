using UnityEngine;

public class PrefabsLoader : MonoBehaviour {

	[SerializeField]
	private GameObject[] List;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
