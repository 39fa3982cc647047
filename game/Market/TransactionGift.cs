/*
 * Grants a ticket for free, skipping any currency, and raises Success or Fail synchronously before
 * returning the same outcome.
 */
using UnityEngine;

namespace Market {
	public class TransactionGift : ITransaction {
		private float m_quantity;
		private Ticket m_ticket;
		private bool m_buyOnce;
		public event TransactionHandler Success;
		public event TransactionHandler Fail;
		
		public TransactionGift(float quantity, Ticket ticket, bool buyOnce) {
			m_quantity = quantity;
			m_ticket = ticket;
			m_buyOnce = buyOnce;
		}
		
		#region ITransaction
		/// <summary>
		/// Price and Exchange are fixed at zero and null; their setters discard the value.
		/// </summary>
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
		/// If BuyOnce is set and the ticket is already bought, it fails without giving anything;
		/// otherwise the outcome depends only on Store.Instance.Give.
		/// </summary>
		public bool Excecute () {
			if (BuyOnce) {
				if (Ticket.IsBought ()) {
					if (Fail != null) {
						Fail (this);
					}
					return false;
				}
			}
			if (Store.Instance.Give (Ticket, Quantity)) {
				if (Success != null) {
					Success (this);
				}
				return true;
			}
			
			if (Fail != null) {
				Fail (this);
			}
			return false;
		}
		#endregion
	}
}
