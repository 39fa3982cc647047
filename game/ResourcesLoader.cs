/*
 * Runs a loading screen one step per frame: Update does the step for the current state and then
 * increments it. The progress bar width and percent text follow state. When the ad service reports
 * that the load ad closed, the listener callback loads the main menu scene.
 */
using UnityEngine;
using BxLib.BxAds;

public class ResourcesLoader : MonoBehaviour, IBXListener {

	[SerializeField]
	private TextMesh text;
	[SerializeField]
	private Material _progressBar;

	private float progress;
	private int state;

	// Use this for initialization
	void Initialize () {
		//inicializo el estado
		state = 0;
	}

	void Start () {
		_progressBar.SetFloat ("_Width", state * 0.1f);
		if(text != null)
			text.text = (state*10).ToString() + " %";

		BxAds.GetInstance ().AddListener (this);

		Debug.Log ("ResourcesLoader.cs");
	}

	void OnDestroy(){
		BxAds.GetInstance ().RemoveListener (this);
	}
	
	// Update is called once per frame
	void Update () {
	
		_progressBar.SetFloat ("_Width", state * 0.1f);

		// The text shows state times ten below state 10, then stays at 100 % while state keeps
		// growing.
		if (text != null) {
			if(state < 10)
				text.text = (state*10).ToString () + " %";
			else
				text.text = "100 %";
		}

		switch(state){

		case 1:
			loadPrefab ("LoadGuis", false);
			break;

		case 2:
			loadPrefab ("LoadStreets", false);
			break;

		case 3:
			loadPrefab ("LoadObjects", false);
			break;

		case 4:
			loadPrefab ("LoadSkaters", false);
			break;

		case 5:
			loadPrefab ("PrefabsList", true);
			break;

		case 6:
			loadMusic ("Music/menu");
			break;
			
		case 7:
			loadMusic ("Music/ingame1");
			break;

		case 8:
			loadMusic ("Music/ingame2");
			break;

		case 9:

			break;

		// The last step keeps the music manager, then schedules a notification and reports to the
		// ad service that loading has finished.
		case 10:
			loadPrefab ("MusicManager", true);
			
			BxAds.GetInstance().ClearGameNotifications();
			BxAds.GetInstance().SetGameNotificationActive(true);
			BxAds.GetInstance().SetGameNotification(BxAds.GetInstance().GetLanguageValue("dailyNotificationTitle"), BxAds.GetInstance().GetLanguageValue("dailyNotificationMessage"),3600 * 72,1);

			BxAds.GetInstance().OnLoaded();
			break;

		default:
			break;
		}

		state++;
	}

	private void loadMainMenu(){
		Application.LoadLevel("SceneMainMenu");
	}

	private void loadMusic(string pName){
		Resources.Load(pName);
	}

	/// <summary>
	/// A persisted instance is renamed to pName, which drops the Clone suffix that Instantiate
	/// adds, and is parented under the object named Main. Any other instance is destroyed right
	/// after it is created.
	/// </summary>
	private void loadPrefab(string pName, bool pPersist){
		GameObject loaded = (GameObject)Instantiate(Resources.Load(pName));
		
		if(pPersist)
		{
			loaded.name = pName;
			loaded.transform.parent = GameObject.Find("Main").transform;
		}	
		else
			Destroy(loaded);
	}

	public void onAdLoadClosed(){
		loadMainMenu ();
	}

	public void onAdWinClosed(){
	}
	
	public void onAdLoseClosed(){
	}
	
	public void onAdExitClosed(){
	}
	
	public void onAdRewardedClosed(){
	}
}
