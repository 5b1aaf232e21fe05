/*
 * Bridges to a Java-side in-app payment manager: the two Call methods forward a payment or
 * purchase-history command with fixed app and product arguments, and CommandComplete and
 * PurchaseComplete store the returned string in one label while clearing the other.
 */
using UnityEngine;


// 원스토어 인앱 결제를 위한 매니저 스크립트
public class OneStoreIapManager : MonoBehaviour
{
	// MainScene 에서 사용되는 멤버 변수들
	private const string appId = "YOUR_ONESTORE_APP_ID";

	private AndroidJavaObject unityPlayerClass = null;
	private AndroidJavaObject currentActivity = null;
	private AndroidJavaObject onestoreIapManager = null;
	
	
	string strLabelPayment = string.Empty;
	string strLabelQuery = string.Empty;
	
	bool DEBUG_MODE = true;

	void Start()
	{
	}

	/// <summary>
	/// Disposes each Java object reference that is set, releasing the native handles an
	/// AndroidJavaObject holds.
	/// </summary>
	void Destroy()
	{
		if (unityPlayerClass != null)
			unityPlayerClass.Dispose();
		
		if (currentActivity != null)
			currentActivity.Dispose();
		
		if (onestoreIapManager != null)
			onestoreIapManager.Dispose();

	}
	
	public void CommandComplete(string strParam)
	{
		strLabelQuery = "Result of command request = " + strParam;
		strLabelPayment = string.Empty;
	}
	
	
	public void PurchaseComplete(string strParam)
	{
		strLabelPayment = "Result of payment request = " + strParam;
		strLabelQuery = string.Empty;
	}
	
	
	// MainScene 에서 사용되는 UI Button 클릭시 호출됨
	public void CallPaymentRequest()
	{
		// Nothing is sent while onestoreIapManager is null.
		if (onestoreIapManager != null)
		{
			onestoreIapManager.Call("PaymentRequest", new object[]{"YOUR_ONESTORE_APP_ID", "YOUR_PRODUCT_ID", string.Empty, string.Empty});
		}
	}


	// MainScene 에서 사용되는 UI Button 클릭시 호출됨
	public void CallCommandRequest()
	{
		if (onestoreIapManager != null)
		{
			onestoreIapManager.Call("CommandRequest", new object[]{"YOUR_ONESTORE_APP_ID", "YOUR_PRODUCT_ID", "request_purchase_history", 0});
		}
	}
}
