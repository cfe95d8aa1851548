using UnityEngine;
using UnityEngine.UI;
using CALMENO;

using System;
using UnityEngine.Purchasing;

	// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
	public class Purchaser : MonoBehaviour, IStoreListener
	{
        public static Purchaser single;
		// Unity Purchasing の設定
		private static IStoreController m_StoreController;  // The Unity Purchasing system.
		private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
		private static Action<bool> restorePurchasesCallback = null;
		// Product identifiers for all products capable of being purchased. Googleにゲーム内情報を申請した物
		private static string kProductIDConsumableGem120 = "consumablegem120";
		private static string kProductIDConsumableGem360 = "consumablegem360";
		private static string kProductIDConsumableGem660 = "consumablegem660";
		private static string kProductIDConsumableGem1360 = "consumablegem1360";
		private static string kProductIDConsumableGem4200 = "consumablegem4200";
		private static string kProductIDConsumableGem7200 = "consumablegem7200";
		private static string kProductIDConsumableGem15000 = "consumablegem15000"; 

		// Google コンソールで設定した物 kProductID ~ kProductNameにしている
		private static string kProductNameGooglePlayConsumableGem120 = "gem_120";
		private static string kProductNameGooglePlayConsumableGem360 = "gem_360";
		private static string kProductNameGooglePlayConsumableGem660 = "gem_660";
		private static string kProductNameGooglePlayConsumableGem1360 = "gem_1360";
		private static string kProductNameGooglePlayConsumableGem4200 = "gem_4200";
		private static string kProductNameGooglePlayConsumableGem7200 = "gem_7200";
		private static string kProductNameGooglePlayConsumableGem15000 = "gem_15000";

        void Awake()
        {
            if (single != null)
            {
                Destroy(gameObject);
            }
            else
            {
                single = this;
                DontDestroyOnLoad(gameObject);
            }
        }

		void Start()
		{
			if(m_StoreController == null) 
				InitializePurchasing();
		}

		public void InitializePurchasing()
		{
			if (IsInitialized())
			{
				return;
			}
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			// Add all our products into the builder
			builder.AddProduct(kProductIDConsumableGem120, ProductType.Consumable, new IDs{{kProductNameGooglePlayConsumableGem120, GooglePlay.Name}});
			builder.AddProduct(kProductIDConsumableGem360, ProductType.Consumable, new IDs{{kProductNameGooglePlayConsumableGem360, GooglePlay.Name}});
			builder.AddProduct(kProductIDConsumableGem660, ProductType.Consumable, new IDs{{kProductNameGooglePlayConsumableGem660, GooglePlay.Name}});
			builder.AddProduct(kProductIDConsumableGem1360, ProductType.Consumable, new IDs{{kProductNameGooglePlayConsumableGem1360, GooglePlay.Name}});
			builder.AddProduct(kProductIDConsumableGem4200, ProductType.Consumable, new IDs{{kProductNameGooglePlayConsumableGem4200, GooglePlay.Name}});
			builder.AddProduct(kProductIDConsumableGem7200, ProductType.Consumable, new IDs{{kProductNameGooglePlayConsumableGem7200, GooglePlay.Name}});
			builder.AddProduct(kProductIDConsumableGem15000, ProductType.Consumable, new IDs{{kProductNameGooglePlayConsumableGem15000, GooglePlay.Name}});
			// Kick off the remainder of the set-up with an asynchrounous call, passing the configur ation 
			UnityPurchasing.Initialize (this, builder);
		}

		private bool IsInitialized()
		{
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		public void BuyGem120()
		{
			BuyProductID(kProductIDConsumableGem120);
		}

		public void BuyGem360()
		{
			BuyProductID(kProductIDConsumableGem360);
		}

		public void BuyGem660()
		{
			BuyProductID(kProductIDConsumableGem660);
		}

		public void BuyGem1360()
		{
			BuyProductID(kProductIDConsumableGem1360);
		}

		public void BuyGem4200()
		{
			BuyProductID(kProductIDConsumableGem4200);
		}

		public void BuyGem7200()
		{
			BuyProductID(kProductIDConsumableGem7200);
		}

		public void BuyGem15000()
		{
			BuyProductID(kProductIDConsumableGem15000);
		}

		public void BuyNonConsumable()
		{
		}

		public void BuySubscription()
		{
		}

		void BuyProductID(string productId)
		{
            try
			{
				if (IsInitialized())
				{
					Product product = m_StoreController.products.WithID(productId);
					
					if (product != null && product.availableToPurchase)
					{
						Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
						m_StoreController.InitiatePurchase(product);
					}
					else
					{
						Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
					}
				}
				else
				{
					Debug.Log("BuyProductID FAIL. Not initialized.");
				}
			}
			catch (Exception e)
			{
				Debug.Log ("BuyProductID: FAIL. Exception during purchase. " + e);
			}
		}


		public string GetProductPrice(int nNum){
			if (IsInitialized ()) {
				var product = m_StoreController.products.WithID("consumablegem"+nNum);
				return product.metadata.localizedPriceString;
			} else {
				return "Error";
			}
		}

		// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
		// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
		public void RestorePurchases()
		{
			if (!IsInitialized())
			{
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}

			if (Application.platform == RuntimePlatform.IPhonePlayer || 
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				Debug.Log("RestorePurchases started ...");

				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
				
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions((result) => {
					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
			else
			{
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			} 
		}
		
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log("OnInitialized: PASS");
			
			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;
		}
		
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		}
		
		public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
		{
			if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGem120, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				Info.save.nCash+=120;
				Info.AddBoostSet(1);
				SaveManager.Save ();
				UIMgr.GetMsg().SetMsg(BData.GetString("UI0137").Replace("[Gem]","120").Replace("[Boost]","1"));
			}else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGem360, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				Info.save.nCash+=360;
				Info.AddBoostSet(3);
				SaveManager.Save ();
				UIMgr.GetMsg().SetMsg(BData.GetString("UI0137").Replace("[Gem]","360").Replace("[Boost]","3"));
			}else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGem660, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				Info.save.nCash+=660;
				Info.AddBoostSet(5);
				SaveManager.Save ();
				UIMgr.GetMsg().SetMsg(BData.GetString("UI0137").Replace("[Gem]","660").Replace("[Boost]","5"));
			}else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGem1360, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				Info.save.nCash+=1360;
				Info.AddBoostSet(10);
				SaveManager.Save ();
				UIMgr.GetMsg().SetMsg(BData.GetString("UI0137").Replace("[Gem]","1360").Replace("[Boost]","10"));
			}else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGem4200, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				Info.save.nCash+=4200;
				Info.AddBoostSet(30);
				SaveManager.Save ();
				UIMgr.GetMsg().SetMsg(BData.GetString("UI0137").Replace("[Gem]","4200").Replace("[Boost]","30"));
			}else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGem7200, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				Info.save.nCash+=7200;
				Info.AddBoostSet(50);
				SaveManager.Save ();
				UIMgr.GetMsg().SetMsg(BData.GetString("UI0137").Replace("[Gem]","7200").Replace("[Boost]","50"));
			}else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableGem15000, StringComparison.Ordinal))
			{
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
				Info.save.nCash+=15000;
				Info.AddBoostSet(100);
				SaveManager.Save ();
				UIMgr.GetMsg().SetMsg(BData.GetString("UI0137").Replace("[Gem]","15000").Replace("[Boost]","100"));
			}else{
				Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}

			// Return a flag indicating whether this product has completely been received, or if the application needs 
			// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
			// saving purchased products to the cloud, and when that save is delayed. 
			
			if (PageMain.obj != null) {
				PageMain.obj.Refresh ();
			}

			return PurchaseProcessingResult.Complete;
		}
		
		public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
		{
			// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
			// this reason with the user to guide their troubleshooting actions.
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		}
	}
