/*
 * Tutorial rider with the same steering, jump, crouch and fall logic as the main rider, but with a
 * fixed forward speed and a 0.7 second jump window. It finds the tutorial and the sound manager by
 * object name inside reset instead of using the Game singleton, and it reports a fall to the
 * tutorial instead of ending the game. Update drives moveSkater each frame, setAxis feeds it
 * input, and setCollision stops it until reset runs.
 */
using UnityEngine;

public class SkaterTutorial : MonoBehaviour {

	[SerializeField]
    public string _nombre;
    [SerializeField]
    public string _nombre2;

    #region variables
    [SerializeField]
	private Animator _animation;
	[SerializeField]
	private WheelCollider _trackF;
	[SerializeField]
	private WheelCollider _trackR;
	[SerializeField]
	private Transform _collider;

	//movimiento
	[SerializeField]
	private float _accelerationX;
	[SerializeField]
	private float _minVeloxityZ;
	[SerializeField]
	private float _maxVeloxityZ;
	[SerializeField]
	private float _maxWheelAngle;

	[SerializeField]
	private bool _colision;

	private sAxis _axis;

	[SerializeField]
    public eSkaterType _skaterType;

	private bool _jump;
	private float _jumpTimer;
	private bool _crouch;
	private float _streetWidth;

	private SoundManager _sound;
	private Tutorial _tutorial;
    #endregion

    /// <summary>
    /// Also looks up Tutorial and SoundManager by name; unlike the main rider, it leaves _jumpTimer
    /// as it was.
    /// </summary>
    public void reset(float pDistance)
    {
        _colision = false;
        _jump = false;
        _crouch = false;

        playIdle();

        transform.position = new Vector3(0.0f, 0.1f, 0.0f + pDistance);
        transform.rotation = Quaternion.identity;
        rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
		_tutorial = GameObject.Find ("Tutorial").GetComponent<Tutorial> ();
		_sound = GameObject.Find("SoundManager").GetComponent<SoundManager>();
		
		_sound.playIdle();
    }
	// Use this for initialization
	void Start () {
		// Must run first, because it fills _tutorial, which the street width read below depends
		// on.
		this.reset(0.0f);
		rigidbody.centerOfMass = new Vector3 (0.0f, 0.0f, 0.0f);
		_streetWidth = _tutorial.StreetWidth;
	}
	
	// Update is called once per frame
	void Update () {
		moveSkater();
	}

	private void moveSkater()
	{
		Vector3 vel = rigidbody.velocity;
		Vector3 pos = transform.position;

		float steer = _trackF.steerAngle;
		
		// si no hay colision toma los inputs
		if(!_colision)
		{
			// animacion de giro
			if(!_jump && !_crouch)
			{
				// This lean check ignores vertical input, so the lean still updates while up or
				// down is held, as long as no jump or crouch is active.
				if(_axis.x > 0.0f)
				{
					playAnimation(1.0f);
				}
				else
				{
					if(_axis.x < 0.0f)
					{
						playAnimation(-1.0f);
					}
					else
					{
						playAnimation(0.0f);
					}
				}
			}
			// a la izquierda o la derecha
			if(_axis.x != 0.0f)
			{
                // A full input of ±1 builds steer gradually, while a partial one sets it directly,
                // e.g. 0.4 with _accelerationX 50 gives 50 * 0.4 * 0.125 = 2.5.
                if(Mathf.Abs(_axis.x) == 1.0f)
                {
				    steer += _axis.x * _accelerationX * Time.deltaTime;
                }
                else
                {
                    steer = _accelerationX * _axis.x * 1.25f * 0.1f;
                }
				// The cap narrows as speed rises above the minimum; at the fixed minimum speed
				// used here it is the full _maxWheelAngle.
				float maxWheel = _maxWheelAngle / (1.0f + (vel.z - _minVeloxityZ)*0.05f);

				if(steer > maxWheel)
				{
					steer = maxWheel;
				}
				else if(steer < -maxWheel)
				{
					steer = -maxWheel;
				}
			}
			else
			{	// si no quiero girar
				steer *= 0.9f;	// sobrevira la tabla aun sin input
			}
			
			// saltar o agacharse
			jump();
			crouch();

			// calcVelocity ignores position here, so this is always the minimum speed, capped by
			// the maximum.
			vel.z = calcVelocity(pos.z);
		}
		else // si hay colision
		{
			vel.z = 0.0f;
			_axis.x = 0.0f;
			_axis.y = 0.0f;
		}

		// si toca un lado se resetea
		if(pos.x > _streetWidth * 0.5f)
		{
			steer = -2.0f;
			vel.x = -2.0f;
		}
		else if(pos.x < -_streetWidth * 0.5f)
		{
			steer = 2.0f;
			vel.x = 2.0f;
		}
		
		//se resetea si se cae de altura
		if(pos.y < 0.0f)
		{
			vel.y = 2.0f;
		} 
		else if(pos.y > 0.5f)
		{
			vel.y = -2.0f;
		}

		// seteo los valores
		_trackF.steerAngle = steer;	// wheels
		_trackR.steerAngle = steer;
		rigidbody.velocity = vel;
	}
	
	/// <summary>
	/// Returns the smaller of the two limits; posZ is not used.
	/// </summary>
	public float calcVelocity(float posZ)
	{
		float calc = _minVeloxityZ;
		
		if(calc > _maxVeloxityZ)
		{
			calc = _maxVeloxityZ;
		}
		return calc;
	}
	
	#region Saltar y Agacharse
	private void jump()
	{
		if(_jumpTimer > 0.0f)
		{
			_jumpTimer -= Time.deltaTime;
		}
		else
		{
			_jumpTimer = 0.0f;
		}
		
		if(!_jump && _axis.y > 0.0f)
		{
			// A longer window than the main rider's, so a crouch must wait 0.7 seconds after a
			// jump starts.
			_jumpTimer = 0.7f;
			_jump = true;
			_crouch = false;
			
			string anim = "jump";
			// Gives 0 or 1; on 1 the trigger is jump plus the raw skater type number, with no cap.
			int random = Random.Range(0, 2);
			
			if(random == 0)
			{
				anim += "0";
			}
			else 
			{
                random = (int)_skaterType;
				anim += random;
			}
			
			playAnimation(anim);
			_sound.playJumpPre();
		}
	}
	
	private void crouch()
	{
		// Needs the jump timer at exactly 0, which jump sets once the countdown has run out.
		if(!_crouch && _jumpTimer == 0.0f && _axis.y < 0.0f)
		{
			if(_jump)
			{
				_sound.playJumpPost();
				_jump = false;
			}
			
			_crouch = true;
			
			playAnimation("crouch");
		}
	}
	#endregion
	
	#region Getters y Setters
	public void setAxis(sAxis pAxis)
	{
		if(!_colision)
		{
			_axis = pAxis;
		}
		else
		{
			_axis.x = 0.0f;
			_axis.y = 0.0f;
		}
	}
	
	/// <summary>
	/// Input is cleared on every call, but the fall sound, the fall animation and the tutorial
	/// notice run once per fall.
	/// </summary>
	public void setCollision(bool pBack)
	{
		_axis.x = 0.0f;
		_axis.y = 0.0f;
		
		if(!_colision)
		{
			_colision = true;
			
			_sound.playCaida();
			if(pBack)
			{
				playAnimation("collisionBack");
			}
			else
			{
				playAnimation("collisionFront");
			}

			_tutorial.setCollision();
		}
	}
	
	public void setCrouchEnd()
	{
		_crouch = false;
		_jump = false;
	}
	
	public void setJumpEnd()
	{
		_jump = false;
		_crouch = false;
		
		if(!_colision)
		{
			_sound.playJumpPost();
		}
	}
	
	public Vector3 getColliderPosition()
	{
		return _collider.position;
	}

	public void playIdle()
	{
		playAnimation("idle");
	}
	
    public float getMinVelocity()
    {
        return _minVeloxityZ;
    }

    public float getMaxVelocity()
    {
        return _maxVeloxityZ;
    }
	
	private void playAnimation(string pAnimation)
	{
		_animation.SetTrigger(pAnimation);
	}
	
	private void playAnimation(float pDirection)
	{
		_animation.SetFloat("velocityX", pDirection);
	}
	#endregion
}
