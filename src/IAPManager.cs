using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// Singleton that sets up Unity IAP for the one pack and tracks whether it is owned, falling back
/// to a saved file before the store is ready.
/// </summary>
public class IAPManager : IStoreListener
{
    public static readonly string PackId = "tricolor_pack";

    private static IAPManager instance;
    private IStoreController controller;
    private IExtensionProvider extensions;

    private List<NonConsumableProductData> ncProductDataList;

    public IAPManager()
    {
        // Only the first instance initializes purchasing; a later constructor call builds an
        // object with no product list or store setup.
        if (instance == null)
        {
            instance = this;

            ncProductDataList = LoadNonConsumableDataList();

            ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
			builder.AddProduct(PackId, ProductType.NonConsumable);
			UnityPurchasing.Initialize(this, builder);
        }
    }

    /// <summary>
    /// Returns the instance of this class.
    /// </summary>
    /// <returns>The instance.</returns>
    public static IAPManager Instance()
    {
        if (instance == null)
        {
            IAPManager iapManager = new IAPManager(); //The constructor sets up the instance if null
            return iapManager;
        }

        return instance;
    }

    /// <summary>
    /// Gets the product localized price string.
    /// </summary>
    /// <returns>The product localized price.</returns>
    public string GetProductLocalizedPriceString(string productId)
    {
        // Before initialization, or for an unknown id, this is an empty metadata, so the caller
        // must handle an empty price.
        ProductMetadata metadata = GetProductMetadata(productId);
        return metadata.localizedPriceString;
    }

    private ProductMetadata GetProductMetadata(string productId)
    {
        if (controller != null)
        {
            Product product = controller.products.WithID(productId);
            if (product == null)
            {
                return new ProductMetadata ();
            }
            return product.metadata;
        }

        return new ProductMetadata();
    }

    /// <summary>
    /// Initialization callback from Unity IAP system.
    /// </summary>
    /// <param name="controller">Controller.</param>
    /// <param name="extensions">Extensions.</param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;

        RestorePurchases();
    }

    /// <summary>
    /// Initialization failed callback from Unity IAP system.
    /// </summary>
    /// <param name="error">Error.</param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        UnityEngine.Debug.Log("Unity purchasing failed initialisation: " + error);
    }

    /// <summary>
    /// Purchase process callback from Unity IAP system.
    /// </summary>
    /// <param name="eventArgs">Event arguments.</param>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs eventArgs)
    {
        // The pack is marked owned only when the first validated receipt entry is the pack.
        string purchasedProductId = eventArgs.purchasedProduct.definition.id;

        //Validate purchase receipt
        var validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator 
            (UnityEngine.Purchasing.Security.GooglePlayTangle.Data(),
                UnityEngine.Purchasing.Security.AppleTangle.Data(),
                UnityEngine.Application.bundleIdentifier);
        try
        {
            var result = validator.Validate(eventArgs.purchasedProduct.receipt);
            if (result[0].productID.Equals(IAPManager.PackId))
            {
                UnityEngine.Debug.Log("Purchase receipt product ID is equal to pack ID!!");
                NonConsumableProductPurchased(purchasedProductId);
            }
        }
        catch (UnityEngine.Purchasing.Security.IAPSecurityException exception)
        {
            UnityEngine.Debug.Log("Invalid receipt: " + exception.Message);
        }

        //Assume complete so not to process it more than once so far
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Purchase failed callback from Unity IAP system.
    /// </summary>
    /// <param name="product">Product.</param>
    /// <param name="purchaseFailureReason">Purchase failure reason.</param>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason purchaseFailureReason)
    {
        UnityEngine.Debug.Log("Purchase failed: " + product.transactionID + " " + purchaseFailureReason);
    }

    public bool IsTricolorPackOwned()
    {
        return IsNonConsumableProductOwned (IAPManager.PackId);
    }

    /// <summary>
    /// Determines whether the specified productId is owned.
    /// </summary>
    /// <returns><c>true</c> if this instance is owned the specified productId; otherwise, <c>false</c>.</returns>
    /// <param name="productId">Product identifier.</param>
    public bool IsNonConsumableProductOwned(string productId)
    {
        // Before the store has initialized, ownership comes from the locally saved flags.
        if (controller == null)
        {
            return IsNonConsumableProductOwnedUsingFile(productId);
        }

        Product product = controller.products.WithID(productId);
        // With the store ready, ownership needs a receipt that validates and lists the product;
        // the saved flag is not consulted.
        return product.hasReceipt && IsReceiptValidForProduct(product.receipt, productId);
    }

    /// <summary>
    /// Validates the store receipt and checks that it contains the given product.
    /// </summary>
    /// <returns><c>true</c> if the receipt is valid and contains the product; otherwise, <c>false</c>.</returns>
    /// <param name="receipt">Store receipt.</param>
    /// <param name="productId">Product identifier.</param>
    private static bool IsReceiptValidForProduct(string receipt, string productId)
    {
        var validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator 
            (UnityEngine.Purchasing.Security.GooglePlayTangle.Data(),
                UnityEngine.Purchasing.Security.AppleTangle.Data(),
                UnityEngine.Application.bundleIdentifier);
        try
        {
            var result = validator.Validate(receipt);
            // Any entry in the receipt matching the product counts, not just the first one.
            foreach (var purchaseReceipt in result)
            {
                if (purchaseReceipt.productID.Equals(productId))
                {
                    return true;
                }
            }
        }
        catch (UnityEngine.Purchasing.Security.IAPSecurityException exception)
        {
            UnityEngine.Debug.Log("Invalid receipt: " + exception.Message);
        }

        return false;
    }

    /// <summary>
    /// Starts the purchasing process if everything is initialized.
    /// </summary>
    /// <param name="productId">Product identifier.</param>
    public void BeginPurchase(string productId)
    {
        // Purchases asked for before initialization are silently ignored.
        if (controller == null)
        {
            return;
        }

        controller.InitiatePurchase(productId);
    }

    #region Restore Purchases
    /// <summary>
    /// Restores the purchases from the Google Play or Apple store.
    /// </summary>
    public void RestorePurchases()
    {
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
            {
            });
    }
    #endregion

    #region File Operations
    private List<NonConsumableProductData> LoadNonConsumableDataList()
    {
        string filename = FileManager.FILENAME_NON_CONSUMABLE_DATA;
        List<NonConsumableProductData> ncpData = (List<NonConsumableProductData>)FileManager.LoadData(filename);

        //File hasn't been created yet for non consumable product data, so create it
        if (ncpData == null)
        {
            ncpData = new List<NonConsumableProductData>();
            ncpData.Add(new NonConsumableProductData(PackId));
        }

        return ncpData;
    }

    /// <summary>
    /// Called when a non-consumable product has been purchased.
    /// </summary>
    /// <param name="productId">Product identifier.</param>
    private void NonConsumableProductPurchased(string productId)
    {
        for (int i = 0; i < ncProductDataList.Count; i++)
        {
            NonConsumableProductData ncpData = ncProductDataList[i];
            // Only ids already in the list can be marked owned; an unknown id is not added, but
            // the list is still saved.
            if (ncpData.GetProductId().Equals(productId))
            {
                ncpData.SetOwned();
            }
        }

        Save();
    }

    /// <summary>
    /// Saves this instance.
    /// </summary>
    private void Save()
    {
        FileManager.SaveData(FileManager.FILENAME_NON_CONSUMABLE_DATA, ncProductDataList);
    }

    /// <summary>
    /// Determines whether the specified productId is owned using the saved file.
    /// </summary>
    /// <returns><c>true</c> if this instance is owned using file the specified productId; otherwise, <c>false</c>.</returns>
    /// <param name="productId">Product identifier.</param>
    private bool IsNonConsumableProductOwnedUsingFile(string productId)
    {
        for (int i = 0; i < ncProductDataList.Count; i++)
        {
            NonConsumableProductData ncpData = ncProductDataList[i];
            if (ncpData.GetProductId().Equals(productId))
            {
                return ncpData.IsOwned();
            }
        }

        return false;
    }
    #endregion
}
