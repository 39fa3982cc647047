using UnityEngine;

/// <summary>
/// Gui HUD.
/// </summary>
public class GuiHud : MonoBehaviour
{
	#region EDITOR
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
	#endregion

	private eInputMode _inputMode;
	[SerializeField]
	private GameObject _directionButtons;
	
	[SerializeField]
	private CountDown _countdown;

	private Skater _skater;

	private sAxis _axis;

	private float _firstY;

	void Start()
	{
		//Metodo que avisa a configuration nos encontramos en el juego
		Configuration.Instance.setInGame();
		
		//Game.Instance retorna la instancia de si misma
		_skater = Game.Instance.getSkater().GetComponent<Skater>();
		_inputMode = Configuration.Instance.getInputMode();
		if(_inputMode == eInputMode.gestures)
		{
			_directionButtons.SetActive(false);
		}
	}
	// Update is called once per frame
	void Update ()
	{
		_axis.x = 0;
		_axis.y = 0;

		leerTouch();
		leerAcelerometro();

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
					if(go == btn_camara) { GameObject.Find("Main Camera").GetComponent<CameraController>().changeCamera(); }
				}
			}
		}
	}

	private void OnPointerDown(Vector3 position)
	{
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

			if(Mathf.Abs(Input.acceleration.x) > 0.1)
			{
				aclr.x = Input.acceleration.x * 2;
			}
			else
			{
				aclr.x = 0;
			}
			_axis.x = aclr.x;
		}
	}

	private void leerEjes()
	{
		if(Input.GetAxis("Horizontal") > 0)
		{
			_axis.x = 1;
		}
		else if(Input.GetAxis("Horizontal") < 0)
		{
			_axis.x = -1;
		}

		if(Input.GetAxis("Vertical") > 0)
		{
			_axis.y = 1;
		}
		else if(Input.GetAxis("Vertical") < 0)
		{
			_axis.y = -1;
		}
	}

	private void back()
	{
		setPause();
	}

	private void setPause()
	{
		//destruyo el gui para evitar volver a entrar a este metodo y por error crear un nuevo GUIPause
		Destroy(this.gameObject);
		Game.Instance.setInPause();
	}

	public void setCountDown()
	{
		_countdown.gameObject.SetActive(true);
		_countdown.reset();
	}
}
