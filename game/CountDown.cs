/*
 * Runs the race-start countdown: once reset() arms it, a per-frame timer picks one-second bands
 * and asks the background, 3, 2, 1 and go numbers to fade in, and after six seconds it hides its
 * own object.
 */
using UnityEngine;

public class CountDown : MonoBehaviour 
{
	//==========================================================================
	private const float	cNumberTime = 1.0f;
	[SerializeField]
	private CountDownNumber _bg;
	[SerializeField]
	private CountDownNumber _1;
	[SerializeField]
	private CountDownNumber _2;
	[SerializeField]
	private CountDownNumber _3;
	[SerializeField]
	private CountDownNumber _go;
	private float _timer;
	private bool _active;
	//==========================================================================

	void Start() 
	{
	}

	void Update()
	{
		if ( _active )
		{
			_timer += Time.deltaTime;

			// The band's number gets setActive every frame, but a fade starts only on the first
			// call. At a timer of 2.4 the 2 is shown.
			if ( _timer < 1.0f )
			{
				_bg.setActive();
			}
			else
			if ( _timer < 2.0 )
			{
				_3.setActive();
			}
			else
			if ( _timer < 3.0 )
			{
				_2.setActive();
			}
			else
			if ( _timer < 4.0 )
			{
				_1.setActive();
			}
			else
			if ( _timer < 5.0 )
			{
				_go.setActive();
			}
			else
			if ( _timer > 6.0 )
			{
				gameObject.SetActive(false);
			}
		}
	}

	public void reset()
	{
		_timer = 0.0f;
		_active = true;
		_1.reset();
		_2.reset();
		_3.reset();
		_go.reset();
	}
}
