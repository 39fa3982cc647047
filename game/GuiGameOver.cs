/*
 * Shows the game-over screen. On start it tells Configuration the game is over, sets the no-sound
 * marker from the saved setting and fills in coins, distance, score and best score. Each frame it
 * takes the back key and finished touches. Touches are ray-cast through the Gui Camera, and a hit
 * routes to options, main menu, retry, sound or leaderboard.
 */
using UnityEngine;

public class GuiGameOver : MonoBehaviour 
{
	//==========================================================================
	[SerializeField]
	private GameObject	btn_retry;
	[SerializeField]
	private GameObject	btn_menu;
	[SerializeField]
	private GameObject	btn_leaderboard;
	[SerializeField]
	private GameObject	btn_config;
	[SerializeField]
	private GameObject	btn_sound;
	[SerializeField]
	private GameObject	noSound;
	[SerializeField]
	private TextMesh	text_coins;
	[SerializeField]
	private TextMesh	text_distance;
	[SerializeField]
	private TextMesh	text_score;
	[SerializeField]
	private TextMesh	text_bestscore;
	//==========================================================================

	void Start() 
	{
		Configuration.Instance.setInGameOver();
		showSound();
		showScores();
	}
	
	void Update()
	{
		leerTouch();
	}

	/**
	 * Leer Toch
	 * Obtenir pos del toch/click en la Gui
	 */
	private void leerTouch()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			back();
		}
		foreach ( Touch toch in Input.touches )
		{
			Vector3 pos = Vector3.zero;
			pos.x = toch.position.x;
			pos.y = toch.position.y;
			
			if( toch.phase == TouchPhase.Ended )
			{
				OnPointer(pos);
			}
		}
	}
	
	/**
	 * On Pointer
	 */
	private void OnPointer( Vector3 position )
	{
		Camera[] camaras = Camera.allCameras;
		foreach ( Camera camara in camaras )
		{
			// Only the camera named Gui Camera is used, with a ray 20 units long. Several buttons
			// are checked against one hit object, but at most one can match.
			if ( camara.name == "Gui Camera" )
			{
				Ray ray = camara.ScreenPointToRay( position );
				RaycastHit hit = new RaycastHit();
				bool deteccion = Physics.Raycast(ray, out hit, 20F);
				if (deteccion)
				{
					GameObject onclick = hit.transform.gameObject;

					// Options
					if ( onclick == btn_config )
					{
						showOptions();
					}
					
					// Main Menu
					if ( onclick == btn_menu )
					{
						loadMainMenu();
					}
					
					// Retry
					if ( onclick == btn_retry )
					{
						restartGame();
					}

					if ( onclick == btn_sound )
					{
						changeSound();
					}

					if ( onclick == btn_leaderboard )
					{
						showLeaderboard();
					}
				}
			}
		}
	}

	/**
	 * Back button
	 */
	private void back()
	{
		loadMainMenu();
	}

	/**
	 * Load Main Menu
	 */
	private void loadMainMenu()
	{
		// Application.LoadLevel replaces the current scene with the main menu scene.
		UnityEngine.Application.LoadLevel( "SceneMainMenu" );
	}

	/**
	 * Restart Game
	 */
	private void restartGame()
	{
		// Retry waits 1.5 seconds, then destroys this screen and resets the game.
		Invoke("delayedRestartGame", 1.5f);
	}
	private void delayedRestartGame()
	{
		Destroy(gameObject);
		Game.Instance.reset();
	}

	/**
	 * Change Sound
	 */
	private void changeSound()
	{
		// changeSound returns the new setting. It goes to the game's sound manager when a Game
		// exists, and always to the MusicManager object, before the marker is redrawn.
		bool status = Configuration.Instance.changeSound();
		if ( Game.Instance != null )
		{
			Game.Instance.getSoundManager().setEnabled( status );
		}
		GameObject.Find( "MusicManager" ).GetComponent<MusicManager>().setEnabled( status );

		showSound();
	}

	/**
	 * Show Sound
	 */
	private void showSound()
	{
		bool status = Configuration.Instance.getSound();
		// The noSound marker is visible only while sound is off.
		noSound.SetActive(!status);
	}

	/**
	 * Show Scores
	 */
	private void showScores()
	{
		text_coins.text 	= Game.Instance.getCoinsCount().ToString("n0");
		// Distance is the skater's z position cast to an int, which truncates it. The "n0" format
		// adds group separators and no decimals, so a z of 12345.7 shows as 12,345 in an English
		// culture.
		text_distance.text 	= ( (int)Game.Instance.getSkater().transform.position.z ).ToString("n0");
		int score 			= Game.Instance.getScore();
		text_score.text 	= score.ToString("n0");
		text_bestscore.text = Configuration.Instance.getBestScore().ToString("n0");
	}

	/**
	 * Show Options
	 */
	private void showOptions()
	{
		// The options GUI, taken from the PrefabsList object, replaces this screen.
		Destroy(gameObject);
		GameObject prefab = GameObject.Find("PrefabsList").GetComponent<PrefabsList>().getGui("GuiOptions");
		Instantiate( prefab );
	}

	/**
	 * Show Leaderboard
	 */
	private void showLeaderboard()
	{
		// The LeaderBoard object is looked up by name on each tap.
		LeaderBoard lleaderboard = GameObject.Find("LeaderBoard").GetComponent<LeaderBoard>();
		lleaderboard.showLeaderBoardScore();
	}
}
