/*
 * Sells and records style packs through Unity IAP. Init registers a non-consumable product for
 * each key of StyleManager's pack dictionary, under the same id for both the Apple and Google
 * stores, and starts initialization with this object as the listener. OnInitialized then fills
 * productDict, which the price, title and buy lookups read. A buy click either unlocks a free pack
 * at once or starts a store purchase, guarded by m_PurchaseInProgress. Ownership is stored as a
 * PlayerPrefs int of 1 under the pack id, followed by StyleManager.UpdateData and a reload of the
 * "Style" scene.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.Purchasing.Security;
using DralaTra;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Please cooperate with Stylemanager.cs
/// </summary>
public class IAPManager : Singleton<IAPManager>, IStoreListener
{

    public delegate void OnRestoreFinish();


    /// <summary>
    /// Invoked with no arguments after a restore attempt, whether it succeeded or not.
    /// </summary>
    public OnRestoreFinish onRestoreFinishDel;

    /// <summary>
    /// Empty until OnInitialized runs. Keyed by storeSpecificId, which matches the pack key because
    /// Init gives both stores item.Key as the id.
    /// </summary>
    Dictionary<string, Product> productDict = new Dictionary<string, Product>(); 
    private IStoreController m_Controller;
    private IAppleExtensions m_AppleExtensions;
    /// <summary>
    /// Set only when InitiatePurchase is called. While it is true, further paid clicks are ignored
    /// until ProcessPurchase or OnPurchaseFailed clears it.
    /// </summary>
    private bool m_PurchaseInProgress;
    public string GetProductPrice(string packName)
    {
        if (productDict.ContainsKey(packName))
        {
            return productDict[packName].metadata.localizedPriceString;
        }

        // Returns the literal text "null", not a null reference, for an unknown pack or before
        // initialization.
        return "null";
    }

    public string GetProductTitle(string packName)
    {
        if (productDict.ContainsKey(packName))
        {
            return productDict[packName].metadata.localizedTitle;
        }
        return "null";
    }
    /// <summary>
    /// The listener uses m_AppleExtensions, which is assigned only in OnInitialized.
    /// </summary>
    public void SetRestoreButton(Button button)
    {
        if (button!=null)
        {
            // Clearing first means configuring the same button again leaves exactly one handler.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => {

                m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);

            });
        }

    }
    /// <summary>
    /// The success flag is only logged; the delegate fires either way.
    /// </summary>
    void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
        Debug.Log(success.ToString());

        if (onRestoreFinishDel != null)
        {
            onRestoreFinishDel();
        }

    }

    public void SetBuyButton(Button button,string packName)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(()=> { AfterClick(packName); });
    }

    /// <summary>
    /// For example, a pack in the free list gets PlayerPrefs[packName] = 1 and the Style scene
    /// loads with no store call. A paid pack starts a purchase only if none is running and
    /// productDict knows the name. Otherwise the click does nothing.
    /// </summary>
    public void AfterClick(string packName)
    {
        List<string> freeList = StyleManager.GetFreePackList();
        if (freeList.Contains(packName))
        {
            PlayerPrefs.SetInt(packName, 1);
            StyleManager.UpdateData();
            Debug.Log(packName + " pack is purchased!");
            SceneManager.LoadScene("Style");
        }else if (!m_PurchaseInProgress)
        {
            if (productDict.ContainsKey(packName))
            {
                m_Controller.InitiatePurchase(productDict[packName]);
                m_PurchaseInProgress = true;
            }
        }
    }

    /// <summary>
    /// Unlocks packName exactly as a free pack is unlocked, without the free-list check and without
    /// the store.
    /// </summary>
    public void SetFakeBuyButton(Button button, string packName)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
          PlayerPrefs.SetInt(packName, 1);
          StyleManager.UpdateData();
          Debug.Log(packName + " pack is purchased!");
          SceneManager.LoadScene("Style");
        });
    }

    /// <summary>
    /// The PlayerPrefs key is storeSpecificId, the same name AfterClick uses for free packs.
    /// Returning Complete tells Unity IAP that delivery is finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id + " , storeSpecificId: "+ e.purchasedProduct.definition.storeSpecificId);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);
        m_PurchaseInProgress = false;

        PlayerPrefs.SetInt(e.purchasedProduct.definition.storeSpecificId, 1);
        StyleManager.UpdateData();
        SceneManager.LoadScene("Style");

        return PurchaseProcessingResult.Complete;


    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);

        m_PurchaseInProgress = false;

    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        foreach (var item in m_Controller.products.all)
        {
            // The indexer overwrites, so a repeated id keeps the last product.
            productDict[item.definition.storeSpecificId] = item;
   
        }

        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

        // Deferred purchases only have their ids logged here.
        m_AppleExtensions.RegisterPurchaseDeferredListener((product) =>
        {
            Debug.Log(product.definition.id);
            Debug.Log(product.definition.storeSpecificId);

        });

        Debug.Log("Available items:");
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                Debug.Log(string.Join(" - ",
                    new[]
                    {
                        item.metadata.localizedTitle,
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString
                    }));
            }
        }

    }

    /// <summary>
    /// There is no retry, so productDict stays empty: prices and titles read "null" and paid clicks
    /// do nothing.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");

        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;

            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;

            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }
    }


    /// <summary>
    /// Initialization begins as soon as the object awakes.
    /// </summary>
    public void Awake()
    {
        Init();
    }
    private void Init()
    {

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        // For Google Play public key

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        var dict = StyleManager.GetPackItemDictionary();
        foreach (var item in dict)
        {

            // The identical id for both stores is what lets OnInitialized key products by
            // storeSpecificId.
            builder.AddProduct(item.Key, ProductType.NonConsumable, new IDs
        {
            {item.Key , AppleAppStore.Name },
            {item.Key , GooglePlay.Name },
        });

    
        }

        // This call is asynchronous; the outcome arrives in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
      

    }


    private void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    /// <summary>
    /// On resume (pauseStatus false), the whole catalogue is rebuilt and initialization is started
    /// again.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            Init();
        }
    }
}
