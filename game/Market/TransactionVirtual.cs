/*
 * Buys a ticket with an in-game currency, completing synchronously inside Excecute and raising
 * Success or Fail before returning.
 */
using UnityEngine;

namespace Market {
	public class TransactionVirtual : ITransaction {
		private float m_price;
		private float m_quantity;
		private Ticket m_ticket;
		private Currency m_currency;
		private bool m_buyOnce;
		public event TransactionHandler Success;
		public event TransactionHandler Fail;
		
		public TransactionVirtual(float price, float quantity, Ticket ticket, Currency currency, bool buyOnce) {
			m_price = price;
			m_currency = currency;
			m_quantity = quantity;
			m_ticket = ticket;
			m_buyOnce = buyOnce;
		}
		
		#region ITransaction
		public float Price {
			get{ return m_price; }
			set{ m_price = value; }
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
			get{ return m_currency; }
			set{ m_currency = value; }
		}
		
		public bool BuyOnce {
			get { return m_buyOnce; }
			set { m_buyOnce = value; }
		}
		
		/// <summary>
		/// Total cost is Price times Quantity, e.g. price 25 and quantity 3 need 75 of Exchange.
		/// Funds are checked with Enough, then the ticket is given, then the cost is taken; Give
		/// runs before Take, so a failed Take reports Fail after the ticket was already given.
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
			bool result = false;
			if (Store.Instance.Enough(Exchange, Price * Quantity)) {
				if (Store.Instance.Give (Ticket, Quantity)) {
					if (Store.Instance.Take (Exchange, Price * Quantity)) {
						if (Success != null) {
							Success (this);
						}
						result = true;
					}
				}
			}
			if (!result) {
				if (Fail != null) {
					Fail (this);
				}
				return false;
			}
			return true;
		}
		#endregion
	}
}
