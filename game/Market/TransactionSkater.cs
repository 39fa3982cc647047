using UnityEngine;

namespace Market
{
    public class TransactionSkater : TransactionVirtual
    {
        /// <summary>
        /// Uses the skater's fixed price, and passes true where power-ups pass false.
        /// </summary>
        public TransactionSkater(TicketSkater ticket, Currency currency) : base(ticket.getPrice, 1f, ticket, currency, true)
        {

        }
    }
}
