/*
 * Shared contract for market purchases: settable price, quantity, ticket and currency, and Success
 * and Fail events that report the outcome of Excecute.
 */
namespace Market {
	public delegate void TransactionHandler (ITransaction transaction);

	public interface ITransaction {
		event TransactionHandler Success;
		event TransactionHandler Fail;

		float Price { get; set; }
		float Quantity { get; set; }
		Ticket Ticket { get; set; }
		Currency Exchange { get; set; }
		bool BuyOnce { get; set; }
		bool Excecute();
	}
}
