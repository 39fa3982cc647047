/*
 * Relays the OpenIAB billing callbacks through one shared listener object, so purchase code
 * subscribes to instance events rather than to the static OpenIAB ones. The private constructor
 * hooks eight forwarding handlers onto OpenIABEventManager, and each handler re-raises the
 * matching instance event only when it has subscribers. Create and the Instance getter both build
 * the single instance lazily. Terminate removes the same eight handlers but leaves s_instance set,
 * so a later Instance call returns that unhooked object instead of making a new one.
 */
using System;

namespace Market {
    class IAPListener {
		/// <summary>
		/// Private, so instances come only through Create or Instance, and the OpenIAB hookups
		/// happen exactly once per construction.
		/// </summary>
		private IAPListener() {
			OnePF.OpenIABEventManager.billingSupportedEvent += Billing_Supported;
            OnePF.OpenIABEventManager.billingNotSupportedEvent += Billing_NotSupported;
            OnePF.OpenIABEventManager.queryInventorySucceededEvent += Billing_QueryInventorySucceeded;
            OnePF.OpenIABEventManager.queryInventoryFailedEvent += Billing_QueryInventoryFailed;
            OnePF.OpenIABEventManager.purchaseSucceededEvent += Billing_PurchaseSucceeded;
            OnePF.OpenIABEventManager.purchaseFailedEvent += Billing_PurchaseFailed;
            OnePF.OpenIABEventManager.consumePurchaseSucceededEvent += Billing_ConsumePurchaseSucceeded;
            OnePF.OpenIABEventManager.consumePurchaseFailedEvent += Billing_ConsumePurchaseFailed;
		}

		/// <summary>
		/// Holds the one listener; it stays null until Create or Instance first runs.
		/// </summary>
		static IAPListener s_instance = null;

		public event System.Action BillingSupported;
        public event System.Action<string> BillingNotSupported;
        public event System.Action<OnePF.Inventory> QueryInventorySucceded;
        public event System.Action<string>  QueryInventoryFailed;
        public event System.Action <OnePF.Purchase>  PurchaseSucceded;
        /// <summary>
        /// Carries the store's numeric error code and its message, passed through unchanged from
        /// purchaseFailedEvent.
        /// </summary>
        public event System.Action<int, string> PurchaseFailed;
        public event System.Action<OnePF.Purchase> ConsumePurchaseSucceded;
        public event System.Action<string> ConsumePurchaseFailed;

        public static void Create() {
			if (s_instance == null) {
				s_instance = new IAPListener();
			}
		}

		/// <summary>
		/// Builds the listener on first read, so callers need not call Create first.
		/// </summary>
		public static IAPListener Instance {
			get {
				if (s_instance == null) {
					s_instance = new IAPListener();
				}
				return s_instance;
			}
		}

		/// <summary>
		/// Must mirror the constructor's eight subscriptions exactly; a handler added there but not
		/// removed here would keep firing after termination.
		/// </summary>
		public void Terminate() {
            OnePF.OpenIABEventManager.billingSupportedEvent -= Billing_Supported;
            OnePF.OpenIABEventManager.billingNotSupportedEvent -= Billing_NotSupported;
            OnePF.OpenIABEventManager.queryInventorySucceededEvent -= Billing_QueryInventorySucceeded;
            OnePF.OpenIABEventManager.queryInventoryFailedEvent -= Billing_QueryInventoryFailed;
            OnePF.OpenIABEventManager.purchaseSucceededEvent -= Billing_PurchaseSucceeded;
            OnePF.OpenIABEventManager.purchaseFailedEvent -= Billing_PurchaseFailed;
            OnePF.OpenIABEventManager.consumePurchaseSucceededEvent -= Billing_ConsumePurchaseSucceeded;
            OnePF.OpenIABEventManager.consumePurchaseFailedEvent -= Billing_ConsumePurchaseFailed;
		}

		/// <summary>
		/// Each forwarding handler checks for null because raising an event with no subscribers
		/// would throw NullReferenceException.
		/// </summary>
		void Billing_Supported () {
			if (BillingSupported != null) {
				BillingSupported();
			}
		}

		void Billing_NotSupported (string error) {
			if (BillingNotSupported != null) {
				BillingNotSupported(error);
			}
		}

		void Billing_QueryInventorySucceeded (OnePF.Inventory inventory) {
			if (QueryInventorySucceded != null) {
				QueryInventorySucceded(inventory);
			}
		}

		void Billing_QueryInventoryFailed (string error) {
			if (QueryInventoryFailed != null) {
				QueryInventoryFailed(error);
			}
		}

		void Billing_PurchaseSucceeded (OnePF.Purchase purchase) {
			if (PurchaseSucceded != null) {
				PurchaseSucceded(purchase);
			}
		}

		void Billing_PurchaseFailed (int codError, string error) {
			if (PurchaseFailed != null) {
				PurchaseFailed(codError, error);
			}
		}

		void Billing_ConsumePurchaseSucceeded (OnePF.Purchase purchase) {
			if (ConsumePurchaseSucceded != null) {
				ConsumePurchaseSucceded(purchase);
			}
		}

		void Billing_ConsumePurchaseFailed (string error) {
			if (ConsumePurchaseFailed != null) {
				ConsumePurchaseFailed(error);
			}
		}
	}
}
