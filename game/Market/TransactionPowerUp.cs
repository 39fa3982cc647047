using UnityEngine;

namespace Market {
    public class TransactionPowerUp : TransactionVirtual
    {
        /// <summary>
        /// The price is read once here, from the upgrade's current level.
        /// </summary>
        public TransactionPowerUp(TicketPowerUpUpgrade ticket, Currency currency) : base(ticket.Price, 1f, ticket, currency, false)
        {

        }
    }
}
