/*
 * Wraps a native Android plugin class for ads, analytics, ratings, notifications, achievements and
 * app settings, exposed as a Unity singleton that lives across scene loads. Almost every public
 * method creates an AndroidJavaClass for the plugin and calls one static method on it, passing
 * arguments through and returning the plugin's result. Interstitial entry points first roll
 * against a frequency value; when the ad is skipped, the IBXListener subscribers are told at once,
 * as if the ad had closed. Prompts and get-coins ads store a callback that is invoked when the
 * plugin reports back with a boolean string. Awake must run before listeners are added, because it
 * creates the listener list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

using BxLib.BxAds.CrossPromotion;

using UnityEngine;

namespace BxLib.BxAds
{
   /// <summary>
   /// Only the first instance to wake survives and becomes the shared instance; any later copy
   /// destroys its own GameObject in Awake.
   /// </summary>
   public class BxAds : MonoBehaviour
   {
      #region Static fields

      private const string            XML_RESOURCES_PATH      = "/Plugins/Android/BxResources/res/";
      private const string            XML_FILENAME            = "string.xml";

      /// <summary>
      /// Assigned by the first Awake and never cleared here, so it is null until that Awake has
      /// run.
      /// </summary>
      private static BxAds          s_instance;
      #endregion

      #region Member fields

      private string _xmlFolder = string.Empty;
      /// <summary>
      /// The surviving instance's Initialize overwrites this initializer with an empty string.
      /// </summary>
      private string _defaultLanguage = "es";
      private string _data = string.Empty;
      private XmlDocument _xmlDocument;

      [SerializeField]
      private bool m_debug;

      /// <summary>
      /// Holds only the callback from the latest Prompt call; an earlier pending callback is
      /// replaced, not queued.
      /// </summary>
      private System.Action<bool>   m_promptCallback;

      /// <summary>
      /// Set by GetCoinsPressed and invoked from OnGetCoinsAdClosed; it is not cleared after use,
      /// so a later report reuses it.
      /// </summary>
      private System.Action<bool>   m_getCoinsAdClosedCallback;

      [SerializeField]
      private bool isBannerShowAvailable = true;

      [SerializeField]
      private bool _IsGetCoinsAvailable = true;
      [SerializeField]
      private bool _IsDailyRewardAvailable = true;
      [SerializeField]
      private string   _DailyRewardId = "dia3";

      /// <summary>
      /// Created in Initialize, so AddListener, RemoveListener and the notify methods throw a
      /// NullReferenceException if called before Awake.
      /// </summary>
      private List<IBXListener> _bxListeners;

      /// <summary>
      /// Becomes true only after the plugin returns a non-empty ad string and a
      /// CrossPromotionManager instance exists, which makes InitCrossPromotion safe to call
      /// repeatedly until then.
      /// </summary>
      bool _crossPromotionInitialized = false;
      #endregion

      #region Rewarded ads

      [SerializeField]
      private bool _isRewardAdAvailableToShow = false;

      #endregion

      #region Constructors

      public BxAds()
      {
      }

      #endregion

      #region Methods

      // singleton section
      public static BxAds GetInstance()
      {
         // Returns null before any BxAds has woken; callers that run earlier than Awake need to
         // check for that.
         return s_instance;
      }

      public bool Debugging { get { return m_debug; } set { m_debug = value; } }

      #endregion

      #region MonoBehaviour methods
      private void Awake()
      {
         // The static is assigned before Initialize so that code run during initialization already
         // sees this object as the instance.
         if (s_instance == null)
         {
            s_instance = this;

            // Keeps the object, and with it the listeners and stored callbacks, alive when scenes
            // change.
            DontDestroyOnLoad(gameObject);

            Initialize();


         }
         else
         {
            // Destroys the whole duplicate GameObject, not just this component, so anything else
            // on that object is lost too.
            Destroy(gameObject);
         }
      }

      private void Initialize()
      {
         // A fresh list means listeners registered on a destroyed duplicate are never carried
         // over.
         _bxListeners = new List<IBXListener>();

         //Initializing properties
         _defaultLanguage = string.Empty;
         _xmlFolder = string.Empty;
         _data = string.Empty;
         _xmlDocument = null;

         _crossPromotionInitialized = false;

         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
      }

      void Start()
      {
         // Runs after every Awake in the scene, giving CrossPromotionManager a chance to exist
         // first; if it still doesn't, onAdsServerRequestCompleted retries later.
         InitCrossPromotion();
      }
      #endregion

      #region Plugin communication

      public void OnLoaded()
      {
         // Same gate as OnWin, OnLose and OnApplicationExit: a random roll against m_adFrecuency
         // decides whether the plugin is asked to show the ad.
         if(ShouldAdBeShownByFrecuency())
         {
            AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
            _plugin.CallStatic("OnLoaded");
         }
         else
         {
            if (Debugging)
            {
               Debug.Log("BxAds.OnLoaded().AdSkipped");
            }
            // With no ad shown, listeners get the load-closed notification right away so callers
            // waiting on it can continue.
            onAdLoadClosedResult();
         }
      }

      public void EnterGame()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("EnterInGame");

      }



      public void ExitGame()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("ExitInGame");
      }


      public bool IsBannerShowAvailable
      {
         get { return isBannerShowAvailable; }
         set { isBannerShowAvailable = value; }
      }

      public bool IsBannerShowing()
      {
         bool retValue = false;

         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<bool>("IsBannerShowing");

         return retValue;
      }

      public void SetBannerPosition(int position)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("SetBannerPosition", position);
      }

      /// <summary>
      /// With a frequency of 1 the plugin is always called; otherwise a skipped roll calls
      /// onAdWinClosedResult directly instead of waiting for the plugin.
      /// </summary>
      public void OnWin()
      {
         if (ShouldAdBeShownByFrecuency())
         {
            AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
            _plugin.CallStatic("OnWin", 1, 1);
         }
         else
         {
            if (Debugging)
            {
               Debug.Log("BxAds.OnWin().AdSkipped");
            }

            onAdWinClosedResult();
         }
      }

      /// <summary>
      /// Unlike the other gated calls, the first log line here is written whether or not Debugging
      /// is on.
      /// </summary>
      public void OnLose()
      {
         if (ShouldAdBeShownByFrecuency())
         {
            Debug.Log("BxAds.OnLose()");
            AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
            _plugin.CallStatic("OnDie", 1, 1);
         }
         else
         {
            if (Debugging)
            {
               Debug.Log("BxAds.OnLose().Skipped");
            }
            onAdLoseClosedResult();
         }
      }
      
      /// <summary>
      /// This overload has no frequency roll: it always calls the plugin's OnDie, adding the flag
      /// as a third argument, and never notifies listeners itself.
      /// </summary>
      public void OnLose(bool onInGameExit)
      {
         Debug.Log("BxAds.OnLose()");
         AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
         AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"); 
         AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("OnDie", 1, 1, onInGameExit);
      }

      public void OnCustomEvent()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("OnCustomEvent");
      }

      public void OnMoreGames()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("OnMoreGames");
      }


      /// <summary>
      /// A skipped roll notifies listeners through onAdExitClosedResult, the same way the other
      /// gated calls do.
      /// </summary>
      public void OnApplicationExit()
      {
         if (ShouldAdBeShownByFrecuency())
         {
            AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
            _plugin.CallStatic("OnApplicationExit");
         }
         else
         {
            if (Debugging)
            {
               Debug.Log("BxAds.OnApplicationExit().AdSkipped");
            }
            onAdExitClosedResult();
         }
      }

      /// <summary>
      /// Turns ads off in the plugin after a purchase; IsAdsEnabled reads that state back from the
      /// plugin.
      /// </summary>
      public void OnPurchaseCompleted()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("SetAdsEnabled", false);
      }

      public bool IsAdsEnabled()
      {
         bool retValue = true;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<bool>("IsAdsEnabled");

         return retValue;
      }

      public bool IsGetCoinsAvailable()
      {
         bool retValue = false;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<bool>("IsGetCoinsAvailable");

         return retValue;
      }

      /// <summary>
      /// Stores the callback before asking the plugin to show the ad, so the result report always
      /// finds it in place.
      /// </summary>
      public void GetCoinsPressed(System.Action<bool> callback)
      {
         m_getCoinsAdClosedCallback = callback;

         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("ShowGetCoinsAd");
      }

      /// <summary>
      /// Receives the plugin's result as text; Boolean.Parse accepts "true" or "false" in any case
      /// and throws a FormatException for anything else.
      /// </summary>
      private void OnGetCoinsAdClosed(string param)
      {
         if (m_getCoinsAdClosedCallback != null)
         {
            m_getCoinsAdClosedCallback(Boolean.Parse(param));
         }
      }

      #region Rewarded interstitial

      public void SetAdReward(int reward)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("SetAdReward", reward);
      }

      public bool IsRewardedAdAvailableToShow()
      {
         bool retValue = false;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<bool>("IsRewardedAdAvailableToShow");

         return retValue;
      }

      public void ShowRewardedAd(string action)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("ShowRewardedAd", action);
      }

      public bool IsAdRewardAvailable()
      {
         bool retValue = false;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<bool>("IsAdRewardAvailable");

         return retValue;
      }

      public int GetAdReward()
      {
         int retValue = -1;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<int>("GetAdReward");

         return retValue;
      }
      #endregion


      #region Analytics

      public void SaveEvent(string aScreen, string aCategory, string aAction, string aLabel)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("SaveEvent", aScreen, aCategory, aAction, aLabel);
      }

      /// <summary>
      /// Same event as the four-argument overload plus a numeric value, which selects the
      /// five-argument plugin method.
      /// </summary>
      public void SaveEvent(string aScreen, string aCategory, string aAction, string aLabel, long value)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("SaveEvent", aScreen, aCategory, aAction, aLabel, value);
      }

      #endregion

      #region Rate, Feedback & Share


      public void Rate(string url)
      {
         Application.OpenURL(url);
      }

      public int IsRateAvailable()
      {
         int retValue=1;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<int>("IsRateAvailable");

         return retValue;
      }

      public void HasRated()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("HasRated");
      }

      /// <summary>
      /// Returns true in every case; nothing is asked of the plugin here.
      /// </summary>
      public bool ShowRate()
      {
         bool retValue = false;

         retValue = true;


         return retValue;
      }

   
      public void SendFeedback()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("SendFeedback");
      }

      public void Share(string subject, string message)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         // The third argument is the market_url property read through the singleton, falling back
         // to the fixed store address when the plugin has no value.
         _plugin.CallStatic("Share", subject, message, GetInstance().GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.example.app"));
      }
      #endregion


      #region Google Plus


      public void ShowGooglePlus()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("ShowGooglePlusOne");

      }

      public void HideGooglePlus()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("HideGooglePlusOne");
      }

      #endregion


      #region Google Play Games

      public void GPGLogin()
      {
      }

      public bool IsGPGAuthenticated() { 
          bool retValue = false; 

          return retValue;
      }
      #endregion

      #region Cross Promotion

      private void InitCrossPromotion()
      {
         // Once initialized, later calls from Start or onAdsServerRequestCompleted do nothing.
         if (!_crossPromotionInitialized)
         {
            string ads = string.Empty;
            AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
            ads = _plugin.CallStatic<string>("GetCrossPromotionAds");
            // An empty string from the plugin leaves the flag false, so a later call can try
            // again.
            if (ads != string.Empty)
            {
               Debug.Log("BxAds - Setting crossPromotionAds with line: " + ads);

               // If the manager does not exist yet, the ad string is dropped and the flag stays
               // false, so the plugin is asked again on the next attempt.
               if (CrossPromotionManager.GetInstance() != null)
               {
                  CrossPromotionManager.GetInstance().SetAds(ads);
                  _crossPromotionInitialized = true;
               }
            }
         }
      }

      #endregion

      #region Local Notifications

      public void SetGameNotification(string title, string description, int time, int priority, int repeats, string iconName)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("AddGameNotification", title, description, time, priority, repeats, iconName);
      }

      /// <summary>
      /// Shorter overload: forwards 0 for repeats and an empty icon name to the same plugin method.
      /// </summary>
      public void SetGameNotification(string title, string description, int time, int priority)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("AddGameNotification", title, description, time, priority, 0, string.Empty);
      }


      public void SetGameNotificationActive(bool aActive)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("SetGameNotificationActive", aActive);
      }

      public void ClearGameNotifications()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("ClearGameNotifications");
      }

      public void DailyRewardInit(bool aNotificate)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("DailyRewardInit", aNotificate);
      }

      public bool IsDailyRewardAvailable()
      {
         bool retValue = false;
            
            AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
            retValue = _plugin.CallStatic<bool>("IsDailyRewardAvailable");
         
         return retValue;
      }

      public string GetDailyRewardId()
      {
         string retValue = string.Empty;

         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<string>("GetDailyRewardId");


         return retValue;
      }

      public int GetDailyRewardValue()
      {
         int retValue = -1;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<int>("GetDailyRewardValue");

         return retValue;
      }

      public string GetDailyRewardTitle()
      {
         string retValue = string.Empty;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<string>("GetDailyRewardTitle");

         return retValue;
      }

      public string GetDailyRewardDescription()
      {
         string retValue = string.Empty;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<string>("GetDailyRewardDescription");

         return retValue;
      }

      #endregion


      #region CustomAds

      public void ShowCustomAd()
      {
         AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
         AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
         AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");


         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("showCustomAd", 0);
      }

      public bool CanShowCustomAd()
      {
         bool retValue = false;
         AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
         AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
         AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");

         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<bool>("isCustomAdAvailable");

         Debug.Log("Return value on CanShowNativeAdFacebook: " + retValue);

         return retValue;
      }

      public void HideCustomAd()
      {
         AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
         AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
         AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");


         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("hideNativeAd");
      }
      #endregion

      #region XML Language Values

      public string GetLanguageValue(string property, string langId, string defaultValue)
      {
         return String.Empty;
      }

      /// <summary>
      /// Gets the value of a property depending on the language by default in the device.
      /// </summary>
      /// <param name="property">The property.</param>
      public string GetLanguageValue(string property)
      {
         string retValue = string.Empty;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<string>("getBXvalues", property, "-");

         return retValue;
      }

      public string GetApplicationLanguage()
      {
         string retValue = string.Empty;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<string>("Getapplicationlanguage");

         return retValue;
      }

      public void SetApplicationLanguage(string aLanguage)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("Setapplicationlanguage", aLanguage);
      }
      #endregion

      #region Google play games


      public void GPGShowLeaderboard(string id)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("ShowLeaderboard", id);
      }

      public void GPGShowLeaderboards()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("ShowLeaderboards");
      }

      /// <summary>
      /// The plugin takes the leaderboard id first and the score second, the reverse of this
      /// method's parameter order.
      /// </summary>
      public void GPGReportScore(long score, string id)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("SubmitScore", id, score);
      }


      public void GPShowAchievements()
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("ShowAchievements");
      }
      public void GPUnlockAchievement(string aAchievementId)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("UnlockAchievement", aAchievementId);
      }

      public void GPUnlockIncrementalAchievement(string aAchievementId, int aIncrement)
      {
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("UnlockIncrementalAchievement", aAchievementId, aIncrement);
      }
      #endregion


      /// <summary>
      /// The caller's default is forwarded to the plugin, which returns the value used; the local
      /// initial value is replaced by that result.
      /// </summary>
      public string GetStringProperty(string property, string defaultValue)
      {
         string retValue = defaultValue;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<string>("GetStringProperty", property, defaultValue);

         return retValue;
      }

      /// <summary>
      /// Works like GetStringProperty: the plugin gets the default and decides what comes back.
      /// </summary>
      public int GetIntProperty(string property, int defaultValue)
      {
         int retValue = defaultValue;
         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         retValue = _plugin.CallStatic<int>("GetIntProperty", property, defaultValue);
         return retValue;
      }

      /// <summary>
      /// Passes this object's name and the method name OnPromptResult so the plugin can report the
      /// chosen answer back to this component.
      /// </summary>
      public void Prompt(string title, string msg, Action<bool> callback)
      {
         m_promptCallback = callback;

         AndroidJavaObject _plugin = new AndroidJavaClass("com.bridadex.BxAds");
         _plugin.CallStatic("ShowMsgWithCB", title, msg, "BxAds", "OnPromptResult");
      }

      /// <summary>
      /// Parses the reported text as a bool, so the plugin must send "true" or "false"; other text
      /// throws before the callback runs.
      /// </summary>
      private void OnPromptResult(string param)
      {
         if (m_promptCallback != null)
         {
            m_promptCallback(Boolean.Parse(param));
         }
      }
      #endregion

      #region BXListeners

      /// <summary>
      /// Duplicates are not checked, so adding the same listener twice makes it get every
      /// notification twice.
      /// </summary>
      public void AddListener(IBXListener aListener)
      {
         _bxListeners.Add(aListener);
      }

      /// <summary>
      /// Removes only the first matching entry; breaking right after Remove stops the foreach
      /// before the changed list is enumerated again.
      /// </summary>
      public void RemoveListener(IBXListener aListener)
      {
         foreach (IBXListener b in _bxListeners)
         {
            if (b == aListener)
            {
               _bxListeners.Remove(b);
               break;
            }
         }

      }

      /// <summary>
      /// Clears every listener, including ones added by other scripts.
      /// </summary>
      public void RemoveAllListener()
      {
         _bxListeners.Clear();
      }

      /// <summary>
      /// Notifies in the order listeners were added; a listener that adds or removes listeners from
      /// inside its handler changes the list mid-iteration, and List throws
      /// InvalidOperationException.
      /// </summary>
      private void onAdLoadClosedResult()
      {
         foreach (IBXListener b in _bxListeners)
         {
            b.onAdLoadClosed();
         }
      }

      private void onAdWinClosedResult()
      {
         foreach (IBXListener b in _bxListeners)
         {
            b.onAdWinClosed();
         }
      }

      private void onAdLoseClosedResult()
      {
         foreach (IBXListener b in _bxListeners)
         {
            b.onAdLoseClosed();
         }
      }

      private void onAdExitClosedResult()
      {
         foreach (IBXListener b in _bxListeners)
         {
            b.onAdExitClosed();
         }
      }

      /// <summary>
      /// Tells every listener that a rewarded ad closed; no frequency roll happens before it.
      /// </summary>
      private void onAdRewardedClosedResult()
      {
         foreach (IBXListener b in _bxListeners)
         {
            b.onAdRewardedClosed();
         }
      }

      /// <summary>
      /// Another chance to set up cross promotion once the ad server has answered; after the first
      /// success it does nothing.
      /// </summary>
      private void onAdsServerRequestCompleted()
      {
         InitCrossPromotion();
      }

      #endregion

      #region Ad frecuency

      /// <summary>
      /// Chance, from 0 to 1, that a gated ad is shown; the default of 1 shows every gated ad.
      /// </summary>
      private float m_adFrecuency = 1f;

      /// <summary>
      /// Values are stored as given, with no clamping; anything at or above 1 always shows, and
      /// anything below 0 never does.
      /// </summary>
      public void SetAdFrecuency(float frecuency)
      {
         if(m_debug)
         {
            Debug.Log(string.Format("BxAds.SetAdFrecuency({0})", frecuency));
         }
         m_adFrecuency = frecuency;
      }

      private bool ShouldAdBeShownByFrecuency()
      {
         // Unity's float Random.Range includes both ends, so the roll lies in 0 to 1 inclusive.
         float rndInterstitial = UnityEngine.Random.Range(0f, 1f);

         if(m_debug)
         {
            Debug.Log(string.Format("BxAds.ShouldAdBeShownByFrecuency({0}, {1})", rndInterstitial, m_adFrecuency));
         }

         // Example: with a frequency of 0.3, a roll of 0.25 shows the ad and a roll of 0.6 skips
         // it; with 1, even a roll of exactly 1 passes.
         return rndInterstitial <= m_adFrecuency;
      }

      #endregion
   }

}
