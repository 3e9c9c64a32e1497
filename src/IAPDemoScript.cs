/*
 * Demo screen that drives IAPAgent from UI buttons and writes each result into one text field.
 * Start creates the agent, fixes the two product ids and sends the typed user id. A query fills
 * the product list and the dropdown. Buying looks up the selected dropdown text among the
 * products, and restore consumes any restored consumable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class IAPDemoScript : MonoBehaviour
{
	public Text m_uiTextMsg;
	public InputField m_uiUserId;
	public Dropdown m_uiDropDownList;
	
	private string[] _identifiers;
	private List <IAPProduct> m_shopProducts;
	private string m_msg;
	
	// Use this for initialization
	void Start()
	{
		// The agent must exist before OnSetId below reaches IAPAgent.Instance.
		IAPAgent.CreateInstanceIfNeeded();
		_identifiers = new string[2];
		// Order matters: index 0 is the consumable. OnBuyItemClicked and onRestorePurchaseReturn
		// compare against _identifiers[0] to pick the consume path.
		_identifiers[0] = "org.evmevan.apptest.testiap01";		//consumeable
		_identifiers[1] = "org.evmevan.apptest.testiap02";		//Non Consumeable
		// Starts empty, so a buy before any query finds no match and reports a wrong selection.
		m_shopProducts = new List<IAPProduct>();
		m_msg = string.Empty;

		OnSetId();
	}
	
	#region Button Click Event
	
	public void OnSetId()
	{
		IAPAgent.Instance.setUserId(m_uiUserId.text);
		m_uiTextMsg.text = "Set User Id: " + m_uiUserId.text;
	}
	
	public void OnEmptyId()
	{
		m_uiUserId.text = string.Empty;
		IAPAgent.Instance.clearUserId();
		m_uiTextMsg.text = "empty User Id";
	}
	
	public void OnInitClicked()
	{
		m_uiTextMsg.text = string.Empty;
		IAPAgent.Instance.init(onInit);
	}
	
	public void OnQueryInventoryClicked()
	{
		m_uiTextMsg.text = string.Empty;
		IAPAgent.Instance.requestIAPProduct(_identifiers, onQueryProductReturned);
	}
	
	public void OnBuyItemClicked()
	{
		// Matches by product name, not id. If several products share the name, the first wins, and
		// before a query the empty list gives -1.
		int selectIndex = m_shopProducts.FindIndex( (IAPProduct product) => { return product.m_name == m_uiDropDownList.options[m_uiDropDownList.value].text;});
		if (selectIndex == -1)
			m_uiTextMsg.text = "Wrong Selection is Clicked";
		else if (m_shopProducts[selectIndex].m_id == _identifiers[0])
			IAPAgent.Instance.purchaseComsumableItem(m_shopProducts[selectIndex].m_id, onConsumablePurchaseReturn);
		else
			IAPAgent.Instance.purchaseNonConsumableItem(m_shopProducts[selectIndex].m_id, onNonConsumablePurchaseReturn);
		
	}
	
	public void OnRestoreClicked()
	{
		IAPAgent.Instance.restorePurchases(onRestorePurchaseReturn);
	}
	
	public void OnQuitClicked()
	{
		Application.Quit();
	}
	#endregion
	
	private void onInit(IAPCode _result, string _error)
	{
		string message = "IAP Status: " + _result.ToString();
		
		// Only an exactly empty string skips the suffix, so a null error still appends " ,
		// Message: " with nothing after it.
		if (_error != string.Empty)
			message += " , Message: " + _error;
		
		m_uiTextMsg.text = message;
	}
	
	private void onConsumablePurchaseReturn(IAPCode result, string _error, string _productId, string _trandsId, string[] _validateData)
	{
		m_msg = string.Format("onConsumablePurchaseReturn For Id: {0} Result: {1}",_productId, result.ToString());
		if (_error != string.Empty)
			m_msg += " , Message: " + _error;
		
		m_uiTextMsg.text = m_msg;
	}
	
	private void onNonConsumablePurchaseReturn(IAPCode result, string _error, string _productId, string _trandsId, string[] _validateData)
	{
		m_msg = string.Format("onNonConsumablePurchaseReturn For Id: {0} Result: {1}", _productId, result.ToString());
		if (_error != string.Empty)
			m_msg += " , Message: " + _error;
		
		m_uiTextMsg.text = m_msg;
	}
	
	private void onQueryProductReturned(IAPCode result, string _error, List<IAPProduct> _listOfProduct, List<string> _listOfOwnItems)
	{
		m_msg = "Query Result: " + result.ToString();
		if (_error != string.Empty)
			m_msg += " , Message: " + _error;
		
		if (result == IAPCode.SUCCESS && _listOfProduct != null)
		{
			if (_listOfProduct != null){
				m_shopProducts = _listOfProduct;
				m_msg += ", total Product: " + _listOfProduct.Count;
			}
			
			if (_listOfOwnItems != null)
				m_msg += ", total Own Products: " + _listOfOwnItems.Count +", Please consider to either consume the items or pass in things to player";
			
			var itemList = new List<Dropdown.OptionData>();
			
			for (int i=0; i<m_shopProducts.Count; i++)
			{
				itemList.Add(new Dropdown.OptionData(m_shopProducts[i].m_name));
			}
			
			// AddOptions appends, so each successful query adds the names again. Buying still
			// resolves through FindIndex to the first product with that name.
			m_uiDropDownList.AddOptions(itemList);
		}
		
		m_uiTextMsg.text = m_msg;
	}
	
	private void onRestorePurchaseReturn(IAPCode result, string _error, List<string> _purchases)
	{
		m_msg = "RestorePurchasesReturn Result: " + result.ToString();
		if (_error != string.Empty)
			m_msg += " , Message: " + _error;
		
		if (result == IAPCode.SUCCESS && _purchases != null)
		{
			m_msg += ", total Product: " + _purchases.Count + "\nContent: ";
		}
		
		if (_purchases !=  null)
		{
			for (int i=0; i<_purchases.Count; i++)
			{
				// Every entry, the last included, is followed by a comma, e.g. "a,b,".
				m_msg += _purchases[i] + ",";
				// A restored consumable is consumed at once. When its callback runs, it overwrites
				// m_msg and the shown text with the consume result.
				if (_purchases[i] == _identifiers[0])
					IAPAgent.Instance.consumeConsumableItems(_purchases[i], onConsumablePurchaseReturn);
			}
		}
		
		m_uiTextMsg.text = m_msg;
	}

}
