/*
 * Sets up Unity IAP for seven consumable gem packs and credits gems when a purchase completes.
 * Start calls InitializePurchasing, which registers every pack under the same ID for the Apple App
 * Store and Google Play and starts asynchronous initialization. The store answers through
 * OnInitialized, which stores the controller and extension provider, or through
 * OnInitializeFailed. BuyProductID needs that first, and its outcome arrives later in
 * ProcessPurchase or OnPurchaseFailed.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;


public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so every instance shares one initialized store and later instances skip setup.
    /// </summary>
    private static IStoreController storeController;          
    private static IExtensionProvider extensionProvider;

    /// <summary>
    /// Being const lets these serve as case labels in ProcessPurchase.
    /// </summary>
    public const string productId1 = "gems_200";
    public const string productId2 = "gems_500";
    public const string productId3 = "gems_1500";
    public const string productId4 = "gems_3500";
    public const string productId5 = "gems_8000";
    public const string productId6 = "gems_24000";
    public const string productId7 = "gems_50000";

    void Start () {
        InitializePurchasing();
    }

    bool IsInitialized() {
        return (storeController != null && extensionProvider != null);
    }

    public void InitializePurchasing()
    {
        // Once both store handles are set, repeat calls return without building a second
        // configuration.
        if (IsInitialized())
        {
            return;
        }

        var module = StandardPurchasingModule.Instance();

        var builder = ConfigurationBuilder.Instance(module);

        builder.AddProduct (productId1, ProductType.Consumable, new IDs {
            { productId1, AppleAppStore.Name },
            { productId1, GooglePlay.Name },
        });

        builder.AddProduct (productId2, ProductType.Consumable, new IDs {
            { productId2, AppleAppStore.Name },
            { productId2, GooglePlay.Name },
        });

        builder.AddProduct (productId3, ProductType.Consumable, new IDs {
            { productId3, AppleAppStore.Name },
            { productId3, GooglePlay.Name },
        });

        builder.AddProduct (productId4, ProductType.Consumable, new IDs {
            { productId4, AppleAppStore.Name },
            { productId4, GooglePlay.Name },
        });

        builder.AddProduct (productId5, ProductType.Consumable, new IDs {
            { productId5, AppleAppStore.Name },
            { productId5, GooglePlay.Name },
        });

        builder.AddProduct (productId6, ProductType.Consumable, new IDs {
            { productId6, AppleAppStore.Name },
            { productId6, GooglePlay.Name },
        });

        builder.AddProduct (productId7, ProductType.Consumable, new IDs {
            { productId7, AppleAppStore.Name },
            { productId7, GooglePlay.Name },
        });

        // Initialization is asynchronous; until OnInitialized runs, IsInitialized stays false and
        // BuyProductID only logs a failure.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = storeController.products.WithID(productId);

                // Unknown IDs and products the store marks unavailable are logged and skipped.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    
                    // InitiatePurchase returns at once; the result comes back through
                    // ProcessPurchase or OnPurchaseFailed.
                    storeController.InitiatePurchase(product);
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
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }


    public void RestorePurchase()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restoring is attempted only on iPhone and macOS players and logs a failure elsewhere.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = extensionProvider.GetExtension<IAppleExtensions>();
                 
            // The callback only logs the result; any restored product would arrive through
            // ProcessPurchase.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        Debug.Log("OnInitialized : PASS");
        
        storeController = sc;
        extensionProvider = ep;
    }


    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");

    // Each pack adds its fixed gem count, for example gems_1500 adds 1500; an ID matching no case
    // adds nothing but is still completed.
    switch (args.purchasedProduct.definition.id)
    {
            case productId1:
            {
                DataController.Instance.Gem += 200;
                break;
            }

            case productId2:
            {
                DataController.Instance.Gem += 500;
                break;
            }

            case productId3:
            {
                DataController.Instance.Gem += 1500;
                break;
            }

            case productId4:
            {
                DataController.Instance.Gem += 3500;
                break;
            }

            case productId5:
            {
                DataController.Instance.Gem += 8000;
                break;
            }

            case productId6:
            {
                DataController.Instance.Gem += 24000;
                break;
            }

            case productId7:
            {
                DataController.Instance.Gem += 50000;
                break;
            }
        }
        
        // Complete tells Unity IAP the purchase is finished, so it is not delivered again;
        // crediting needs DataController.Instance to exist when this callback runs.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
