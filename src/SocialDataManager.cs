/*
 * Collects every player's saved game data from a Cognito Sync dataset, ranks it by score, and
 * matches it against the Facebook friend list to build a friends leaderboard that is broadcast
 * through FriendsDataLoaded. Start keeps the object alive across scenes, finds the sync manager,
 * restores taken-prize ids from disk, and registers the handlers. Sync success fills
 * GameUsersData, and the friend-scores message then filters that list into TargetFriendsUsersData,
 * so friends are matched only after the Cognito load has run. Score changes also update the played
 * count, the Facebook score and the medals, and the main user is written back to sync on quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SocialDataManager : Singleton<SocialDataManager> {
    #region SubClasses
    [Serializable]
    public class UserGameDataContainer {
        public UserGameData UserDataItem;
        /// <summary>
        /// Builds a UserGameData from the saved data's four values; its UserSprite starts unset.
        /// </summary>
        public UserGameDataContainer(AWSCognitoSyncManager.UserSavedData userSavedData) {
            UserDataItem = new UserGameData(userSavedData.UserData, userSavedData.Medals, userSavedData.Collects, userSavedData.PlayedGamesAmmount);
        }
    }
    [Serializable]
    public class UserGameData : AWSCognitoSyncManager.UserSavedData {        
        /// <summary>
        /// Stays null until assigned; LoadedSpritesForAllUsers treats a null here as a load still
        /// pending.
        /// </summary>
        public Sprite UserSprite;
        public UserGameData(FacebookManager.UserLocalData user, List<AWSCognitoSyncManager.UserSavedMedal> medals, AWSCognitoSyncManager.CollectDataItem collects,  int playedGamesAmmount)
            : base(user, medals, collects, playedGamesAmmount) {
        }
    }
    public delegate void DataHandler(List<UserGameData> targetFriendsUsersData);
    /// <summary>
    /// Static, so listeners subscribe without an instance; it is raised after friend matching and
    /// again on every level load.
    /// </summary>
    public static event DataHandler FriendsDataLoaded;
    #endregion
    #region Fields
    /// <summary>
    /// Filled from the dataset records on sync success, then sorted by descending score.
    /// </summary>
    public List<UserGameData> GameUsersData = new List<UserGameData>();
    /// <summary>
    /// Never assigned here, yet read without a null check by the friend load, the save, the
    /// played-count update and the medal code, so it must be set before any of them runs.
    /// </summary>
    public UserGameData MainUserData;
    /// <summary>
    /// The subset of GameUsersData whose ids appear in the friend JSON, sorted by descending score.
    /// </summary>
    public List<UserGameData> TargetFriendsUsersData = new List<UserGameData>();    
    #endregion
    #region FieldsTakeCollectPrize
    [Serializable]
    public class TakePrizeItem {
        public string Id;
        public bool IsTake = false;
        public TakePrizeItem(string id) {
            Id = id;
        }
    }
    /// <summary>
    /// Wraps the list because JsonUtility cannot serialize a bare List at the top level.
    /// </summary>
    [Serializable]
    private class TakePrizeItemsContainer {
        public List<TakePrizeItem> Items = new List<TakePrizeItem>();
    }
    [SerializeField]
    private List<TakePrizeItem> TakedPrizesIds = new List<TakePrizeItem>();
    #endregion

    #region LifeCycle
    void Start() {
        // Surviving scene loads is what lets OnLevelWasLoaded re-send the friends list to each new
        // scene.
        DontDestroyOnLoad(gameObject);
        // Must run before LoadGameUsersData, which calls into this manager at once.
        _awsCognitoSyncManager = FindObjectOfType<AWSCognitoSyncManager>();
        LoadTakeCollectPrizeIds();
        StartCoroutine(LoadGameUsersData());
    }
    void Update() {
        if (Input.GetKeyDown(KeyCode.U)) {
            AddScoresAmmount(5);
        }
    }

    void OnLevelWasLoaded(int level) {
        // Re-sends the current list, even an empty one, so listeners in a newly loaded scene can
        // fill their views.
        if (FriendsDataLoaded != null) FriendsDataLoaded(TargetFriendsUsersData);
    }
    #endregion
    #region Public

    #region AWS
    AWSCognitoSyncManager _awsCognitoSyncManager;
    /// <summary>
    /// Does all its work in the first step: it starts a sync and subscribes the Cognito and
    /// Facebook handlers, then ends after one frame.
    /// </summary>
    private IEnumerator LoadGameUsersData() {
        _awsCognitoSyncManager.InvokeSync();
        // When the dataset is null, no Cognito handler is attached, so GameUsersData stays empty
        // and no friends can be matched.
        if(_awsCognitoSyncManager.GetUsersDataInfo() != null) {
            _awsCognitoSyncManager.GetUsersDataInfo().OnSyncSuccess += delegate (object sender, Amazon.CognitoSync.SyncManager.SyncSuccessEventArgs args) {
                StartCoroutine(LoadCognitoGameUsersData());
            };
        }        

        FacebookManager.onSendMessage += delegate (FacebookManager.FBMessage message, object value) {
            if (message == FacebookManager.FBMessage.GetScoresJsonData) {
                StartCoroutine(LoadFbGameUsersData((string)value));
            }
        };
        yield return null;
    }
    private IEnumerator LoadCognitoGameUsersData() {
        // Iterates a copy of the records rather than the live collection.
        Dictionary<string, string> allDataDic = new Dictionary<string, string>(_awsCognitoSyncManager.GetUsersDataInfo().ActiveRecords);
        Debug.Log("allDataDic count:" + allDataDic.Count);
        foreach (KeyValuePair<string, string> dataItem in allDataDic) {
            Debug.Log("DataItem:" + dataItem.Key + "_" + dataItem.Value);
            AWSCognitoSyncManager.CognitoUserSavedDataContainer jsonUserData = JsonUtility.FromJson<AWSCognitoSyncManager.CognitoUserSavedDataContainer>(dataItem.Value);
            // Records that parse to null are skipped.
            if (jsonUserData != null) {
                GameUsersData.Add(new UserGameData(jsonUserData.UserCognitoData.UserData,
                    jsonUserData.UserCognitoData.Medals, jsonUserData.UserCognitoData.Collects, jsonUserData.UserCognitoData.PlayedGamesAmmount));
            }
        }
        // Comparing s2 to s1 gives descending order: scores 300 and 900 come out as 900, then 300.
        GameUsersData.Sort(delegate (UserGameData s1, UserGameData s2) {
            return s2.UserData.score.CompareTo(s1.UserData.score);
        });
        yield return null;
    }
    IEnumerator LoadFbGameUsersData(string fbFriendsJson) {
        FacebookManager.FBUser mainUserData = FacebookManager.Instance.GetAccountUserData();
        // With no logged-in Facebook user, nothing changes and the event is not raised.
        if (mainUserData != null) {
            MainUserData.UserData.score = FacebookManager.Instance.GetScores();
            MainUserData.UserSprite = FacebookManager.Instance.GetAccountSprite();
            FacebookManager.UsersDataContainer targetFriendsContainer = JsonUtility.FromJson<FacebookManager.UsersDataContainer>(fbFriendsJson);
            foreach (UserGameData gameUser in GameUsersData) {
                FacebookManager.UserLocalData findedFBUser = targetFriendsContainer.data.Find(x => x.user.id.Equals(gameUser.UserData.user.id));
                // Removing any earlier entry first keeps repeat loads from adding duplicates and
                // drops users missing from the new JSON; for example, A listed before but absent
                // now is removed and not added back.
                TargetFriendsUsersData.RemoveAll(x => x.UserData.user.id.Equals(gameUser.UserData.user.id));
                if (findedFBUser != null) {
                    TargetFriendsUsersData.Add(gameUser);
                }
            }          
            // Zero or one entry needs no ordering; otherwise the sort is descending, as in the
            // Cognito load.
            if(TargetFriendsUsersData.Count > 1) {
                TargetFriendsUsersData.Sort(delegate (UserGameData s1, UserGameData s2) {
                    return s2.UserData.score.CompareTo(s1.UserData.score);
                });
            }            
            if (FriendsDataLoaded != null) FriendsDataLoaded(TargetFriendsUsersData);
        }
        yield return null;
    }
    #endregion
    public void UpdateMainUserPlayerdGamesAmmount() {

        // Takes the played count from the main user's Cognito entry; if that id is absent, the
        // local count stays as it is.
        UserGameData findUser = GameUsersData.Find(x => x.UserData.user.id.Equals(MainUserData.UserData.user.id));
        if(findUser != null) {
            MainUserData.PlayedGamesAmmount = findUser.PlayedGamesAmmount;
        }                    
    }
    public IEnumerator SaveMainUserData() {
        // A null or empty id ends the save without writing anything.
        if (String.IsNullOrEmpty(MainUserData.UserData.user.id)) {
            Debug.Log("Main user data == null");
            yield break;
        }
        // The main user is stored as JSON under its own user id, then pushed by the sync that
        // follows.
        _awsCognitoSyncManager.SaveData(MainUserData.UserData.user.id, JsonUtility.ToJson(new AWSCognitoSyncManager.CognitoUserSavedDataContainer(MainUserData)));
        _awsCognitoSyncManager.InvokeSync();
    }    
    
    /// <summary>
    /// Returns false on the first user with no sprite, and true for an empty list.
    /// </summary>
    public bool LoadedSpritesForAllUsers() {
        bool isLoadComplete = true;
        for (int i = 0; i < GameUsersData.Count; i++) {
            UserGameData user = GameUsersData[i];
            if (user.UserSprite == null) {
                isLoadComplete = false;
                break;
            }
        }
        return isLoadComplete;
    }

    public void AddUserMedal(UIMedalContainer.MedalType mType, int val = 1) {
        // Clamping keeps the count at 0 or 1: a val of 3 becomes 1 and -2 becomes 0.
        val = Mathf.Clamp(val, 0, 1);
        AWSCognitoSyncManager.UserSavedMedal findedMedal = MainUserData.Medals.Find(x => x.medalType.Equals(mType));
        if (findedMedal != null) {
            // An existing medal is overwritten, not incremented.
            findedMedal.medalCounts = val;            
        }
        else {
            AWSCognitoSyncManager.UserSavedMedal medal = new AWSCognitoSyncManager.UserSavedMedal(mType, val);
            MainUserData.Medals.Add(medal);
        }
    }
    /// <summary>
    /// Replaces the score with val rather than adding to it, and counts one played game. The social
    /// network score and the medal checks both use the same value.
    /// </summary>
    public void AddScoresAmmount(int val) {
        // With no main user, nothing is recorded and the played count is not increased.
        if (MainUserData != null) {
            int scores = val;
            MainUserData.UserData.score = scores;
            MainUserData.PlayedGamesAmmount++;
            FacebookManager.Instance.SetScores(scores);
            CheckIfNeedAddMedals(scores);
        }        
    }

    /// <summary>
    /// Grants only medals the player lacks: a score of 600000 adds BronzePaw and SilverPaw if
    /// missing, but not GoldPaw, which needs 1000000.
    /// </summary>
    void CheckIfNeedAddMedals(int userScores) {
        AWSCognitoSyncManager.UserSavedMedal bronzeMedal = MainUserData.Medals.Find(x => x.medalType == UIMedalContainer.MedalType.BronzePaw);
        if (bronzeMedal == null && userScores >= 150000) {            
            AddUserMedal(UIMedalContainer.MedalType.BronzePaw);
        }
        AWSCognitoSyncManager.UserSavedMedal silverMedal = MainUserData.Medals.Find(x => x.medalType == UIMedalContainer.MedalType.SilverPaw);
        if (silverMedal == null && userScores >= 500000) {            
            AddUserMedal(UIMedalContainer.MedalType.SilverPaw);
        }
        AWSCognitoSyncManager.UserSavedMedal goldMedal = MainUserData.Medals.Find(x => x.medalType == UIMedalContainer.MedalType.GoldPaw);
        if (goldMedal == null && userScores >= 1000000) {            
            AddUserMedal(UIMedalContainer.MedalType.GoldPaw);
        }
    }
    #endregion

    #region PublicTakeCollectPrize
    public void TakeCollectPrize(string id) {
        // Appends even when the id is already present, then rewrites the whole file at once.
        TakedPrizesIds.Add(new TakePrizeItem(id));
        SaveTakeCollectPrizeIds();
    }
    public bool IsTakePrize(string id) {
        bool isPrize = false;
        // Matches on the exact id string.
        TakePrizeItem findedPrizeId = TakedPrizesIds.Find(x => x.Id.Equals(id));
        if(findedPrizeId != null) {
            isPrize = true;
        }
        return isPrize;
    }
    #endregion

    #region PrivateTakeCollectPrize
    public void SaveTakeCollectPrizeIds() {
        string path = Application.persistentDataPath + "/TP.sav";
        TakePrizeItemsContainer container = new TakePrizeItemsContainer();
        container.Items = TakedPrizesIds;
        // Overwrites TP.sav under the persistent data path with the full list.
        File.WriteAllText(path, JsonUtility.ToJson(container));
    }
    public void LoadTakeCollectPrizeIds() {
        string path = Application.persistentDataPath + "/TP.sav";
        // With no file, the current list stays as it is.
        if (File.Exists(path)) {
            TakePrizeItemsContainer loadedData = null;
            try {
                loadedData = JsonUtility.FromJson<TakePrizeItemsContainer>(File.ReadAllText(path));
            }
            catch (ArgumentException) {
                loadedData = null;
            }
            if(loadedData != null && loadedData.Items != null) {
                TakedPrizesIds = loadedData.Items;
            }
        }
    }
    void OnApplicationQuit() {
        // SaveMainUserData has no yield before its work, so the write and the sync request both
        // run inside this StartCoroutine call.
        StartCoroutine(SaveMainUserData());
    }

    #endregion
}
