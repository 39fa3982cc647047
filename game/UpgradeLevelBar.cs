/*
 * Shows an upgrade's level as active bar segments with its value, plus a marker once the level
 * equals the segment count.
 */
using UnityEngine;

public class UpgradeLevelBar : MonoBehaviour {

	[SerializeField]
	private GameObject[] _levels;
	[SerializeField]
	private TextMesh _valor;

	[SerializeField]
	private GameObject _upgraded;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setLevel(int pLevel, float pValor)
	{
		for(int i=0; i< _levels.Length; i++)
		{
			_levels[i].SetActive(i < pLevel);
		}

		_upgraded.SetActive (_levels.Length == pLevel);

		// n0 formats with no decimals and with group separators.
		_valor.text = pValor.ToString ("n0");
	}
}
