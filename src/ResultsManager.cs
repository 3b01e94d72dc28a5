using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResultsManager : MonoBehaviour
{
    #region VARIABLES

    private const string FB_APP_ID = "YOUR_FACEBOOK_APP_ID";
    private const string FB_SHARE_URL = "http://www.facebook.com/dialog/feed";
    private const string ICON_URL = "https://files.example/icon_mp_144.png";

    private const string GooglePlayUrl = "http://store.example/android";

    private const string AppStoreUrl = "http://store.example/ios";

    private const string HashTag = "#catsvsbirds #DraleDor\n";

    public Text ScoreLabel;
    public Text EggsLabel;

    public Text EggsRecordLabel;
    public Text ScoreRecordLabel;

    [SerializeField]
    private Button RestartButton;
    [SerializeField]
    private Button GoToMenuButton;
    [SerializeField]
    private Image[] CatsSlots;

    public SaveResultsClass LoadedData;

    #endregion

    #region LIFECYCLE

    void Start()
    {
        #region Reset Boosters

        List<StoreManager.StoreItem> boosters = Singleton<StoreManager>.Instance.GetBoosters();

        if (boosters != null)
            boosters.ForEach(n => n.IsPurchased = false);

        #endregion

        GoToMenuButton.onClick.AddListener(() =>
        {
            Singleton<SocialDataManager>.Instance.AddScoresAmmount(GameManager.GameCoins);

            SFXManager.Instance.IsSaveMe = SFXManager.Instance.IsResult = false;
            SceneManager.LoadScene("Menu");
        });
        RestartButton.onClick.AddListener(() =>
        {
            Singleton<SocialDataManager>.Instance.AddScoresAmmount(GameManager.GameCoins);
            Singleton<StoreManager>.Instance.ResetBoosters();

            SFXManager.Instance.IsSaveMe = SFXManager.Instance.IsResult = false;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        });
    }

    void OnEnable()
    {
        SFXManager.Instance.IsResult = true;

        foreach (Image im in CatsSlots)
        {
            im.gameObject.SetActive(false);
        }

        LoadResults();

        int gameCoins = GameManager.GameCoins;
        int fishes = GameManager.PickupEggs;

        ScoreLabel.text = "SCORE: " + gameCoins;
        EggsLabel.text = "EGGS: " + fishes;

        try
        {
            ScoreRecordLabel.text = "SCORE RECORD: " + LoadedData.RecordScore;
        }
        catch (Exception)
        {
            ScoreRecordLabel.text = "SCORE RECORD: " + 0;
        }

        try
        {
            EggsRecordLabel.text = "EGGS RECORD: " + LoadedData.RecordEggs;
        }
        catch (Exception)
        {
            EggsRecordLabel.text = "EGGS RECORD: " + 0;
        }
    }

    void SaveResults()
    {
        if (GameManager.PickupEggs > LoadedData.RecordEggs)
            LoadedData.RecordEggs = GameManager.PickupEggs;

        if (GameManager.GameCoins > LoadedData.RecordScore)
        {
            LoadedData.RecordScore = GameManager.GameCoins;
            FacebookManager.Instance.SetScores(GameManager.GameCoins);
            try
            {
                FacebookManager.UserLocalData account = FacebookManager.Instance.GetFriendsData().data.Find(x => x.user.id.Equals(FacebookManager.Instance.GetAccountUserData().id));
                if(account != null)
                    account.score = GameManager.GameCoins;
            }
            catch
            {
                Debug.Log("Not found a list of your friends!!!");
            }
        }

        string Path = Application.persistentDataPath + "/Results.dat";

        if (File.Exists(Path))
        {
            BinaryFormatter BF = new BinaryFormatter();
            FileStream file = File.Open(Path, FileMode.Open);
            BF.Serialize(file, LoadedData);
            file.Close();
        }
        else
        {
            BinaryFormatter BF = new BinaryFormatter();
            FileStream file = File.Open(Path, FileMode.Create);
            BF.Serialize(file, LoadedData);
            file.Close();
        }   
    }

    void LoadResults()
    {
        string Path = Application.persistentDataPath + "/Results.dat";

        if (File.Exists(Path))
        {
            BinaryFormatter BF = new BinaryFormatter();
            FileStream file = File.Open(Path, FileMode.Open);
            try
            {
                this.LoadedData = (SaveResultsClass)BF.Deserialize(file);
            }
            catch (Exception)
            {
                // A corrupt or old file keeps the records as they are; the next save writes over it.
            }
            file.Close();
        }
    }

    void OnDestroy()
    {
        SaveResults();
    }

    #endregion

    private static string AppName
    {
        get
        {
            return "Cats vs Birds";
        }
    }

    private static string GetMobileAppUrl
    {
        get
        {
            return GooglePlayUrl;
        }
    }

    public void ShareFB(string description)
    {
        int MaxLength = 300;
        if (description.Length > MaxLength)
        {
            description = description.Substring(0, MaxLength - 4) + "...";
        }
        var url = FB_SHARE_URL + "?app_id=" + FB_APP_ID +
            "&link=" + WWW.EscapeURL(GetMobileAppUrl) +
            "&name=" + WWW.EscapeURL(AppName) +
            "&caption=" + WWW.EscapeURL("DraleDor") +
            "&description=" + WWW.EscapeURL(string.Format("My high score is {0} points.\nHow many do you have?", LoadedData.RecordScore)) +
            "&redirect_uri=" + WWW.EscapeURL("http://facebook.com");
#if UNITY_EDITOR
        Debug.Log("FB: " + description);
#endif
        Application.OpenURL(url);
    }

    public void ShareTW(string text)
    {
        text = "#catsvsbirds #DraleDor\n " + text;
        if (text.Length + GetMobileAppUrl.Length > 140)
        {
            text = text.Substring(0, 140 - GooglePlayUrl.Length - 6) + "...";
        }
        var url = "http://twitter.com/intent/tweet?text=" +
            WWW.EscapeURL(HashTag + string.Format("My high score is {0} points.\nHow many do you have?", LoadedData.RecordScore)) +
            "&url=" + WWW.EscapeURL(GetMobileAppUrl) +
            "&related=&lang=" + WWW.EscapeURL("ru");
#if UNITY_EDITOR
        Debug.Log("TW: " + text);
#endif
        Application.OpenURL(url);
    }

    public void ShareGooglePlus(string text)
    {
        int MAX_LENGTH = 350;
        text = "#catsvsbirds #DraleDor\n " + text;
        if (text.Length > MAX_LENGTH)
        {
            text = text.Substring(0, MAX_LENGTH - 4) + "...";
        }
        var url = "https://plusone.google.com/_/+1/confirm?hl=en&url=" +
            WWW.EscapeURL(GetMobileAppUrl) +
            "&image=" + WWW.EscapeURL(ICON_URL) +
            "&title=" + WWW.EscapeURL(AppName) +
            "&description=" + WWW.EscapeURL(string.Format("My high score is {0} points.\nHow many do you have?", LoadedData.RecordScore));
        Application.OpenURL(url);
    }
}
