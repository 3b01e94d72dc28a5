using System.Collections.Generic;
using NS_Systems.IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Top-up shop shown from the save-me window, listing only store products whose id contains "fish".
/// </summary>
public class UISaveMeShop : MonoBehaviour
{

    public UIShopPurchaseItem PurchaseItemPrefab;
    public RectTransform ShopContent;
    public Text LabelMessege;

    private string _labelTemplate;

    private void OnEnable()
    {
        // Pauses the game while this shop is open.
        Time.timeScale = 0;

         // LabelMessege.text as set in the scene is the format template ({0} is the fish still
         // needed, e.g. cost 10 with 4 fish held shows 6); it is kept at the first open, so each
         // open shows the current shortfall.
         if (_labelTemplate == null)
             _labelTemplate = LabelMessege.text;
         LabelMessege.text =string.Format(   _labelTemplate, UISaveMeWindow.Instance.CostFishAmmount - Singleton<StoreManager>.Instance.GameValute.Find(n => n.ValuteType == PurchaseValuteType.Fish).ValuteCounts );
    }

    void Start ()
    {
		GenerateShopItems();
    }

    private void GenerateShopItems()
    {
        IEnumerable<Product> items = UnityIAPSystem.Instance.GetProducts();

        if (items == null)
        {
            Debug.LogWarning("NO FIND PRODUCTS");
            return;
        }

        Debug.LogWarning("before product count:");

         foreach (Product i in items)
        {

            // Case-sensitive match on the product id, so an id written as "Fish" is skipped.
            if (!i.definition.id.Contains("fish"))//pass only fish
                continue;

            UIShopPurchaseItem item = Instantiate(PurchaseItemPrefab);
            item.transform.SetParent(ShopContent, false);
            
            item.name = i.definition.id;
            
            item.Init(i);
        }
    }
}
