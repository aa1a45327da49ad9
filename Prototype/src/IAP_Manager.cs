using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The ticket packs on sale. A purchase goes to the store's billing; a paid pack adds its tickets.
/// </summary>
public class IAP_Manager : MonoBehaviour, IStoreListener
{
    public static IAP_Manager IAPHandler;
    public string[] productIds;
    public int[] productTickets;

    StoreController controller;

    void Awake()
    {
        IAPHandler = GetComponent<IAP_Manager>();
        controller = new StoreController(productIds, this);
    }

    public Product getProduct(string id)
    {
        return controller.WithID(id);
    }

    public void BuyItem(Product product)
    {
        controller.InitiatePurchase(product);
    }

    public void ProcessPurchase(Product product)
    {
        // Mode 2 logs bought tickets.
        TicketStoreManager._instance.incrementTickets(productTickets[Array.IndexOf(productIds, product.id)], 2);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        SLUtils.showMessageBox("Purchase failed. Please try again");
    }
}
