/*
 * Drives the tutorial as a timed state machine. `nextState` moves to the next enum value and runs
 * that step's setup. Each step then either schedules the following one with `Invoke`, or sets
 * `_waitControl` and waits for the HUD's continue flag, which `Update` polls. While waiting for
 * input the time scale is set to 0.0001, which nearly freezes the scene but keeps frames running.
 * Skater, camera and HUD are set up in `Awake`, before any state runs.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
   /// <summary>
   /// The order is the script's order, because `nextState` only adds 1. Inserting or reordering
   /// values changes the sequence.
   /// </summary>
   private enum eTutorialState
   {
      init,
      welcome,
      waitWelcome,
      tilt,
      waitTilt,
      dragUp,
      waitDragUp,
      desactiveDragUp,
      dragDown,
      takeCoins,
      desactiveAllInput,
      showIcons,
      takePowerUps,
      desactiveIndicadorMultiplier,
      activeIndicadorCoin,
      changeButtons,
      waitPause,
      changeCamera,
      waitChangeCamera,
      play,
      waitPlay,
      finish,
      exit
   };

   /// <summary>
   /// Starts at `init`, which has no case of its own; the first `nextState` moves it to `welcome`.
   /// </summary>
   private eTutorialState _state;
 
   [SerializeField] public float StreetWidth;
   
   private Transform             _skater;
   private PrefabsList           _prefabs;
   private GuiHudTutorial        _hud;
   private bool                  _waitControl;
   private bool                  _iman;

   void Awake()
   {
      _state = eTutorialState.init;
      _waitControl = false;

      _prefabs = GameObject.Find("PrefabsList").GetComponent<PrefabsList>();
      
      GameObject skaterObj = (GameObject)Instantiate(_prefabs.getSkaterTutorial());
      skaterObj.name = "Skater";
      _skater = skaterObj.transform;

      GameObject.Find("Main Camera").GetComponent<CameraController>().init(skaterObj.transform, StreetWidth);
      
      GameObject guiHud = (GameObject)Instantiate(_prefabs.getGui("GuiHudTutorial"));
      _hud = guiHud.GetComponent<GuiHudTutorial>();
      _hud.setSkater(skaterObj);
      
      _iman = false;

      // Short delay before the first step, so other objects can finish their own setup.
      Invoke("nextState", 0.1f);
      BxLib.BxAds.BxAds.GetInstance().SetBannerPosition(0);
      BxLib.BxAds.BxAds.GetInstance().EnterGame();
   }
   
   void Update()
   {
      // Both flags are cleared before advancing, so one HUD confirmation moves exactly one state.
      if(_waitControl && _hud.getContinue())
      {
         _hud.setContinue(false);
         _waitControl = false;
         nextState();
      }
   }

   private void nextState()
   {
      _state = _state + 1;
      
      switch(_state)
      {
         // Welcome
         case eTutorialState.welcome:
            _hud.showText("Welcome to tutorial!");
            
            _hud.setActiveTilt(false);
            _hud.setActiveDragUp(false);
            _hud.setActiveDragDown(false);
            Invoke("nextState", 2.0f);
            break;
         case eTutorialState.waitWelcome:
            _hud.showText(string.Empty);
            
            Invoke("nextState", 1.0f);
            break;

         // Tilt
         case eTutorialState.tilt:
            _hud.showText("Tilt your device to steer your skater.");
            
            // Near-zero time scale: the obstacle spawned below barely moves until the player
            // confirms, and pending `Invoke` timers, which use scaled time, are held up too.
            Time.timeScale = 0.0001f;
            _hud.showIndicadorTilt(true);
            _hud.setActiveTilt(true);
            _hud.setContinue(false);
            _waitControl = true;
            
            // Placed 55 units ahead in the centre.
            spawnObstacle(true);
            break;
         case eTutorialState.waitTilt:
            _hud.showText(string.Empty);
            _hud.showIndicadorTilt(false);
            Time.timeScale = 1f;
            Invoke("nextState",5.0f);
            break;

         // DragUp
         case eTutorialState.dragUp:
            _hud.showText("Drag up to jump.");
            
            Time.timeScale = 0.0001f;
            _hud.setActiveTilt(false);
            _hud.setActiveDragUp(true);
            _hud.showIndicadorDragUp(true);
            _hud.setContinue(false);
            _waitControl = true;
            
            spawnObstacle(false);
            break;
         case eTutorialState.waitDragUp:
            _hud.showText(string.Empty);
            _hud.showIndicadorDragUp(false);
            Time.timeScale = 1f;
            
            Invoke("nextState",3.0f);
            break;
         case eTutorialState.desactiveDragUp:

            _hud.setActiveDragUp(false);
            Invoke("nextState",2.0f);
            break;

         // DragDown
         case eTutorialState.dragDown:
            _hud.showText("Drag down to duck.");
            
            Time.timeScale = 0.0001f;
            _hud.setActiveDragUp(false);
            _hud.setActiveDragDown(true);
            _hud.showIndicadorDragDown(true);
            _hud.setContinue(false);
            _waitControl = true;
            break;

         // TakeCoins
         case eTutorialState.takeCoins:
            _hud.showText(string.Empty);
            
            Time.timeScale = 1f;
            _hud.showIndicadorDragDown(false);
            _hud.setActiveTilt(true);
            // Ten coins in the centre lane, 25 units ahead.
            spawnCoins(0, 25);
            
            Invoke("nextState",6.0f);
            break;

         // Desactive All Input
         case eTutorialState.desactiveAllInput:

            _hud.setActiveTilt(false);
            _hud.setActiveDragUp(false);
            _hud.setActiveDragDown(false);
            
            Invoke("nextState",0.1f);
            break;
            
         // Show Icons
         case eTutorialState.showIcons:
            _hud.showIcons(true);
            
            // `takeCoins` restored the time scale to 1, so this waits 5 seconds.
            Invoke("nextState", 5.0f * Time.timeScale);
            break;

         // TakePowerUps
         case eTutorialState.takePowerUps:
         
            Time.timeScale = 1f;
            _hud.showIcons(false);
            
            // Two coin rows at x = -2 and x = 2, starting 60 units ahead.
            spawnCoins(-1, 60);
            spawnCoins( 1, 60);
            
            spawnPowerUps();
            
            Invoke("nextState",6.0f);
            break;

         // DesactiveIndicadorMultiplier
         case eTutorialState.desactiveIndicadorMultiplier:
            _hud.showIndicadorMultiplicador(false);
            
            Invoke("nextState",3.0f);
            break;

         // ActiveIndicadorCoin
         case eTutorialState.activeIndicadorCoin:
            
            Invoke("nextState",0.1f);
            break;

         // ChangeButtons
         case eTutorialState.changeButtons:
            // Waits for confirmation with time nearly frozen, then `waitPause` switches the HUD to
            // button controls.
            Time.timeScale = 0.0001f;
            
            _hud.showIndicadorPause(true);
            _hud.showText("\n\nIn the pause menu you can change\nthe control configuration.\n\nLet’s try button controller setup now.");
            _hud.setIman(false);
            _hud.setActivePauseButton();
            _hud.setContinue(false);
            
            _waitControl = true;
            break;
        case eTutorialState.waitPause:
            _hud.showIndicadorPause(false);
            _hud.setButtons(true);
            _hud.showText(string.Empty);
            
            Time.timeScale = 1f;
            
            Invoke("nextState",6.0f);
            break;

        // ChangeCamera
         case eTutorialState.changeCamera:
            Time.timeScale = 0.0001f;
            
            _hud.showIndicadorCamera(true);
            _hud.showText("Tap this button to change\nthe camera setup.");
            _hud.setActiveCameraButton();
            _hud.setButtons(false);
            _hud.setContinue(false);
            
            _waitControl = true;
            break;
         
         case eTutorialState.waitChangeCamera:
            _hud.showText(string.Empty);
            _hud.showIndicadorCamera(false);
            Time.timeScale = 1f;
            
            Invoke("nextState",3.0f);
            break;

         // Play
         case eTutorialState.play:
            _hud.showText("You know the basics of Street Skater.\n Let’s try mixing things up a little bit now.");
            _hud.setButtons(true);
            
            Invoke("nextState",5.0f);
            // The two scheduled steps take 25 seconds, during which collisions trigger a respawn
            // through `setCollision`.
            spawnObjects();
            break;
         case eTutorialState.waitPlay:
            _hud.showText(string.Empty);
            Invoke("nextState",20.0f);
            break;
            
         // Finish
         case eTutorialState.finish:
            _hud.showText("Tutorial completed!\nYou are now ready to play.");
            Invoke("nextState",5.0f);
            break;
            
         case eTutorialState.exit:
            // After `exit` no further state is scheduled.
            Application.LoadLevel("SceneMainMenu");
            break;

         default:
            break;
      }
   }

   private void spawnObjects()
   {
      int objectsCount = 4;
      
      GameObject gObjects = new GameObject("Objects");

      for(int i = 0; i < objectsCount; ++i)
      {
         // `100 / objectsCount` is integer division: 100 / 4 = 25, so objects sit at z + 100, 125,
         // 150 and 175 in the centre.
         GameObject goObject = (GameObject)Instantiate(_prefabs.getObstacleTutorial(), new Vector3(0, 0, _skater.position.z + 100 + 100 / objectsCount * i), Quaternion.identity);
         goObject.transform.parent = gObjects.transform;
      }
   }
   
   private void spawnObstacle(bool pJump)
   {
      GameObject obstacle;
      
      if(pJump)
         obstacle = _prefabs.getObstacleToJump();
      else
         obstacle = _prefabs.getObstacleToDuck();

      Vector3 position       = new Vector3(0, 0, _skater.position.z + 55);
      
      Instantiate(obstacle, position, Quaternion.identity);
   }

   private void spawnPowerUps()
   {
      GameObject iman        = _prefabs.getIman();      
      // Magnet at the skater's lane, 10 ahead and 1 unit up; `position.z += 30` below puts the
      // multiplier 40 ahead.
      Vector3 position       = new Vector3(_skater.position.x, 1, _skater.position.z +10);
      Instantiate(iman, position, Quaternion.identity);
      
      GameObject multiplicador      = _prefabs.getMultiplicador();      
      position.z += 30;
      Instantiate(multiplicador, position, Quaternion.identity);
   }

   private void spawnCoins(int posX, int despZ )
   {
      // Lane index to x: -1, 0 and 1 become -2, 0 and 2.
      int posx               = posX * 2;
      GameObject go          = _prefabs.getCoin();
      GameObject gCoins = new GameObject("Coins");
      GameObject goAuxiliar;

      int pMax = 10;
      int length = 50;
      for( int i = 0; i < pMax; ++i )
      {
         // Spacing is 25 / 10 = 2.5, so ten coins span from `despZ` to `despZ` + 22.5 ahead of the
         // skater.
         Vector3 position       = new Vector3(posx, 1, _skater.position.z + despZ + ((length*0.5f)/pMax)* i );
         goAuxiliar             = (GameObject)Instantiate(go, position, Quaternion.identity);
         goAuxiliar.GetComponent<CoinController>().init(0.25f,true,_skater);
         goAuxiliar.transform.parent = gCoins.transform;
      }  
   }
   
   public void setIman()
   {
      // Marks every coin present at this moment as attracted; coins spawned later are not changed
      // here.
      _iman = true;
      
      foreach(GameObject coin in GameObject.FindGameObjectsWithTag("Coin")) 
      {
         coin.GetComponent<CoinController>().setImanted();
      }
      
      _hud.setIman(true);
      _hud.showIndicadorIman(true);
   }
   
   public void setMultiplicador()
   {
      _hud.showIndicadorIman(false);
      _hud.showIndicadorMultiplicador(true);
      _hud.setMultiplicador();
   }
   
   public bool getIman()
   {
      return _iman;
   }

   public void addCoin()
   {
      _hud.addCoin();
   }

   public void setCollision()
   {
      // Only the final free-play stage respawns the skater, one second after the hit.
      if(_state == eTutorialState.waitPlay)
         Invoke("resetSkater",1.0f);
   }
   
   private void resetSkater()
   {
      // Looks up the `Objects` holder made by `spawnObjects` and removes obstacles within 10
      // units, so the respawned skater does not hit the same one again.
      foreach (Transform obstacle in GameObject.Find("Objects").transform) 
      {
         if(Vector3.Distance(_skater.transform.position, obstacle.position)<10)
            Destroy(obstacle.gameObject);
      }

      _hud.showBgRespawn();

      // Restarts the skater at its current distance rather than at the beginning.
      _skater.GetComponent<SkaterTutorial>().reset(_skater.transform.position.z);
   }

   void OnDestroy()
   {
      // Restores normal time, in case the scene is left while time is nearly frozen.
      Time.timeScale = 1f;
      BxLib.BxAds.BxAds.GetInstance().ExitGame();
      BxLib.BxAds.BxAds.GetInstance().SetBannerPosition(1);
   }
}
