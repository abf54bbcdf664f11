using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds the store's products, each an id with its icon, price text and the inventory item and
/// amount it gives, and passes purchases to the app store.
/// </summary>
public class IAPStoreManager : MonoBehaviour
{
	[Serializable]
	public class Product
	{
		public string m_productId;
		public Sprite m_icon;
		public string m_price;
		public string m_itemName;
		public int m_amount;
	}

	public Product[] m_products;

	static IAPStoreManager s_instance;

	public static IAPStoreManager Get()
	{
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// Null for an unknown product.
	/// </summary>
	public Sprite GetProductUIImage(string productId)
	{
		Product product = FindProduct(productId);
		return product != null ? product.m_icon : null;
	}

	/// <summary>
	/// Empty for an unknown product.
	/// </summary>
	public string GetPriceString(string productId)
	{
		Product product = FindProduct(productId);
		return product != null ? product.m_price : string.Empty;
	}

	/// <summary>
	/// onComplete gets the app store's answer: true only when the product was paid for, and then
	/// the product's item has been given through InventoryManager.
	/// </summary>
	public void BuyProduct(string productId, UnityAction<bool> onComplete)
	{
		AppStore.Billing.Purchase(productId, paid =>
		{
			if (paid)
			{
				Product product = FindProduct(productId);
				InventoryManager.Get().GiveItem(product.m_itemName, product.m_amount);
			}
			onComplete(paid);
		});
	}

	Product FindProduct(string productId)
	{
		foreach (Product product in m_products)
		{
			if (product.m_productId == productId)
			{
				return product;
			}
		}
		return null;
	}
}
