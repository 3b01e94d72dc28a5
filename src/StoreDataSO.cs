/*
 * Holds the store's currency and item lists as a ScriptableObject asset. Init rebuilds AllItems by
 * joining the boosters, costumes and shop items, in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreDataSO : ScriptableObject {


    public List<StoreManager.AMValuteItem> GameValute = new List<StoreManager.AMValuteItem>();
    public List<StoreManager.StoreItem> StoreBoosters = new List<StoreManager.StoreItem>();
    public List<StoreManager.StoreItem> StoreCostumes = new List<StoreManager.StoreItem>();
    public List<StoreManager.StoreItem> StoreShopItems = new List<StoreManager.StoreItem>();

    public List<StoreManager.StoreItem> AllItems = new List<StoreManager.StoreItem>();

    public void Init() {
        // Clearing first keeps repeated Init calls from duplicating entries. GameValute holds a
        // different item type, so it stays out.
        AllItems.Clear();
        AllItems.AddRange(StoreBoosters);
        AllItems.AddRange(StoreCostumes);
        AllItems.AddRange(StoreShopItems);
    }
}
