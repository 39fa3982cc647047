/*
 * Keeps one object alive across scene loads and passes score reports and leaderboard display
 * requests to the BxAds singleton for Google Play Games.
 */
using UnityEngine;
using BxLib;
using BxLib.BxAds;

public class LeaderBoard : MonoBehaviour {

	public LeaderBoard() {
	}

	void Awake ()
	{ 
		DontDestroyOnLoad(gameObject);
	}


	void Initialize() {
		// Do nothing
	}

	public void reportScore(float pScore)
	{
		// The score is rounded half to even, so 12.5 reports 12 and 13.5 reports 14.
		BxLib.BxAds.BxAds.GetInstance ().GPGReportScore (Mathf.RoundToInt (pScore), "YOUR_LEADERBOARD_ID");
	}

	public void showLeaderBoardScore()
	{
		BxLib.BxAds.BxAds.GetInstance ().GPGShowLeaderboard ("YOUR_LEADERBOARD_ID");
	}
}
