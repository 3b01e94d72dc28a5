/*
 * Shows the egg and fish counts and opens the shop. Start reads both counts from StoreManager, and
 * the onValuteStateUpdate event then keeps them current. The shop button only raises the static
 * onActivateShopWindow event for other code to handle.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс UICurrencyPanel используется для отображения монет или жизней.
/// </summary>
public class UICurrencyPanel : MonoBehaviour
{
	#region Variables

	public delegate void ActivateShopWindowHandler();
	public static event ActivateShopWindowHandler onActivateShopWindow;

	[SerializeField]private Text EggsCountLable;
	[SerializeField]private Text FishesCountLable;
	[SerializeField]private Button ShopButton;
    #endregion

    #region Init

    private void Awake()
    {
        MenuManager.onInit += Init;
		// Subscribing in Awake catches updates that arrive before Start, and Start then sets both
		// labels from the current values.
		StoreManager.onValuteStateUpdate += AccountManagerOnValuteStateUpdate;
    }

	private void Start()
	{
		AccountManagerOnValuteStateUpdate(Singleton<StoreManager>.Instance.GetValuteItem(PurchaseValuteType.Eggs));
		AccountManagerOnValuteStateUpdate(Singleton<StoreManager>.Instance.GetValuteItem(PurchaseValuteType.Fish));
	}

    private void Init()
    {
		ShopButton.onClick.AddListener(()=>
			{
				Debug.Log("EggsCountLable:" + EggsCountLable.text + " FishesCountLable:" + FishesCountLable.text);
				if(onActivateShopWindow != null)
					onActivateShopWindow();


			});
    }

	/// <summary>
	/// Each update carries one currency, and types other than Eggs and Fish change neither label.
	/// </summary>
	private void AccountManagerOnValuteStateUpdate(StoreManager.AMValuteItem valute)
    {
        if(valute.ValuteType == PurchaseValuteType.Eggs)
        {
            // update eggs,
            EggsCountLable.text = valute.ValuteCounts.ToString();
        }
        else if (valute.ValuteType == PurchaseValuteType.Fish)
        {
            // update fishes.
            FishesCountLable.text = valute.ValuteCounts.ToString();
        }
    }
    #endregion

    private void OnDestroy()
    {
        MenuManager.onInit -= Init;
		StoreManager.onValuteStateUpdate -= AccountManagerOnValuteStateUpdate;
    }
}
