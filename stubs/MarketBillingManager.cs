// Stand-in for the Android in-app billing plugin (MarketBillingManager): it answers unpaid; only a test's own call completes a purchase.
using UnityEngine;

public class MarketBillingManager
{
	public delegate void UpgradeDelegate();

	private static readonly MarketBillingManager mInstance = new MarketBillingManager();

	public static MarketBillingManager Instance
	{
		get { return mInstance; }
	}

	// Called when a purchase is completed.
	public UpgradeDelegate Delegate;

	private GameObject mTarget;
	private string mSuccessMessage;

	private MarketBillingManager()
	{
	}

	public void IABSetUp()
	{
		Debug.Log("billing setup");
	}

	// Names the object that hears of the upgrade option: touchMessage when it is touched, successMessage when it is bought.
	public void OptionStart(GameObject target, string touchMessage, string successMessage)
	{
		mTarget = target;
		mSuccessMessage = successMessage;
	}

	// For tests only: completes the purchase that the store never completes by itself.
	public void CompletePurchaseForTest()
	{
		Debug.Log("billing purchased");
		if (Delegate != null) Delegate();
		if (mTarget != null && mSuccessMessage != null) mTarget.SendMessage(mSuccessMessage);
	}
}
