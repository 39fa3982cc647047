/*
 * Keeps one lazily created instance that wraps PlayerPrefs for settings, one-time flags and the
 * best score. It also tracks the current scene in memory only, and decides when the unlock offer
 * should appear. Every getter supplies a default for keys that were never written, so a fresh
 * install reads sound on, camera preset 3, input mode 0 and skater type 0. `resetGame` wipes every
 * saved key and also resets the store.
 */
using Market;
using UnityEngine;

public class Configuration
{
   private static Configuration g_instance;

   /// <summary>
   /// Created on first access and kept for the whole run.
   /// </summary>
   public static Configuration Instance
   {
      get
      {
        if(g_instance == null)
        {
            g_instance = new Configuration();
        }

        return g_instance;
      }
   }
   
   /// <summary>
   /// Not saved to PlayerPrefs, so the scene value starts at the enum default whenever the app
   /// restarts.
   /// </summary>
   private eScene _scene;
   
   public void resetGame()
   {
	  Debug.LogError("********************   RESET GAME   ********************");
      // `DeleteAll` removes every key, including best score, tutorial and camera choices, so every
      // getter falls back to its default afterwards.
      PlayerPrefs.DeleteAll();
      
      Store.Instance.resetStore();
   }
   //*************************************************    
   public eInputMode getInputMode()
   {
      return (eInputMode)PlayerPrefs.GetInt("InputMode",0);
   }
   
   public void setInputMode(eInputMode pMode)
   {
      PlayerPrefs.SetInt("InputMode",(int)pMode);
   }
   //*************************************************    
   public eSkaterType getSkaterType()
   {
      return (eSkaterType)PlayerPrefs.GetInt("SkaterType",0);
   }
   
   public void setSkaterType(eSkaterType pType)
   {
      PlayerPrefs.SetInt("SkaterType",(int)pType);
   }
   //*************************************************    
   public int getCamara()
   {
      // Default preset index 3. `CameraController` needs at least four presets for this default to
      // be a valid index.
      return PlayerPrefs.GetInt("Camara",3);
   }
   
   public void setCamara(int pType)
   {
      PlayerPrefs.SetInt("Camara",pType);
   }
   //*************************************************    
   public void setInputSelectionShowed()
   {
      PlayerPrefs.SetInt("InputSelection",1);
   }

   public bool getInputSelectionShowed()
   {
      return (PlayerPrefs.GetInt("InputSelection",0) == 1)? true : false;
   }
   //*************************************************    
   public bool changeSound()
   {
      // Flips the stored value, saves it and returns the new value so the caller can apply it
      // straight away.
      bool valueSound = !getSound();
      
      PlayerPrefs.SetInt("Sound",(valueSound)? 1 : 0);
      
      return valueSound;
   }
   
   public bool getSound()
   {
      return (PlayerPrefs.GetInt("Sound",1) == 1 )? true : false;
   }
   //*************************************************    
   public bool getLoginLeaderboardShowed()
   {
      return (PlayerPrefs.GetInt("LoginLeaderboardShowed",0) == 1 )? true : false;
   }
   
   public void setLoginLeaderboardShowed()
   {
      PlayerPrefs.SetInt("LoginLeaderboardShowed",1);
   }
//*************************************************    
   public bool getTutorialShowed()
   {
      return (PlayerPrefs.GetInt("TutorialShowed",0) == 1 )? true : false;
   }
   
   public void setTutorialShowed()
   {
      PlayerPrefs.SetInt("TutorialShowed",1);
   }
   //*************************************************    
   public int getBestScore()
   {
      return PlayerPrefs.GetInt("BestScore",0);
   }

   public void reportScore(int pScore)
   {
      // Only a strictly higher score replaces the stored best, so an equal score leaves it
      // unchanged.
      if(PlayerPrefs.GetInt("BestScore",0) < pScore)
      {
         PlayerPrefs.SetInt("BestScore",pScore);
      }
   }


   //*************************************************    
   public void setInMainMenu()
   {
       _scene = eScene.mainmenu;
   }
   //*************************************************    
   public void setInGameOver()
   {
      _scene = eScene.gameover;
   }
   //*************************************************    
   public void setInGame()
   {
       _scene = eScene.ingame;
   }
   //*************************************************    
   public void setIntutorial()
   {
       _scene = eScene.tutorial;
   }
   //*************************************************    
   public void setInSkaterSelection()
   {
       _scene = eScene.skaterselection;
   }
   //*************************************************    
   public eScene getScene()
   {
       return _scene;
   }

   //*************************************************    
   public bool getShowUnlockGui()
   {
      bool boolReturn = false;

      // The offer is never shown once either ticket has been bought. In that case the counter is
      // not advanced either.
      if ( Store.Instance.FindTicket("unlockall").Quantity == 0 && Store.Instance.FindTicket("removeads").Quantity == 0 )
      {
         // Counter starts at 1. Each call saves it plus one, or saves 1 after a showing, because
         // it is reset to 0 before being saved.
         int unlockGuiCount = PlayerPrefs.GetInt("UnlockGuiCount",1);

         if(PlayerPrefs.GetInt("UnlockGuiInitialShowed",0)==0)
         {
            // First phase, with the default property 2: the first call sees 1 and saves 2, and the
            // second call sees 2, shows the offer and ends this phase.
            if(unlockGuiCount == BxLib.BxAds.BxAds.GetInstance().GetIntProperty("unlock_all_initial_show", 2))
            {
               boolReturn = true;
               unlockGuiCount = 0;
               PlayerPrefs.SetInt("UnlockGuiInitialShowed", 1);
            }
         }
         else
         {
            // Repeat phase, with the default property 5: after a showing the counter runs 1, 2, 3,
            // 4, 5, so the offer appears on every fifth call.
            if( unlockGuiCount % BxLib.BxAds.BxAds.GetInstance().GetIntProperty("unlock_all_repeat_show", 5)==0)
            {
               boolReturn = true;
               unlockGuiCount = 0;
            }
         }

         PlayerPrefs.SetInt("UnlockGuiCount",unlockGuiCount+1);
      }

      return boolReturn;
   }
}
