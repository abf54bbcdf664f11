/*
 * Holds the product id for one store entry, which child IAPIcon and IAPPriceLabel components read
 * when their own id is empty. Buy shows the shared wait overlay, if one exists, and starts the
 * purchase through IAPStoreManager. OnPurchaseComplete is handed over as the callback and hides
 * the overlay again.
 */
using UnityEngine;
using UnityEngine.Events;

public class IAPStorePanel : MonoBehaviour
{
    public string m_productId;

    public string productId
    {
        get
        {
            return m_productId;
        }
        set
        {
            m_productId = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (m_productId.Length == 0)
        {
            Debug.LogError("IAPStorePanel does not have a productId set");
            return;
        }
    }

    public void Buy()
    {
        Debug.Log("IAPStorePanel attempting purchase");
        WaitForActionOverlay overlay = WaitForActionOverlay.Get();
        if (overlay != null)
        {
            Debug.Log("IAPStorePanel WaitForActionOverlay showing");
            overlay.ShowWaitOverlay();
        }
        IAPStoreManager.Get().BuyProduct(m_productId, OnPurchaseComplete);
    }

    /// <summary>
    /// The overlay is hidden for both a successful and a failed purchase. The result itself is only
    /// logged.
    /// </summary>
    public void OnPurchaseComplete(bool result)
    {
        Debug.Log("IAPStorePanel OnPurchaseComplete result: " + result);
        WaitForActionOverlay overlay = WaitForActionOverlay.Get();
        if (overlay != null)
        {
            Debug.Log("IAPStorePanel WaitForActionOverlay hiding");
            overlay.HideWaitOverlay();
        }
    }
}
