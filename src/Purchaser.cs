/*
 * Sets up Unity IAP with one non-consumable product, the no-ads unlock, and records its purchase
 * in PlayerPrefs. Awake publishes the instance, Start begins initialization unless a controller
 * already exists, and the store answers through the IStoreListener callbacks. OnInitialized stores
 * the controller and extensions in statics, which BuyProductID needs before it can start a
 * purchase.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser: MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so a controller obtained once stays available to later instances and scenes.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    
    public static string NO_ADS = "noads";
    
    public static Purchaser Instance { get; set; }
    
    void Awake()
    {
        Instance = this;
    }
    
    private void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
	
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(NO_ADS, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);
    }
    
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    
    public void BuyNoAds()
    {
        BuyProductID(NO_ADS);
    }
    
    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // WithID yields null for an unknown id, and a known product can still be unavailable,
            // so both cases are checked before asking the store.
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

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // These are set here and nowhere else in this class, and IsInitialized checks for exactly
        // these two values.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }
    
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }
	
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Ordinal comparison: the id must match exactly, including case.
        if (String.Equals(args.purchasedProduct.definition.id, NO_ADS, StringComparison.Ordinal))
        {
            Debug.Log("You buy no ads. Good times.");
            PlayerPrefs.SetString ("noads", "true");
        }
		else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete is returned for every product, recognized or not, so the store finalizes the
        // transaction in both cases.
        return PurchaseProcessingResult.Complete;
    }
   
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
