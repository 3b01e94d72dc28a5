/*
 * Shows one costume as a tile in the locked, selected or unselected state, and keeps the tiles
 * consistent through the static OnActivateCostume event. When MenuManager.onInit fires, Init reads
 * price and purchase status from StoreManager, applies the saved selection from AccountManager and
 * sets the state. Clicking the frame selects a purchased tile, and the purchase button asks
 * StoreManager to buy. An activated tile broadcasts itself so that matching tiles unselect, and a
 * completed purchase selects the bought tile.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс UIItem используется для отображения элементов костюмов и их поведения. 
/// </summary>
[ExecuteInEditMode]
public class UICostumeItem : MonoBehaviour,IPurchaseItem
{

    public delegate void CostumeHandler(UICostumeItem item);

    /// <summary>
    /// Every live costume tile listens to this static event, so activating one tile can change the
    /// state of others.
    /// </summary>
    public static event CostumeHandler OnActivateCostume;
    #region Enums and Classes

    /// <summary>
    /// The order matters because UpdateUI uses the numeric value as the sprite index: Locked 0,
    /// Selected 1, Unselected 2.
    /// </summary>
    public enum ItemState
    {
		Locked, 
        Selected, 
        Unselected
    }

	[System.Serializable]
	public class ItemIndex
	{
		public int GroupIdex;
		public int SequenceNumber;

		public ItemIndex() { }

		public ItemIndex(int groupIdex, int sequenceNumber)
		{
			GroupIdex = groupIdex;
			SequenceNumber = sequenceNumber;
		}
	}

	[System.Serializable]
	public class SavedLoadedData
	{
		public string ID;
		public ItemIndex ItemIndexSettings;

		public SavedLoadedData(string id, ItemIndex itemIndexSettings)
		{
			ID = id;
			ItemIndexSettings = itemIndexSettings;
		}
	}

	#endregion

	#region Variables

	[SerializeField]private ItemState IState;
	public ItemIndex IndexSettings;
	[SerializeField]private string ItemID = string.Empty;
    [SerializeField]private int ItemCostCounts = 100;
	[SerializeField]private bool IsUsed;

	[SerializeField]private bool _isPurchased;

    [SerializeField][Space(10)] private Button FrameItemSelectedButton;
    [SerializeField]private Sprite[] FrameImageStateSprites;

    [SerializeField][Space(10)]private Image ItemCheckImage;

    [SerializeField][Space(10)] private Image PriceCostValuteImage;
    [SerializeField]private Sprite[] PriceCostValuteSprites;
    [SerializeField][Space(10)] private PurchaseValuteType CostValuteType = PurchaseValuteType.Fish;
    [SerializeField]private Text PriceCostLable;
    [SerializeField]private Button PurchaseMoneyButton;
    [SerializeField]private Image PurchaseGameValuteInfoImage;

	#endregion

	#region Init
	private void Awake()
	{
		MenuManager.onInit += Init;
        OnActivateCostume += OnActivateCostumeCallback;
	}

    private void OnActivateCostumeCallback(UICostumeItem item)
    {
		// Example: activating a tile with group 0 and sequence 2 unselects an unlocked tile with
		// group 1 and sequence 2. Tiles in group 0, and tiles with another sequence number, stay
		// as they are. The ID check keeps the sender out.
		if (!item.ItemID.Equals(ItemID) 
			&& item.IndexSettings.GroupIdex != IndexSettings.GroupIdex 
			&& item.IndexSettings.SequenceNumber == IndexSettings.SequenceNumber 
			&& IState != ItemState.Locked)
        {
            SetState(ItemState.Unselected);
        }
    }

    /// <summary>
    /// Метод установки состояния предмета.
    /// </summary>
    /// <param name="newState"></param>
    private void SetState(ItemState newState)
    {
        IState = newState;
        // Each state change rewrites IsUsed, so it tracks whether the tile is Selected.
        IsUsed = IState == ItemState.Selected;
        UpdateUI();
    }

    /// <summary>
    /// Метод инициализации предмета.
    /// </summary>
    private void Init()
    {
		// If the store has no product for ItemID, the serialized cost, purchase flag and currency
		// stay in place, and the purchase button gets no listener.
		var store = Singleton<StoreManager>.Instance.GetProduct(ItemID);

		if (store != null)
		{
			ItemCostCounts = store.ItemCost;
			_isPurchased = store.IsPurchased;
			CostValuteType = store.ItemPurchaseValute;
			PurchaseMoneyButton.onClick.AddListener (() => PurchaseItem (CostValuteType));
		}

		// Index 0 of PriceCostValuteSprites is used for eggs and index 1 for fish; other currency
		// types keep the current sprite.
		if (CostValuteType == PurchaseValuteType.Eggs)
		    { 
				PriceCostValuteImage.sprite = PriceCostValuteSprites[0]; 
			}
		else if (CostValuteType == PurchaseValuteType.Fish)
			{  PriceCostValuteImage.sprite = PriceCostValuteSprites[1]; }


		var selectedItems = AccountManager.Instance.GetSelectedCostumesDatas();

		// Saved selections are applied only when exactly three are stored; any other count leaves
		// IsUsed as serialized.
		if (selectedItems.Count == 3)
        {
            for (int i = 0; i < selectedItems.Count; i++)
            {
                SavedLoadedData data = selectedItems[i];
                if (data.ID.Equals(ItemID))
                {
                    // This is raised before this tile's own state is set, so matching tiles in
                    // other groups unselect now. The tile skips itself through the ID check in its
                    // own callback.
                    if (OnActivateCostume != null)
                        OnActivateCostume(this);

                    IsUsed = true;
                }
            }
        }
		
		if (_isPurchased)
        {
            if (IsUsed)
            {
                SetState(ItemState.Selected);
            }
            else
            {
                SetState(ItemState.Unselected);
            }
        }
        else
        {
            SetState(ItemState.Locked);
        }

        PriceCostLable.text = ItemCostCounts.ToString();

        UpdateUI();
		StoreManager.onPurchaseStoreItem += StoreItemOnPurchaseStoreItem;

        FrameItemSelectedButton.onClick.AddListener(TryActivateCostume);
    }

	private void TryActivateCostume()
	{
		Debug.Log ("click");
		if (_isPurchased)
        {
            SetState(ItemState.Selected);
            if (OnActivateCostume != null)
                OnActivateCostume(this);
	            Debug.Log("OnActivateCostume");
        }
    }

	private void StoreItemOnPurchaseStoreItem(StoreManager.StoreItem item)
	{
		// A completed purchase of this costume selects it at once and notifies the other tiles,
		// the same way a click on a purchased tile does.
		if (item.Id.Equals(ItemID))
		{
			_isPurchased = true;

			SetState(ItemState.Selected);
			if (OnActivateCostume != null)
				OnActivateCostume(this);

			Debug.Log("OnActivateCostume");
		}
	}

	/// <summary>
	///  Метод обновления UI предмета.
	/// </summary>
	private void UpdateUI()
	{
		// FrameImageStateSprites needs at least three entries, or this indexing throws
		// IndexOutOfRangeException.
		FrameItemSelectedButton.image.sprite = FrameImageStateSprites[(int) IState];

		if (ItemCheckImage != null)
            ItemCheckImage.gameObject.SetActive(_isPurchased);

        if (PurchaseGameValuteInfoImage != null)
            PurchaseGameValuteInfoImage.gameObject.SetActive(!_isPurchased);

        if (PurchaseMoneyButton != null)
            PurchaseMoneyButton.gameObject.SetActive(!_isPurchased);
    }

    public void PurchaseItem(PurchaseValuteType valute)
    {
		// The tile becomes purchased only when StoreManager raises onPurchaseStoreItem for this
		// ItemID.
		Singleton<StoreManager>.Instance.PurchaseProduct(ItemID);
    }

    public void RestoreItem()
    {
    }

    public SavedLoadedData GetSavedLoadedData()
	{
		// ItemIndex is a class, so the returned data shares this tile's IndexSettings instance.
		return new SavedLoadedData (ItemID, IndexSettings);
	}
	#endregion

	/// <summary>
	/// All three events are static, so leaving them subscribed would keep calling into destroyed
	/// tiles.
	/// </summary>
	private void OnDestroy()
	{
        MenuManager.onInit-= Init;
		StoreManager.onPurchaseStoreItem -= StoreItemOnPurchaseStoreItem;
		OnActivateCostume -= OnActivateCostumeCallback;
	}
}
