/*
 * Fades its renderer's material alpha from 1 down to 0 over one second after setActive, then
 * resets itself to invisible and idle.
 */
using UnityEngine;

public class CountDownNumber : MonoBehaviour 
{
	//==========================================================================
	private bool _active;
	private float _alpha;
	[SerializeField]
	private bool	Active;
	//==========================================================================

	void Awake()
	{
		_active = Active;
	}

	void Start()
	{
	}

	void Update()
	{
		if ( _active )
		{
			Color lColor = renderer.material.color;
			lColor.a = _alpha;
			renderer.material.color = lColor;

			_alpha -= Time.deltaTime;

			if ( _alpha < 0.0f )
			{
				reset();
			}
		}
	}

	public void setActive()
	{
		// While a fade is already running this does nothing, so a call every frame does not
		// restart the fade.
		if ( !_active )
		{
			_active = true;

			_alpha = 1.0f;
		}
	}

	public void reset()
	{
		_alpha = 0.0f;
		Color lColor = renderer.material.color;
		lColor.a = _alpha;
		renderer.material.color = lColor;
		_active = false;
	}
}
