/*
 * Runs the options screen, which is instantiated over whichever screen opened it. When closed, it
 * replaces itself with a screen chosen from the scene recorded in Configuration. Input follows the
 * same per-frame pattern as the menu: Escape and ended touches, a 20-unit ray from the "Gui
 * Camera" camera, and reference checks against the button fields. The two settings are input mode,
 * shown as a check mark on the chosen mode, and sound; both are saved in Configuration and redrawn
 * from it. While alive it listens to the ad library, and a closed lose ad sends the player to the
 * main menu scene.
 */
using UnityEngine;

public class GuiOptions : MonoBehaviour, IBXListener {
    [SerializeField]
    private GameObject btn_back;
    [SerializeField]
    private GameObject btn_menu;
    [SerializeField]
    private GameObject btn_sound;
    [SerializeField]
    private GameObject btn_inputGestures;
    [SerializeField]
    private GameObject btn_inputButtons;
    [SerializeField]
    private GameObject ok_buttons;
    [SerializeField]
    private GameObject ok_gestures;
    [SerializeField]
    private GameObject noSound;

    // Use this for initialization
    void Start ()
    {
        this.showInput();
        this.showSound();
        // The menu button exists only in game. Elsewhere it is hidden, and the back button is
        // moved to x = 0 with z set to 0 and y kept, so it sits alone in the centre of its parent.
        if (Configuration.Instance.getScene() != eScene.ingame)
        {
            btn_menu.SetActive(false);
            btn_back.transform.localPosition = new Vector3(0, btn_back.transform.localPosition.y, 0);
        }

        BxLib.BxAds.BxAds.GetInstance().AddListener(this);
    }

    void OnDestroy()
    {
        BxLib.BxAds.BxAds.GetInstance().RemoveListener(this);
    }

    // Update is called once per frame
    void Update () {

        this.leerTouch();    
    }

    private void leerTouch()
    {
        //~ ANDROID: el sistema emite un evento key down (back) cuando ya el evento se disparó. El workaround es usar GetKeyDown
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape behaves exactly like the back button.
            this.back();
        }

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
            if (cam.name == "Gui Camera")
            {
                Ray ray = cam.ScreenPointToRay(position);
                RaycastHit hit = new RaycastHit();
                bool isCollider = Physics.Raycast(ray, out hit, 20f);
                if (isCollider)
                {
                    GameObject selectedSlot = hit.transform.gameObject;
                    if (selectedSlot == btn_back)
                    {
                        this.back();
                    }
                    if (selectedSlot == btn_menu)
                    {
                        this.goMenu();
                        // After goMenu, the ad library is told of a lose. Its onAdLoseClosed
                        // callback to this listener loads the main menu scene.
                        BxLib.BxAds.BxAds.GetInstance().OnLose();
                    }
                    if (selectedSlot == btn_inputButtons)
                    {
                        this.changeInput(eInputMode.buttons);
                    }
                    if (selectedSlot == btn_inputGestures)
                    {
                        this.changeInput(eInputMode.gestures);
                    }
                    if (selectedSlot == btn_sound)
                    {
                        this.changeSound();
                    }
                }
            }
        }
    }

    void goMenu()
    {
        Game.Instance.setMainMenu();
    }

    void back()
    {
        // Back dispatches on the recorded scene. mainmenu, gameover and skaterselection each
        // re-create that screen's GUI prefab, and ingame destroys this screen and resumes play
        // through Game. Any other scene value matches no branch, and the options screen stays
        // open.
        eScene scene = Configuration.Instance.getScene();
        if (scene == eScene.mainmenu)
        {
            this.showGuiMainMenu();
        }
        if (scene == eScene.ingame)
        {
            this.setIngame();
        }
        if (scene == eScene.gameover)
        {
            this.showGameOver();
        }

        if (scene == eScene.skaterselection)
        {
            this.showSkaterselection();
        }
    }

    void showSkaterselection()
    {
        Destroy(this.gameObject);
        Instantiate(GameObject.Find("PrefabsList").GetComponent<PrefabsList>().getGui("GuiSkaterSelection"));
    }
    
    void showGameOver()
    {
        Destroy(this.gameObject);
        Instantiate(GameObject.Find("PrefabsList").GetComponent<PrefabsList>().getGui("GuiGameOver"));
    }

    void showGuiMainMenu()
    {
        Destroy(this.gameObject);
        Instantiate(GameObject.Find("PrefabsList").GetComponent<PrefabsList>().getGui("GuiMainMenu"));
    }

    void setIngame(){
        // Removes the options GUI and hands control back to Game so play can continue.
        Destroy(this.gameObject);
        Game.Instance.setInGame();
    }

    void restartGame(){
        Destroy(this.gameObject);
        // Follows the same pattern as setIngame, but asks Game to reset instead of resuming.
        Game.Instance.reset();
    }

    private void changeInput(eInputMode pMode)
    {
        // The mode is saved first, and then showInput redraws both check marks from Configuration,
        // so the screen shows the stored value.
        Configuration.Instance.setInputMode(pMode);
        this.showInput();
    }

    private void showInput()
    {
        eInputMode mode = Configuration.Instance.getInputMode();
        // For either known mode value exactly one check mark is active; any other mode value hides
        // both.
        ok_buttons.SetActive(mode == eInputMode.buttons);
        ok_gestures.SetActive(mode == eInputMode.gestures);
    }

    private void changeSound()
    {
        // The sound flips in Configuration. The game sound manager is updated only when a Game
        // exists, and the music manager is always updated; then the icon is redrawn.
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
        noSound.SetActive(!sound);
    }
        
    #region Ad Callbacks

    public void onAdLoadClosed()
    {}

    public void onAdWinClosed()
    {}

    public void onAdLoseClosed()
    {
        // Loads the main menu after the lose ad closes. This is the second half of the menu button
        // path in OnPointer.
        Application.LoadLevel("SceneMainMenu");
    }

    public void onAdExitClosed()
    {}

    public void onAdRewardedClosed()
    {}

    #endregion
}
