/*
 * Shows the magnet icon from Game's magnet timer. The icon is steady while more than 2.5 remains,
 * blinks between 0.1 and 2.5, and is hidden at or below 0.1.
 */
using UnityEngine;

public class IndicadorIman : MonoBehaviour {

    private Game _game;
    private bool _blink;
    private bool _active;
    private float _blinkTimer;
    
    [SerializeField]
    private GameObject _iman;

    // Use this for initialization
    void Start () {
        _game = Game.Instance;
        _blink = false;
        _active = false;
        _blinkTimer = 0;
    }
	
	// Update is called once per frame
	void Update () {

        float t = _game.getImanTimer();
        if(t > 2.5f){
            _active = true;
        }else{
            _active = false;
            if(t > 0.1f){
                // The blink phase flips each time more than 0.15 s of frame time has built up; at
                // 60 fps that is about every tenth frame.
                _blinkTimer += Time.deltaTime;
                if(_blinkTimer > 0.15f){
                    _blink = !_blink;
                    _blinkTimer = 0;
                }
            }else{
                // Resets the blink so the icon turns off once the timer is nearly done.
                _blink = false;
            }
        }

        _iman.SetActive(_active || _blink);

    }
}
