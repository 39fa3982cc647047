/*
 * Moves and turns the main camera every frame so it follows the skater, using one of several view
 * presets set in the inspector and picked by index. `init` must run before the first `Update`,
 * because `moveCamera` reads the skater transform and street width that it stores. `Start` loads
 * the saved preset index from `Configuration`. `changeCamera` steps to the next preset and saves
 * the new index, so the choice carries over to later scenes.
 */
using UnityEngine;

[System.Serializable]
public class cCamara
{
    public float Altura;
    public float DesplazamientoZ;
    public float AnguloX;
    public float AnguloY;
    public float DesplazamientoX;
    public bool  PosisionFija;
    public bool  Gira;
}

public class CameraController : MonoBehaviour {

   /// <summary>
   /// View presets. `_indiceCamara` indexes into this array, so it must stay between 0 and `Length
   /// - 1`.
   /// </summary>
   [SerializeField] private cCamara[] _camaras;
   [SerializeField] public int _indiceCamara;
   
   private float _streetWidth;
   private Transform _skater; 

    // Use this for initialization
   public void init(Transform pSkater, float pStreetWidth) {
      _skater = pSkater;
      _streetWidth = pStreetWidth;
    }
	
    void Start() {
        _indiceCamara = Configuration.Instance.getCamara();
    }

	// Update is called once per frame
	void Update () {
	  moveCamera();
	}
   
   //----------------------------------------------------------------------------
   private void moveCamera()
   {
	  float z = _skater.position.z;
	  float Desplazamiento = _skater.position.x;
		
	  Vector3 newPosition, newRotation;
		
	  // Preset flags are tested in order, so `Gira` wins over `PosisionFija`. With `Gira`, the
	  // camera's x is fixed and its yaw follows the skater's x at 2.5 degrees per unit (x = 2
	  // gives a yaw of 5). With `PosisionFija`, neither position nor angle follows the skater.
	  // Otherwise the camera slides sideways with the skater and keeps the preset angles.
	  if(_camaras[_indiceCamara].Gira)
	  {
		 newPosition = new Vector3(_camaras[_indiceCamara].DesplazamientoX, _camaras[_indiceCamara].Altura, z-_camaras[_indiceCamara].DesplazamientoZ);
		 newRotation = new Vector3(_camaras[_indiceCamara].AnguloX,Desplazamiento*2.5f,0);
	  }
	  else if(_camaras[_indiceCamara].PosisionFija)
	  {
		 newPosition = new Vector3(_camaras[_indiceCamara].DesplazamientoX, _camaras[_indiceCamara].Altura, z-_camaras[_indiceCamara].DesplazamientoZ);
		 newRotation = new Vector3(_camaras[_indiceCamara].AnguloX,_camaras[_indiceCamara].AnguloY,0);
	  }
	  else
	  {
		 newPosition = new Vector3(Desplazamiento+_camaras[_indiceCamara].DesplazamientoX, _camaras[_indiceCamara].Altura, z-_camaras[_indiceCamara].DesplazamientoZ);
		 newRotation = new Vector3(_camaras[_indiceCamara].AnguloX,_camaras[_indiceCamara].AnguloY,0);
	  }
		
	// Only the right-hand edge is limited. With a street width of 6, the camera's x never passes
	// 3.8.
	if( newPosition.x > _streetWidth*0.5f + 0.8f) newPosition.x = _streetWidth*0.5f + 0.8f;
      transform.position = newPosition;
      transform.rotation = Quaternion.Euler(newRotation);
   }

   public void changeCamera()
   {
      _indiceCamara++;
      // Wraps back to the first preset, so with 4 presets index 3 becomes 0.
      if(_indiceCamara == _camaras.Length)
        _indiceCamara = 0;

        Configuration.Instance.setCamara(_indiceCamara);
   }
}
