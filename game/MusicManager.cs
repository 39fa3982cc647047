using UnityEngine;

public class MusicManager : MonoBehaviour
{
	
	[SerializeField]
	private AudioClip MenuMusic;
	[SerializeField]
	private AudioClip[] IngameMusic;
	
	private int indiceIngameMusic;

	void Start() {

		DontDestroyOnLoad (gameObject);

		//inicializo el indice que lleva el controle de la musica que se va a reproducir
		indiceIngameMusic = 0;

		//seteo la musica del menu
		setMenuMusic ();

		//si no esta habilitado el sonido mutea la musica
		if(!Configuration.Instance.getSound())
			audio.volume = 0;
	}

	// Update is called once per frame
	void Update () {	
		
	}

	//setea la musica para el juego
	public void setInGameMusic()
	{
		audio.clip = IngameMusic [indiceIngameMusic];
		audio.Play ();

		//incremento el indice
		indiceIngameMusic ++;
		
		if (indiceIngameMusic == IngameMusic.Length) {
			indiceIngameMusic = 0;
		}
	}

	public void setMenuMusic()
	{
		audio.clip = MenuMusic;
		audio.Play ();	
	}

	public void setEnabled(bool pValue)
	{
		if (pValue) {
			audio.volume = 1;		
		} else {
			audio.volume = 0;
		}
	}
}
