using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Created lazily on first access. The store is initialised again with every product id asked for
/// the first time, so a product is known from the frame after it is first asked for.
/// </summary>
public class IAPManager : IStoreListener
{
	private static IAPManager _Instance = null;
	public static IAPManager Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = new IAPManager();
			}

			return _Instance;
		}
	}

	/// <summary>
	/// Raised once per processed purchase. Invoking a delegate runs the handlers it held when
	/// raised, so a handler may remove itself.
	/// </summary>
	public Action<Product> OnSuccessfulPurchase;

	private IStoreController _StoreController;
	private ConfigurationBuilder _Builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
	private List<string> _ProductIDs = new List<string>();

	/// <summary>
	/// Null for an empty id, and until the store has answered for this id.
	/// </summary>
	public Product GetProduct(string inProductID)
	{
		if (!string.IsNullOrEmpty(inProductID) && !_ProductIDs.Contains(inProductID))
		{
			_ProductIDs.Add(inProductID);
			UnityPurchasing.Initialize(this, _Builder.AddProduct(inProductID, ProductType.NonConsumable));
		}

		return _StoreController != null ? _StoreController.products.WithID(inProductID) : null;
	}

	public bool HasPurchasedProduct(string inProductID)
	{
		Product product = GetProduct(inProductID);
		return product != null && product.hasReceipt;
	}

	public void InitiatePurchase(string inProductID)
	{
		if (GetProduct(inProductID) != null)
		{
			_StoreController.InitiatePurchase(inProductID);
		}
	}

	public void OnInitialized(IStoreController inController, IExtensionProvider inExtensions)
	{
		_StoreController = inController;
	}

	public void OnInitializeFailed(InitializationFailureReason inReason)
	{
		Debug.LogWarning("IAP initialisation failed: " + inReason);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs inArgs)
	{
		if (OnSuccessfulPurchase != null)
		{
			OnSuccessfulPurchase(inArgs.purchasedProduct);
		}

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product inProduct, PurchaseFailureReason inReason)
	{
		Debug.Log("Purchase of " + inProduct.definition.id + " failed: " + inReason);
	}
}
