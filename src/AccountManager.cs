/*
 * Keeps the player's selected costumes across scenes and sessions. The first instance to wake
 * becomes the static Instance and survives scene loads. It loads the selection from a binary file
 * in persistent storage, or uses three defaults when there is no file. It updates a slot whenever
 * a costume item is activated, and writes the list back on application quit. On loading scene
 * index 1, it also raises a notification event if the achievements manager reports something new.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Аккаунт полбзователя
/// </summary>
public class AccountManager : MonoBehaviour
{
    #region Singleton and Awake
    private static AccountManager _instance;

    public static AccountManager Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {       
        // Loads the costumes before Instance is published, so anything that reads Instance already
        // sees the loaded list.
        LoadSelectedCostumes();
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }
    #endregion
    #region Events
    public delegate void NotificationHandler(MenuManager.UIWindowType windowType);
    public static event NotificationHandler onHaveNotification;

    public delegate void ScoresHandler(int newScores);
    #endregion

    [SerializeField]
    UsersDataSO _usersDataStorage;
    StoreDataSO _storeData;

    [SerializeField]
    List<UICostumeItem.SavedLoadedData> _selectedCostumes = new List<UICostumeItem.SavedLoadedData>();

    private void Start()
    {
        UICostumeItem.OnActivateCostume += UICostumeItem_OnActivateCostume;
    }

    private void OnLevelWasLoaded(int level)
    {
        if (level == 1)
        {
            // Only scene index 1 checks for achievements. The flag is cleared after the event
            // fires, so the notification is raised once per new achievement state.
            bool hasNotif = AchievementsManager.Instance.IsHaveNewAchievement;
            if (hasNotif)
            {
                if (onHaveNotification != null)
                {
                    onHaveNotification.Invoke(MenuManager.UIWindowType.Achievents);
                }
                AchievementsManager.Instance.IsHaveNewAchievement = false;
            }
        }
    }

    private void UICostumeItem_OnActivateCostume(UICostumeItem item)
    {
        // The list needs at least three entries before a slot is replaced. Until then, activations
        // are ignored.
        if (_selectedCostumes.Count < 3)
        {
            return;
        }
        // SequenceNumber is 1-based. For example, an item with SequenceNumber 2 replaces the entry
        // at index 1.
        int index = item.IndexSettings.SequenceNumber - 1;
        _selectedCostumes[index] = item.GetSavedLoadedData();
    }

    public void AddDefaultCostume(UICostumeItem item)
    {
        _selectedCostumes.Add(item.GetSavedLoadedData());
    }

    /// <summary>
    /// Returns the live list, not a copy. Changes made by callers change what gets saved.
    /// </summary>
    public List<UICostumeItem.SavedLoadedData> GetSelectedCostumesDatas()
    {
        return _selectedCostumes;
    }

    #region Save and Load
    public void SaveSelectedCostumes()
    {
        string filePath = Application.persistentDataPath + "/SelCostumes.sav";
        BinaryFormatter bf = new BinaryFormatter();

        // An existing file is opened in place. Otherwise a new file is created, and the same list
        // is written either way.
        if (File.Exists(filePath))
        {
            using (var writter = new FileStream(filePath, FileMode.Open))
            {
                bf.Serialize(writter, _selectedCostumes);
            }
        }
        else
        {
            using (var reader = new FileStream(filePath, FileMode.Create))
            {
                bf.Serialize(reader, _selectedCostumes);
            }
        }
    }

    public void LoadSelectedCostumes()
    {
        string filePath = Application.persistentDataPath + "/SelCostumes.sav";
        if (File.Exists(filePath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            List<UICostumeItem.SavedLoadedData> selCostumesData = null;
            using (var streand = new FileStream(filePath, FileMode.Open))
            {
                // A file whose contents deserialize to null leaves the current list unchanged.
                selCostumesData = (List<UICostumeItem.SavedLoadedData>)bf.Deserialize(streand);
            }
            if (selCostumesData != null)
                _selectedCostumes = selCostumesData;
        }
        else
        {
            // With no save file, the three defaults fill slots 1 to 3, which is enough for
            // UICostumeItem_OnActivateCostume to start replacing slots.
            _selectedCostumes = new List<UICostumeItem.SavedLoadedData>()
            {
                new UICostumeItem.SavedLoadedData("Cat_1_Normal", new UICostumeItem.ItemIndex(1, 1)),
                new UICostumeItem.SavedLoadedData("Cat_2_Normal", new UICostumeItem.ItemIndex(1, 2)),
                new UICostumeItem.SavedLoadedData("Cat_3_Normal", new UICostumeItem.ItemIndex(1, 2))
            };
        }
    }
    #endregion
    private void OnDestroy()
    {
        UICostumeItem.OnActivateCostume -= UICostumeItem_OnActivateCostume;
    }

    private void OnApplicationQuit()
    {
        SaveSelectedCostumes();
    }
}
