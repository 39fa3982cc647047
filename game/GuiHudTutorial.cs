/*
 * The tutorial HUD turns touch swipes, tilt and taps on the GUI buttons into an sAxis each frame,
 * hands it to a SkaterTutorial and refreshes the score and distance text. Outside callers open
 * each lesson step with the setActive methods. While a step's flag is false, its input is dropped.
 * Using an allowed input raises _continue, which the caller polls with getContinue and clears with
 * setContinue. setSkater must run before the first Update, since Update reads _skater without a
 * check.
 */
using UnityEngine;

/// <summary>
/// Gui HUD.
/// </summary>
public class GuiHudTutorial : MonoBehaviour
{
	#region EDITOR
	[SerializeField]
	private TextMesh _text;
	[SerializeField]
	private GameObject _bg;
	[SerializeField]
	private GameObject btn_up;
	[SerializeField]
	private GameObject btn_down;
	[SerializeField]
	private GameObject btn_left;
	[SerializeField]
	private GameObject btn_right;
	[SerializeField]
	private GameObject btn_pause;
	[SerializeField]
	private GameObject btn_camara;
	[SerializeField]
	private GameObject btn_skip;
	#endregion

	private eInputMode _inputMode;
	[SerializeField]
	private GameObject _directionButtons;
	[SerializeField]
	private GameObject _indicadorDrag;
	[SerializeField]
	private GameObject _indicadorIcons;
	[SerializeField]
	private GameObject _indicadorTilt;
	[SerializeField]
	private GameObject _iman;
	[SerializeField]
	private CountDownNumber _bgRespawn;
	[SerializeField]
	private GameObject _icons;

	private SkaterTutorial _skater;

	private sAxis _axis;

	private float _firstY;

	/// <summary>
	/// Set to true when the player performs the input the current step allows, or presses the
	/// camera button once enabled. It is cleared here only in Start, so it stays true until
	/// setContinue(false).
	/// </summary>
	private bool _continue;

	[SerializeField]
	private TextMesh _textMultiplicador;
	[SerializeField]
	private TextMesh _textDistance;
	[SerializeField]
	private TextMesh _textCoins;
	[SerializeField]
	private TextMesh _textScore;

	/// <summary>
	/// All start false in Start, so at first tilt, vertical swipes and the camera and pause steps
	/// give no progress.
	/// </summary>
	private bool _activeTilt;
	private bool _activeDragUp;
	private bool _activeDragDown;
	private bool _activeCameraButton;
	private bool _activePausa;

	private int _coins;

	void Start()
	{
		//variables active son para validar si te salteas el tuto
		_continue = false;
		
		_activeTilt = false;
		_activeDragUp = false;
		_activeDragDown = false;
		_activeCameraButton = false;
		_activePausa = false;

		_coins = 0;

		//Metodo que avisa a configuration nos encontramos en el tutorial
		Configuration.Instance.setIntutorial();
		
		// Gesture mode is forced here whatever the configuration says. Only setButtons changes it
		// later.
		_inputMode = eInputMode.gestures;
		if(_inputMode == eInputMode.gestures)
		{
			_directionButtons.SetActive(false);
		}
		_textScore.text = "0";
		_textDistance.text = "0 m";
		_textMultiplicador.text = "1";
		_textCoins.text = "0";
	}
	// Update is called once per frame
	void Update ()
	{
		// Cleared every frame, so each value lasts only for the frame in which it was read.
		_axis.x = 0;
		_axis.y = 0;
		
		leerTouch();
		leerAcelerometro();

		// Score is the z distance plus coins. With "n0", z = 1234.6 and 5 coins shows "1,240",
		// using the culture's separator.
		_textScore.text = (_skater.transform.position.z + _coins).ToString("n0");
		_textDistance.text = _skater.transform.position.z.ToString("n0") + " m";

		_skater.setAxis(_axis);
	}
	
	private void leerTouch()
	{
		if(Input.GetKeyDown(KeyCode.Escape)) 
		{
			back();
		}
		foreach (Touch touch in Input.touches)
		{
			Vector3 position = Vector3.zero;
			position.x = touch.position.x;
			position.y = touch.position.y;
			
			// A touch in its Ended phase still reaches OnPointerDown after OnPointerEnded in the
			// same pass.
			if(touch.phase == TouchPhase.Began)
			{
				OnPointerBegan(position);
			}
			if(touch.phase == TouchPhase.Ended)
			{
				OnPointerEnded(position);
			}
			OnPointerDown(position);
		}
	}
	
	private void OnPointerBegan(Vector3 position)
	{
		//capturo info para vel en v
		if(_inputMode == eInputMode.gestures)
		{
			_firstY = position.y;
		}
	}
	
	private void OnPointerEnded(Vector3 position)
	{
		//los ifs se comprueban con los GameObjects y no con los colliders de los cubos
		foreach (Camera cam in Camera.allCameras) 
		{
			//chequeo el nombre de la camara para hacer el ray correcto
			if(cam.name == "Gui Camera")
			{
				Ray ray = cam.ScreenPointToRay(position);
				RaycastHit hit = new RaycastHit();
				var isHit = Physics.Raycast(ray, out hit, 20);
				if(isHit)
				{
					GameObject go = hit.transform.gameObject;
					
					if(go == btn_pause) { setPause(); }
					// Skip leaves the tutorial at once by loading the main menu scene.
					if(go == btn_skip) { Application.LoadLevel("SceneMainMenu"); }
					if(go == btn_camara) 
					{ 
						// The view switches even before the step is enabled, but only counts as
						// progress after setActiveCameraButton.
						if(_activeCameraButton) { _continue = true; }
						GameObject.Find("Main Camera").GetComponent<CameraController>().changeCamera(); 
					}
				}
			}
		}
	}
	
	private void OnPointerDown(Vector3 position)
	{
		// Once the pause step is armed, the next touch of any kind completes it. The flag is
		// cleared so it signals only once.
		if(_activePausa)
		{
			_activePausa = false;
			_continue = true;
		}
		
		// A swipe counts after 50 pixels of vertical travel from _firstY, which then moves to the
		// current point so a long drag can fire again. For example, a start at 100 and a touch at
		// 40 gives -60, so y = -1 and _firstY = 40.
		if(_inputMode == eInputMode.gestures)
		{
			//logica para vuelta de campana
			if(position.y - _firstY < -50)
			{
				_axis.y = -1;
				_firstY = position.y;
			}
			if(position.y - _firstY > 50)
			{
				_axis.y = 1;
				_firstY = position.y;
			}
			
			// A direction the current step has not allowed is zeroed before it reaches the skater,
			// and an allowed one marks the step done.
			if(_axis.y > 0)
			{
				if(_activeDragUp) 
				{ _continue = true; } 
				else { _axis.y = 0; }
			}
			if(_axis.y < 0)
			{
				if(_activeDragDown) 
				{ _continue = true; } 
				else { _axis.y = 0; }
			}
		}
		else //Input es BUTTONS POR DEFECTO!!!!!!!
		{
			foreach (Camera cam in Camera.allCameras) 
			{
				//chequeo el nombre de la camara para hacer el ray correcto
				if(cam.name == "Gui Camera")
				{
					Ray ray = cam.ScreenPointToRay(position);
					RaycastHit hit = new RaycastHit();
					var isHit = Physics.Raycast(ray, out hit, 20);
					if(isHit)
					{
						GameObject go = hit.transform.gameObject;
						
						if(go == btn_left) { _axis.x = -1; }
						if(go == btn_right) { _axis.x = 1; }
						if(go == btn_up) { _axis.y = 1; }
						if(go == btn_down) { _axis.y = -1; }
					}
				}
			}
		}
	}
	
	private void leerAcelerometro()
	{
		if(_inputMode == eInputMode.gestures)
		{
			Vector3 aclr = Vector3.zero;
			
			// Tilt beyond 0.1 on x is doubled only while tilt is allowed, so 0.3 becomes 0.6.
			// Otherwise aclr.x stays 0 and the skater gets no sideways input.
			if(Mathf.Abs(Input.acceleration.x) > 0.1)
			{
				if(_activeTilt)
				{
					_continue = true;
					aclr.x = Input.acceleration.x * 2;
				}
			}
			else
			{
				aclr.x = 0;
			}
			_axis.x = aclr.x;
		}
	}
	
	/// <summary>
	/// With tilt allowed, the sign of the Horizontal axis sets x to 1 or -1, and any nonzero x
	/// marks the step done.
	/// </summary>
	private void leerEjes()
	{
		if(_activeTilt)
		{
			if(Input.GetAxis("Horizontal") > 0)
			{
				_axis.x = 1;
			}
			else if(Input.GetAxis("Horizontal") < 0)
			{
				_axis.x = -1;
			}
			if (_axis.x != 0) { _continue = true; }
		}
	}

	private void back()
	{
		setPause();
	}
	
	private void setPause()
	{
		//el tuto no tiene pausa, seria como dejarle opciones
		//para que se vaya del juego
	}

	public void setActiveTilt(bool pValue)
	{
		_activeTilt = pValue;
	}

	public void setActiveDragUp(bool pValue)
	{
		_activeDragUp = pValue;
	}
	
	public void setActiveDragDown(bool pValue)
	{
		_activeDragDown = pValue;
	}

	public bool getContinue()
	{
		return _continue;
	}

	public void setContinue(bool pValue)
	{
		_continue = pValue;
	}

	/// <summary>
	/// The background shows only for non-empty text, so showText with an empty string hides the
	/// panel.
	/// </summary>
	public void showText(string pValue)
	{
		_bg.SetActive(pValue != string.Empty);
		_text.text = pValue;
	}

	public void showIcons(bool pValue)
	{
		_icons.SetActive(pValue);
		_bg.SetActive(pValue);
	}

	public void setSkater(GameObject skater)
	{
		_skater = skater.GetComponent<SkaterTutorial>();
	}

	/// <summary>
	/// True switches to button input and shows the direction buttons. False returns to swipe and
	/// tilt and hides them.
	/// </summary>
	public void setButtons(bool pValue)
	{
		if(pValue) 
		{ 
			_inputMode = eInputMode.buttons; 
		}
		else
		{ 
			_inputMode = eInputMode.gestures; 
		}
		_directionButtons.SetActive(pValue);
	}
	
	public void setActiveCameraButton()
	{
		_activeCameraButton = true;
	}

	public void setActivePauseButton()
	{
		_activePausa = true;
	}

	public void setIman(bool pValue)
	{
		_iman.SetActive(pValue);
	}

	public void setMultiplicador()
	{
		_textMultiplicador.text = "2";
	}

	/// <summary>
	/// Score text in Update adds this count to the distance.
	/// </summary>
	public void addCoin()
	{
		_coins++;
		_textCoins.text = _coins.ToString();
	}

	#region activar indicadores
	/// <summary>
	/// Up and down share one indicator object. A speed of 1/Time.timeScale keeps the hint at normal
	/// pace in slow motion, so a timeScale of 0.5 gives speed 2.
	/// </summary>
	public void showIndicadorDragUp(bool pValue)
	{
		if(pValue)
		{
			_indicadorDrag.SetActive(true);
			_indicadorDrag.animation.Play("IndicadorDragUp");
			_indicadorDrag.animation["IndicadorDragUp"].speed = 1/Time.timeScale;
		}
		else
		{
			_indicadorDrag.SetActive(false);
		}
	}
	
	public void showIndicadorDragDown(bool pValue)
	{
		if(pValue)
		{
			_indicadorDrag.SetActive(true);
			_indicadorDrag.animation["IndicadorDragDown"].speed = 1/Time.timeScale;
			_indicadorDrag.animation.Play("IndicadorDragDown");
		}
		else
		{
			_indicadorDrag.SetActive(false);
		}
	}
	
	/// <summary>
	/// The iman, multiplier, camera and pause hints reuse one object, moved and rotated to point at
	/// each target, so only one of them can show at a time.
	/// </summary>
	public void showIndicadorIman(bool pValue)
	{
		if(pValue)
		{
			_indicadorIcons.transform.localPosition = new Vector3(-5f,0.05f,0);
			_indicadorIcons.transform.eulerAngles = new Vector3(0,0,90);
			_indicadorIcons.SetActive(true);
			_indicadorIcons.animation["Indicador"].speed = 1/Time.timeScale;
		}
		else
		{
			_indicadorIcons.SetActive(false);
		}
	}
	
	public void showIndicadorMultiplicador(bool pValue)
	{
		if(pValue)
		{
			_indicadorIcons.transform.localPosition = new Vector3(0f,1.5f,0);
			_indicadorIcons.transform.eulerAngles = new Vector3(0,0,0);
			_indicadorIcons.SetActive(true);
			_indicadorIcons.animation["Indicador"].speed = 1/Time.timeScale;
		}
		else
		{
			_indicadorIcons.SetActive(false);
		}
	}

	public void showIndicadorCamera(bool pValue)
	{
		if(pValue)
		{
			_indicadorIcons.transform.localPosition = new Vector3(-5f,1.2f,0);
			_indicadorIcons.transform.eulerAngles = new Vector3(0,0,90);
			_indicadorIcons.SetActive(true);
			_indicadorIcons.animation["Indicador"].speed = 1/Time.timeScale;
		}
		else
		{
			_indicadorIcons.SetActive(false);
		}
	}

	public void showIndicadorPause(bool pValue)
	{
		if(pValue)
		{
			_indicadorIcons.transform.localPosition = new Vector3(-5f,2.2f,0);
			_indicadorIcons.transform.eulerAngles = new Vector3(0,0,90);
			_indicadorIcons.SetActive(true);
			_indicadorIcons.animation["Indicador"].speed = 1/Time.timeScale;
		}
		else
		{
			_indicadorIcons.SetActive(false);
		}
	}
	
	public void showIndicadorTilt(bool pValue)
	{
		if(pValue)
		{
			_indicadorTilt.SetActive(true);
			_indicadorTilt.animation["IndicadorTilt"].speed = 1/Time.timeScale;
		}
		else
		{
			_indicadorTilt.SetActive(false);
		}
	}
	
	public void showIndicadorCoins(bool pValue)
	{

	}

	/// <summary>
	/// Activates the respawn background and starts it through its own setActive.
	/// </summary>
	public void showBgRespawn()
	{
		_bgRespawn.gameObject.SetActive(true);
		_bgRespawn.setActive();
	}
	#endregion
}
