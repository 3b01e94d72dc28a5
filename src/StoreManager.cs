using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using NS_Systems.IAP;
using UnityEngine;

/// <summary>
/// Balances of the game currencies and the store items (boosters, costumes, shop products). The items
/// come from the bundled StoreItems data, then the player's saved balances and purchases are applied.
/// </summary>
public class StoreManager : Singleton<StoreManager>
{
    #region Classes

    [Serializable]
    public class AMValuteItem
    {
        public PurchaseValuteType ValuteType;
        public int ValuteCounts;
    }

    [Serializable]
    public class StoreItem
    {
        public string Id;
        public string Tittle;
        public Sprite ItemSprite;
        public int ItemCost;
        public PurchaseValuteType ItemPurchaseValute;
        public bool IsPurchased;
        public PurchaseValuteType AddPurchaseType;
        public int AddPurchaseAmmount;
    }

    /// <summary>
    /// What is written to the save file: the balances and the ids of the bought items.
    /// </summary>
    [Serializable]
    private class StoreSavedData
    {
        public List<AMValuteItem> GameValute;
        public List<string> PurchasedIds;
    }

    #endregion

    #region Events

    public delegate void ValuteHandler(AMValuteItem valute);
    public static event ValuteHandler onValuteStateUpdate;

    public delegate void PurchaseHandler(StoreItem item);
    public static event PurchaseHandler onPurchaseStoreItem;

    public delegate void NeedMoreValuteHandler(PurchaseValuteType valute, int needCounts);
    public static event NeedMoreValuteHandler onNeedMoreValuteForPurchase;

    #endregion

    #region Variables

    private const string StoreDataId = "StoreItems";

    private StoreDataSO _storeData;

    private string SavePath
    {
        get { return Application.persistentDataPath + "/Store.sav"; }
    }

    public List<AMValuteItem> GameValute
    {
        get { return _storeData.GameValute; }
    }

    #endregion

    #region Init

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        DataLoader.onLocalTextAssetLoaded += DataLoaderOnLocalTextAssetLoaded;
        DataLoader.Instance.LoadAssetFromResourses(StoreDataId);
        DataLoader.onLocalTextAssetLoaded -= DataLoaderOnLocalTextAssetLoaded;
    }

    private void DataLoaderOnLocalTextAssetLoaded(string id, string data)
    {
        if (!id.Equals(StoreDataId))
            return;

        _storeData = ScriptableObject.CreateInstance<StoreDataSO>();
        JsonUtility.FromJsonOverwrite(data, _storeData);
        _storeData.Init();
        LoadStoreDataFromBinary();
    }

    #endregion

    #region Valute

    public AMValuteItem GetValuteItem(PurchaseValuteType valute)
    {
        return _storeData.GameValute.Find(n => n.ValuteType == valute);
    }

    public void AddValuteCounts(PurchaseValuteType valute, int counts)
    {
        AMValuteItem item = GetValuteItem(valute);
        item.ValuteCounts += counts;

        if (onValuteStateUpdate != null)
            onValuteStateUpdate(item);
    }

    public void SubtractValuteCounts(PurchaseValuteType valute, int counts)
    {
        AddValuteCounts(valute, -counts);
    }

    #endregion

    #region Items

    public StoreItem GetProduct(string id)
    {
        return _storeData.AllItems.Find(n => n.Id.Equals(id));
    }

    public List<StoreItem> GetProducts(PurchaseValuteType valute)
    {
        return _storeData.AllItems.FindAll(n => n.ItemPurchaseValute == valute);
    }

    public List<StoreItem> GetBoosters()
    {
        return _storeData.StoreBoosters;
    }

    /// <summary>
    /// A finished game uses up the bought boosters.
    /// </summary>
    public void ResetBoosters()
    {
        _storeData.StoreBoosters.ForEach(n => n.IsPurchased = false);
    }

    /// <summary>
    /// Items priced in eggs or fish are paid from the balance here; items priced in money go to the
    /// billing service.
    /// </summary>
    public void PurchaseProduct(string id)
    {
        StoreItem item = GetProduct(id);

        if (item.ItemPurchaseValute == PurchaseValuteType.Money)
        {
            UnityIAPSystem.Instance.PurchaseProduct(id);
            return;
        }

        AMValuteItem valute = GetValuteItem(item.ItemPurchaseValute);

        if (valute.ValuteCounts >= item.ItemCost)
        {
            SubtractValuteCounts(item.ItemPurchaseValute, item.ItemCost);
            item.IsPurchased = true;

            if (onPurchaseStoreItem != null)
                onPurchaseStoreItem(item);
        }
        else if (onNeedMoreValuteForPurchase != null)
        {
            onNeedMoreValuteForPurchase(item.ItemPurchaseValute, item.ItemCost - valute.ValuteCounts);
        }
    }

    #endregion

    #region Save and Load

    public IEnumerator SaveStoreDataToBinary()
    {
        StoreSavedData data = new StoreSavedData();
        data.GameValute = _storeData.GameValute;
        data.PurchasedIds = _storeData.AllItems.FindAll(n => n.IsPurchased).ConvertAll(n => n.Id);

        using (FileStream stream = new FileStream(SavePath, FileMode.Create))
        {
            new BinaryFormatter().Serialize(stream, data);
        }

        yield return null;
    }

    /// <summary>
    /// Saved balances overwrite the bundled starting ones in place, so references handed out stay live.
    /// </summary>
    private void LoadStoreDataFromBinary()
    {
        if (!File.Exists(SavePath))
            return;

        StoreSavedData data;
        using (FileStream stream = new FileStream(SavePath, FileMode.Open))
        {
            data = (StoreSavedData)new BinaryFormatter().Deserialize(stream);
        }

        foreach (AMValuteItem saved in data.GameValute)
        {
            AMValuteItem item = GetValuteItem(saved.ValuteType);
            if (item != null)
                item.ValuteCounts = saved.ValuteCounts;
        }

        _storeData.AllItems.ForEach(n => n.IsPurchased = data.PurchasedIds.Contains(n.Id));
    }

    private void OnApplicationQuit()
    {
        StartCoroutine(SaveStoreDataToBinary());
    }

    #endregion
}
