using UnityEngine;

public class LabelsHudTutorial : MonoBehaviour {

    [SerializeField]
    private TextMesh TextCoins;
    [SerializeField]
    private TextMesh TextDistance;
    [SerializeField]
    private TextMesh TextMultiplier;
    [SerializeField]
    private TextMesh TextDebug;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
    }
}
