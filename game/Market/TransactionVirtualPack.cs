/*
 * Buys a number of bundles with an in-game currency, paying Price per bundle and unpacking each
 * bundle's contents into tickets or currencies.
 */
using UnityEngine;

namespace Market {
	public class TransactionVirtualPack : ITransaction {
		private float m_price;
		/// <summary>
		/// Stored as int, so the Quantity setter truncates, e.g. 2.9 becomes 2.
		/// </summary>
		private int m_quantity;
		private TicketPack m_ticket;
		private Currency m_currency;
		private bool m_buyOnce;
		public event TransactionHandler Success;
		public event TransactionHandler Fail;
		
		public TransactionVirtualPack(float price, int quantity, TicketPack ticket, Currency currency, bool buyOnce) {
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
			set{ m_quantity = (int)value; }
		}
		
		/// <summary>
		/// The setter casts to TicketPack, so assigning a plain Ticket throws InvalidCastException.
		/// </summary>
		public Ticket Ticket {
			get{ return m_ticket; }
			set{ m_ticket = (TicketPack)value; }
		}
		
		public Currency Exchange {
			get{ return m_currency; }
			set{ m_currency = value; }
		}
		
		public bool BuyOnce {
			get { return m_buyOnce; }
			set { m_buyOnce = value; }
		}
		
		public bool Excecute () {
			if (BuyOnce) {
				if (Ticket.IsBought ()) {
					if (Fail != null) {
						Fail (this);
					}
					return false;
				}
			}
			bool result = true;
			// Each pass buys one bundle: check funds for one Price, give the bundle ticket, give
			// every pack item, then take one Price. A failed pass marks the result false but later
			// passes still run, so with quantity 3 and funds for two, two bundles are granted and
			// Fail is raised.
			for (int i = 0; i < m_quantity; i++) {
				if (Store.Instance.Enough (Exchange, Price)) {
					if (Store.Instance.Give (Ticket, 1)) {
						foreach (PackItem packItem in m_ticket.Items) {
							// Each pack item is looked up as a ticket first, then as a currency;
							// an item matching neither is skipped without affecting the result.
							Ticket ticket = Store.Instance.FindTicket (packItem.item);
							if (ticket != null) {
								Store.Instance.Give (ticket, packItem.quantity);
							} else {
								Currency currency = Store.Instance.FindCurrency (packItem.item);
								if (currency != null) {
									Store.Instance.Give (currency, packItem.quantity);
								}
							}
						}
						if (!Store.Instance.Take (Exchange, Price)) {
							result = false;
						}
					} else {
						result = false;
					}
				} else {
					result = false;
				}
			}
			if (result) {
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
