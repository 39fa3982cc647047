/*
 * Counts down from ten, one step per second, and writes each value into the text mesh. getFinish
 * turns true at zero, and setPaused stops the timer without changing the count.
 */
using UnityEngine;

public class CountDownContinue : MonoBehaviour 
{
	//==========================================================================
	private const float	cNumberTime = 1.0f;
	[SerializeField]
	private TextMesh _text;
	private float _timer;
	private bool _paused;
	private int _count;
	private bool _active = true;
	//==========================================================================

	void Start() 
	{
		reset();
	}

	void Update()
	{
		if ( _active )
		{
			if ( !_paused )
			{
				_timer += Time.deltaTime;
			}
			// Once the timer passes a second it goes back to zero, so any extra time is dropped
			// rather than carried over.
			if ( _timer > cNumberTime )
			{
				_timer = 0.0f;
				_count--;
				_text.text = _count.ToString();
				if ( _count == 0 )
				{
					_active = false;
				}
			}
		}
	}

	public void reset()
	{
		_timer = 0.0f;
		_active = true;
		_count = 10;
		_text.text = _count.ToString();
	}

	public bool getFinish()
	{
		return !_active;
	}

	void OnDestroy()
	{
	}

	public void setPaused( bool pValue )
	{
		_paused = pValue;
	}
}
