/*
 * Wraps Amazon Cognito Sync for one dataset named "UsersDataInfo". Credentials and the sync
 * manager are built lazily from the serialized pool id and region. Awake prepares the SDK, Start
 * opens the dataset and attaches the sync handlers, SaveData and LoadData then read and write
 * string values by key in the local copy, and InvokeSync pushes and pulls them. Conflicts are
 * settled in favour of the cloud copy, followed by another sync. The nested serializable classes
 * hold the per-user data (profile, medals, collectables, game count) that callers turn into those
 * strings.
 */
using System;
using System.Collections.Generic;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;
using UnityEngine;

public class AWSCognitoSyncManager : MonoBehaviour
{
    [Serializable]
    public class UserSavedData
    {
        /// <summary>
        /// The first constructor copies the four values it is given, and the second copies the same
        /// four fields from a UserGameData. Neither one sets AvatarInBypes.
        /// </summary>
        public FacebookManager.UserLocalData UserData;
        public List<UserSavedMedal> Medals;
        public CollectDataItem Collects;
        public int PlayedGamesAmmount;
        public byte[] AvatarInBypes;
        public UserSavedData(FacebookManager.UserLocalData user, List<UserSavedMedal> medals, CollectDataItem collects, int playedGamesAmmount)
        {
            this.UserData = user;
            this.Medals = medals;
            this.Collects = collects;
            this.PlayedGamesAmmount = playedGamesAmmount;
        }

        public UserSavedData(SocialDataManager.UserGameData mainUserData)
        {
            UserData = mainUserData.UserData;
            Medals = mainUserData.Medals;
            Collects = mainUserData.Collects;
            PlayedGamesAmmount = mainUserData.PlayedGamesAmmount;
        }
    }
    [Serializable]
    public class UserSavedMedal
    {
        public UIMedalContainer.MedalType medalType;
        public int medalCounts;
        /// <summary>
        /// The parameterless constructor below leaves the type at its defaults: no medal type
        /// chosen yet and a count of 0.
        /// </summary>
        public UserSavedMedal(UIMedalContainer.MedalType mType, int mCounts)
        {
            this.medalType = mType;
            this.medalCounts = mCounts;
        }

        public UserSavedMedal()
        {

        }
    }
    [Serializable]
    public class CollectDataItem
    {
        public int MaxCollects;
        public int CollectsAmmount;

        public CollectDataItem(int maxCollects, int collectsAmmount)
        {
            MaxCollects = maxCollects;
            CollectsAmmount = collectsAmmount;
        }

        public CollectDataItem()
        {

        }
    }
    
    /// <summary>
    /// Special Data to send to the Cloud - because we can not send LITS. :(
    /// </summary>
    [Serializable]
    public class CognitoUserSavedDataContainer
    {
        public UserSavedData UserCognitoData;
        
        public CognitoUserSavedDataContainer()
        {
        }

        public CognitoUserSavedDataContainer(SocialDataManager.UserGameData mainUserData)
        {
            // Gives the same result as building UserSavedData from mainUserData directly, because
            // each of the four fields is passed on one by one.
            UserCognitoData = new UserSavedData(mainUserData.UserData, mainUserData.Medals, mainUserData.Collects, mainUserData.PlayedGamesAmmount);
        }
    }

    /// <summary>
    /// Set in Start, and opened again by every InvokeSync call. SaveData skips writing while it is
    /// null, but LoadData and LoadAllData read it without checking.
    /// </summary>
    Dataset UsersDataInfo;

    public string IdentityPoolId = "us-east-1:YOUR_IDENTITY_POOL_ID";
    public string Region = RegionEndpoint.USEast1.SystemName;
    /// <summary>
    /// Converts the serialized Region name to an endpoint on every read. The credentials and the
    /// sync config use the same region.
    /// </summary>
    RegionEndpoint _Region
    {
        get
        {
            return RegionEndpoint.GetBySystemName(Region);
        }

    }
    CognitoAWSCredentials _credentials;

    /// <summary>
    /// Built once from IdentityPoolId and the region, then reused. Changing IdentityPoolId or
    /// Region later has no effect on an instance that already exists.
    /// </summary>
    CognitoAWSCredentials Credentials
    {
        get
        {
            if (_credentials == null)
            {
                _credentials = new CognitoAWSCredentials(IdentityPoolId, _Region);
            }
            return _credentials;
        }
    }

    CognitoSyncManager _syncManager;

    /// <summary>
    /// Created on first use with the shared credentials and a config for the same region, so there
    /// is only one manager for the lifetime of this component.
    /// </summary>
    CognitoSyncManager SyncManager
    {
        get
        {
            if (_syncManager == null)
            {
                var cognitoSyncConfig = new Amazon.CognitoSync.AmazonCognitoSyncConfig
                {
                    RegionEndpoint = _Region
                };

                _syncManager = new CognitoSyncManager(Credentials, cognitoSyncConfig);
            }
            return _syncManager;
        }
    }

    /// <summary>
    /// When false, InvokeSync does nothing. Local Put and Get still work, so changes stay on the
    /// device until a sync is allowed.
    /// </summary>
    public bool SyncIsActive = true;

    void Awake()
    {
        // Runs in Awake so the SDK is attached before Start calls OpenOrCreateDataset.
        Amazon.UnityInitializer.AttachToGameObject(this.gameObject);
    }

    void Start()
    {
        if (UsersDataInfo == null)
        {
            // Only opened here if nothing has assigned the dataset yet. The handlers below are
            // attached to whichever instance is present at this point.
            UsersDataInfo = SyncManager.OpenOrCreateDataset("UsersDataInfo");
        }

        UsersDataInfo.OnSyncSuccess += HandleSyncSuccess;
        UsersDataInfo.OnSyncFailure += HandleSyncFailure;
        // The success and failure events use += and can have several listeners. These three
        // callbacks are assigned with =, so each one replaces any earlier handler.
        UsersDataInfo.OnSyncConflict = HandleSyncConflict;
        UsersDataInfo.OnDatasetMerged = HandleDatasetMerged;
        UsersDataInfo.OnDatasetDeleted = HandleDatasetDeleted;
    }

    public Dataset GetUsersDataInfo()
    {
        return UsersDataInfo;
    }

    #region Public methods

    public void InvokeSync()
    {
        if (!SyncIsActive)
            return;

        // Reopens the dataset by name before every sync. The handlers attached in Start belong to
        // the instance opened there, so they only fire for this instance if OpenOrCreateDataset
        // returns that same object.
        UsersDataInfo = SyncManager.OpenOrCreateDataset("UsersDataInfo");
        Debug.Log("UsersDataInfo.SynchronizeAsync()");
        UsersDataInfo.SynchronizeAsync();
    }

    public void SaveData(string id, string savedData)
    {
        Debug.Log("Saved main User DataContainer: id:" + id + "_" + savedData);
        if (UsersDataInfo != null)
        {
            // Writes only to the local copy. Nothing reaches the cloud until InvokeSync runs.
            UsersDataInfo.Put(id, savedData);
        }
    }

    public string LoadData(string key)
    {
        string loadedData = UsersDataInfo.Get(key);

        Debug.Log("loadedData:" + loadedData);
        return loadedData;
    }

    public void LoadAllData(out Dictionary<string, string> dataDictionary)
    {
        // Copies ActiveRecords into a new dictionary, so the caller can change the result without
        // touching the dataset.
        dataDictionary = new Dictionary<string, string>(UsersDataInfo.ActiveRecords);
        
    }

    public void DeleteLocalData()
    {
        // Clears the sync manager's stored data. The false argument is passed straight to
        // WipeData.
        SyncManager.WipeData(false);
    }
    #endregion

    #region helper fns

    // These are the delegates we need to implement
    bool HandleDatasetDeleted(Dataset dataset)
    {
        Debug.Log(dataset.Metadata.DatasetName + " Dataset has been deleted");
        return true; // return true to indicate the deletion will not be cancelled
    }

    public bool HandleDatasetMerged(Dataset dataset, List<string> datasetNames)
    {
        Debug.Log(dataset + " Dataset needs merge");
        return true;
    }

    bool HandleSyncConflict(Dataset dataset, List<SyncConflict> conflicts)
    {
        Debug.Log("OnSyncConflict");
        List<Record> resolvedRecords = new List<Record>();

        // Take action on each conflict as needed by the app
        // On a simple app conclicts are decided by the cloud wins = ResolveWithRemoteRecord
        foreach (SyncConflict conflict in conflicts)
        {
            // Each conflict is resolved with the remote record, so local edits to a key the cloud
            // also changed are lost. Example: local "a"=1 and remote "a"=2 resolve to 2.
            resolvedRecords.Add(conflict.ResolveWithRemoteRecord()); // if remote wins
        }
        dataset.Resolve(resolvedRecords);
        //Sync the local data with Cloud
        InvokeSync();

        return true; // return true to indicate the conflict has been handled
    }

    void HandleSyncSuccess(object sender, SyncSuccessEventArgs e)
    {
        Dataset dataset = sender as Dataset;
        // Both branches log success. The first also logs the dataset metadata when the sender's
        // metadata is present.
        if (dataset.Metadata != null)
        {
            Debug.Log("Successfully synced for dataset: " + dataset.Metadata);
        }
        else
        {
            Debug.Log("Successfully synced for dataset");
        }

        Debug.Log("Syncing to CognitoSync Cloud succeeded");
    }
    void HandleSyncFailure(object sender, SyncFailureEventArgs e)
    {
        Dataset dataset = sender as Dataset;

        Debug.Log("Sync failed for dataset : " + dataset.Metadata.DatasetName);
        Debug.LogException(e.Exception);
        Debug.Log("Syncing to CognitoSync Cloud failed");
    }
    #endregion
}
