using System;

/// <summary>
/// Data that holds the product id as well as whether the product 
/// is being used (owned outright).
/// </summary>
[Serializable]
public class NonConsumableProductData
{
    private string productId;
    private bool isOwned;

    public NonConsumableProductData (string productId)
    {
        this.productId = productId;
        // A new record always starts unowned; SetOwned is the only way to change that and it
        // cannot be undone.
        this.isOwned = false;
    }

    /// <summary>
    /// Sets the flag to owned = true.
    /// </summary>
    public void SetOwned()
    {
        isOwned = true;
    }

    /// <summary>
    /// Gets the product identifier.
    /// </summary>
    /// <returns>The product identifier.</returns>
    public string GetProductId()
    {
        return productId;
    }

    /// <summary>
    /// Determines whether the product is owned.
    /// </summary>
    /// <returns><c>true</c> if this instance is owned; otherwise, <c>false</c>.</returns>
    public bool IsOwned()
    {
        return isOwned;
    }
}
