/*
 * Drives the skater selection screen. It shows one skater model at a time and lets the player step
 * through skater types with next and previous, buy a locked skater with coins, and start play once
 * the shown skater is owned. The chosen type lives in _skaterType and is saved to Configuration on
 * each change. createSkater rebuilds the preview model and the lock, price and play button state
 * from the store ticket for that type. Input uses the same Escape and ended-touch raycast pattern
 * as the other screens. Start may offer an unlock-all purchase through an ad library prompt, whose
 * answer arrives in clickUnlockAll.
 */
using Market;
using UnityEngine;

public class GuiSkaterSelection : MonoBehaviour {

    [SerializeField]
    private GameObject btn_sound;
    [SerializeField]
    private GameObject btn_back;
    [SerializeField]
    private GameObject btn_play;
    [SerializeField]
    private GameObject btn_next;
    [SerializeField]
    private GameObject btn_prev;
    [SerializeField]
    private GameObject btn_buy;
    [SerializeField]
    private GameObject btn_store;
    [SerializeField]
    private GameObject noSound;
    [SerializeField]
    private TextMesh _coins;
    [SerializeField]
    private TextMesh _nombre;
    [SerializeField]
    private TextMesh _nombre2;
    /// <summary>
    /// Lock overlay for a purchasable skater. _candadoBloqueado is shown instead for the
    /// skaterBlocked entry, which shows no price.
    /// </summary>
    [SerializeField]
    private GameObject _candado;
    [SerializeField]
    private GameObject _candadoBloqueado;
    [SerializeField]
    private TextMesh _valor;

    /// <summary>
    /// The preview instance owned by this screen; it is destroyed and replaced on each rebuild.
    /// </summary>
    private GameObject _skater;
    
    private PrefabsList _prefabs;
    /// <summary>
    /// The type currently shown, kept between skater0 and skaterBlocked inclusive by changeSkater.
    /// </summary>
    private eSkaterType _skaterType;

    // Use this for initialization
    void Start () {

        if (Configuration.Instance.getShowUnlockGui())
        {
            // The prompt's answer comes back later through clickUnlockAll, and a yes starts the
            // purchase.
            BxLib.BxAds.BxAds.GetInstance().Prompt("Unlock All", "Unlock all Skaters and Power-ups!", this.clickUnlockAll);
        }

        // Recorded so the options and store screens return here on back.
        Configuration.Instance.setInSkaterSelection();

        this.showSound();

        _skaterType = Configuration.Instance.getSkaterType();
        // PrefabsList must be found before createSkater, which instantiates from it.
        _prefabs = GameObject.Find("PrefabsList").GetComponent<PrefabsList>();
        this.showCoins();
        this.createSkater();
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
                    if (selectedSlot == btn_play)
                    {
                        this.play();
                    }
                    if (selectedSlot == btn_back)
                    {
                        this.back();
                    }
                    if (selectedSlot == btn_sound)
                    {
                        this.changeSound();
                    }
                    if (selectedSlot == btn_prev)
                    {
                        this.changeSkater(false);
                    }
                    if (selectedSlot == btn_next)
                    {
                        this.changeSkater(true);
                    }
                    if (selectedSlot == btn_buy)
                    {
                        this.buySkater();
                    }
                    if (selectedSlot == btn_store)
                    {
                        this.goStore();
                    }
                }
            }
        }
    }

    void back()
    {
        Application.LoadLevel("SceneMainMenu");
    }
    
    void goStore()
    {
        Application.LoadLevel("SceneStore");
    }
    
    void play()
    {
        Application.LoadLevel("SceneIngame");
    }

    void showOptions()
    {
        Destroy(this.gameObject);
        Instantiate(GameObject.Find("PrefabsList").GetComponent<PrefabsList>().getGui("GuiOptions"));
    }

    void showCoins()
    {
        // Stock is formatted with n0; for example, 12500 shows as 12,500 in a culture that uses
        // commas for grouping.
        _coins.text = Store.Instance.FindCoin().Stock.ToString("n0");
    }
    
    private void changeSound()
    {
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

    private void buySkater()
    {
        TicketSkater skater = Store.Instance.FindSkaterTicket(_skaterType);
        if (!skater.IsBought()){
            // After the purchase call, the coin label and preview are redrawn, so the lock, price
            // and play button follow whatever the ticket now reports.
            Store.Instance.buySkater(skater);
            this.showCoins();
            this.createSkater();//Always show idle animations
        }
    }

    private void changeSkater(bool pNext)
    {
        // The old preview is destroyed even when the type does not change.
        Destroy(_skater);

        //movimiento
        if (pNext)
        {
            // Next stops at skaterBlocked and previous stops at skater0, so pressing past either
            // end keeps the type. For example, previous on skater0 leaves skater0 but still
            // rebuilds the preview. Stepping by one assumes the enum values run consecutively from
            // skater0 to skaterBlocked.
            if (_skaterType < eSkaterType.skaterBlocked)
            {
                _skaterType = _skaterType + 1;
            }
        }
        else
        {
            if (_skaterType > eSkaterType.skater0)
            {
                _skaterType = _skaterType - 1;
            }
        }

        // The type is saved on every step, so later scenes and visits start on it.
        Configuration.Instance.setSkaterType(_skaterType);
        this.createSkater();
    }

    private void createSkater()
    {
        Destroy(_skater);
        // The model is instantiated at the world origin with no rotation and turned below.
        _skater = (GameObject)Instantiate(_prefabs.getSkater(_skaterType), Vector3.zero, Quaternion.identity);
        Skater skater = _skater.GetComponent<Skater>();
        skater.playIdle();
        _nombre.text = skater._nombre;
        _nombre2.text = skater._nombre2;
        // The component is disabled after the idle animation starts, so Unity stops calling its
        // Update and the model only stands in the preview.
        skater.enabled = false;
        Vector3 euler = _skater.transform.eulerAngles;
        // Sets the yaw to 120 degrees and keeps the model's x and z angles.
        euler.y = 120;
        _skater.transform.eulerAngles = euler;

        TicketSkater _ticket = Store.Instance.FindSkaterTicket(_skaterType);
        // There are three states. The skaterBlocked entry shows the blocked lock and hides play. A
        // bought skater hides both locks and shows play. Otherwise the lock and price show and
        // play is hidden, so play is reachable only for owned skaters.
        if (_skaterType == eSkaterType.skaterBlocked)
        {
            _candado.SetActive(false);
            _candadoBloqueado.SetActive(true);
            btn_play.SetActive(false);
        }
        else {
            _candadoBloqueado.SetActive(false);
            if (_ticket.IsBought())
            {
                _candado.SetActive(false);
                btn_play.SetActive(true);
            }
            else {
                _candado.SetActive(true);
                // The price is formatted with n0, like the coin count.
                _valor.text = _ticket.getPrice.ToString("n0");
                btn_play.SetActive(false);
            }
        }

    }

    private void clickUnlockAll(bool pOk){
        // A declined prompt does nothing.
        if (pOk)
        {
            Store.Instance.buyUnlockAll(this.buyUnlockAllSuccess);
        }
    }

    private void buyUnlockAllSuccess(ITransaction transaction)
    {
        // Only logs. The lock and play state on screen refresh the next time createSkater runs.
        Debug.Log("UnlockAll success");
    }

}
