/*
 * Registers the catalog with PaymentHelper, wires store events and initializes the store.
 * SplashController.LockLevel serves as a counter. Initialize raises it once, and either billing
 * answer lowers it again. A transaction restore holds one extra level.
 */
using UnityEngine;
using Soomla.Store;

public class PaymentStartUp : MonoBehaviour {
	/// <summary>
	/// Makes restore start and finish adjust the lock at most once each.
	/// </summary>
	private static bool restoringTransactions = false;

	private void Start()
	{
		InitItems();
	}

	public static void InitItems()
	{
		PaymentItems _myPaymentItems = new PaymentItems();
		PaymentHelper.AddItems(_myPaymentItems.GetCurrencyPacks());
		PaymentHelper.AddItems(_myPaymentItems.GetGoods());

		PaymentHelper.RegisterPaymentListener(new DummyPaymentListener(PurchaseSender.Purchase,null));
		StoreEvents.OnMarketPurchase += PaymentHelper.OnSoomlaBuy;
		StoreEvents.OnRestoreTransactionsStarted += OnTransactionRestoringStarted;
		StoreEvents.OnRestoreTransactionsFinished += OnTransactionRestoringFinished;

		// Becomes true only when billing is reported as supported.
		PaymentHelper.initialized = false;
		StoreEvents.OnBillingSupported += delegate {
			PaymentHelper.initialized = true;
			// Both branches take the restore lock; only the second asks the store to restore.
			if (SoomlaStore.TransactionsAlreadyRestored())
			{
				OnTransactionRestoringStarted();
			}
			else
			{
				SoomlaStore.RestoreTransactions();
				OnTransactionRestoringStarted();
			}
			SplashController.LockLevel--;
		};

		StoreEvents.OnBillingNotSupported += delegate {
			SplashController.LockLevel--;
		};


		try
		{
			SoomlaStore.Initialize(_myPaymentItems);

			// Raised only when Initialize does not throw, matching the decrement in the billing
			// handlers.
			SplashController.LockLevel ++;
		}
		catch (System.Exception e)
		{
			print(e.Message);
			PaymentHelper.initialized = false;
		}
	}

	private static void OnTransactionRestoringStarted()
	{
		Debug.Log("Restoring transaction start");
		if (!restoringTransactions)
		{
		 	SplashController.LockLevel ++;
			restoringTransactions = true;
		}
	}

	private static void OnTransactionRestoringFinished(bool success)
	{
		Debug.Log("Restoring transaction end : " + success);
		if (restoringTransactions)
		{
			SplashController.LockLevel --;
			restoringTransactions = false;
		}
	}

	private void OnDestroy()
	{
		// These outcomes end the purchase flow as failed; they are subscribed only when this
		// object is destroyed.
		StoreEvents.OnUnexpectedStoreError += (int a) => {
			PaymentHelper.OnPurchaseFlowEnded(false);
		};
		StoreEvents.OnMarketPurchaseCancelled += (PurchasableVirtualItem a) =>{
			PaymentHelper.OnPurchaseFlowEnded(false);
		};
		StoreEvents.OnMarketPurchaseDeferred += (a,b) =>{
			PaymentHelper.OnPurchaseFlowEnded(false);
		};
	}
}
