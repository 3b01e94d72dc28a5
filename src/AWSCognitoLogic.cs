using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Test panel for cloud save: buttons for saving and loading friend data through
/// AWSCognitoSyncManager.
/// </summary>
public class AWSCognitoLogic : MonoBehaviour
{
    public Button SaveFriendDataButton;
    public Button LoadFriendDataButton;

    public AWSCognitoSyncManager.CognitoUserSavedDataContainer DataContainer = new AWSCognitoSyncManager.CognitoUserSavedDataContainer();

    void Start()
    {
        SaveFriendDataButton.onClick.AddListener(CallSaveFriendsData);
        LoadFriendDataButton.onClick.AddListener(CallLoadFriendsData);
    }

    private void CallSaveFriendsData()
    {
        AWSCognitoSyncManager aws = FindObjectOfType<AWSCognitoSyncManager>();

        if (aws != null)
        {
            aws.SaveData("SavedFriendsData", JsonUtility.ToJson(DataContainer));
            aws.InvokeSync();
        }
    }

    private void CallLoadFriendsData()
    {
        AWSCognitoSyncManager aws = FindObjectOfType<AWSCognitoSyncManager>();

        if (aws != null)
        {
            // Synced first; the load below reads this device's copy, which the sync brings up to date when
            // the cloud answers. Wiping it here would leave nothing to read until then.
            aws.InvokeSync();

            var data =  aws.LoadData("SavedFriendsData");

            // Logs the loaded value as is.
            Debug.Log("loaded data: "+ data);
        }
    }
}
