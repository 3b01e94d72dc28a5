/*
 * Shop entry that shows its prize amount and, on click, asks the advertising service to play an
 * ad; the first callback adds ValuePrize eggs to the store.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopAdsItem : MonoBehaviour {

    [Header("A prize for viewing ads")]
    [SerializeField]
    private int ValuePrize;
    [SerializeField]
    private Button GetButton;
    public Text LabelValue;

    void Start () {
        LabelValue.text = ValuePrize.ToString();
        GetButton.onClick.AddListener(() => { AdvertiseService.Instance.ShowAdPlacement(
            () =>
            {
                Singleton<StoreManager>.Instance.AddValuteCounts(PurchaseValuteType.Eggs, ValuePrize);
            }, null, null); });

    }
}
