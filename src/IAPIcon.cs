/*
 * Shows a store product's image on a UI Image when the object starts. Either inspector field may
 * be left empty. The product id then comes from the nearest IAPStorePanel above this object, and
 * the Image from this object. The sprite is then fetched from IAPStoreManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPIcon : MonoBehaviour
{
    [Header("Leave values blank to auto select (see tooltips)")]
    [Tooltip("Auto pick productId is from the a parent IAPStorePanel")]
    public string m_productId;
    [Tooltip("Auto pick iconImage is from the current object")]
    public Image m_iconImage;

    // Use this for initialization
    void Start()
    {
        // An empty id is taken from the parent panel. Without a panel Start stops here, and the
        // icon keeps whatever sprite it already had.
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

        if (m_iconImage == null && !Utility.GetRequiredComponent<Image>(gameObject, ref m_iconImage))
        {
            Debug.LogError("Unable to set IAP iconImage because component can't be found");
            return;
        }

        IAPStoreManager manager = IAPStoreManager.Get();
        m_iconImage.sprite = manager.GetProductUIImage(m_productId);
    }
}
