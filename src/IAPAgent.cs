using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The IAP plugin's front end: sets up the store, lists products, buys, consumes and restores, and
/// answers each through the caller's callback on a later frame, as the store does.
/// </summary>
public class IAPAgent : MonoBehaviour
{
	private static IAPAgent m_instance;
	private string m_userId = string.Empty;
	private Action m_answers;

	/// <summary>Reading Instance creates the agent on first use.</summary>
	public static IAPAgent Instance
	{
		get
		{
			CreateInstanceIfNeeded();
			return m_instance;
		}
	}

	public static void CreateInstanceIfNeeded()
	{
		if (!m_instance)
		{
			m_instance = PluginAgent.GetPluginObject().AddComponent<IAPAgent>();
		}
	}

	/// <summary>The player the store records each purchase for.</summary>
	public void setUserId(string _id)
	{
		m_userId = _id;
	}

	public void clearUserId()
	{
		m_userId = string.Empty;
	}

	private void Update()
	{
		Action answers = m_answers;
		m_answers = null;
		if (answers != null)
			answers();
	}

	public void init(Action<IAPCode, string> _callback)
	{
		m_answers += () => _callback(IAPCode.SUCCESS, string.Empty);
	}

	/// <summary>
	/// Answers the products asked for (the store gives no names or prices here: the name is the id
	/// and the amount -1) and those of them the player owns and has not consumed.
	/// </summary>
	public void requestIAPProduct(string[] _ids, Action<IAPCode, string, List<IAPProduct>, List<string>> _callback)
	{
		List<IAPProduct> products = new List<IAPProduct>();
		foreach (string id in _ids)
		{
			IAPProduct product = new IAPProduct();
			product.m_id = id;
			product.m_name = id;
			product.m_currencyAmount = -1;
			products.Add(product);
		}
		m_answers += () => _callback(IAPCode.SUCCESS, string.Empty, products, Services.Store.Owned().FindAll(id => Array.IndexOf(_ids, id) >= 0));
	}

	/// <summary>A consumable is used up as soon as it is paid, so it can be bought again.</summary>
	public void purchaseComsumableItem(string _productId, Action<IAPCode, string, string, string, string[]> _callback)
	{
		purchase(_productId, true, _callback);
	}

	public void purchaseNonConsumableItem(string _productId, Action<IAPCode, string, string, string, string[]> _callback)
	{
		purchase(_productId, false, _callback);
	}

	public void consumeConsumableItems(string _productId, Action<IAPCode, string, string, string, string[]> _callback)
	{
		if (Services.Store.Consume(_productId))
			m_answers += () => _callback(IAPCode.SUCCESS, string.Empty, _productId, string.Empty, null);
		else
			m_answers += () => _callback(IAPCode.CONSUME_ERROR, "Nothing to consume", _productId, string.Empty, null);
	}

	public void restorePurchases(Action<IAPCode, string, List<string>> _callback)
	{
		m_answers += () => _callback(IAPCode.SUCCESS, string.Empty, Services.Store.Owned());
	}

	private void purchase(string _productId, bool _consume, Action<IAPCode, string, string, string, string[]> _callback)
	{
		string transactionId = Services.Store.Purchase(_productId, m_userId);
		if (transactionId == null)
		{
			m_answers += () => _callback(IAPCode.PLAYER_CANCEL, "Purchase cancelled", _productId, string.Empty, null);
			return;
		}

		if (_consume)
			Services.Store.Consume(_productId);

		m_answers += () => _callback(IAPCode.SUCCESS, string.Empty, _productId, transactionId, null);
	}
}
