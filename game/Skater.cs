/*
 * Drives the rider each frame: Update calls moveSkater, which turns the stored input axis into a
 * wheel steer angle and a rigidbody velocity, starts jumps and crouches, and pushes the body back
 * inside the street width and height band. Input arrives through setAxis, and a hit arrives
 * through setCollision, which freezes input and forward speed until reset clears the state.
 * Animator triggers, the sound manager and the Game singleton are all driven from the same jump,
 * crouch and collision flags, which setJumpEnd and setCrouchEnd clear when called from outside.
 */
using UnityEngine;

public class Skater : MonoBehaviour {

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
    #endregion

    /// <summary>
    /// Clears the collision, jump and crouch state and puts the rider at the street centre,
    /// pDistance along z, with zero velocity; nothing else sets _colision back to false, so a
    /// fallen rider stays stopped until this runs.
    /// </summary>
    public void reset(float pDistance)
    {
        _colision = false;
        _jump = false;
        _crouch = false;
        _jumpTimer = 0.0f;

        playIdle();

        transform.position = new Vector3(0.0f, 0.1f, 0.0f + pDistance);
        transform.rotation = Quaternion.identity;
        rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);

        Game.Instance.getSoundManager().playIdle();
    }
	// Use this for initialization
	void Start () {

		rigidbody.centerOfMass = new Vector3 (0.0f, 0.0f, 0.0f);
		// Cached once; moveSkater treats half of it on each side of x = 0 as the street edge.
		_streetWidth = Game.Instance.StreetWidth;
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
			if(!_jump && !_crouch && _axis.y == 0.0f)
			{
				// Reached only with no jump, no crouch and zero vertical input; the sign of x sets
				// the lean to -1, 0 or 1.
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
                // A full input of ±1 builds steer gradually at _accelerationX per second, while
                // any other value sets it directly, e.g. x = 0.5 with _accelerationX = 40 gives 40
                // * 0.5 * 1.25 * 0.1 = 2.5.
                if(Mathf.Abs(_axis.x) == 1.0f)
                {
				    steer += _axis.x * _accelerationX * Time.deltaTime;
                }
                else
                {
                    steer = _accelerationX * _axis.x * 1.25f * 0.1f;
                }
				// The cap shrinks as speed rises above the minimum: with _maxWheelAngle 20, min 10
				// and vel.z 30 it is 20 / (1 + 20 * 0.05) = 10.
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
				// Without input the angle loses a tenth each frame, so it eases back toward zero
				// rather than snapping.
				steer *= 0.9f;	// sobrevira la tabla aun sin input
			}

			// saltar o agacharse
			jump();
			crouch();

			// Forward speed is worked out from position, not from the previous velocity, so a
			// given z always gives the same speed.
			vel.z = calcVelocity(pos.z);
		}
		else // si hay colision
		{
			// After a hit, forward motion stops and the input is wiped, so held input can neither
			// steer nor jump.
			vel.z = 0.0f;
			_axis.x = 0.0f;
			_axis.y = 0.0f;
		}

		// si toca un lado se resetea
		if(pos.x > _streetWidth * 0.5f)
		{
			// Past either edge, the wheels and the sideways velocity are forced back toward the
			// centre; this runs even after a hit.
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
			// Vertical speed is pushed back into the 0 to 0.5 band, and inside the band the
			// physics value is kept.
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

	public float calcVelocity(float posZ)
	{
		// Speed rises by 1 for every 100 units of z and is then capped: with min 10 and max 20, z
		// 500 gives 15 and z 1500 gives 20.
		float calc = _minVeloxityZ + posZ*0.01f;

		if(calc > _maxVeloxityZ)
		{
			calc = _maxVeloxityZ;
		}
		return calc;
	}

	#region Saltar y Agacharse
	/// <summary>
	/// _jumpTimer counts down the 0.6 seconds after a jump starts and is then set to exactly 0,
	/// which crouch checks for.
	/// </summary>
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
			_jumpTimer = 0.6f;
			_jump = true;
			_crouch = false;

			string anim = "jump";
			// The int overload excludes its upper bound, so half the jumps use jump0 and the rest
			// use jump plus the skater type number, capped at 3.
			int random = Random.Range(0, 2);

			if(random == 0)
			{
				anim += "0";
			}
			else 
			{
                random = (int)_skaterType;


                if (random > 3)
                {
                    random = 3;
                }

                anim += random;
			}

			playAnimation(anim);

			Game.Instance.getSoundManager().playJumpPre();
		}
	}

	private void crouch()
	{
		// A crouch needs the jump timer to have run out; a jump that is still flagged ends here
		// with its landing sound.
		if(!_crouch && _jumpTimer == 0.0f && _axis.y < 0.0f)
		{
			if(_jump)
			{
				Game.Instance.getSoundManager().playJumpPost();
				_jump = false;
			}

			_crouch = true;

			playAnimation("crouch");
		}
	}
	#endregion

	#region Getters y Setters
	/// <summary>
	/// While a collision is active, input is discarded so the rider stays still until reset.
	/// </summary>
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
	/// Input is cleared on every call, but the fall sound, the game-lose call and the fall
	/// animation run only on the first hit.
	/// </summary>
	public void setCollision(bool pBack)
	{
		_axis.x = 0.0f;
		_axis.y = 0.0f;

		if(!_colision)
		{
			_colision = true;

			Game.Instance.getSoundManager().playCaida();
			Game.Instance.setGameLose();

			if(pBack)
			{
				playAnimation("collisionBack");
			}
			else
			{
				playAnimation("collisionFront");
			}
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

		// The landing sound is skipped when the jump ended in a fall.
		if(!_colision)
		{
			Game.Instance.getSoundManager().playJumpPost();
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

	/// <summary>
	/// Sets the animator's velocityX lean value, while the string overload fires triggers instead.
	/// </summary>
	private void playAnimation(float pDirection)
	{
		_animation.SetFloat("velocityX", pDirection);
	}
	#endregion
}
