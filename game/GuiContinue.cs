/*
 * Runs the continue offer. On start it shows the coin cost and total score, hides both buttons,
 * registers with the ad service and asks it for the lose advert. When that advert closes the
 * buttons appear and countdown expiry begins to count. Expiry, the back key or the no button end
 * the run, while the yes button pauses the countdown and resumes play after 1.5 seconds. The
 * listener is removed when the object is destroyed.
 */
using UnityEngine;
using BxLib.BxAds;

public class GuiContinue : MonoBehaviour, IBXListener
{
	//==========================================================================
	[SerializeField]
	private GameObject	btn_yes;
	[SerializeField]
	private GameObject	btn_no;
	[SerializeField]
	private TextMesh	text_coins;
	[SerializeField]
	private TextMesh	textCoinsTotal;
	[SerializeField]
	private CountDownContinue _countdown;
	private bool		_startCounter;
	//==========================================================================

	void Start() 
	{
		text_coins.text = Game.Instance.getCoinsToContinue().ToString();
		textCoinsTotal.text = Game.Instance.getTotalScore().ToString();

		btn_no.SetActive( false );
		btn_yes.SetActive( false );
		_startCounter = false;

		// BXADS
		BxAds.GetInstance().AddListener(this);
		BxAds.GetInstance().OnLose();
	}
	
	void Update()
	{
		leerTouch();

		// The countdown starts ticking in its own Start. Its expiry only ends the run after the
		// lose advert has closed and set this flag.
		if ( _startCounter )
		{
			if ( _countdown.getFinish() )
			{
				setGameOver();
			}
		}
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
		// Only touches that end this frame count as taps. Their screen position goes into a
		// Vector3 with z zero for the ray.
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
			// Only the camera named Gui Camera casts the ray, up to 20 units. The object it hits
			// is compared against the button references.
			if ( camara.name == "Gui Camera" )
			{
				Ray ray = camara.ScreenPointToRay( position );
				RaycastHit hit = new RaycastHit();
				bool deteccion = Physics.Raycast(ray, out hit, 20F);
				if (deteccion)
				{
					GameObject onclick = hit.transform.gameObject;

					// Seteo GameOver
					if ( onclick == btn_no )
					{
						setGameOver();
					}

					// Seteo Ingame
					if ( onclick == btn_yes )
					{
						setIngame();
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
		setGameOver();
	}

	/**
	 * SetIngame
	 */
	private void setIngame()
	{
		BxLib.BxAds.BxAds.GetInstance().OnLose();
		// Pausing keeps the countdown from running out during the 1.5-second delay before play
		// resumes.
		_countdown.setPaused(true);
		Invoke("delayedSetIngame", 1.5f);
	}
	private void delayedSetIngame()
	{
		_countdown.setPaused(false);
		Game.Instance.setContinue();
		Destroy(gameObject);
	}

	/**
	 * SetGameOver
	 */
	private void setGameOver()
	{
		// Destroy takes effect at the end of the frame, so the game-over call below still runs.
		Destroy(gameObject);
		Game.Instance.setGameOver();
	}

	void OnDestroy()
	{
		BxAds.GetInstance().RemoveListener(this);
	}

	/**
	 * BX ADS
	 */
	#region IBXListener implementation

	public void onAdLoadClosed ()
	{
	}

	public void onAdWinClosed ()
	{
	}

	/// <summary>
	/// The ad service calls this when the lose advert closes. Only then are the buttons shown and
	/// the countdown watched.
	/// </summary>
	public void onAdLoseClosed ()
	{
		_startCounter = true;
		btn_no.SetActive( true );
		btn_yes.SetActive( true );
	}

	public void onAdExitClosed ()
	{
	}

	public void onAdRewardedClosed ()
	{
	}
	#endregion
}
