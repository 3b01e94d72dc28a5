/*
 * Shows one store booster as a tile and lets the player select or buy it. InitFrom copies a
 * StoreManager item into the fields, picks the fish or egg price icon, sets the purchased check
 * and wires the select and purchase buttons. Selecting fades in an info panel, and the pointer
 * leaving the tile fades it out again. Purchases go through the StoreManager singleton, and the
 * check mark is switched on by the static onPurchaseStoreItem event, which is subscribed in
 * InitFrom and removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBoosterItem : MonoBehaviour,IPointerExitHandler
{

	#region Privat Variables

	/// <summary>
	/// Set from the store item and later by the purchase event; it blocks repeat purchases and
	/// drives the check mark.
	/// </summary>
	public bool _isPurchase;
	[SerializeField]private string PurchaseID = string.Empty;
    [SerializeField]private Image MainImage;
    [SerializeField]private Image SelectBorderImage;
    [SerializeField]private Sprite[] BoosterSprites;

    //buy menu
    [SerializeField][Space(10)] private PurchaseValuteType BCostType = PurchaseValuteType.Fish;
    [SerializeField]private Text BCostLable;
    [SerializeField]private Image PriceFishImage;
    [SerializeField]private Image PriceEggImage;
    [SerializeField]private Image CheckImage;
    [SerializeField]private Button SelectButton;
    [SerializeField]private Button PurchaseAlternativeButton;

    [Header("Booster Info variables")] 
    [TextArea] [SerializeField]private string InfoText;
    [SerializeField]private Text InfoLable;
	[SerializeField]private RectTransform InfoPanel;
	[SerializeField]private float InfoShowHideDuration = 1f;
	#endregion

	#region Init

	/// <summary>
	/// Meant to run once after instantiation, because each call adds another event subscription and
	/// another pair of button listeners.
	/// </summary>
	public void InitFrom(StoreManager.StoreItem item)
	{
		PurchaseID = item.Id;
		name = item.Id;
		BCostType = item.ItemPurchaseValute;

		if (item.ItemSprite != null)
		{
			MainImage.sprite = item.ItemSprite;
		}

		BCostLable.text = item.ItemCost.ToString () ;
		// An empty title keeps the InfoText serialized on the prefab.
		if (item.Tittle != string.Empty)
		{
			InfoText = item.Tittle;
		}

		_isPurchase = item.IsPurchased;
		StoreManager.onPurchaseStoreItem += StoreItemOnPurchaseStoreItem;

		UpdateBoosterParams();
		InitUI();
	}

    private void UpdatePurchaseParams()
	{
		if(CheckImage != null)
        	CheckImage.gameObject.SetActive(_isPurchase);
    }

    private void UpdateBoosterParams()
    {
        // Currency types other than Fish and Eggs match no case and leave both icons as the prefab
        // has them.
        switch (BCostType)
        {
            case PurchaseValuteType.Fish :
                PriceFishImage.gameObject.SetActive(true);
                PriceEggImage.gameObject.SetActive(false);

                break;

            case PurchaseValuteType.Eggs :

                PriceFishImage.gameObject.SetActive(false);
                PriceEggImage.gameObject.SetActive(true);

                break;
        }
    }

    private void InitUI()
    {
		UpdatePurchaseParams ();
        if (SelectButton != null)
            SelectButton.onClick.AddListener(SelectItem);

        if (PurchaseAlternativeButton != null)
            PurchaseAlternativeButton.onClick.AddListener(PurchaseItem);

        InfoLable.text = InfoText;
        InfoPanel.gameObject.SetActive(false);
    }

	private void StoreItemOnPurchaseStoreItem(StoreManager.StoreItem item)
	{
		// Every subscribed booster tile receives every purchase, so this id check makes only the
		// bought tile show its check.
		if (item.Id.Equals(PurchaseID))
		{
			_isPurchase = true;
			UpdatePurchaseParams ();
		}
	}
    #endregion

    #region Main Logic

    private void SelectItem()
    {
        // Completes every running DOTween tween, not only this tile's. A fade-out still running on
        // another tile finishes at once, and its OnComplete hides that panel before this one fades
        // in.
        DOTween.CompleteAll();

        SelectBorderImage.enabled = true;

        InfoPanel.gameObject.SetActive(true);
        InfoPanel.GetComponent<Image>().DOFade(1, InfoShowHideDuration);

        InfoLable.gameObject.SetActive(true);
        InfoLable.DOFade(1, InfoShowHideDuration);
    }

    public void OnPointerExit( PointerEventData eventData )
    {
        UnselectItem();
    }

    private void PurchaseItem()
    {
        // A purchased tile ignores the button, and an empty id only logs a warning.
        if (_isPurchase)
            return;

        if (PurchaseID.Equals(string.Empty))
        {
            Debug.LogWarning("trying purchase id = ' ' / Set item id");
            return;
        }
		Singleton<StoreManager>.Instance.PurchaseProduct(PurchaseID);
        // Refreshes the check from _isPurchase as it stands after the call; _isPurchase itself
        // only becomes true in StoreItemOnPurchaseStoreItem.
        UpdatePurchaseParams();
    }

    private void UnselectItem()
    {
        // Each fade's OnComplete deactivates its object, so the panel and label disappear only
        // after InfoShowHideDuration seconds.
        InfoPanel.GetComponent<Image>().DOFade(0, InfoShowHideDuration).OnComplete(()=> InfoPanel.gameObject.SetActive(false));
        InfoPanel.GetComponent<Image>().DOFade(0, InfoShowHideDuration).OnComplete(() => InfoPanel.gameObject.SetActive(false));
        InfoLable.DOFade(0, InfoShowHideDuration).OnComplete(() => InfoLable.gameObject.SetActive(false));
        SelectBorderImage.enabled = false;
    }
    #endregion

	private void OnDestroy()
	{
		// The event is static, so without this a destroyed tile would still be called on later
		// purchases.
		StoreManager.onPurchaseStoreItem -= StoreItemOnPurchaseStoreItem;
	}
}
