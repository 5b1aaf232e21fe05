/*
 * Wraps Google Play in-app billing behind a small state machine. IAPManager forwards each call to
 * the Android implementation created in Awake, and pumps its Update every frame. Initialize,
 * Purchase and Restore all call Connect, and the setup callbacks then branch on the current State:
 * Initialize and Restore fetch product details, while Busy starts the purchase of the stored item.
 * Owned products found after fetching are queued and sent to the server one per frame. Each
 * purchase or restore result goes to the server as a PurchaseItem message carrying the SKU,
 * original JSON and signature.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Metadata;

public class IAPManager : MonoBehaviour
{
	/// <summary>
	/// Idle accepts new requests. Busy covers a purchase waiting on billing or on the server.
	/// Restore drains the queue of owned products, and Initialize waits for setup and product
	/// details.
	/// </summary>
	public enum State
	{
		Idle,
		Busy,
		Restore,
		Initialize,
	}

	public static IAPManager Instance { get; private set; }

	private IAPurcahse purchase;
	
	void Awake()
	{
		// The object persists across scene loads, so Instance stays valid after a scene change.
		Instance = this;

		// Awake creates the Android implementation unconditionally, whatever platform the app runs
		// on.
		purchase = new Android ();

		DontDestroyOnLoad (gameObject);
	}

	public void Initialize()
	{
		purchase.Initialize ();
	}
	
	public void Clear()
	{
		purchase.Clear ();
	}
	
	public bool Purchase(Metadata.Billing item)
	{
		return purchase.Purchase (item);
	}

	public void Consume(string sku)
	{
		purchase.Consume (sku);
	}


	void Update()
	{
		// Forwarded every frame; the Android implementation does work here only while in the
		// Restore state.
		purchase.Update ();
	}

	public void Restore()
	{
		purchase.Restore ();
	}

	internal bool IsIdle ()
	{
		// True when no initialization, purchase or restore is in progress.
		return purchase.Now == State.Idle;
	}




	private interface IAPurcahse
	{
		State Now { get; }

		void Initialize();
		
		bool Purchase(Metadata.Billing metadata);
		

		void Restore ();
		void Update ();

		void Consume(string sku);
		void Clear ();
	}




	private class Android : IAPurcahse
	{
		public State Now { get; private set; }
		/// <summary>
		/// Set by Purchase and read by OnBillingConnected, once setup finishes in the Busy state.
		/// </summary>
		private Metadata.Billing buyItem;
		/// <summary>
		/// Holds the SKUs that the inventory reports as purchased; Update removes one per frame.
		/// </summary>
		private Queue<string> restoreProducts = new Queue<string>();
		/// <summary>
		/// Becomes true the first time product details arrive in the Initialize state; Clear resets
		/// it.
		/// </summary>
		public bool initialize = false;



		public virtual void Initialize ()
		{
			// Initialization starts only from Idle, and only while the flag is still false.
			if( Now != State.Idle)
				return;

			if( initialize == true)
				return;

			AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
			// Two handlers listen for the same setup-finished event; multicast delegates run them
			// in subscription order, so OnBillingConnected always sees the result first.
			AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
			AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnRestoreBillingConnected;
			AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;

			ArrayList metadatas = TableDataManager.GetMetadatas<Billing> ();

			foreach (Billing item in metadatas)
			{
				string key = item.GooglePlay;
				// Each table entry's GooglePlay key gets the _g suffix, so a key gem100 is
				// registered as gem100_g; Purchase uses the same suffix.
				AndroidInAppPurchaseManager.Client.AddProduct( key + "_g");
			}

			// The state is set before Connect, so the setup callback already sees Initialize.
			Now = State.Initialize;
			AndroidInAppPurchaseManager.Client.Connect ();
		}
		
		public virtual bool Purchase (Metadata.Billing metadata)
		{
			Debug.Log ("[Purchase AOS] State = " + Now);
			// A rejected request hides the network wait panel and returns false, which leaves the
			// state untouched.
			if( Now != State.Idle )
			{
				UIManager.Instance.Hide<UI.NetworkPreWaitPanel>();
				Debug.Log ("[Purchase AOS]  State != State.Idle ");
				return false;
			}

			if( metadata == null )
			{
				UIManager.Instance.Hide<UI.NetworkPreWaitPanel>();
				Debug.Log ("[Purchase AOS] metadata == null");
				return false;
			}

			// The purchase itself is started later, in OnBillingConnected, once setup reports
			// success while the state is Busy.
			buyItem = metadata;
			Now = State.Busy;
			AndroidInAppPurchaseManager.Client.Connect ();

			return true;
		}
		
		public virtual void Restore ()
		{
			Debug.Log ("[PURCHASE] Restore");
			// A restore starts only from Idle; otherwise the call is logged and ignored.
			if( Now != State.Idle )
			{
				Debug.Log ("[PURCHASE] Restore return");
				return;
			}

			Debug.Log ("[PURCHASE] Begin Restore");
			Now = State.Restore;
			AndroidInAppPurchaseManager.Client.Connect ();
		}
		
		public virtual void Update ()
		{
			if( Now != State.Restore )
				return;

			if( restoreProducts.Count == 0 )
			{
				return;
			}

			// Only one SKU is taken per frame, so a long queue is spread over several frames.
			string key = restoreProducts.Dequeue ();
			
			GooglePurchaseTemplate purchaseInfo = AndroidInAppPurchaseManager.Client.Inventory.GetPurchaseDetails (key);

			Debug.Log ("[PURCHASE] Restore Update");
			// A SKU without purchase details is skipped; when it was the last one queued, the
			// restore ends and the state returns to Idle.
			if( purchaseInfo == null )
			{
				if( restoreProducts.Count == 0 )
				{
					Debug.Log ("[PURCHASE] Restore Update Fail " + key );
					Now = State.Idle;
				}
				return;
			}

			Message.Module.Shop.PurchaseItem message = new Message.Module.Shop.PurchaseItem ();

			message.Market = Schema.Enums.Market.Type.GooglePlay;
			message.Infos.Add(new Message.Module.Shop.PurchaseItem.Info()
			                  {
				Key = "SKU", Value = purchaseInfo.SKU,
			});
			message.Infos.Add(new Message.Module.Shop.PurchaseItem.Info()
			                  {
				Key = "OriginalJson", Value = purchaseInfo.OriginalJson,
			});
			message.Infos.Add(new Message.Module.Shop.PurchaseItem.Info()
			                  {
				Key = "Signature", Value = purchaseInfo.Signature,
			});
			// Busy stops Update from dequeuing further SKUs until a later callback or Clear
			// changes the state again.
			Now = State.Busy;
			Galrolio.Network.Write( message, true );
		}

		public virtual void Consume(string sku)
		{
			Debug.Log ("[PURCHASE] Consume  " + sku);
			AndroidInAppPurchaseManager.Client.Consume (sku);
		}

		public virtual void Clear ()
		{
			// Resets the flag, the queue and the state, but leaves the event handlers subscribed.
			initialize = false;
			restoreProducts.Clear();
			Now = State.Idle;
		}


		void OnBillingConnected (BillingResult obj)
		{
			// A failed setup sends any state back to Idle. OnRestoreBillingConnected then runs in
			// Idle and only logs.
			if( obj.IsSuccess == false)
			{
				UIManager.Instance.Hide<UI.NetworkPreWaitPanel>();
				Now = State.Idle;
				Debug.Log ("[PURCHASE] OnBillingConnected return obj.IsSuccess == false");
				return;
			}

			if( Now == State.Restore )
			{
				Debug.Log ("[PURCHASE] OnBillingConnected return State = " + Now);
				return;
			}

			if( Now != State.Busy )
				return;

			Debug.Log ("[PURCHASE] Android - " + buyItem.Id);
			
			AndroidInAppPurchaseManager.Client.Purchase( buyItem.GooglePlay + "_g");
		}
		
		void OnProductPurchased (BillingResult obj)
		{
			// On success the receipt goes to the server and the state stays Busy;
			// OnProductConsumed later moves it on.
			if (obj.IsSuccess) 
			{
				Debug.Log ("[PURCHASE] Success");
				
				Debug.Log ("Purchase OrderId : " + obj.Purchase.OrderId);
				Debug.Log ("Purchase OriginalJson : " + obj.Purchase.OriginalJson);
				Debug.Log ("Purchase PackageName : " + obj.Purchase.PackageName);
				Debug.Log ("Purchase Signature : " + obj.Purchase.Signature);
				Debug.Log ("Purchase SKU : " + obj.Purchase.SKU);
				Debug.Log ("Purchase State : " + obj.Purchase.State);
				Debug.Log ("Purchase Time : " + obj.Purchase.Time);
				Debug.Log ("Purchase Token : <hidden>");
				Message.Module.Shop.PurchaseItem message = new Message.Module.Shop.PurchaseItem ();

				message.Market = Schema.Enums.Market.Type.GooglePlay;
				message.Infos.Add(new Message.Module.Shop.PurchaseItem.Info()
				                  {
					Key = "SKU", Value = obj.Purchase.SKU,
				});
				message.Infos.Add(new Message.Module.Shop.PurchaseItem.Info()
				                  {
					Key = "OriginalJson", Value = obj.Purchase.OriginalJson,
				});
				message.Infos.Add(new Message.Module.Shop.PurchaseItem.Info()
				                  {
					Key = "Signature", Value = obj.Purchase.Signature,
				});
				Galrolio.Network.Write( message, true );
			}
			else
			{
				Debug.Log ("[PURCHASE] Fail");
				UIManager.Instance.Hide<UI.NetworkPreWaitPanel>();

				// A failed purchase reruns initialization: the next product fetch moves the state
				// to Restore, then to Idle or into resending owned products.
				Now = State.Initialize;

				AndroidNativeUtility.ShowPreloader (string.Empty, "Loading In-App Informations");
				AndroidInAppPurchaseManager.Client.Connect ();
			}
		}
		
		void OnProductConsumed (BillingResult obj)
		{
			Debug.Log ("[PURCHASE] OnProductConsumed  " + obj.IsSuccess);
			UIManager.Instance.Hide<UI.NetworkPreWaitPanel>();

			// Whether or not consumption succeeded, the state returns to Initialize and
			// reconnects, so the owned-product list is read again afterwards.
			Now = State.Initialize;

			AndroidNativeUtility.ShowPreloader (string.Empty, "Loading In-App Informations");
			AndroidInAppPurchaseManager.Client.Connect ();
		}

		void OnRestoreBillingConnected (BillingResult obj)
		{
			if( Now != State.Restore )
			{
				// In the Initialize state this handler requests product details, and a Busy setup
				// is left to OnBillingConnected.
				if( Now == State.Initialize )
				{
					AndroidInAppPurchaseManager.Client.RetrieveProducDetails ();
				}else
				{
					Debug.Log ("[PURCHASE] OnRestoreBillingConnected return State : " + Now);
				}
				return;
			}
			
			Debug.Log ("[PURCHASE] OnRestoreBillingConnected obj.isSuccess == " + obj.IsSuccess);
			if (obj.IsSuccess) 
			{
				AndroidInAppPurchaseManager.Client.RetrieveProducDetails ();
				return;
			}

			Now = State.Idle;
		}

		void OnRetrieveProductsFinised (BillingResult obj)
		{
			restoreProducts.Clear ();

			// Finishing initialization goes straight to Restore, so products that are still owned
			// get resent to the server.
			if( Now == State.Initialize )
			{
				initialize = true;
				Now = State.Restore;
				
				AndroidNativeUtility.HidePreloader();
			}

			Debug.Log ("[PURCHASE] OnRetrieveProductsFinised");

			foreach (GoogleProductTemplate product in AndroidInAppPurchaseManager.Client.Inventory.Products )
			{
				string sku = product.SKU;
				bool isProductPurchased = AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased (sku);
				if (isProductPurchased)
				{
					Debug.Log ("[PURCHASE] Restore Enqueue " + sku);

					restoreProducts.Enqueue( sku );
				}
			}

			Debug.Log ("[PURCHASE] restoreProducts.Count = " + restoreProducts.Count);

			// With nothing owned, the state returns to Idle and new requests are accepted.
			if( restoreProducts.Count == 0 )
			{
				Now = State.Idle;
			}
		}


		public struct PurchasedItem
		{
			public string OrderId;
			public string SKU;
			public string OriginalJson;
			public string Signature;
		}
	}
}
