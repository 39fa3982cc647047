/*
 * Runs the store screen: coin packs, two power-up upgrades bought with coins, and remove-ads and
 * unlock-all purchases. Each is triggered from a button matched by the shared Escape and
 * ended-touch raycast pattern. Purchases go through the Market Store singleton. Coin, remove-ads
 * and unlock-all purchases report back through success callbacks that redraw the coin label or
 * hide buttons, while upgrades redraw right after the call. Back reads the scene recorded in
 * Configuration by the screen that opened the store, because the store itself records none.
 */
using UnityEngine;
using Market;

public class GuiStore : MonoBehaviour {
    [SerializeField]
    private GameObject btn_sound;
    [SerializeField]
    private GameObject noSound;
    [SerializeField]
    private GameObject btn_back;
    [SerializeField]
    private GameObject btn_buycoins1;
    [SerializeField]
    private GameObject btn_buycoins2;
    [SerializeField]
    private GameObject btn_buycoins3;
    [SerializeField]
    private GameObject btn_buycoins4;
    [SerializeField]
    private GameObject btn_buyIman;
    [SerializeField]
    private GameObject btn_buyMultiplicador;
    [SerializeField]
    private GameObject btn_removeads;
    [SerializeField]
    private GameObject btn_unlockall;
    [SerializeField]
    private TextMesh _coins;
    

    // Use this for initialization
    void Start () {
        this.showSound();
        this.showCoins();
        this.showUpgradeLevels();
        Market.Ticket removeAds = Market.Store.Instance.FindTicket("removeads");
        // Remove-ads and unlock-all buttons show only while their tickets are unbought.
        btn_removeads.SetActive(!removeAds.IsBought());
        Market.Ticket unlockAll = Market.Store.Instance.FindTicket("unlockall");
        btn_unlockall.SetActive(!unlockAll.IsBought());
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
                    if (selectedSlot == btn_back)
                    {
                        this.back();
                    }
                    if (selectedSlot == btn_sound)
                    {
                        this.changeSound();
                    }
                    if (selectedSlot == btn_buycoins1)
                    {
                        // Each pack passes a ticket id and a fixed amount to buycoins, which
                        // forwards the amount as pCant to Store.buyCoins.
                        this.buycoins("coins1", 50000);
                    }
                    if (selectedSlot == btn_buycoins2)
                    {
                        this.buycoins("coins2", 120000);
                    }
                    if (selectedSlot == btn_buycoins3)
                    {
                        this.buycoins("coins3", 200000);
                    }
                    if (selectedSlot == btn_buycoins4)
                    {
                        this.buycoins("coins4", 300000);
                    }
                    if (selectedSlot == btn_buyMultiplicador)
                    {
                        this.buyUpgrade("multiplicador");
                    }
                    if (selectedSlot == btn_buyIman)
                    {
                        this.buyUpgrade("iman");
                    }
                    if (selectedSlot == btn_removeads)
                    {
                        Market.Store.Instance.buyRemoveAds(buyRemoveAdsSuccess); 
                    }
                    if (selectedSlot == btn_unlockall)
                    {
                        Market.Store.Instance.buyUnlockAll(buyUnlockAllSuccess);
                    }
                }
            }
        }
    }

    void back()
    {
        // This screen never sets the scene, so the value is the one left by the menu or skater
        // selection. Any scene other than skaterselection returns to the main menu.
        if (Configuration.Instance.getScene() == eScene.skaterselection)
        {
            Application.LoadLevel("SceneSkaterSelection");
        }
        else
        {
            Application.LoadLevel("SceneMainMenu");
        }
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

    private void showCoins()
    {
        _coins.text = Store.Instance.FindCoin().Stock.ToString("n0");
    }

    private void showUpgradeLevels()
    {
        TicketPowerUpUpgrade tiIman = Store.Instance.FindPowerUpUpgradeTicket("iman");
        TicketPowerUpUpgrade tiMult = Store.Instance.FindPowerUpUpgradeTicket("multiplicador");

        // Each bar gets the ticket's Quantity, cast to int, as its level, along with the ticket's
        // Price.
        btn_buyIman.GetComponent<UpgradeLevelBar>().setLevel((int)tiIman.Quantity, tiIman.Price);
        btn_buyMultiplicador.GetComponent<UpgradeLevelBar>().setLevel((int)tiMult.Quantity, tiMult.Price);
    }

    private void buyUpgrade(string pId)
    { 
        TicketPowerUpUpgrade ti = Store.Instance.FindPowerUpUpgradeTicket(pId);
        // Upgrades stop at Quantity 5: a ticket at 4 can buy once more, and one at 5 is ignored.
        // Coins and bars are redrawn right after the call from the store's current state.
        if (ti.Quantity < 5)
        {
            Store.Instance.buyPowerUp(ti);
            this.showCoins();
            this.showUpgradeLevels();
        }
    }

    private void buycoins(string idTicket, int pCant)
    {
        Debug.Log("buy coins");
        // buyCoinsSuccess runs when the transaction succeeds.
        Store.Instance.buyCoins(idTicket, pCant, buyCoinsSuccess);
    }

    private void buyUnlockAllSuccess(ITransaction transaction)
    {
        Debug.Log("UnlockAll success");
        // Unlock all also hides remove ads here, and the bars are redrawn from the tickets'
        // current state.
        btn_removeads.SetActive(false);
        btn_unlockall.SetActive(false);
        this.showUpgradeLevels();
    }

    private void buyRemoveAdsSuccess(ITransaction transaction)
    {
        Debug.Log("remove ads success");
        btn_removeads.SetActive(false);
    }

    private void buyCoinsSuccess(ITransaction transaction)
    {
        Debug.Log("buy coins success");
        showCoins();
        // Unsubscribes from this transaction's Success event, so this handler is not called again
        // for it.
        transaction.Success -= buyCoinsSuccess;
        btn_removeads.SetActive(false);//Previene compra accidental de remove ads
    }

    private void listenRestoreTransactionsSuccess()
    {
        Debug.Log("restoreTransactionsSuccess");
        // Each call adds one more handler to the store's event. On each restore success, every
        // added handler re-reads both tickets and sets the buttons' visibility.
        Store.Instance.restoreTransactionSucceded += ()=>
        {
            btn_removeads.SetActive(!Store.Instance.FindTicket("removeads").IsBought());
            btn_unlockall.SetActive(!Store.Instance.FindTicket("unlockall").IsBought());
        };
    }
}
