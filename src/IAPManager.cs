/*
 * Sets up in-app purchasing for one ad-removal item and three coin packs, and applies each
 * completed purchase to PlayerPrefs. Start keeps this object alive across scenes and loads the
 * main menu. If no store controller is held yet, it registers the four products and starts the
 * purchasing service with this object as the listener. OnInitialized then stores the controller
 * and the extension provider, and the Buy methods need both before a purchase can start.
 * ProcessPurchase sets the ads flag that the menu reads and, for coin packs, adds to the
 * numbercoins total.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;


public class IAPManager : MonoBehaviour, IStoreListener
{
    public static string No_Ads = "noads";
    public static string Coin_7K = "coin7k";
    public static string Coin_15K = "coin15k";
    public static string Coin_23K = "coin23k";

    /// <summary>
    /// Set in Awake, so other scenes can reach the surviving instance. MainMenuController.RemoveAds
    /// calls through it.
    /// </summary>
    public static IAPManager Instance { set; get; }

    /// <summary>
    /// Static, so both values outlive any single instance. They stay null until OnInitialized runs.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    private void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        // The menu scene loads only after this object has been marked to survive the load, so the
        // store listener stays alive while the menu is in use.
        DontDestroyOnLoad(gameObject);
        SceneManager.LoadScene("Main_menu");
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
    public void InitializePurchasing()
    {

        // A second call after initialization has succeeded returns here without registering the
        // products again.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // The ad removal is registered as non-consumable, so the store treats it as owned once
        // bought. The coin packs are consumable and can be bought again.
        builder.AddProduct(No_Ads, ProductType.NonConsumable);
        builder.AddProduct(Coin_7K , ProductType.Consumable);
        builder.AddProduct(Coin_15K, ProductType.Consumable);
        builder.AddProduct(Coin_23K, ProductType.Consumable);




        UnityPurchasing.Initialize(this, builder);

    }

    private bool IsInitialized()
    {
        // Both values are assigned together in OnInitialized. Until that callback arrives, every
        // Buy call only logs a failure.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void Buy_NoAds()
    {
        BuyProductID(No_Ads);
    }
    public void Buy_Coin_7k()
    {
        BuyProductID(Coin_7K);
    }
    public void Buy_Coin_15k()
    {
        BuyProductID(Coin_15K);
    }
    public void Buy_Coin_23k()
    {
        BuyProductID(Coin_23K);
    }
   
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // A product the store catalog did not return, or one it marks unavailable, is logged
            // instead of purchased.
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
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Matches the product id exactly, case included, against the four ids. Every coin pack also
    /// sets the ads flag, the same as the ad-removal item.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (string.Equals(args.purchasedProduct.definition.id, No_Ads, System.StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("ads", 1);
            Debug.Log("Ads Removed !");
        }
        else if (string.Equals(args.purchasedProduct.definition.id, Coin_7K, System.StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("ads", 1);
            // Adds to the stored total, which is 0 when no total exists yet. For example, 500
            // stored coins become 7500.
            PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") + 7000);
            Debug.Log("You have bought 7k Coins + Ads Removed");

        }
        else if (string.Equals(args.purchasedProduct.definition.id, Coin_15K, System.StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("ads", 1);
            PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") + 15000);
            Debug.Log("You have bought 15k Coins + Ads Removed");

        }
        else if (string.Equals(args.purchasedProduct.definition.id, Coin_23K, System.StringComparison.Ordinal))
        {
            PlayerPrefs.SetInt("ads", 1);
            PlayerPrefs.SetInt("numbercoins", PlayerPrefs.GetInt("numbercoins") + 23000);
            Debug.Log("You have bought 23k Coins + Ads Removed");

        }

        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Complete is returned for every product, unrecognized ones included, so the store marks
        // each purchase as finished once this method returns.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
