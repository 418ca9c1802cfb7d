/*
 * Shows the Blazer/Fj40 promotion, starts its market purchase on click, and grants the pack when a
 * payment for that item id arrives. A live purchase (OnMarketPurchase) and a recovered one (the
 * static OnRecovery) take the same path. With a woken instance, a coroutine grants gems and cars,
 * refocuses the car view, plays effects and closes the panel. With no instance, the same items are
 * granted synchronously. Either way the profile flag is then set and saved.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

[RecoveryAttribute]
public class BlazerAndFj40Promotion : Promotion, IPaymentListener
{
	/// <summary>
	/// Last instance that ran Awake; static so the static recovery path can start coroutines and
	/// close the panel.
	/// </summary>
	private static BlazerAndFj40Promotion _this;

	private void Awake()
	{
		_this = this;
		// Remembered as the origin of the gem effect shown by the coroutine.
		_gemParticlePosition = transform.position;
	}

	public override bool IsPurchased() 
	{
		return UserManager.Instance.userProfile.PromotionPack_Blazer_Fj40;
	}

	void OnEnable()
	{
		PaymentHelper.RegisterPaymentListener(this);
		// Any promotion change destroys this panel.
		PromotionManager.Instance.OnPromotionChanged += Close;
	}

	void OnDisable()
	{
		PaymentHelper.UnregisterPaymentListener(this);
		PromotionManager.Instance.OnPromotionChanged -= Close;
	}



	void OnDestroy()
	{
		// Lets the parent grid lay out its remaining entries once this one is gone.
		UIGrid _grid = GetComponentInParent<UIGrid>();
		if (_grid != null)
		{
			_grid.repositionNow = true;
		}
	}

	public void OnClick()
	{
		PaymentHelper.BuyItem(PaymentItems.PROMOTION_PACK_BLAZER_FJ40_ID);
	}

	public void Close()
	{
		Destroy(gameObject);
	}

	public string[] GetHandledIds()
	{
		return new string [] { PaymentItems.PROMOTION_PACK_BLAZER_FJ40_ID };
	}

	public void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
	{
		OnRecovery(item, payload, extra);
	}

	public static void OnRecovery(VirtualItem item, string payLoad, Dictionary<string, string> extra)
	{
		// Every registered listener may hear this event, so other item ids are ignored.
		if(item.ID != PaymentItems.PROMOTION_PACK_BLAZER_FJ40_ID)
			return;

		if (_this != null)
		{
			_this.StartCoroutine(GetAndSelectItemsRoutine());
		}
		else
		{
			GetAndSelectItems();
		}
		
		// StartCoroutine runs until the first yield, so when no car view exists the coroutine has
		// already finished and closed the panel before this flag is set.
		UserManager.Instance.userProfile.PromotionPack_Blazer_Fj40 = true;
		UserManager.Instance.SaveToFile(sendReport : false);
	}

	private static void GetAndSelectItems()
	{
		ItemMaster.GiveGem(4500);

		var _carController = new CarDataController();
		_carController.BuyCar("Fj40");
		_carController.BuyCar("Blazer");
		_carController.UnlockAllColors("Blazer");				
		_carController.BuyColor(7, "Fj40");
		_carController.SelectCar("Blazer");
	}
	public static IEnumerator GetAndSelectItemsRoutine()
	{
		ItemMaster.GiveGem(4500);

		var _carController = new CarDataController ();
		_carController.BuyCar ("Fj40");
		_carController.BuyCar ("Blazer");
		_carController.UnlockAllColors ("Blazer");				
		_carController.BuyColor (7, "Fj40");

		var _carDataView = FindObjectOfType<CarDataView>();
		if(_carDataView != null)
		{
			// Waits one frame before resetting the selection and moving the view to the Blazer.
			yield return null;
			_carDataView.SelectedCarId = string.Empty;
			_carDataView.GotoCar("Blazer");
		}

		UserManager.Instance.userProfile.PromotionPack_Blazer_Fj40 = true;
		UserManager.Instance.SaveToFile(sendReport : false);

		ShopMenu.Instance.UpdateResourceWithEffect(ResourceType.Gem, _gemParticlePosition, null);

		if(SfxHelper.Instance != null)
			SfxHelper.Instance.Play(SfxEvent.BuyItems);

		_this.Close();
	}


	/// <summary>
	/// Stays at zero until an instance's Awake stores its position.
	/// </summary>
	private static Vector3 _gemParticlePosition = Vector3.zero;
}
