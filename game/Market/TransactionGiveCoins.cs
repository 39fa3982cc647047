/*
 * Holds three in-app purchase transactions: one credits coins, one is for ad removal and one
 * unlocks everything. Each overrides the success step to add its own work and then calls
 * OnPurchaseCompleted on the BxAds instance.
 */
using OnePF;
using BxLib.BxAds;
using UnityEngine;

namespace Market
{
    public class TransactionGiveCoins : TransactionIAP
    {
        private float _quantity;
        private Currency m_currency;

        /// <summary>
        /// The base gets a quantity of 1, while the coin amount is kept separately and credited on
        /// success. buyOnce is fixed to false here; the other two take it from the caller.
        /// </summary>
        public TransactionGiveCoins(Ticket ticket, Currency c, float quantity) : base(ticket, 1f, false)
        {
            m_currency = c;
            _quantity = quantity;
        }

        protected override void PurchaseSucceded(Purchase obj)
        {
            // Coins are credited before the base success step runs.
            Store.Instance.Give(m_currency, _quantity);
            base.PurchaseSucceded(obj);

            BxAds.GetInstance().OnPurchaseCompleted();
        }
    }

    public class TransactionRemoveAds : TransactionIAP
    {
        public TransactionRemoveAds(Ticket ticket, bool buyOnce) : base(ticket, 1f, buyOnce)
        {

        }

        protected override void PurchaseSucceded(Purchase obj)
        {
            base.PurchaseSucceded(obj);

            BxAds.GetInstance().OnPurchaseCompleted();
        }
    }

    public class TransactionUnlockAll : TransactionIAP
    {
        public TransactionUnlockAll(Ticket ticket, bool buyOnce) : base(ticket, 1f, buyOnce)
        {

        }

        protected override void PurchaseSucceded(Purchase obj)
        {
            base.PurchaseSucceded(obj);

            BxAds.GetInstance().OnPurchaseCompleted();
        }
    }
}
