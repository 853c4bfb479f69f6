/*
 * The store screen shows the pack's localised price from the shared IAPManager, and its buttons
 * buy, restore purchases or return to the scene that opened the store.
 */
using UnityEngine;
using UnityEngine.UI;

public class Store : MonoBehaviour
{
    public Text buyButtonText;

    private static int previousSceneIndex;

    private IAPManager iapManager;

	// Use this for initialization
	void Start ()
    {
        iapManager = IAPManager.Instance();

        SetBuyButtonText();
	}
    
    private void SetBuyButtonText()
    {
        string priceString = iapManager.GetProductLocalizedPriceString(IAPManager.PackId);
        // Before the store controller exists the price comes from a default ProductMetadata, so
        // this check then keeps the button's existing label.
        if (!string.IsNullOrEmpty(priceString))
        {
            buyButtonText.text = "Buy for " + priceString;
        }
    }

    public static void SetPreviousScene(int _previousSceneIndex)
    {
        previousSceneIndex = _previousSceneIndex;
    }
    
    public void Back()
    {
        AudioManager.PlayButtonSound();

        // Only the stand editor and main menu are told they are returning from the store; any
        // other index is simply loaded.
        if (previousSceneIndex == Scenes.StandEditor)
        {
            StandEditor.SetPreviousScreen(Scenes.Store);
        }
        else if (previousSceneIndex == Scenes.MainMenu)
        {
            MainMenu.SetPreviousScreen(Scenes.Store);
        }

        Scenes.LoadScene(previousSceneIndex);
    }

    public void Buy()
    {
        AudioManager.PlayButtonSound();
        iapManager.BeginPurchase(IAPManager.PackId);
    }

    public void RestorePurchases()
    {
        AudioManager.PlayButtonSound();
        iapManager.RestorePurchases();
    }
}
