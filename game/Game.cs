/*
 * Runs one round of the endless game. `Start` spawns the saved skater type, hands it to the
 * camera, reads upgrade levels from the store and calls `reset`, which clears the spawners and
 * shows the HUD with a countdown. During play, coins are worth the current multiplier, magnet time
 * counts down in `Update`, and the score is coins plus distance travelled. A loss starts a
 * one-second delay, after which the player gets the paid continue screen if their coins cover the
 * cost, and the game-over screen otherwise. Game over saves coins and best score, and an ad-closed
 * callback returns to the main menu after a pause exit.
 */
using UnityEngine;
using Market;

public class Game : MonoBehaviour, IBXListener
{
   [SerializeField] private ObjectSpawner _objectSpawner;
   [SerializeField] private StreetSpawner _streetSpawner;
   [SerializeField] private CoinSpawner _coinSpawner;
   [SerializeField] private PowerUpsSpawner _powerUpsSpawner;
   [SerializeField] public float StreetWidth;
   [SerializeField] private float _imanMaxTime;
   [SerializeField] private float _imanLevelIncrement;
   [SerializeField] private int _multiplierLevelIncrement;
   [SerializeField] private SoundManager _soundmanager;
   /// <summary>
   /// Continue cost as a fraction of the current score.
   /// </summary>
   [SerializeField] public float _continueCoinsFactor;
   
   private PrefabsList _prefabs;

   private int _multiplier;
   private int _multiplierLevel;
   private int _imanlevel;
   
   private float _imanTimer;
   private float _gameOverTimer;
   private bool  _gameOver;
   
   private int _coinsCount;
   private int _continuesUsedCoins;
   /// <summary>
   /// Store coin balance read at the start of a round; used for the total score and for judging
   /// whether a continue is affordable.
   /// </summary>
   private int _coinsStore;
   
   private GameObject _skater;

   private bool _calledFromPaused;

   private static Game _instance = null;
   public  static Game Instance {
      get { return _instance; }
   }

   void Awake()
   {
      // The first instance becomes the shared one, and any later copy destroys its whole
      // GameObject.
      if (_instance == null)
      {
         _instance = this;
      }
      else
      {
         Destroy(this.gameObject);
      }
   }

   // Use this for initialization
   void Start()
   {
      _prefabs = GameObject.Find("PrefabsList").GetComponent<PrefabsList>(); 
        
      _skater = (GameObject) Instantiate(_prefabs.getSkater(Configuration.Instance.getSkaterType()));
      
      GameObject.Find("Main Camera").GetComponent<CameraController>().init(_skater.transform, StreetWidth);
      
      GameObject.Find("MusicManager").GetComponent<MusicManager>().setInGameMusic();
      
      loadUpgrades();

      // Must come after `loadUpgrades`, because `reset` builds the multiplier from the upgrade
      // levels.
      reset();

      BxLib.BxAds.BxAds.GetInstance().AddListener(this);
   }
   
   // Update is called once per frame
   void Update () {
   
      // `_gameOverTimer` counts down from 1 second after a loss, then `showEndGame` runs once and
      // the flag is cleared.
      if( _gameOver )
      {
         if( _gameOverTimer > 0 )
            _gameOverTimer -= Time.deltaTime;
         else
         {
            showEndGame();
            _gameOver = false;
         }
      }

      if(_imanTimer > 0 )
      {
         _imanTimer -= Time.deltaTime;
      }      
   }
   
   public void reset()
   {
      reset(false);
   }
   
   private void reset( bool pContinue )
   {
	  _calledFromPaused = false;
	  
      _gameOverTimer = 0.0f;
      _gameOver = false;

      if(!pContinue)
      {
         _skater.GetComponent<Skater>().reset(0);

         // Base multiplier plus upgrades. For example, level 2 with an increment of 1 gives 3
         // points per coin.
         _multiplier = 1  + _multiplierLevel * _multiplierLevelIncrement;
         _imanTimer = 0.0f;

         _coinsCount = 0;
         _continuesUsedCoins = 0;
         _coinsStore = (int)Store.Instance.FindCoin().Stock;

         _streetSpawner.reset();
         _coinSpawner.reset();
         _powerUpsSpawner.reset();

         _objectSpawner.reset();
      }
      else
      {
         // A continue keeps the skater at its current distance and only clears the obstacles
         // ahead, so coins and the multiplier carry over.
         _skater.GetComponent<Skater>().reset(_skater.transform.position.z);

         _objectSpawner.deleteFrontObstacles();       
      }
      
      setInGame(true);
   }
   
   public GameObject getSkater()
   {
      return _skater;
   }

   public void addCoin()
   {
      _coinsCount += _multiplier;
      _soundmanager.playCoin();
   }
   
   public void setPowerUp(string pTag)
   {
      if ( pTag == "Multiplicador" )
      {
         _multiplier++;
      }
      else if ( pTag == "Iman" )
      {
         // Magnet pickups stack. Two pickups with a max time of 10 give 20 seconds.
         _imanTimer += _imanMaxTime;
      }
      
      _soundmanager.playPowerup();
   }
   
   public int getMultiplier()
   {
      return _multiplier;
   }
   
   public bool getIman()
   {
      if(_imanTimer > 0 )
         return true;
         return false;
   }
   
   public float getImanTimer()
   {
      return _imanTimer;
   }
   
   public int getCoinsCount()
   {
      return _coinsCount;
   }
   
   public int getScore()
   {
      // Whole distance plus coins. For example, 30 coins at z = 120.7 gives 150.
      return _coinsCount + (int)_skater.transform.position.z;
   }
   
   public int getTotalScore()
   {
      return _coinsCount + (int)_skater.transform.position.z + _coinsStore - _continuesUsedCoins;
   }

   public int getCoinsToContinue()
   {
      // For example, a factor of 0.5 with a score of 150 gives a cost of 75, rounded down.
      return (int)(getScore () * _continueCoinsFactor);
   }
  
   private void savePlayerData()
   {
      float totalDistance     = getScore();
      
      // Continue costs are taken out of the coins paid to the store, but the reported best score
      // is the full round score.
      Store.Instance.GiveCoins(totalDistance - _continuesUsedCoins);

      Configuration.Instance.reportScore((int)totalDistance);

      GameObject leaderBoard = GameObject.Find("LeaderBoard");
      leaderBoard.GetComponent<LeaderBoard>().reportScore(totalDistance);
   }
   
   public void setInPause()
   {
      // A time scale of 0 also freezes the game-over and magnet timers in `Update`.
      Time.timeScale = 0.0f;
      
      Instantiate(_prefabs.getGui("GuiOptions"));
      BxLib.BxAds.BxAds.GetInstance().SetBannerPosition(1);
      BxLib.BxAds.BxAds.GetInstance().ExitGame();
   }
   
   public void setContinue()
   {
      _continuesUsedCoins += getCoinsToContinue();
      
      reset(true);
   }
   
   public void setInGame()
   {
      Time.timeScale = 1f;
      
      Instantiate(_prefabs.getGui("GuiHud"));
      BxLib.BxAds.BxAds.GetInstance().SetBannerPosition(0);
      BxLib.BxAds.BxAds.GetInstance().EnterGame();
   }

   /// <summary>
   /// Used by `reset`. The bool argument is not read; this overload always starts the HUD
   /// countdown.
   /// </summary>
   public void setInGame(bool pCountDown)
   {
      Time.timeScale = 1f;
      
      GameObject gui = (GameObject)Instantiate(_prefabs.getGui("GuiHud"));
      gui.GetComponent<GuiHud>().setCountDown();

      BxLib.BxAds.BxAds.GetInstance().SetBannerPosition(0);
      BxLib.BxAds.BxAds.GetInstance().EnterGame();
   }
   
   public void setGameLose()
   {
      _gameOver = true;
      // One second of scaled time before the end screen appears.
      _gameOverTimer = 1.0f;
      
      Destroy(GameObject.FindGameObjectWithTag("GuiHud"));
      BxLib.BxAds.BxAds.GetInstance().SetBannerPosition(1);
      BxLib.BxAds.BxAds.GetInstance().ExitGame();

   }

   private void showEndGame()
   {
      // Balance at round start, plus this round's score, minus continues already paid, compared
      // with the next continue's cost.
      bool haveCoins = (_coinsStore + getScore() - _continuesUsedCoins) >= getCoinsToContinue();
      
      if(haveCoins)
         Instantiate(_prefabs.getGui("GuiContinue"));
      else
         setGameOver();
   }
   
   public void setGameOver()
   {
      Destroy(GameObject.FindGameObjectWithTag("GuiHud"));
      savePlayerData();
      Instantiate(_prefabs.getGui("GuiGameOver"));
   }
   
   public void setMainMenu()
   {
      Time.timeScale = 1f;
      BxLib.BxAds.BxAds.GetInstance().SetBannerPosition(1);
      BxLib.BxAds.BxAds.GetInstance().ExitGame();
      savePlayerData();
      // Marks that the next closed lose ad should load the main menu.
      _calledFromPaused = true;
   }
   
   public SoundManager getSoundManager()
   {
      return _soundmanager;
   }
   
   private void loadUpgrades()
   {
      _multiplierLevel = (int)Store.Instance.FindPowerUpUpgradeTicket("multiplicador").Quantity;
      _imanlevel       = (int)Store.Instance.FindPowerUpUpgradeTicket("iman").Quantity;
      _imanMaxTime    += _imanlevel * _imanLevelIncrement;
   }

   public PrefabsList getPrefabs()
   {
      return _prefabs;
   }

   void OnDestroy()
   {
      GameObject.Find("MusicManager").GetComponent<MusicManager>().setMenuMusic();
   }

   public void onAdLoadClosed()
   {

   }

   public void onAdWinClosed()
   {
      
   }

   public void onAdLoseClosed()
   {
      // Loads the menu only after `setMainMenu`; the flag is cleared either way.
      if(_calledFromPaused)
      {
         Application.LoadLevel( "SceneMainMenu");
      }

      _calledFromPaused = false;
   }

   public void onAdExitClosed()
   {
       
   }

   public void onAdRewardedClosed()
   {
       
   }
}
