/*
 * Refreshes the in-game HUD text every frame from the Game singleton captured in Start. It shows
 * the score, getTotalScore in the coins label, the multiplier, and the distance as the skater's z
 * position with no decimals followed by " m".
 */
using UnityEngine;

public class LabelsHud : MonoBehaviour {

    [SerializeField]
    private TextMesh TextCoins;
    [SerializeField]
    private TextMesh TextDistance;
    [SerializeField]
    private TextMesh TextMultiplier;
    [SerializeField]
    private TextMesh TextScore;
    [SerializeField]
    private TextMesh TextDebug;

    private Game _game;

    // Use this for initialization
    void Start () {
        _game = Game.Instance;
    }
	
	// Update is called once per frame
	void Update () {

        TextScore.text = _game.getScore().ToString();
        TextCoins.text = _game.getTotalScore().ToString();
        // The distance is the raw z coordinate, so it counts from z 0. For example, z 152.7 shows
        // as "153 m".
        TextDistance.text = _game.getSkater().transform.position.z.ToString("n0") + " m";
        TextMultiplier.text = _game.getMultiplier().ToString();
    }
}
