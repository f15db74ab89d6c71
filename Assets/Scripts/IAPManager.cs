/*
 * Connects the game to Unity IAP. It registers a fixed catalog of consumable product ids, starts
 * purchases by id, and turns each completed store transaction into a hand-off to StoreManager.
 * Start calls InitializePurchasing while the shared static controller is still null.
 * UnityPurchasing.Initialize later calls back OnInitialized, which stores the controller and
 * extension provider that BuyProductID and RestorePurchases need before they act. Store results
 * come back through ProcessPurchase, which matches the purchased id against the id fields, builds
 * that product's reward amounts and passes them, with the receipt and transaction id, to
 * StoreManager.Instance.CheckPurchaseReceipt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using UnityEngine.Purchasing;
using UnityEngine.Advertisements;

/// <summary>
/// Implements IStoreListener so that UnityPurchasing.Initialize can call OnInitialized,
/// OnInitializeFailed, ProcessPurchase and OnPurchaseFailed on this component. Purchasing state is
/// held in static fields, so it is shared by every IAPManager instance and survives the loss of the
/// object that started initialization.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{

    // Create const name for easy access
    // in code
    public static string kProductIDConsumable = "consumable";
    /// <summary>
    /// The parameterless BuyConsumable, BuyNonConsumable and BuySubscription pass these general
    /// identifiers, together with kProductIDConsumable above, to BuyProductID. There they are
    /// looked up by exact text in the controller's product collection, like any other id.
    /// </summary>
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription =  "subscription";


    /// <summary>
    /// Store product ids. Each string is used in two places: InitializePurchasing hands it to
    /// AddProduct, and ProcessPurchase compares incoming definition ids against it with ordinal,
    /// case-sensitive equality. The text must therefore match the id configured in the store
    /// character for character. These are mutable static fields rather than constants, so whatever
    /// value a field holds when those methods run is the one used.
    /// </summary>
    public static string product_RemovalAds_Package_01 = "removal_ads_package_01_consumable";
    public static string product_RemovalAds_Package_02 = "removal_ads_package_02_consumable";
    public static string product_RemovalAds_Package_03 = "removal_ads_package_03_consumable";
    public static string product_RemovalAds_Package_04 = "removal_ads_package_04_consumable";
    public static string product_RemovalAds_Package_05 = "removal_ads_package_05_consumable";
    /// <summary>
    /// Start package ids 01 to 05. In ProcessPurchase, 01 grants red jelly, rainbow jelly and
    /// mileage, and 02 to 05 add gold as well; none of them carries an E_ADS entry.
    /// </summary>
    public static string product_Start_Package_01 = "start_package_01_consumable";
    public static string product_Start_Package_02 = "start_package_02_consumable";
    public static string product_Start_Package_03 = "start_package_03_consumable";
    public static string product_Start_Package_04 = "start_package_04_consumable";
    public static string product_Start_Package_05 = "start_package_05_consumable";
    /// <summary>
    /// Red jelly package id. Its branch grants gold, red jelly and mileage, and no rainbow jelly.
    /// </summary>
    public static string product_RedJelly_Package = "redjelly_package_consumable";
    public static string product_Rainbow_Package_01 = "rainbow_package_01_consumable";
    public static string product_Rainbow_Package_02 = "rainbow_package_02_consumable";
    public static string product_Rainbow_Package_03 = "rainbow_package_03_consumable";
    public static string product_Rainbow_Package_04 = "rainbow_package_04_consumable";
    /// <summary>
    /// The field names say Synthesize, but the id text begins with rainbow_synthesize. When
    /// matching store-side ids, search by the string value rather than by the field name.
    /// </summary>
    public static string product_Synthesize_Package_01 = "rainbow_synthesize_01_consumable";
    public static string product_Synthesize_Package_02 = "rainbow_synthesize_02_consumable";
    public static string product_Synthesize_Package_03 = "rainbow_synthesize_03_consumable";
    public static string product_Synthesize_Package_04 = "rainbow_synthesize_04_consumable";
    public static string product_JellyPiece_Package = "jellypiece_package_consumable";
    /// <summary>
    /// Limited package ids. ProcessPurchase has its own branch for each of these nine fields, each
    /// granting a different mix of red jelly, rainbow jelly, bonus rainbow jelly, jelly pieces and
    /// mileage.
    /// </summary>
    public static string product_Limited_JellyPiece_Package = "limited_jellypiece_package_consumable";
    public static string product_Limited_Synthesize_Package = "limited_synthesize_package_consumable";
    public static string product_Limited_RedJelly_Package = "limited_redjelly_package_consumable";
    public static string product_Limited_Synthesize_small_Package = "limited_synthesize_small_package_consumable";
    public static string product_Limited_RainbowJelly_Package = "limited_rainbowjelly_package_consumable";
    public static string product_Limited_RainbowJellyBomb_Package = "limited_rainbowjelly_bomb_package_consumable";
    public static string product_Limited_RainbowJelly_small_Package = "limited_rainbowjelly_small_package_consumable";
    public static string product_Limited_JellyPeice_Bomb_Package = "limited_jellypiece_bomb_package_consumable";
    public static string product_Limited_JellyPeice_small_Package = "limited_jellypiece_small_package_consumable";


    /// <summary>
    /// Rainbow jelly charge ids 01 to 08. ProcessPurchase hands these to StoreManager under the tag
    /// "Purchase Charge" instead of "Purchase Package". Each carries a rainbow jelly amount, a
    /// bonus rainbow jelly amount and a mileage amount.
    /// </summary>
    public static string product_Rainbow_Charge_01 = "rainbow_charge_01_consumable";
    public static string product_Rainbow_Charge_02 = "rainbow_charge_02_consumable";
    public static string product_Rainbow_Charge_03 = "rainbow_charge_03_consumable";
    public static string product_Rainbow_Charge_04 = "rainbow_charge_04_consumable";
    public static string product_Rainbow_Charge_05 = "rainbow_charge_05_consumable";
    public static string product_Rainbow_Charge_06 = "rainbow_charge_06_consumable";
    public static string product_Rainbow_Charge_07 = "rainbow_charge_07_consumable";
    public static string product_Rainbow_Charge_08 = "rainbow_charge_08_consumable";

    /// <summary>
    /// Attendance product ids. Both branches add an E_ATTENDANCE entry with the value 0 next to
    /// their currency amounts. What that zero entry does is decided inside CheckPurchaseReceipt,
    /// not here.
    /// </summary>
    public static string product_Attendance_Double = "attendance_double_consumable";
    public static string product_Attendance_Double_02 = "attendance_double_02_consumable";
    


    /// <summary>
    /// Custom product ids. Unlike every other product, their branches build no item dictionary.
    /// They call the CheckPurchaseReceipt overload that takes only the id, receipt, transaction id
    /// and the tag "Purchase Custom".
    /// </summary>
    public static string product_Custom_Cook = "custom_cook_consumable";
    public static string product_Custom_BaseballPlayer = "custom_baseball_player_consumable";
    public static string product_Custom_Student = "custom_student_consumable";
    public static string product_Custom_Kindergartener = "custom_kindergartener_consumable";
    public static string product_Custom_BattleAnt = "custom_battleant_consumable";
    public static string product_Custom_Strange  = "custom_strange_consumable";
    public static string product_Custom_Machinery  = "custom_machinery_consumable";
    public static string product_Custom_BigChinAnt  = "custom_bigchinant_consumable";





    private static string kProductNameGooglePlaySubscription =  "com.unity3d.subscription.original"; 



    /// <summary>
    /// Static, so the controller outlives any single IAPManager: a later instance's Start finds it
    /// non-null and skips initialization. It stays null until OnInitialized runs, and IsInitialized
    /// reads it together with m_StoreExtensionProvider.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    /// <summary>
    /// Assigned in the same OnInitialized call as the controller. RestorePurchases fetches the
    /// Apple extension from it, which is why that method checks IsInitialized first.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    

    /// <summary>
    /// Holds the most recently awakened instance. With more than one IAPManager alive, each Awake
    /// replaces the earlier reference, while the static store references stay shared by all of
    /// them.
    /// </summary>
    public static IAPManager Instance;

    public Admob m_admob;

    /// <summary>
    /// Unity runs Awake before Start for objects present at scene load, so Instance is assigned
    /// before this component's Start begins initialization, and other scripts can reach it from
    /// their own Start.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }


    // Use this for initialization
    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Entry point for callers that hold a product id, normally one of the static id fields. It
    /// does no checking of its own: an unknown id, or a call made before OnInitialized, ends with a
    /// log message from BuyProductID and no purchase. Nothing is returned; the outcome arrives
    /// later through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void BuyConsumable(string productId)
    {
        // Buy the Consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(productId);
    }

    /// <summary>
    /// Builds the product catalog and starts asynchronous initialization. The IsInitialized guard
    /// becomes true only after OnInitialized has stored both references, so this returns early only
    /// once setup has finished. Every AddProduct call must come before UnityPurchasing.Initialize,
    /// because the builder is handed over at that point. An id left out of the builder cannot be
    /// found later by WithID in BuyProductID.
    /// </summary>
    public  void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }
        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Removal-ads packages 01 to 05. ProductType.Consumable lets the store sell the same id
        // again once the transaction is completed, and ProcessPurchase returning Complete is what
        // completes it. That is how a package can be bought repeatedly.
        builder.AddProduct(product_RemovalAds_Package_01, ProductType.Consumable);
        builder.AddProduct(product_RemovalAds_Package_02, ProductType.Consumable);
        builder.AddProduct(product_RemovalAds_Package_03, ProductType.Consumable);
        builder.AddProduct(product_RemovalAds_Package_04, ProductType.Consumable);
        builder.AddProduct(product_RemovalAds_Package_05, ProductType.Consumable);


        // Start packages 01 to 05. The order of AddProduct calls does not affect anything later,
        // because products are looked up by id.
        builder.AddProduct(product_Start_Package_01, ProductType.Consumable);
        builder.AddProduct(product_Start_Package_02, ProductType.Consumable);
        builder.AddProduct(product_Start_Package_03, ProductType.Consumable);
        builder.AddProduct(product_Start_Package_04, ProductType.Consumable);
        builder.AddProduct(product_Start_Package_05, ProductType.Consumable);


        // Single red jelly package, matched in ProcessPurchase by product_RedJelly_Package.
        builder.AddProduct(product_RedJelly_Package, ProductType.Consumable);


        // Rainbow packages 01 to 04, matched in ProcessPurchase. Their amounts do not grow with
        // the suffix: 04 grants less than 03.
        builder.AddProduct(product_Rainbow_Package_01, ProductType.Consumable);
        builder.AddProduct(product_Rainbow_Package_02, ProductType.Consumable);
        builder.AddProduct(product_Rainbow_Package_03, ProductType.Consumable);
        builder.AddProduct(product_Rainbow_Package_04, ProductType.Consumable);
       
        // Charge ids 01 to 08, registered the same way as the packages. Only ProcessPurchase tells
        // them apart, through the tag it passes to StoreManager.
        builder.AddProduct(product_Rainbow_Charge_01, ProductType.Consumable);
        builder.AddProduct(product_Rainbow_Charge_02, ProductType.Consumable);
        builder.AddProduct(product_Rainbow_Charge_03, ProductType.Consumable);
        builder.AddProduct(product_Rainbow_Charge_04, ProductType.Consumable);
        builder.AddProduct(product_Rainbow_Charge_05, ProductType.Consumable);
        builder.AddProduct(product_Rainbow_Charge_06, ProductType.Consumable);
        builder.AddProduct(product_Rainbow_Charge_07, ProductType.Consumable);
        builder.AddProduct(product_Rainbow_Charge_08, ProductType.Consumable);



        // Synthesize packages 01 to 04. Their id text begins with rainbow_synthesize, as defined
        // in the fields.
        builder.AddProduct(product_Synthesize_Package_01, ProductType.Consumable);
        builder.AddProduct(product_Synthesize_Package_02, ProductType.Consumable);
        builder.AddProduct(product_Synthesize_Package_03, ProductType.Consumable);
        builder.AddProduct(product_Synthesize_Package_04, ProductType.Consumable);

        // Jelly piece package, granting jelly pieces, gold and mileage in ProcessPurchase.
        builder.AddProduct(product_JellyPiece_Package, ProductType.Consumable);

        // Limited bomb and small packages, registered as consumables like the rest.
        builder.AddProduct(product_Limited_RainbowJellyBomb_Package, ProductType.Consumable);
        builder.AddProduct(product_Limited_RainbowJelly_small_Package, ProductType.Consumable);
        builder.AddProduct(product_Limited_JellyPeice_Bomb_Package, ProductType.Consumable);
        builder.AddProduct(product_Limited_JellyPeice_small_Package, ProductType.Consumable);

        // Attendance packages 01 and 02. Both carry the zero-valued E_ATTENDANCE entry in
        // ProcessPurchase.
        builder.AddProduct(product_Attendance_Double, ProductType.Consumable);
        builder.AddProduct(product_Attendance_Double_02, ProductType.Consumable);

        // Custom products. Registering them here is what lets BuyProductID find them. Their
        // purchases reach StoreManager without an item dictionary.
        builder.AddProduct(product_Custom_Cook, ProductType.Consumable);
        builder.AddProduct(product_Custom_BaseballPlayer, ProductType.Consumable);
        builder.AddProduct(product_Custom_Student, ProductType.Consumable);
        builder.AddProduct(product_Custom_Kindergartener, ProductType.Consumable);
        builder.AddProduct(product_Custom_BattleAnt, ProductType.Consumable);
        builder.AddProduct(product_Custom_Strange, ProductType.Consumable);
        builder.AddProduct(product_Custom_Machinery, ProductType.Consumable);
        builder.AddProduct(product_Custom_BigChinAnt, ProductType.Consumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Both references are set together in OnInitialized, so this is false before that callback and
    /// stays false after OnInitializeFailed. BuyProductID and RestorePurchases both stop at this
    /// check, so a request made too early is dropped after a log line rather than queued.
    /// </summary>
    private  bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Shortcut with a fixed general identifier. It follows the same lookup, availability check and
    /// logging path as BuyConsumable(string).
    /// </summary>
    public void BuyConsumable()
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDConsumable);
    }


    /// <summary>
    /// Same path as BuyConsumable, with kProductIDNonConsumable as the id. The product type stored
    /// in the catalog, not this method's name, decides how the store treats the purchase.
    /// </summary>
    public void BuyNonConsumable()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDNonConsumable);
    }

    /// <summary>
    /// Same path again, with kProductIDSubscription as the id. Nothing subscription-specific
    /// happens here; the result still arrives through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    public void BuySubscription()
    {
        // Buy the subscription product using its the general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDSubscription);
    }


    /// <summary>
    /// There are three outcomes, and only the last one contacts the store: not initialized; id not
    /// in the controller's product collection or not currently offered; or purchase started. WithID
    /// yields null for an id never added to the builder, and availableToPurchase is false when the
    /// store does not offer the product. For example, BuyConsumable("rainbow_charge_03_consumable")
    /// after OnInitialized finds the product, logs it and calls InitiatePurchase; the grant then
    /// happens in ProcessPurchase.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                // Logs definition.id, the cross-store id that the static fields hold.
                // OnPurchaseFailed logs the store-specific id instead.
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // Without initialization there is no extension provider to fetch the Apple extension
            // from. Returning here keeps GetExtension from being called on a null reference.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener 
    //


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Leaves both static references null, so every buy or restore call logs and returns until
    /// setup succeeds. Nothing here retries. A later explicit InitializePurchasing call, or Start
    /// on a new instance while the controller is still null, begins setup again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Dispatches on the purchased definition id through a chain of ordinal comparisons; the first
    /// equal field wins and the rest are skipped. Each recognized branch logs the id and receipt,
    /// builds a fresh reward dictionary unless the product is a custom one, and passes the field,
    /// receipt, transactionID and a tag to StoreManager.Instance.CheckPurchaseReceipt. There is one
    /// return, Complete, reached by every path including the unrecognized-id branch, so Unity IAP
    /// treats each transaction as finished once this method returns.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, product_RemovalAds_Package_01, System.StringComparison.Ordinal))
        {

            // The id and the full receipt text are logged before the hand-off, so both appear in
            // the log even if the StoreManager call throws. Every recognized branch repeats these
            // two log lines.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            // A new dictionary per branch keeps each purchase's amounts separate. Dictionary.Add
            // throws ArgumentException on a repeated key, so each ePurchaseItem may appear only
            // once per branch. Such an exception would leave ProcessPurchase before
            // CheckPurchaseReceipt and before the Complete return.
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            // E_ADS carries 0, unlike the amount entries, and all five removal-ads branches add it
            // the same way. How a zero-valued entry is applied is up to CheckPurchaseReceipt.
            items.Add(StoreManager.ePurchaseItem.E_ADS, 0);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 150);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 1089);
            // Passes the field rather than args.purchasedProduct.definition.id; the two are equal
            // here because the branch condition just compared them. Every package branch shares
            // the tag "Purchase Package", while charges and custom products use their own tags.
            StoreManager.Instance.CheckPurchaseReceipt(product_RemovalAds_Package_01, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_RemovalAds_Package_02, System.StringComparison.Ordinal))
        {

            // From package 02 onward the removal-ads branches add E_RAINBOW_JELLY, which package
            // 01 lacks. Package 01 grants only red jelly and mileage besides the E_ADS entry.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_ADS, 0);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 300);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 300);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 1815);
            StoreManager.Instance.CheckPurchaseReceipt(product_RemovalAds_Package_02, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_RemovalAds_Package_03, System.StringComparison.Ordinal))
        {

            // Same four keys as package 02. Red and rainbow jelly are equal at 700 each, with 3630
            // mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_ADS, 0);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 700);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 700);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 3630);
            StoreManager.Instance.CheckPurchaseReceipt(product_RemovalAds_Package_03, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_RemovalAds_Package_04, System.StringComparison.Ordinal))
        {

            // Package 04 follows the same shape with 1500 of each jelly and 10890 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_ADS, 0);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 1500);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 1500);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 10890);
            StoreManager.Instance.CheckPurchaseReceipt(product_RemovalAds_Package_04, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_RemovalAds_Package_05, System.StringComparison.Ordinal))
        {

            // Example: the id removal_ads_package_05_consumable fails the four earlier comparisons
            // and lands here. It produces {E_ADS: 0, E_RED_JELLY: 2800, E_RAINBOW_JELLY: 2800,
            // E_MILEAGE: 18150} under the tag "Purchase Package".
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_ADS, 0);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 2800);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 2800);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 18150);
            StoreManager.Instance.CheckPurchaseReceipt(product_RemovalAds_Package_05, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, product_Start_Package_01, System.StringComparison.Ordinal))
        {
            // Start packages carry no E_ADS entry. Package 01 gives 500 red jelly, 500 rainbow
            // jelly and 1089 mileage, and only packages 02 to 05 add E_GOLD.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 500);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 500);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 1089);
            StoreManager.Instance.CheckPurchaseReceipt(product_Start_Package_01, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Start_Package_02, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            // Gold reaches 3000000 in start package 05, the largest amount in the start packages
            // and well inside the int range the dictionary value type allows.
            items.Add(StoreManager.ePurchaseItem.E_GOLD, 100000);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 700);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 700);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 1815);
            StoreManager.Instance.CheckPurchaseReceipt(product_Start_Package_02, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Start_Package_03, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_GOLD, 300000);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 1500);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 1500);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 3630);
            StoreManager.Instance.CheckPurchaseReceipt(product_Start_Package_03, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Start_Package_04, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_GOLD, 900000);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 2100);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 2100);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 10890);
            StoreManager.Instance.CheckPurchaseReceipt(product_Start_Package_04, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Start_Package_05, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_GOLD, 3000000);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 3500);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 3500);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 18150);
            StoreManager.Instance.CheckPurchaseReceipt(product_Start_Package_05, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_RedJelly_Package, System.StringComparison.Ordinal))
        {
            // The red jelly package grants gold, red jelly and mileage, with no rainbow jelly key,
            // so a lookup of E_RAINBOW_JELLY in this dictionary finds nothing.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_GOLD, 250000);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 2100);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 3630);
            StoreManager.Instance.CheckPurchaseReceipt(product_RedJelly_Package, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Package_01, System.StringComparison.Ordinal))
        {
            // Rainbow packages use gold, rainbow jelly and mileage, with no red jelly key. Package
            // 01 mirrors the red jelly package: 250000 gold, 2100 jelly and 3630 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_GOLD, 250000);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 2100);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 3630);
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Package_01, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Package_02, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_GOLD, 900000);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 6750);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 10890);
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Package_02, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Package_03, System.StringComparison.Ordinal))
        {
            // Package 03 holds the largest rainbow amounts in this class: 3000000 gold, 24000
            // rainbow jelly and 32670 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_GOLD, 3000000);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 24000);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 32670);
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Package_03, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Package_04, System.StringComparison.Ordinal))
        {
            // The suffix does not follow size. Package 04 grants 1500000 gold, 11500 rainbow jelly
            // and 18150 mileage, less than package 03 above, so do not infer amounts from the
            // number.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_GOLD, 1500000);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 11500);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 18150);
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Package_04, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, product_Synthesize_Package_01, System.StringComparison.Ordinal))
        {
            // Each synthesize package gives equal amounts of red jelly, rainbow jelly and jelly
            // pieces: 700, 2200, 8500 and 4000 for 01 to 04. As with the rainbow packages, 04 is
            // smaller than 03.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 700);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 700);
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 700);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 3630);
            StoreManager.Instance.CheckPurchaseReceipt(product_Synthesize_Package_01, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Synthesize_Package_02, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 2200);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 2200);
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 2200);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 10890);
            StoreManager.Instance.CheckPurchaseReceipt(product_Synthesize_Package_02, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Synthesize_Package_03, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 8500);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 8500);
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 8500);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 32670);
            StoreManager.Instance.CheckPurchaseReceipt(product_Synthesize_Package_03, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Synthesize_Package_04, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 4000);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 4000);
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 4000);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 18150);
            StoreManager.Instance.CheckPurchaseReceipt(product_Synthesize_Package_04, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, product_JellyPiece_Package, System.StringComparison.Ordinal))
        {
            // Keys are added in a different order from the neighbouring branches. Dictionary does
            // not document its enumeration order, so the order of Add calls carries no meaning;
            // lookups by key are unaffected.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 2400);
            items.Add(StoreManager.ePurchaseItem.E_GOLD, 250000);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 3630);
            StoreManager.Instance.CheckPurchaseReceipt(product_JellyPiece_Package, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }


        else if (String.Equals(args.purchasedProduct.definition.id, product_Limited_JellyPiece_Package, System.StringComparison.Ordinal))
        {
            // The limited jelly piece package weights jelly pieces at 2800 against 500 each of red
            // and rainbow jelly, with 3630 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 500);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 500);
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 2800);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 3630);
            StoreManager.Instance.CheckPurchaseReceipt(product_Limited_JellyPiece_Package, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Limited_Synthesize_Package, System.StringComparison.Ordinal))
        {
            // The limited synthesize package has equal amounts of 1000 for each jelly type plus
            // 3630 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 1000);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 1000);
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 1000);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 3630);
            StoreManager.Instance.CheckPurchaseReceipt(product_Limited_Synthesize_Package, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Limited_RedJelly_Package, System.StringComparison.Ordinal))
        {
            // The limited red jelly package puts 2100 on red jelly, 500 on each of the other two,
            // and 5280 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 2100);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 500);
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 500);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 5280);
            StoreManager.Instance.CheckPurchaseReceipt(product_Limited_RedJelly_Package, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Limited_Synthesize_small_Package, System.StringComparison.Ordinal))
        {
            // The small limited synthesize package uses 400 for each jelly type and 1815 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 400);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 400);
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 400);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 1815);
            StoreManager.Instance.CheckPurchaseReceipt(product_Limited_Synthesize_small_Package, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Limited_RainbowJelly_Package, System.StringComparison.Ordinal))
        {
            // Mirror of the limited red jelly branch, with the 2100 moved to rainbow jelly and the
            // same 5280 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 500);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 2100);
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 500);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 5280);
            StoreManager.Instance.CheckPurchaseReceipt(product_Limited_RainbowJelly_Package, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, product_Limited_RainbowJellyBomb_Package, System.StringComparison.Ordinal))
        {
            // The only package branch with E_BONUS_RAINBOW_JELLY, a key otherwise used by the
            // charges. It grants 9900 rainbow jelly plus 3300 bonus and has no red jelly or jelly
            // piece entry.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 9900);
            items.Add(StoreManager.ePurchaseItem.E_BONUS_RAINBOW_JELLY, 3300);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 18150);
            StoreManager.Instance.CheckPurchaseReceipt(product_Limited_RainbowJellyBomb_Package, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Limited_RainbowJelly_small_Package, System.StringComparison.Ordinal))
        {
            // The small limited rainbow package gives 700 rainbow jelly, 200 each of red jelly and
            // jelly pieces, and 1815 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 200);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 700);
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 200);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 1815);
            StoreManager.Instance.CheckPurchaseReceipt(product_Limited_RainbowJelly_small_Package, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Limited_JellyPeice_Bomb_Package, System.StringComparison.Ordinal))
        {
            // The jelly piece bomb grants 6600 jelly pieces and 1100 rainbow jelly, without the
            // bonus key used by the rainbow bomb.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 6600);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 1100);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 18150);
            StoreManager.Instance.CheckPurchaseReceipt(product_Limited_JellyPeice_Bomb_Package, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Limited_JellyPeice_small_Package, System.StringComparison.Ordinal))
        {
            // The small limited jelly piece package gives 700 jelly pieces, 200 each of rainbow
            // and red jelly, and 1815 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 700);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 200);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 200);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 1815);
            StoreManager.Instance.CheckPurchaseReceipt(product_Limited_JellyPeice_small_Package, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Attendance_Double, System.StringComparison.Ordinal))
        {
            // E_ATTENDANCE is added with 0, like E_ADS in the removal-ads branches. Attendance 01
            // also grants 300 each of rainbow and red jelly and 3630 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_ATTENDANCE, 0);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 300);
            items.Add(StoreManager.ePurchaseItem.E_RED_JELLY, 300);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 3630);
            StoreManager.Instance.CheckPurchaseReceipt(product_Attendance_Double, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Attendance_Double_02, System.StringComparison.Ordinal))
        {
            // Attendance 02 swaps red jelly for jelly pieces, granting 900 each of rainbow jelly
            // and jelly pieces with 10890 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_ATTENDANCE, 0);
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 900);
            items.Add(StoreManager.ePurchaseItem.E_JELLY_PIECE, 900);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 10890);
            StoreManager.Instance.CheckPurchaseReceipt(product_Attendance_Double_02, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Package");
        }


        //충전 재화 패키지
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Charge_01, System.StringComparison.Ordinal))
        {

            // Every charge branch builds the same three keys, rainbow jelly, bonus rainbow jelly
            // and mileage; only the amounts differ. Charge 01 gives 100, 10 and 363.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 100);
            items.Add(StoreManager.ePurchaseItem.E_BONUS_RAINBOW_JELLY, 10);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 363);
            // The tag "Purchase Charge" is what separates charges from packages in the
            // StoreManager call, since the dictionary shape alone does not.
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Charge_01, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Charge");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Charge_02, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 300);
            items.Add(StoreManager.ePurchaseItem.E_BONUS_RAINBOW_JELLY, 60);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 1089);
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Charge_02, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Charge");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Charge_03, System.StringComparison.Ordinal))
        {

            // Example trace: rainbow_charge_03_consumable passes every package comparison without
            // a match and matches here. It sends {E_RAINBOW_JELLY: 500, E_BONUS_RAINBOW_JELLY:
            // 150, E_MILEAGE: 1815} tagged "Purchase Charge".
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 500);
            items.Add(StoreManager.ePurchaseItem.E_BONUS_RAINBOW_JELLY, 150);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 1815);
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Charge_03, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Charge");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Charge_04, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 1000);
            items.Add(StoreManager.ePurchaseItem.E_BONUS_RAINBOW_JELLY, 400);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 3630);           
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Charge_04, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Charge");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Charge_05, System.StringComparison.Ordinal))
        {

            // Charge 05 raises the bonus to half the base amount: 3000 rainbow jelly with 1500
            // bonus and 10890 mileage.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 3000);
            items.Add(StoreManager.ePurchaseItem.E_BONUS_RAINBOW_JELLY, 1500);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 10890);
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Charge_05, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Charge");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Charge_06, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 5000);
            items.Add(StoreManager.ePurchaseItem.E_BONUS_RAINBOW_JELLY, 3000);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 18150);
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Charge_06, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Charge");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Charge_07, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 7000);
            items.Add(StoreManager.ePurchaseItem.E_BONUS_RAINBOW_JELLY, 4900);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 25410);
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Charge_07, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Charge");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Rainbow_Charge_08, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            Dictionary<StoreManager.ePurchaseItem, int> items = new Dictionary<StoreManager.ePurchaseItem, int>();
            // Charge 08 is the largest charge: 9000 rainbow jelly, 7000 bonus and 32670 mileage.
            items.Add(StoreManager.ePurchaseItem.E_RAINBOW_JELLY, 9000);
            items.Add(StoreManager.ePurchaseItem.E_BONUS_RAINBOW_JELLY, 7000);
            items.Add(StoreManager.ePurchaseItem.E_MILEAGE, 32670);
            StoreManager.Instance.CheckPurchaseReceipt(product_Rainbow_Charge_08, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, items, "Purchase Charge");
        }


        //커스텀
        else if (String.Equals(args.purchasedProduct.definition.id, product_Custom_Cook, System.StringComparison.Ordinal))
        {

            // Custom products use the CheckPurchaseReceipt overload without an item dictionary, so
            // no amounts are built here. The product id passed first is the only thing that tells
            // StoreManager which custom was bought.
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            StoreManager.Instance.CheckPurchaseReceipt(product_Custom_Cook, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, "Purchase Custom");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Custom_BaseballPlayer, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            StoreManager.Instance.CheckPurchaseReceipt(product_Custom_BaseballPlayer, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, "Purchase Custom");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Custom_Student, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            StoreManager.Instance.CheckPurchaseReceipt(product_Custom_Student, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, "Purchase Custom");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Custom_Kindergartener, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            StoreManager.Instance.CheckPurchaseReceipt(product_Custom_Kindergartener, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, "Purchase Custom");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Custom_BattleAnt, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            StoreManager.Instance.CheckPurchaseReceipt(product_Custom_BattleAnt, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, "Purchase Custom");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Custom_Strange, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            StoreManager.Instance.CheckPurchaseReceipt(product_Custom_Strange, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, "Purchase Custom");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Custom_Machinery, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            StoreManager.Instance.CheckPurchaseReceipt(product_Custom_Machinery, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, "Purchase Custom");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, product_Custom_BigChinAnt, System.StringComparison.Ordinal))
        {

            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            Debug.Log("Receipt : " + args.purchasedProduct.receipt);
            StoreManager.Instance.CheckPurchaseReceipt(product_Custom_BigChinAnt, args.purchasedProduct.receipt, args.purchasedProduct.transactionID, "Purchase Custom");
        }

        // Or ... an unknown product has been purchased by this user.
        else
        {
            // Any id that matches no field ends here, including one that differs only in letter
            // case, because every comparison above is ordinal. It is logged and nothing reaches
            // StoreManager, but execution still falls through to the single Complete return below.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// Logs storeSpecificId, the id as the platform store knows it, which can differ from the
    /// definition.id values matched elsewhere. No state changes and StoreManager is not called, so
    /// a failed or user-cancelled purchase grants nothing through this class.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
