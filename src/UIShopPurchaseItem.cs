/*
 * Shop tile for one in-app product. Init stores the product id, shows the localized price and
 * currency, looks up the matching store entry for the reward type and amount, and shows either the
 * fish or the eggs icon. Purchase clicks go to the IAP system. The completion event is subscribed
 * in Start and removed in OnDestroy, and every tile hears it, so each tile checks the product id
 * against its own ID.
 */
using System;
using NS_Systems.IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static StoreManager;

public class UIShopPurchaseItem : MonoBehaviour, IPurchaseItem
{
    [SerializeField] private string ID;

    [SerializeField] private GameObject FishIconsContainer;
    [SerializeField] private GameObject EggsIconsContainer;

    [SerializeField]  private Text PriceCostLable;
    [SerializeField] private Text PurchaseItemCountsLable;

    [SerializeField] private Button PurchaseButton;

    [SerializeField] private PurchaseValuteType ItemType = PurchaseValuteType.Fish;

    private StoreItem _storeItem;
    public bool _isCanPurchase = true;

    private void Start()
    {
        UnityIAPSystem.OnPurchaseCompletedEvent += UnityIAPSystem_OnPurchaseCompletedEvent;
    }

    private void UnityIAPSystem_OnPurchaseCompletedEvent(PurchaseEventArgs result)
    {
        // This id check stops another product's purchase from crediting this tile's reward.
        if (!result.purchasedProduct.definition.id.Equals(ID))
        {
            return;
        }

        // Without a matching store entry there is no amount to add, so the purchase credits
        // nothing here.
        if (_storeItem == null)
            return;

        Singleton<StoreManager>.Instance.AddValuteCounts(ItemType  , _storeItem.AddPurchaseAmmount);
    }

    public void Init(Product product)
    {
        ID = product.definition.id;
        
        // PurchaseItem ignores its valute argument, so any value starts the same purchase by ID.
        PurchaseButton.onClick.AddListener(()=> PurchaseItem( PurchaseValuteType.Money) );

        // For example, this gives "0.99 USD" from the localized price string and the currency
        // code.
        PriceCostLable.text = string.Format("{0} {1}", product.metadata.localizedPriceString, product.metadata.isoCurrencyCode);
        _storeItem = Singleton<StoreManager>.Instance.GetProduct(ID);

        if (_storeItem != null)
        {   
            // When no store entry matches, ItemType keeps its serialized default of Fish.
            ItemType = _storeItem.AddPurchaseType;
            PurchaseItemCountsLable.text = string.Format("{0}",_storeItem.AddPurchaseAmmount);
        }

        UpdateUI();
    }

    private void UpdateUI()
    {
        FishIconsContainer.SetActive(ItemType == PurchaseValuteType.Fish);
        EggsIconsContainer.SetActive(ItemType == PurchaseValuteType.Eggs);
    }

    public void PurchaseItem(PurchaseValuteType valute)
    {
        UnityIAPSystem.Instance.PurchaseProduct(ID);
    }

    public void RestoreItem()
    {
        
    }
    private void OnDestroy()
    {
        UnityIAPSystem.OnPurchaseCompletedEvent -= UnityIAPSystem_OnPurchaseCompletedEvent;
    }
}
