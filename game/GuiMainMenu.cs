/*
 * Runs the main menu screen. Each frame it turns the back key and finished touches into actions: a
 * touch is ray-cast through the camera named "Gui Camera", and the hit object is matched against
 * the serialized button objects. Button actions load other scenes, swap this menu for the options
 * prefab, toggle sound, or hand purchases, rating, sharing and leaderboards to the ad and store
 * singletons. Start records the main-menu scene in Configuration, and the options and store
 * screens read that value to decide where back goes. Quitting takes two steps: the back key asks
 * the ad library to exit, and the app quits only when the library calls onAdExitClosed.
 */
using UnityEngine;

public class GuiMainMenu : MonoBehaviour, IBXListener {

    [SerializeField]
    private GameObject btn_sound;
    [SerializeField]
    private GameObject btn_options;
    [SerializeField]
    private GameObject btn_play;
    [SerializeField]
    private GameObject btn_leaderboard;
    [SerializeField]
    private GameObject btn_rate;
    [SerializeField]
    private GameObject btn_share;
    [SerializeField]
    private GameObject btn_removeads;
    [SerializeField]
    private GameObject btn_store;
    [SerializeField]
    private GameObject noSound;
    [SerializeField]
    private GameObject btn_tutorial;

    // Use this for initialization
    void Start () {
        // This must run before options or the store can open, because their back handlers read
        // this scene value to return here.
        Configuration.Instance.setInMainMenu();
        showSound();
        showRemoveAds();
        showSocial();

        // Registering lets the ad library call the Ad Callbacks region below. The matching
        // RemoveListener is in OnDestroy, so each new menu instance, such as one re-created after
        // leaving options, registers itself once.
        BxLib.BxAds.BxAds.GetInstance().AddListener(this);
    }

    // Update is called once per frame
    void Update () {
        leerTouch();
    }

    private void leerTouch()
    {
        //~ ANDROID: el sistema emite un evento key down (back) cuando ya el evento se disparó. El workaround es usar GetKeyDown
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The back key first closes the cross-promotion bubble if it is open. Only when no
            // bubble is open does it start the exit flow, which ends in onAdExitClosed.
            if (BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetInstance().isInBubbleMode)
            {
                BxLib.BxAds.CrossPromotion.CrossPromotionManager.GetInstance().ExitBubbleMode();
            }
            else
            {
                BxLib.BxAds.BxAds.GetInstance().OnApplicationExit();
            }
        }

        // Only touches in the Ended phase count, so a button fires once, on release. The touch
        // position is copied into a Vector3 with z left at 0 for ScreenPointToRay.
        foreach (Touch touch in Input.touches)
        {
            Vector3 position = Vector3.zero;
            position.x = touch.position.x;
            position.y = touch.position.y;
            if (touch.phase == TouchPhase.Ended)
            {
                this.OnPointer(position);
            }
        }
    }

    void OnPointer(Vector3 position)
    {
        foreach (Camera cam in Camera.allCameras)
        {
            // Only the camera named "Gui Camera" is used. The ray is capped at 20 units, so
            // buttons farther than that from this camera cannot be hit.
            if (cam.name == "Gui Camera")
            {
                Ray ray = cam.ScreenPointToRay(position);
                RaycastHit hit = new RaycastHit();
                bool isCollider = Physics.Raycast(ray, out hit, 20f);
                if (isCollider)
                {
                    GameObject selectedSlot = hit.transform.gameObject;
                    // Each check compares the hit object by reference with one serialized button,
                    // so a touch on any other collider does nothing.
                    if (selectedSlot == btn_play)
                    {
                        this.play();
                    }
                    if (selectedSlot == btn_options)
                    {
                        this.showOptions();
                    }
                    if (selectedSlot == btn_sound)
                    {
                        this.changeSound();
                    }
                    if (selectedSlot == btn_removeads)
                    {
                        this.buyRemoveAds();
                    }
                    if (selectedSlot == btn_rate)
                    {
                        this.rate();
                    }
                    if (selectedSlot == btn_leaderboard)
                    {
                        this.showLeaderboard();
                    }
                    if (selectedSlot == btn_share)
                    {
                        this.share();
                    }
                    if (selectedSlot == btn_store)
                    {
                        this.goStore();
                    }
                    if (selectedSlot == btn_tutorial)
                    {
                        this.playTutorial();
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        // Hides the social button that showSocial showed, then unregisters, so the button does not
        // stay on screen after the menu is gone.
        BxLib.BxAds.BxAds.GetInstance().HideGooglePlus();
        BxLib.BxAds.BxAds.GetInstance().RemoveListener(this);
    }

    private void ExitApplication()
    {
        Application.Quit();
    }
    
    void goStore()
    {
        Application.LoadLevel("SceneStore");
    }

    void rate()
    {
        // The market_url property is read from the ad library, and the literal is the fallback
        // when that property is not set.
        BxLib.BxAds.BxAds.GetInstance().Rate(BxLib.BxAds.BxAds.GetInstance().GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.example.streetskater"));
    }

    void share()
    {
        Debug.Log("share");
        BxLib.BxAds.BxAds.GetInstance().Share("Street Skater 3D", "Hey! I'm playing Street Skater 3D. Get your skate and let those wheels roll! ");
    }
    
    void play()
    {
        // The first play goes to the tutorial, which sets the shown flag. Later plays go straight
        // to skater selection.
        if(Configuration.Instance.getTutorialShowed()){
            Application.LoadLevel("SceneSkaterSelection");
        }else{
            playTutorial();
        }
    }

    void playTutorial()
    {
        Application.LoadLevel("SceneTutorial");
        // LoadLevel returns to this method, so the flag is still saved here. It is set on entering
        // the tutorial, not on finishing it.
        Configuration.Instance.setTutorialShowed();
    }

    void showLeaderboard()
    {
        GameObject.Find("LeaderBoard").GetComponent<LeaderBoard>().showLeaderBoardScore();
    }

    void showSocial()
    {
        // The rate button's visibility follows the ad library's ShowRate answer.
        btn_rate.SetActive(BxLib.BxAds.BxAds.GetInstance().ShowRate());
        BxLib.BxAds.BxAds.GetInstance().ShowGooglePlus();

        // The leaderboard login runs at most once. The flag is saved before the login call, so it
        // stays set whatever the login outcome.
        if (!Configuration.Instance.getLoginLeaderboardShowed())
        {
            Configuration.Instance.setLoginLeaderboardShowed();
            BxLib.BxAds.BxAds.GetInstance().GPGLogin();
        }
    }

    void showRemoveAds()
    {
        Market.Ticket removeAds = Market.Store.Instance.FindTicket("removeads");
        // The remove-ads button shows only while the removeads ticket is unbought.
        // buyRemoveAdsSuccess hides it after a purchase made here.
        btn_removeads.SetActive(!removeAds.IsBought());
    }

    void buyRemoveAds()
    {
        Market.Store.Instance.buyRemoveAds(buyRemoveAdsSuccess);
    }

    void buyRemoveAdsSuccess(Market.ITransaction transaction)
    {
        Debug.Log("remove ads success");
        btn_removeads.SetActive(false);
    }

    void showOptions()
    {
        // The menu destroys itself and instantiates the GuiOptions prefab in its place. When
        // GuiOptions sees the mainmenu scene on back, it instantiates a fresh GuiMainMenu, and
        // that instance's Start runs again. Destroy takes effect at the end of the frame, so the
        // rest of OnPointer still runs this frame.
        Destroy(this.gameObject);
        Instantiate(GameObject.Find("PrefabsList").GetComponent<PrefabsList>().getGui("GuiOptions"));
    }
    
    private void changeSound()
    {
        // Configuration.changeSound flips the setting and returns the new value. Game.Instance is
        // null-checked because no game need exist here. The music manager is always looked up by
        // name and updated, and then the icon is refreshed.
        bool newSound = Configuration.Instance.changeSound();
        if (Game.Instance != null)
        {
            Game.Instance.getSoundManager().setEnabled(newSound);
        }
        GameObject.Find("MusicManager").GetComponent<MusicManager>().setEnabled(newSound);
        this.showSound();
    }

    private void showSound()
    {
        bool sound = Configuration.Instance.getSound();
        // The noSound overlay is visible exactly when sound is off.
        noSound.SetActive(!sound);
    }

    #region Ad Callbacks

    public void onAdLoadClosed()
    {}

    public void onAdWinClosed()
    {}

    public void onAdLoseClosed()
    {}

    /// <summary>
    /// This ends the exit flow that the back key starts: the app quits only after the ad library
    /// reports that its exit ad has closed.
    /// </summary>
    public void onAdExitClosed()
    {
        ExitApplication();
    }

    public void onAdRewardedClosed()
    {}

    #endregion
}
