/*
 * Wraps the Facebook SDK for login, profile, sharing, invites and a score leaderboard. Outcomes go
 * out through two static events: onSendMessage carries an FBMessage with an optional raw JSON
 * value, and onSendUserData carries the player's name record and avatar. The component is a
 * scene-persistent singleton that initializes the SDK in Awake. After a successful read-permission
 * login, profile requests fill MainUserData, UserSprite and the app link, and the player's id and
 * name are copied into SocialDataManager's main user. QueryScores replaces FriendsData with the
 * scores list and copies the player's own score into Scores and SocialDataManager; SetScores posts
 * a new score.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    public enum FBMessage
    {
        LogIn,
        LogOut,
        GetScoresJsonData,
        SetScoresJsonData,
        LoadAvatars
    }

    [System.Serializable]
    public class FBUser
    {
        public FBUser(string firstName)
        {
            first_name = firstName;
        }

        public string first_name;

        public string id;
    }

    [System.Serializable]
    public class User
    {
        public User(string _name, string _id)
        {
            name = _name;
            id = _id;
        }

        public string name;

        public string id;
    }

    [System.Serializable]
    public class UserLocalData
    {
        public UserLocalData(int score, User user)
        {
            this.score = score;
            this.user = user;
        }

        public int score;

        public User user;
    }

    /// <summary>
    /// The data field matches the data array of the scores answer, each element holding a score and
    /// a user with name and id.
    /// </summary>
    [System.Serializable]
    public class UsersDataContainer
    {
        public UsersDataContainer() { }

        public List<UserLocalData> data;
    }

    public delegate void FBHandler(FBMessage message, object value = null);

    public delegate void FBAcountHandler(FBUser user, Sprite uSprite);

    public static event FBHandler onSendMessage;

    public static event FBAcountHandler onSendUserData;

    private static FacebookManager instance = null;

    [SerializeField]
    private bool isLogIn;

    [SerializeField]
    private FBUser MainUserData;
    [SerializeField]
    private Sprite UserSprite;
    [SerializeField]
    private string AppLinkURL;
    [SerializeField]
    private int Scores;

    [SerializeField]
    private UsersDataContainer FriendsData;

    public static FacebookManager Instance
    {
        get
        {
            // AddComponent runs Awake immediately, and Awake assigns instance, so the getter
            // returns the new component.
            if (instance == null)
            {
                GameObject go = new GameObject("FBManager");
                go.AddComponent<FacebookManager>();
            }

            return instance;
        }
    }

    public UsersDataContainer GetFriendsData()
    {
        return FriendsData;
    }

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        if (!FB.IsInitialized)
        {
            // SetInit runs once the SDK has finished initializing; OnHideUnity runs whenever the
            // SDK hides or shows the game.
            FB.Init(SetInit, OnHideUnity);
        }
        else
        {
            // An SDK that is already initialized gives its login state, broadcast through the setter.
            IsLogIn = FB.IsLoggedIn;
        }
    }

    public bool IsLogIn
    {
        get { return isLogIn; }
        // The setter broadcasts on every assignment, even when the value does not change.
        set
        {
            isLogIn = value;
            SendFBMessage(isLogIn ? FBMessage.LogIn : FBMessage.LogOut);
        }
    }

    public void LogIn()
    {
        var perms = new List<string>() { "publish_actions" };
        // Two login calls in a row; only the read-permission one passes a callback, so
        // AuthCallBack drives what follows.
        FB.LogInWithPublishPermissions(perms);

        perms = new List<string>() { "public_profile", "user_friends" };
        FB.LogInWithReadPermissions(perms, AuthCallBack);
    }

    public void LogOut()
    {
        FB.LogOut();
        // Sets the backing field directly so LogOut is broadcast once; going through the property
        // would send it again.
        isLogIn = false;
        SendFBMessage(FBMessage.LogOut);
    }

    void AuthCallBack(IResult result)
    {
        // On an error the login state and every field stay as they were.
        if (result.Error != null)
        {
            Debug.Log(result.Error);
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                // The profile comes first: LogIn subscribers query the scores, which are matched
                // to the player's id. The setter sends LogIn.
                GetProfile();
                IsLogIn = FB.IsLoggedIn;
                Debug.Log("Is logged in");
            }
            else
            {
                Debug.Log("In not Logged in");
            }
        }
    }

    public FBUser GetAccountUserData()
    {
        return MainUserData;
    }

    private void GetProfile()
    {
        Debug.Log("GetProfile");
        // Three independent asynchronous requests whose answers may arrive in any order.
        FB.API("/me?fields=first_name", HttpMethod.GET, GetMyFirstNameCallback);
        FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, GetMyAvatarCallback);
        FB.GetAppLink(DealWithAppLink);
    }

    public Sprite GetAccountSprite()
    {
        return UserSprite;
    }

    public int GetScores()
    {
        return Scores;
    }

    void GetMyFirstNameCallback(IGraphResult result)
    {
        Debug.Log("GetMyFirstNameCallback");
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("MainUser FB error:" + result.Error);
            return;
        }

        Debug.Log("MainUser FB json:" + result.RawResult);

        MainUserData = JsonUtility.FromJson<FBUser>(result.RawResult);
        // Also fills SocialDataManager's main user, whose id QueryScoresCallback later uses to
        // find the player's score.
        SocialDataManager.Instance.MainUserData.UserData.user.id = MainUserData.id;
        SocialDataManager.Instance.MainUserData.UserData.user.name = MainUserData.first_name;
        SocialDataManager.Instance.UpdateMainUserPlayerdGamesAmmount();

        // User data is sent only when both the name record and the sprite are set, so it is raised
        // from whichever of the two callbacks finds the other's result already present.
        if (MainUserData != null && UserSprite != null)
        {
            SendFBUserData(MainUserData, UserSprite);
        }
    }

    void GetMyAvatarCallback(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            return;
        }

        if (result.Texture != null)
        {
            // The 128 by 128 rect matches the requested picture size; the pivot is the zero
            // vector, the bottom-left corner.
            Sprite sprite = Sprite.Create(result.Texture, new Rect(0f, 0f, 128f, 128f), new Vector2());
            UserSprite = sprite;
        }

        if (MainUserData != null && UserSprite != null)
        {
            SendFBUserData(MainUserData, UserSprite);
        }
    }

    void DealWithAppLink(IAppLinkResult result)
    {
        // An empty URL leaves any earlier link in place.
        if (!string.IsNullOrEmpty(result.Url))
        {
            AppLinkURL = result.Url;
        }
    }

    private void SetInit()
    {
        // Broadcasts LogIn when the SDK reports an existing session at init; otherwise it only
        // logs.
        if (FB.IsLoggedIn)
        {
            SendFBMessage(FBMessage.LogIn);
            Debug.Log("Is logged in");
        }
        else
        {
            Debug.Log("In not Logged in");
        }
    }

    /// <summary>
    /// The game is paused while the SDK hides it (the flag is false) and resumed when it is shown again.
    /// </summary>
    private void OnHideUnity(bool isUnityShown)
    {
        if (!isUnityShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Shares the app link set by the app-link callback; before one arrives, no link is given.
    /// </summary>
    public void Share()
    {
        FB.FeedShare("",
            string.IsNullOrEmpty(AppLinkURL) ? null : new Uri(AppLinkURL), "Tittle", "Caption", "Description",
            null, "", ShareCallBack);
    }

    void ShareCallBack(IShareResult result)
    {
        // Checked in order: cancel, then error, then success only when a raw result is present.
        if (result.Cancelled)
        {
            Debug.Log("result canceled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log(result.Error);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Success on share");
        }
    }

    public void Invite()
    {
        FB.AppRequest("It's realy te best game!!!",
            null, null, null, null, "", "The best one.", null);
    }

    void InviteCallBack(IAppInviteResult result)
    {
        if (result.Cancelled)
        {
            Debug.Log("Invite canceled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log(result.Error);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Success on Invite");
        }
    }

    public void ShareWithUsers()
    {
        string message = "Come and join me, I bet you can't beat my score!";

        List<object> actionSuggestions = new List<object>() { "my_users" };

        // Named arguments skip the optional parameters; the result goes to
        // SharedWithUsersCallBack, which only logs it.
        FB.AppRequest(
            message,
            filters: actionSuggestions,
            title: null,
            callback: SharedWithUsersCallBack
        );
    }

    void SharedWithUsersCallBack(IAppRequestResult result)
    {
        Debug.Log(result.RawResult);

        if (result.Cancelled)
        {
            Debug.Log("Shared canceled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log(result.Error);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Success on Shared");
        }
    }

    public void QueryScores()
    {
        if (!FB.IsLoggedIn)
        {
            //either the user doesn't want to log in, or they haven't done so yet
            return;
        }

        FB.API("/YOUR_FACEBOOK_APP_ID/scores?fields=score", HttpMethod.GET, QueryScoresCallback);
    }

    void LogResultDictionary(IGraphResult result)
    {
        foreach (KeyValuePair<string, object> pair in result.ResultDictionary)
        {
            Debug.Log(pair.Value);
        }
    }

    void QueryScoresCallback(IGraphResult result)
    {
        Debug.Log("QueryScores result:" + result.RawResult);

        // An error answer has no data list: the scores are left as they were.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("QueryScores error:" + result.Error);
            return;
        }

        // The previous friends list is replaced wholesale.
        FriendsData = JsonUtility.FromJson<UsersDataContainer>(result.RawResult);

        // Matches on the player's id stored in SocialDataManager. Example: data [{score 120, user
        // id "A"}] with the player's id "A" sets Scores to 120; without a match Scores keeps its
        // value.
        var data = FriendsData.data.Find(x => x.user.id.Equals(SocialDataManager.Instance.MainUserData.UserData.user.id));

        if (data != null)
        {
            SocialDataManager.Instance.MainUserData.UserData.score = Scores = data.score;
        }

        // The raw JSON goes to subscribers whether or not the player's own entry was found.
        SendFBMessage(FBMessage.GetScoresJsonData, result.RawResult);
    }

    public void LoadAvatar(string id, Action<Sprite> callback)
    {
        // The lambda captures id and callback; on an error or a missing texture the callback is
        // never invoked.
        FB.API("/" + id + "/picture?type=square&height=128&width=128", HttpMethod.GET, (IGraphResult result) =>
        {
            string idVal = id;
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogFormat("Load {0} Avatar Error:", id);
                return;
            }

            if (result.Texture != null)
            {
                // Same size as the player's avatar, but with an explicit 100 pixels per unit.
                Sprite sprite = Sprite.Create(result.Texture, new Rect(0f, 0f, 128f, 128f), new Vector2(0f, 0f), 100);
                callback(sprite);
            }
        });
    }

    void LoadFriendsAvatarsFrom(string rawResult)
    {
        if (FriendsData == null)
        {
            return;
        }

        foreach (UserLocalData userLocalData in FriendsData.data)
        {
            FB.API("/" + userLocalData.user.id + "/picture?type=square&height=128&width=128", HttpMethod.GET, LoadUserAvatarCallback);
        }
    }

    void LoadUserAvatarCallback(IGraphResult result)
    {
    }

    public void SetScores(int scores)
    {
        // Checks the local IsLogIn flag rather than the SDK's own state.
        if (!IsLogIn)
        {
            return;
        }
        var score_data = new Dictionary<string, string>();
        // The Graph API call takes its parameters as strings, so the score is sent as its decimal
        // text.
        score_data["score"] = scores.ToString();
        FB.API("/me/scores", HttpMethod.POST, SetScoresCallback, score_data);
    }

    private string GenerateSaveData()
    {
        string hashScore = 20.ToString();

        string randomData = string.Empty;
        for (int i = 0; i < 6; i++)
        {
            if (i < hashScore.Length)
            {
                randomData += hashScore[i];
                continue;
            }

            randomData += string.Empty;
        }

        return string.Empty;
    }

    void SetScoresCallback(IGraphResult result)
    {
        Debug.Log("set scores:" + result.RawResult);
        // The raw result is broadcast whether the post succeeded or not.
        SendFBMessage(FBMessage.SetScoresJsonData, result.RawResult);
    }

    private void SendFBMessage(FBMessage message, object value = null)
    {
        // With no subscribers the message is dropped.
        if (onSendMessage != null)
        {
            onSendMessage(message, value);
        }
    }

    private void SendFBUserData(FBUser user, Sprite sprite)
    {
        if (onSendUserData != null)
        {
            onSendUserData(user, sprite);
        }
    }
}
