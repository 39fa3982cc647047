// Stand-in for the OnePF/OpenIAB billing library's data types, written for this project; not the
// real thing. Only the members the Market code uses.
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_ONLY_PURCHASED
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT
    }

    public class Options
    {
        public OptionsVerifyMode verifyMode;
        public SearchStrategy storeSearchStrategy;
        public bool checkInventory;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class Purchase
    {
        public string Sku { get; set; }

        public Purchase() { }

        public Purchase(string sku) { Sku = sku; }

        public override string ToString() { return "Purchase(sku=" + Sku + ")"; }
    }

    public class Inventory
    {
        private readonly List<Purchase> _purchases = new List<Purchase>();

        public Inventory(params Purchase[] purchases)
        {
            if (purchases != null)
            {
                _purchases.AddRange(purchases);
            }
        }

        public List<Purchase> GetAllPurchases() { return new List<Purchase>(_purchases); }
    }
}
