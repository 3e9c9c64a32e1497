using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of the gold packs: pays a bought pack into the player's gold, saves, and shows
/// it with the purchase animation; keeps the packs bought but not yet received (the app closed
/// before they were consumed) until the store gives them.
/// </summary>
public class IAPManager : MonoBehaviour
{
	public static IAPManager instance;

	/// <summary>
	/// Gold of each pack by its number 1..5 (product goldN); 0 is no pack. Each is a multiple of
	/// ten, as the animation pays it out in ten coins.
	/// </summary>
	public static int[] playerGoldGain = { 0, 1000, 2500, 6000, 13000, 30000 };

	private const string goldProductId = "com.evmevan.caveboygo.gold";

	private List<string> m_consumables = new List<string>();

	public bool haveConsumableToConsume
	{
		get { return StillHaveConsumables(); }
	}

	private void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		// A duplicate destroyed in Awake can still reach Start in that frame.
		if (instance != this)
			return;

		IAPAgent.Instance.init(OnInit);
	}

	private void OnInit(IAPCode _result, string _error)
	{
		if (_result != IAPCode.SUCCESS)
			return;

		string[] ids = new string[playerGoldGain.Length - 1];
		for (int i = 0; i < ids.Length; i++)
		{
			ids[i] = goldProductId + (i + 1);
		}
		IAPAgent.Instance.requestIAPProduct(ids, OnProductsReturned);
	}

	private void OnProductsReturned(IAPCode _result, string _error, List<IAPProduct> _products, List<string> _owned)
	{
		if (_result == IAPCode.SUCCESS && _owned != null)
			m_consumables.AddRange(_owned);
	}

	public bool StillHaveConsumables()
	{
		return m_consumables.Count > 0;
	}

	/// <summary>Takes the next pending pack; it is paid through OnPurchaseCallback like a purchase.</summary>
	public void ConsumeConsumables()
	{
		string productId = m_consumables[0];
		m_consumables.RemoveAt(0);
		IAPAgent.Instance.consumeConsumableItems(productId, OnPurchaseCallback);
	}

	/// <summary>
	/// A paid pack adds its gold before the animation opens, since the animation counts up from the
	/// gold without it. The processing prompt, when open, closes on success, and on failure says so
	/// and can be closed.
	/// </summary>
	public void OnPurchaseCallback(IAPCode _result, string _error, string _productId, string _transactionId, string[] _validateData)
	{
		UIManager ui = UIManager.instance;
		if (_result == IAPCode.SUCCESS)
		{
			int index = int.Parse(_productId.Substring(goldProductId.Length));
			PlayerData.instance.playerGold += playerGoldGain[index];
			GameAgent.Instance.saveCloudData("Cloud_Key", SaveDataManager.Instance.SaveGame(), SaveDataManager.Instance.CloudSaveCallback);

			ui.isShowingPurchase = true;
			if (ui.havePrompt)
				ui.ClosePromptPanel();

			ui.purchaseGoldUI.SetUpPurchase(index);
			ui.purchaseGoldUI.OpenPanel();
		}
		else if (ui.havePrompt)
		{
			PromptUIPanel prompt = ui.GetUIPanel(UIPanelType.NO_INTERNET_PROMPT) as PromptUIPanel;
			prompt.SetUpAndOpen(_result == IAPCode.PLAYER_CANCEL ? "Purchase cancelled." : "Purchase failed.\nPlease try again later.", true);
		}
	}
}
