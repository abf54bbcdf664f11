/*
 * Writes a store product's price string into a SuperTextMesh when the object starts. An empty
 * product id is filled from the nearest parent IAPStorePanel, and a missing text reference from
 * this object. The formatted price is then fetched from IAPStoreManager.
 */
using UnityEngine;

public class IAPPriceLabel : MonoBehaviour
{
	[Header ("Leave values blank to auto select (see tooltips)")]
    [Tooltip("Auto pick productId is from the a parent IAPStorePanel")]
    public string m_productId;
    [Tooltip("Auto pick text is from the current object")]
    public SuperTextMesh m_priceText;

    // Use this for initialization
    void Start()
    {
        if (m_productId.Length == 0)
        {
            IAPStorePanel panel = GetComponentInParent<IAPStorePanel>();
            if (panel == null)
            {
                Debug.LogError("Unable to set IAP price because an productId is not set and parent does not have an IAPStorePanel");
                return;
            }
            m_productId = panel.productId;
        }

        // The lookup only runs when no text was assigned in the inspector. If it fails, the label
        // is left with its existing text.
        if (m_priceText == null && !Utility.GetRequiredComponent<SuperTextMesh>(gameObject, ref m_priceText))
        {
            Debug.LogError("Unable to set IAP price because a m_priceText object can't be found");
            return;
        }

        IAPStoreManager manager = IAPStoreManager.Get();
        m_priceText.Text = manager.GetPriceString(m_productId);
    }
}
