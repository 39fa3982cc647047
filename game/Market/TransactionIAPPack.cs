/*
 * Buys a bundle with real money through OpenIAB and, once the matching purchase succeeds, grants
 * the bundle ticket and runs each contained transaction. The constructor copies the items into an
 * array and subscribes to three IAPListener events. Excecute only sends the purchase request; the
 * handlers finish the transaction and unsubscribe.
 */
using UnityEngine;
using System.Collections;
using OnePF;
using System.Collections.Generic;

namespace Market {
	public class TransactionIAPPack : ITransaction {
		protected Ticket m_ticket;
		protected ITransaction[] m_items;
		private bool m_buyOnce;
		public event TransactionHandler Success;
		public event TransactionHandler Fail;
		
		/// <summary>
		/// Enumerates items twice, once to count and once to fill the array, so the sequence must
		/// yield the same elements both times; a sequence that grows between passes would overflow
		/// the array and one that shrinks would leave null slots.
		/// </summary>
		public TransactionIAPPack (Ticket ticket, IEnumerable<ITransaction> items, bool buyOnce) {
			m_ticket = ticket;
			m_buyOnce = buyOnce;

			int count = 0;
			IEnumerator<ITransaction> enumerator = items.GetEnumerator ();
			while (enumerator.MoveNext()) {
				count++;
			}
			m_items = new ITransaction[count];
			count = 0;
			foreach (ITransaction item in items) {
				m_items[count++] = item;
			}

			IAPListener.Instance.PurchaseSucceded += PurchaseSucceded;
			IAPListener.Instance.PurchaseFailed += PurchaseFailed;
			IAPListener.Instance.BillingNotSupported += BillingNotSupported;
		}
		
		#region ITransaction
		public float Price {
			get{ return 0.0f; }
			set{}
		}
		
		/// <summary>
		/// Fixed at 1, so a successful purchase gives exactly one bundle ticket; the setter is
		/// ignored.
		/// </summary>
		public float Quantity {
			get{ return 1.0f; }
			set{}
		}
		
		public Ticket Ticket {
			get{ return m_ticket; }
			set{ m_ticket = value; }
		}

		public ITransaction[] Items {
			get{ return m_items; }
		}
		
		public Currency Exchange {
			get{ return null; }
			set{}
		}
		
		public bool BuyOnce {
			get { return m_buyOnce; }
			set { m_buyOnce = value; }
		}
		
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
		/// Contained transactions run in array order and their return values are ignored, so
		/// Success is raised once the bundle ticket is given, whatever the items report through
		/// their own events.
		/// </summary>
		protected virtual void PurchaseSucceded (OnePF.Purchase obj) {
			if (obj == null || Ticket == null || obj.Sku != Ticket.IdIAP) {
				return;
			}
			if (Store.Instance.Give (Ticket, Quantity)) {
				foreach (ITransaction transaction in m_items) {
					transaction.Excecute();
				}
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
