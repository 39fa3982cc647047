/*
 * Buys a ticket with real money through OpenIAB and grants it when the store reports the purchase.
 * The constructor subscribes to IAPListener's purchase-succeeded, purchase-failed and
 * billing-not-supported events, Excecute only sends the request, and the outcome arrives later
 * through those handlers. PurchaseFailed and BillingNotSupported do not check the SKU, so one such
 * report fails every transaction still subscribed.
 */
using UnityEngine;
using OnePF;

namespace Market {
	public class TransactionIAP : ITransaction {
		protected float m_quantity;
		protected Ticket m_ticket;
		private bool m_buyOnce;
		public event TransactionHandler Success;
		public event TransactionHandler Fail;
		
		public TransactionIAP (Ticket ticket, float quantity, bool buyOnce) {
			m_ticket = ticket;
			m_buyOnce = buyOnce;
			m_quantity = quantity;

			IAPListener.Instance.PurchaseSucceded += PurchaseSucceded;
			IAPListener.Instance.PurchaseFailed += PurchaseFailed;
			IAPListener.Instance.BillingNotSupported += BillingNotSupported;
		}
		
		#region ITransaction
		public float Price {
			get{ return 0.0f; }
			set{}
		}
		
		public float Quantity {
			get{ return m_quantity; }
			set{ m_quantity = value; }
		}
		
		public Ticket Ticket {
			get{ return m_ticket; }
			set{ m_ticket = value; }
		}
		
		public Currency Exchange {
			get{ return null; }
			set{}
		}
		
		public bool BuyOnce {
			get { return m_buyOnce; }
			set { m_buyOnce = value; }
		}
		
		/// <summary>
		/// Returns true as soon as the purchase request is sent, before the outcome is known. A
		/// ticket that is not IAP returns false without raising Fail and keeps its subscriptions.
		/// </summary>
		public virtual bool Excecute () {
			if (BuyOnce) {
				if (Ticket.IsBought ()) {
					if (Fail != null) {
						Fail (this);
					}
					return false;
				}
			}
			if (Ticket.IsIAP ()) {
				OpenIAB.purchaseProduct(Ticket.IdIAP, "");
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Purchases for another SKU are ignored and leave this transaction waiting. If Give fails,
		/// neither event is raised, but all three handlers are still removed.
		/// </summary>
		protected virtual void PurchaseSucceded (OnePF.Purchase obj) {
			if (obj == null || Ticket == null || obj.Sku != Ticket.IdIAP) {
				return;
			}
			if (Store.Instance.Give (Ticket, Quantity)) {
				if (Success != null) {
					Success (this);
				}
			}
			IAPListener.Instance.PurchaseSucceded -= PurchaseSucceded;
			IAPListener.Instance.PurchaseFailed -= PurchaseFailed;
			IAPListener.Instance.BillingNotSupported -= BillingNotSupported;
		}
		
		protected virtual void PurchaseFailed (int codError, string obj) {
			if (Fail != null) {
				Fail (this);
			}
			IAPListener.Instance.PurchaseSucceded -= PurchaseSucceded;
			IAPListener.Instance.PurchaseFailed -= PurchaseFailed;
			IAPListener.Instance.BillingNotSupported -= BillingNotSupported;
		}
		
		protected virtual void BillingNotSupported (string obj) {
			if (Fail != null) {
				Fail (this);
			}
			IAPListener.Instance.PurchaseSucceded -= PurchaseSucceded;
			IAPListener.Instance.PurchaseFailed -= PurchaseFailed;
			IAPListener.Instance.BillingNotSupported -= BillingNotSupported;
		}
		#endregion
	}
}
