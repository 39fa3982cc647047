/*
 * Groups several transactions and runs them together, raising its own Success only after its
 * children have reported enough successes to match their count. Its Ticket, Price, Quantity,
 * Exchange and BuyOnce are fixed at null, zero or false, with ignored setters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Market {
	public class TransactionMultiple : ITransaction {
		private ITransaction[] m_transactions;
		private int m_successN;
		
		public event TransactionHandler Success;
		public event TransactionHandler Fail;
		
		public TransactionMultiple (IEnumerable<ITransaction> transactions) {
			m_successN = 0;
			SetTransactions (transactions);
		}
		
		#region ITransaction
		public float Price {
			get{ return 0.0f; }
			set{ }
		}
		
		public float Quantity {
			get{ return 0; }
			set{ }
		}
		
		public Ticket Ticket {
			get{ return null; }
			set{ }
		}
		
		public Currency Exchange {
			get{ return null; }
			set{ }
		}
		
		public bool BuyOnce {
			get { return false; }
			set { }
		}
		
		public ITransaction[] Transactions {
			get{ return m_transactions; }
			set{ SetTransactions (value); }
		}
		
		/// <summary>
		/// Counts in one pass and copies in a second, so the sequence must yield the same items
		/// both times.
		/// </summary>
		protected void SetTransactions (IEnumerable<ITransaction> transactions) {
			int count = 0;
			IEnumerator<ITransaction> enumerator = transactions.GetEnumerator ();
			while (enumerator.MoveNext()) {
				count++;
			}
			m_transactions = new ITransaction[count];
			count = 0;
			foreach (ITransaction item in transactions) {
				m_transactions[count++] = item;
			}
		}
		
		/// <summary>
		/// Subscribes to each child just before running it, so a child that reports synchronously
		/// is already heard. Every child runs even after one fails; the result is false if any
		/// returned false.
		/// </summary>
		public bool Excecute () {
			bool result = true;
			foreach(ITransaction transaction in m_transactions) {
				transaction.Success += TransactionSuccess;
				transaction.Fail += TransactionFail;
				if (!transaction.Excecute ()) {
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Raised once per failing child, so listeners may hear Fail several times.
		/// </summary>
		void TransactionFail(ITransaction transaction) {
			if (Fail != null) {
				Fail (this);
			}
		}

		/// <summary>
		/// With three children, the third success makes m_successN 3, which equals Length and
		/// raises Success. An empty group never raises Success because no child reports.
		/// </summary>
		void TransactionSuccess(ITransaction transaction) {
			m_successN++;
			if (m_successN >= m_transactions.Length) {
				if (Success != null) {
					Success (this);
				}
			}
		}
		#endregion
	}
}
