/*
 * A single persistent object owns every currency and ticket, moves quantities between them, runs
 * purchases through transaction objects and saves everything as one JSON file in the app's
 * persistent data folder. Awake keeps only the first instance, builds the ticket list from three
 * configured arrays and reads the saved file. Tickets apply their saved state back through this
 * same instance, so it must be registered before reading. In-app products go through OpenIAB:
 * Start maps each IAP ticket's product id for the Google store, and each successful purchase is
 * consumed. The buy methods and the coin helpers save right away, and the object saves again when
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using OnePF;
using SimpleJSON;
using BxLib.BxAds;
using UnityEngine;

namespace Market
{
    public class Store : MonoBehaviour
    {
        [SerializeField]
        private TicketSkater[] m_skaters;
        [SerializeField]
        private TicketPowerUpUpgrade[] m_powerUps;

        [SerializeField]
        protected string m_androidKey;
        [SerializeField]
        protected string m_iosKey;
        [SerializeField]
        protected string m_filePath;
        [SerializeField]
        protected string m_key;
        [SerializeField]
        private Currency[] m_currencies;
        [SerializeField]
        private Ticket[] m_items;
        /// <summary>
        /// Built once in Initialize from m_items, m_skaters and m_powerUps, in that order. Lookups,
        /// saving and reading walk this combined list, so FindTicket also finds skaters and
        /// power-ups.
        /// </summary>
        protected List<Ticket> m_tickets;
        /// <summary>
        /// Starts at the time the store is initialized and is replaced by the saved value in Read.
        /// Save writes it back, and nothing in this class advances it.
        /// </summary>
        private DateTime m_rewardDate;
        /// <summary>
        /// Set just before Read, and both Read and Save return early while it is false. A duplicate
        /// store destroyed in Awake therefore writes nothing from OnDestroy.
        /// </summary>
        private bool m_initialized;
        #region Singleton
        private static Store s_instance = null;
        public static Store Instance { get { return s_instance; } }

        public event Action restoreTransactionSucceded;

        #endregion
        #region Public Members

        public string FilePath { get { return m_filePath; } }
        public string Key { get { return m_key; } }
        /// <summary>
        /// Reads and writes the first entry of m_currencies, whatever its id. FindCoin instead
        /// looks the currency up by the id "coin".
        /// </summary>
        public float Coins {
            get {
                if (m_currencies.Length > 0)
                    return m_currencies[0].Stock;
                else
                    return 0f;
            }

            set {
                // The setter turns an absolute value into a change. With 100 coins, setting 150
                // gives 50, and setting 80 gives -20.
                float giveCoins = value - Coins;
                Give(m_currencies[0], giveCoins);
            }
        }

        public DateTime RewardDate { get { return m_rewardDate; } }
        public bool Initialized { get { return m_initialized; } }
        #endregion

        #region Unity Methods

        private void Awake()
        {
            // s_instance is set before Initialize because Read calls Ticket.Parse, which reaches
            // back through Store.Instance.
            if (s_instance == null)
            {
                s_instance = this;
                DontDestroyOnLoad(gameObject);
                Initialize();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        
        protected virtual void Initialize()
        {
            m_tickets = new List<Ticket>();
            m_tickets.AddRange(m_items);
            m_tickets.AddRange(m_skaters);
            m_tickets.AddRange(m_powerUps);
            m_rewardDate = DateTime.Now;
            m_initialized = true;
            // Read needs m_initialized to be true and the ticket list to be filled, so it runs
            // last.
            Read();
        }

        private void OnEnable()
        {
            // OnEnable runs before Start, so the listener exists by the time Start subscribes to
            // IAPListener.Instance.
            IAPListener.Create();

        }

        private void OnDisable()
        {
            IAPListener.Instance.Terminate();
        }

        private void Start()
        {
            IAPListener.Instance.PurchaseSucceded += IAP_PurchaseSucceded;
            foreach (Ticket t in m_tickets)
            {
                if (t.IsIAP())
                {
                    // Maps each in-app product id to itself for the Google store, so the product
                    // id in that store must equal IdIAP.
                    OpenIAB.mapSku(t.IdIAP, OpenIAB_Android.STORE_GOOGLE, t.IdIAP);
                }
            }
            var options = new Options();

            options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_PURCHASED;

            options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

            options.checkInventory = false;
            options.storeKeys = new Dictionary<string, string>();
            options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, m_androidKey);

            OpenIAB.init(options);
        }

        private void IAP_PurchaseSucceded(OnePF.Purchase obj)
        {
            // Consumes each successful purchase. Ownership is then kept in the ticket quantities
            // saved to the file, not in the store's inventory.
            OpenIAB.consumeProduct(obj);
            Debug.Log("CONSUMED: " + obj);
        }

        private void QueryInventorySucceded(OnePF.Inventory obj)
        {
            // Consumes every purchase found in the inventory, whatever product it belongs to.
            List<Purchase> purchases = obj.GetAllPurchases();
            foreach (Purchase p in purchases)
            {
                OpenIAB.consumeProduct(p);
            }
        }

        private void OnDestroy()
        {
            // Saves before unbinding. The m_initialized guard in Save stops a destroyed duplicate
            // from overwriting the file.
            Save();
            OpenIAB.unbindService();
        }

		
        private void Update()
        {
			
        }

        private void GainCoins(float coins)
        {
            Coins += coins;
        }

        public Ticket FindTicket(string id)
        {
            foreach (Ticket t in m_tickets)
            {
                if (t.Id == id)
                    return t;
            }

            return null;
        }

        /// <summary>
        /// Returns null both when no ticket has the id and when the ticket found is of another
        /// type, for example FindTicket&lt;TicketSkater&gt; with a power-up's id.
        /// </summary>
        public T FindTicket<T>(string id) where T : Ticket
        {
            Ticket t = FindTicket(id);
            if (t is T)
                return ((T)t);

            return null;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The handlers are attached before Excecute, so a transaction that finishes at once still
        /// reaches TransactionCompleted, which saves. The true result means the transaction was
        /// started, not that it succeeded.
        /// </summary>
        public bool Buy(ITransaction transaction)
        {
            if (transaction == null)
                return false;

            transaction.Success += TransactionCompleted;
            transaction.Fail += TransactionRejected;

            transaction.Excecute();
            return true;
        }

        /// <summary>
        /// Adds quantity with no zero or sign check, so a negative quantity subtracts. The Coins
        /// setter and GainCoins depend on this.
        /// </summary>
        public bool Give(Currency c, float quantity)
        {
            if (c == null)
                return false;

            c.Stock += quantity;
            return true;
        }

        /// <summary>
        /// Ticket ids are searched before currency ids, so an id used by both adds to the ticket.
        /// </summary>
        public bool Give(string id, float quantity)
        {
            Ticket t = FindTicket(id);

            if (t != null)
            {
                return Give(t, quantity);
            }

            Currency c = FindCurrency(id);
            if (c != null)
            {
                return Give(c, quantity);
            }

            return false;
        }

        /// <summary>
        /// Zero is refused and returns false. Negative quantities pass and lower the count.
        /// </summary>
        public bool Give(Ticket ticket, float quantity)
        {
            if (ticket == null)
                return false;

            if (quantity == 0f)
                return false;

            ticket.Quantity += quantity;
            return true;
        }

        public bool Take(Ticket ticket, float quantity)
        {
            if (ticket == null)
                return false;

            if (quantity == 0f)
                return false;

            // The count may not go below zero: a ticket holding 2 cannot give up 3.
            if (ticket.Quantity < quantity)
                return false;

            ticket.Quantity -= quantity;

            // A ticket left with nothing is unequipped, which keeps the equipped flag limited to
            // owned items.
            if (ticket.Quantity <= 0f && ticket.Equipped)
            {
                Unequip(ticket);
            }

            return true;
        }

        public bool Take(Currency exchange, float quantity)
        {
            if (exchange == null)
                return false;
            if (Enough(exchange, quantity))
            {
                exchange.Stock -= quantity;
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the stock is at least the quantity. For example, a stock of 100 covers 100 but
        /// not 100.5.
        /// </summary>
        public bool Enough(Currency exchange, float quantity)
        {
            if (exchange == null)
                return false;

            if (exchange.Stock < quantity)
                return false;

            return true;
        }

        /// <summary>
        /// An item with zero quantity counts as not equipped, even if its flag is still set.
        /// </summary>
        public bool IsEquipped(Ticket t)
        {
            if (t == null)
                return false;

            if (t.Quantity <= 0f)
                return false;

            return t.Equipped;
        }

        /// <summary>
        /// Only owned items, with quantity above zero, can be equipped.
        /// </summary>
        public bool Equip(Ticket t)
        {
            if (t == null)
                return false;

            if (t.Quantity <= 0f)
                return false;

            t.Equipped = true;
            return true;
        }

        public bool Unequip(Ticket t)
        {
            if (t == null)
                return false;

            if (!t.Equipped)
                return false;

            t.Equipped = false;
            return true;
        }

        public Currency FindCurrency(string id)
        {
            foreach (Currency c in m_currencies)
            {
                if (c.Id == id)
                    return c;
            }

            return null;
        }

        /// <summary>
        /// Saves after every successful transaction started through Buy. A rejected one changes
        /// nothing here.
        /// </summary>
        private void TransactionCompleted(ITransaction transaction)
        {
            Save();
        }

        private void TransactionRejected(ITransaction transaction)
        {
        }

        /// <summary>
        /// Loads the file written by Save. A file whose "Key" differs from m_key is ignored
        /// entirely. Each currency and ticket looks up its own entry by id; a missing entry comes
        /// back null, and Parse then leaves that item unchanged.
        /// </summary>
        private void Read()
        {
            if (!m_initialized)
                return;
            string path = Path.Combine(Application.persistentDataPath, FilePath);
            if (!File.Exists(path))
                return;
            // The reader is closed in finally, so a parse exception does not leave the file open.
            StreamReader sr = new StreamReader(path);
            try
            {
                JSONNode N = JSON.Parse(sr.ReadToEnd());
                if (N != null && N["Key"].Value.Equals(Key))
                {
                    // Saved in the invariant culture; a file saved before in the device's own culture still reads
                    if (!DateTime.TryParse(N["Reward Date"].Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out m_rewardDate))
                        m_rewardDate = DateTime.Parse(N["Reward Date"].Value);

                    JSONNode currencies = N["Currencies"];
                    if (currencies != null)
                    {
                        foreach (Currency c in m_currencies)
                        {
                            c.Parse(currencies[c.Id]);
                        }
                    }

                    JSONNode tickets = N["Tickets"];
                    if (tickets != null)
                    {
                        foreach (Ticket t in m_tickets)
                        {
                            t.Parse(tickets[t.Id]);
                        }
                    }
                }
            }
            finally
            {
                sr.Close();
            }
        }

        /// <summary>
        /// Writes {"Key", "Reward Date", "Currencies": {id: node}, "Tickets": {id: node}} over the
        /// previous file. Entries are keyed by id, so a later item with a repeated id replaces the
        /// earlier one, and an empty id gets a random GUID key that Read never looks up.
        /// </summary>
        public void Save()
        {
            if (!m_initialized)
                return;
            JSONClass values = new JSONClass();
            values["Key"] = Key;
            values["Reward Date"] = m_rewardDate.ToString(CultureInfo.InvariantCulture);

            JSONClass currencies = new JSONClass();
            foreach (Currency c in m_currencies)
            {
                currencies.Add(c.Id, c.Node());
            }

            JSONClass tickets = new JSONClass();
            foreach (Ticket t in m_tickets)
            {
                tickets.Add(t.Id, t.Node());
            }

            values.Add("Currencies", currencies);
            values.Add("Tickets", tickets);

            string path = Path.Combine(Application.persistentDataPath, m_filePath);
            StreamWriter sw = new StreamWriter(path);
            sw.Write(values.ToString());
            sw.Close();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the first skater ticket of the given type, or null if none matches.
        /// </summary>
        public TicketSkater FindSkaterTicket(eSkaterType pType)
        {
            foreach (TicketSkater skater in m_skaters)
            {
                if (skater.skaterType == pType)
                {
                    return skater;
                }
            }

            return null;
        }

        public TicketPowerUpUpgrade FindPowerUpUpgradeTicket(string pId)
        {
            foreach (TicketPowerUpUpgrade powerUp in m_powerUps)
            {
                if (powerUp.Id == pId)
                {
                    return powerUp;
                }
            }

            return null;
        }

        /// <summary>
        /// Coins uses the first currency, while this finds the one with id "coin". Both give the
        /// same currency only when it is listed first.
        /// </summary>
        public Currency FindCoin()
        {
            foreach (Currency currency in m_currencies)
            {
                if (currency.Id == "coin")
                {
                    return currency;
                }
            }

            return null;
        }

        /// <summary>
        /// Goes through the Coins setter, so it always uses the first currency, then saves. Nothing
        /// here checks that the stock covers pCoins.
        /// </summary>
        public void TakeCoins(float pCoins)
        {
            GainCoins(-pCoins);
            Save();
        }

        public void GiveCoins(float pCoins)
        {
            GainCoins(pCoins);
            Save();
        }

        /// <summary>
        /// The price comes from the skater ticket and the currency is the "coin" one. After
        /// starting the purchase it saves and rechecks whether every skater is owned, which can
        /// mark the "unlockall" ticket as owned.
        /// </summary>
        public void buySkater(TicketSkater pTicket)
        {
            Currency currency = Instance.FindCoin();
            TransactionSkater transaction = new TransactionSkater(pTicket, currency);

            Instance.Buy(transaction);

            Instance.Save();
            Instance.checkAllTicketsPurchased();
        }

        /// <summary>
        /// Follows the same path as buySkater. The transaction takes its price from the ticket's
        /// upgrade level at the time it is built.
        /// </summary>
        public void buyPowerUp(TicketPowerUpUpgrade pTicket)
        {
            Currency currency = Instance.FindCoin();
            TransactionPowerUp transaction = new TransactionPowerUp(pTicket, currency);

            Instance.Buy(transaction);

            Instance.Save();
            Instance.checkAllTicketsPurchased();
        }

        /// <summary>
        /// buySuccess is attached before Buy so it can run on success. The store saves right after
        /// starting the purchase, and TransactionCompleted saves again on success.
        /// </summary>
        public void buyRemoveAds(TransactionHandler buySuccess)
        {
            Ticket remove_ads_ticket = this.FindTicket("removeads");
            TransactionRemoveAds transaction = new TransactionRemoveAds(remove_ads_ticket, true);
            transaction.Success += buySuccess;
            this.Buy(transaction);

            this.Save();
        }

        /// <summary>
        /// On success, removeAds runs as well as the caller's handler and marks the "removeads"
        /// ticket as owned, so any coin purchase also grants ad removal.
        /// </summary>
        public void buyCoins(string pTicketName, float pCoins, TransactionHandler buySuccess)
        {
            TransactionGiveCoins transaction = new TransactionGiveCoins(FindTicket(pTicketName), FindCoin(), pCoins);
            transaction.Success += buySuccess;
            transaction.Success += this.removeAds;
            this.Buy(transaction);

            this.Save();
        }

        /// <summary>
        /// unlockAll is attached ahead of the caller's handler. On success it grants every skater,
        /// every power-up and ad removal.
        /// </summary>
        public void buyUnlockAll(TransactionHandler buySuccess)
        {
            Ticket unlock_all_ticket = this.FindTicket("unlockall");
            TransactionUnlockAll transaction = new TransactionUnlockAll(unlock_all_ticket, true);
            transaction.Success += this.unlockAll;
            transaction.Success += buySuccess;
            this.Buy(transaction);

            this.Save();
        }

        /// <summary>
        /// Grants items by setting quantities outright: each skater to 1, each power-up to 5 and
        /// "removeads" to 1. The transaction argument is not used, which is why the restore path
        /// passes null.
        /// </summary>
        private void unlockAll(ITransaction transaction)
        {
            foreach (TicketSkater skater in m_skaters)
            {
                skater.Quantity = 1f;
            }

            foreach (TicketPowerUpUpgrade powerUp in m_powerUps)
            {
                powerUp.Quantity = 5f;
            }
            Ticket t = this.FindTicket("removeads");
            t.Quantity = 1f;

            this.Save();
        }

        private void removeAds(ITransaction transaction)
        {
            Ticket t = this.FindTicket("removeads");
            t.Quantity = 1f;
            this.Save();
        }

        /// <summary>
        /// Sets "unlockall" to 1 when no skater has quantity 0. With an empty skater list the loop
        /// finds nothing, so this also happens.
        /// </summary>
        public void checkAllTicketsPurchased()
        {
            bool allPurchased = true;

            foreach (TicketSkater skater in m_skaters)
            {
                if (skater.Quantity == 0)
                {
                    allPurchased = false;
                }
            }

            if (allPurchased)
            {
                Ticket t = this.FindTicket("unlockall");
                t.Quantity = 1f;
                this.Save();
            }
        }

        /// <summary>
        /// m_tickets already holds the skaters and power-ups, so every ticket ends at 0. The coins
        /// reset is the "coin" currency, not necessarily the first one.
        /// </summary>
        public void resetStore()
        {
            foreach (TicketSkater skater in m_skaters)
            {
                skater.Quantity = 0f;
            }

            foreach (TicketPowerUpUpgrade powerUp in m_powerUps)
            {
                powerUp.Quantity = 0f;
            }

            foreach (Ticket t in m_tickets)
            {
                t.Quantity = 0f;
            }

            this.FindCoin().Stock = 0f;

            this.Save();
        }

        /// <summary>
        /// Only tickets that have an IAP id are compared. Returns the first one with the given
        /// product id, or null.
        /// </summary>
        public Ticket FindTicketIAP(string iapId)
        {
            foreach (Ticket ticket in m_tickets)
            {
                if (ticket.IsIAP() && ticket.IdIAP == iapId)
                {
                    return ticket;
                }
            }

            return null;
        }

        /// <summary>
        /// The three handlers are removed again on success or on failure, so each restore call
        /// subscribes them afresh without stacking.
        /// </summary>
        public void restoreTransactions()
        {
            OpenIABEventManager.transactionRestoredEvent += OnTransactionRestored;
            OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceeded;
            OpenIABEventManager.restoreFailedEvent += OnRestoreFailed;
            OpenIAB.restoreTransactions();
        }

        /// <summary>
        /// A restored ticket is set to 1, not added to, and "unlockall" also grants everything
        /// through unlockAll. restoreTransactionSucceded is raised for every restored sku, even one
        /// that matches no ticket.
        /// </summary>
        void OnTransactionRestored(string sku)
        {
            Ticket recoverTicket = this.FindTicketIAP(sku);
            if (recoverTicket != null)
            {
                if (recoverTicket.Id == "unlockall")
                {
                    unlockAll(null);
                }
					
                recoverTicket.Quantity = 1;

                BxAds.GetInstance().OnPurchaseCompleted();
            }

            Debug.Log("Transaction restored: " + sku);
            if (restoreTransactionSucceded != null) {
                restoreTransactionSucceded();   
            }
        }

        void OnRestoreSucceeded()
        {
            Debug.Log("Transactions restored successfully");
            OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestored;
            OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceeded;
            OpenIABEventManager.restoreFailedEvent -= OnRestoreFailed;
        }

        void OnRestoreFailed(string error)
        {
            Debug.Log("Transaction restore failed: " + error);
            OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestored;
            OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceeded;
            OpenIABEventManager.restoreFailedEvent -= OnRestoreFailed;
        }

        #endregion
    }
}
