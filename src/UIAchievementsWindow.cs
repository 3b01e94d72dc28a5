/*
 * Drives the achievements window: it slides in and out, switches between an Achievements tab and a
 * Top Friends tab, and builds the rows for each. Awake subscribes to menu, Facebook, friends-data
 * and achievement events, and MenuManager.onInit then calls Init, which records the hidden
 * position, wires the buttons and builds the award rows. Friends data arriving later rebuilds the
 * high-score, medal and collect lists after one second. My Awards and My Friends share one scroll
 * view, while High Scores and Collect share another, and every Show method ends in UpdateUI to
 * restyle the buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIAchievementsWindow : MonoBehaviour
{
    [SerializeField] RectTransform ContentContainer;

    [Header("Main Buttons")]
    [SerializeField] Button ButtonBack;

    [Space(10), SerializeField] Button ButtonAchievents;
    [SerializeField] GameObject AchieventsContent;

    [SerializeField] Button ButtonMyAwards;
    [SerializeField] Button ButtonMyFriends;

    [SerializeField] GameObject MyAvardsContent;
    [SerializeField] GameObject MyFriendsContent;

    [Header("MyFriendsContent RootObjects prefabs")]
    [SerializeField]UIAchievementsFriendsItem UIMedalItemPrefab;

    [Space(10), SerializeField] Button ButtonTopFriends;
    [SerializeField] GameObject TopFriendsContent;

    [Header("MyAwardsContent RootObjects prefabs")]
    [SerializeField]UIAchievementItem UIMyAchievementItemPrefab;

    [Header("Main Backgrounds vars")]
    [SerializeField] Image BackgroundImage;
    [SerializeField] Sprite[] BackgroundSprites;

    [Header("Top Buttons state sprites")]
    [SerializeField] ScrollRect TBScrollRect;
    [SerializeField] Sprite[] TBStateSprites;

    [Header("Main bot Buttons state sprites")]
    [SerializeField] Sprite[] MBStateSprites;

    [Header("Top friends variables")]
    [SerializeField] ScrollRect TFScrollRect;
    [SerializeField] GameObject TFHighScoresContent;
    [SerializeField] Button TFHighScoresButton;

    [Space(10), SerializeField] GameObject TFCollectContent;
    [SerializeField] Button TFCollectButton;

    [Header("TFCollect RootObjects prefabs")]
    [SerializeField] UIFriendItem TFCollectItemPrefab;

    [Header("Friends RootObjects prefabs")]
    [SerializeField]UIAchievementsTopFriendsScoresItem TopFriendsScoresItemPrefab;

    [SerializeField] UITopFriendsLogInGroup FBLogInGroup;
    [SerializeField] GameObject InviteFriends;

    [SerializeField] FacebookManager.UsersDataContainer _usersesDataContainer;
    [SerializeField] float ContainerMoveDuration = 0.5f;
    /// <summary>
    /// Filled through out parameters when friends data arrives; each rebuild replaces the whole
    /// list.
    /// </summary>
    [SerializeField] List<UIAchievementsFriendsItem> _myFriendsMedalsList = new List<UIAchievementsFriendsItem>();
    [SerializeField] List<UIAchievementsTopFriendsScoresItem> _topFriendsList = new List<UIAchievementsTopFriendsScoresItem>();
    [SerializeField] List<UIFriendItem> _collectsList = new List<UIFriendItem>();

    /// <summary>
    /// Hidden anchored position captured in Init; ActivateWindow(false) slides back to it, so it is
    /// (0, 0) until Init runs.
    /// </summary>
    Vector2 _startContentPos;

    private void Awake()
    {
        MenuManager.onInit += Init;
        MenuManager.onChangeWindowState += MenuManagerOnChangeWindowState;
        FacebookManager.onSendMessage += FacebookManagerOnSendMessage;
        SocialDataManager.FriendsDataLoaded += SocialDataManagerOnFriendsDataLoaded;

        // Each achievement source found here triggers a full rebuild of the award rows whenever it
        // receives data.
        var achievements = InterfaceHelper.FindObjects<IAchievement>(false);
        foreach (IAchievement achievement in achievements)
        {
            achievement.ReceivedData += AchievementOnReceivedData;
        }
    }

    private void AchievementOnReceivedData(object sender, ReceivedDataEventArgs args)
    {
        GenerateMyAwards();
    }

    private void SocialDataManagerOnFriendsDataLoaded(List<SocialDataManager.UserGameData> targetFriendsUsersData)
    {
        StartCoroutine(WaitAndGenerate(targetFriendsUsersData));
    }

    IEnumerator WaitAndGenerate(List<SocialDataManager.UserGameData> targetFriendsUsersData)
    {
        // Rows are built one second after the event, using the main user data current at that
        // moment.
        yield return new WaitForSeconds(1f);
        SocialDataManager.UserGameData mainUser = Singleton<SocialDataManager>.Instance.MainUserData;
        // Top rows are built from the Facebook friends data; medal and collect rows from the list
        // passed in.
        GenerateTopFriendsContent(mainUser, targetFriendsUsersData, out _topFriendsList);
        GenerateMyFriendsMedalsContent(mainUser, targetFriendsUsersData, out _myFriendsMedalsList);
        GenerateCollectContent(mainUser, targetFriendsUsersData, out _collectsList);
        // Only the first active pane in this order is re-shown, which re-applies its visibility
        // and scroll target now that its rows exist.
        if (TopFriendsContent.activeInHierarchy)
        {
            ShowTopFriendsContent();
        }
        else if (MyFriendsContent.activeInHierarchy)
        {
            ShowMyFriends();
        }
        else if (TFCollectContent.activeInHierarchy)
        {
            ShowFriendsCollect();
        }
    }

    private void FacebookManagerOnSendMessage(FacebookManager.FBMessage message, object data = null)
    {
        if (message == FacebookManager.FBMessage.LogIn)
        {
            // A fresh login requests the friends' scores.
            FacebookManager.Instance.QueryScores();
        }
    }

    IEnumerator ApplyAvatars()
    {
        yield return new WaitForSeconds(2f);
        if (TopFriendsContent.activeInHierarchy)
        {
            ShowTopFriendsContent();
        }
        else if (MyFriendsContent.activeInHierarchy)
        {
            ShowFriendsCollect();
        }
        else if (TFCollectContent.activeInHierarchy)
        {
            ShowFriendsCollect();
        }
    }

    private void GenerateMyFriendsMedalsContent(SocialDataManager.UserGameData mainUser, List<SocialDataManager.UserGameData> friendsData, out List<UIAchievementsFriendsItem> myFriendsMedalsList)
    {
        myFriendsMedalsList = new List<UIAchievementsFriendsItem>();
        // colorIndex advances before use and wraps at 2, so rows alternate 1, 0, 1, 0. The main
        // user's row gets 2 instead but still advances the count.
        int colorIndex = 0;

        foreach (Transform item in MyFriendsContent.transform)
        {
            // Destroy is deferred to the end of the frame, so the old rows remain children
            // alongside the new ones until then.
            Destroy(item.gameObject);
        }

        foreach (SocialDataManager.UserGameData ugData in friendsData)
        {
            UIAchievementsFriendsItem item = Instantiate<UIAchievementsFriendsItem>(UIMedalItemPrefab);
            item.gameObject.name = ugData.UserData.user.name;
            // worldPositionStays false keeps the prefab's layout values relative to the new parent
            // instead of its world position.
            item.transform.SetParent(MyFriendsContent.transform, false);
            colorIndex++;
            if (colorIndex >= 2)
            {
                colorIndex = 0;
            }

            // Dereferences mainUser, so MainUserData must not be null when friends data arrives.
            if (ugData.UserData.user.id.Equals(mainUser.UserData.user.id))
            {
                item.Init(ugData, 2);
            }
            else
            {
                item.Init(ugData, colorIndex);
            }
            myFriendsMedalsList.Add(item);
        }
    }

    private void GenerateTopFriendsContent(SocialDataManager.UserGameData mainUser, List<SocialDataManager.UserGameData> friendsData, out List<UIAchievementsTopFriendsScoresItem> topFriendsList)
    {
        topFriendsList = new List<UIAchievementsTopFriendsScoresItem>();
        int colorIndex = 0;

        foreach (Transform item in TFHighScoresContent.transform)
        {
            Destroy(item.gameObject);
        }

        foreach (FacebookManager.UserLocalData userFount in FacebookManager.Instance.GetFriendsData().data)
        {
            UIAchievementsTopFriendsScoresItem item = Instantiate<UIAchievementsTopFriendsScoresItem>(TopFriendsScoresItemPrefab);
            item.transform.SetParent(TFHighScoresContent.transform, false);

            // Uses the same 1, 0, 1, 0 colour pattern, with index 2 for the main user, as the
            // medal rows.
            colorIndex++;
            if (colorIndex >= 2)
            {
                colorIndex = 0;
            }

            if (userFount.user.id.Equals(mainUser.UserData.user.id))
            {
                item.InitItem(userFount, 2);
            }
            else
            {
                item.InitItem(userFount, colorIndex);
            }
            topFriendsList.Add(item);
        }
    }

    private void GenerateCollectContent(SocialDataManager.UserGameData mainUser, List<SocialDataManager.UserGameData> friendsData, out List<UIFriendItem> collectsList)
    {
        collectsList = new List<UIFriendItem>();
        int colorIndex = 0;

        foreach (Transform item in TFCollectContent.transform)
        {
            Destroy(item.gameObject);
        }

        // One collect row is built per entry in friendsData, coloured like the medal rows.
        foreach (SocialDataManager.UserGameData ugData in friendsData)
        {
            UIFriendItem item = Instantiate<UIFriendItem>(TFCollectItemPrefab);
            item.gameObject.name = ugData.UserData.user.name;
            item.transform.SetParent(TFCollectContent.transform, false);
            colorIndex++;
            if (colorIndex >= 2)
            {
                colorIndex = 0;
            }

            if (ugData.UserData.user.id.Equals(mainUser.UserData.user.id))
            {
                item.Init(ugData, 2);
            }
            else
            {
                item.Init(ugData, colorIndex);
            }
            collectsList.Add(item);
        }
    }

    private void OnDestroy()
    {
        MenuManager.onInit -= Init;
        MenuManager.onChangeWindowState -= MenuManagerOnChangeWindowState;
        FacebookManager.onSendMessage -= FacebookManagerOnSendMessage;
        SocialDataManager.FriendsDataLoaded -= SocialDataManagerOnFriendsDataLoaded;
        // The achievement lookup is repeated here, so only the objects still found at this point
        // are detached.
        foreach (IAchievement achievement in InterfaceHelper.FindObjects<IAchievement>(false))
        {
            achievement.ReceivedData -= AchievementOnReceivedData;
        }
    }

    private void MenuManagerOnChangeWindowState(MenuManager.UIWindowType window, bool active)
    {
        // Only state changes of the achievements window move this window.
        if (window == MenuManager.UIWindowType.Achievents)
        {
            ActivateWindow(active);
        }
    }

    private void Init()
    {
        // Taken before any slide, so it records the position the window returns to when closed.
        _startContentPos = ContentContainer.anchoredPosition;

        ContentContainer.gameObject.SetActive(true);
        // The back button only slides the window out; it calls nothing on MenuManager.
        ButtonBack.onClick.AddListener(() => { ActivateWindow(false); });

        ButtonAchievents.onClick.AddListener(ShowAchieventsContent);
        ButtonTopFriends.onClick.AddListener(ShowTopFriendsContent);

        ButtonMyAwards.onClick.AddListener(ShowMyAwards);
        ButtonMyFriends.onClick.AddListener(ShowMyFriends);

        TFHighScoresButton.onClick.AddListener(ShowHighScores);
        TFCollectButton.onClick.AddListener(ShowFriendsCollect);

        GenerateMyAwards();
        UpdateUI();
    }

    public void ActivateWindow(bool val)
    {
        if (val == true)
        {
            // Opening keeps the current x and tweens y to 0 over ContainerMoveDuration seconds.
            ContentContainer.DOAnchorPos(new Vector2(ContentContainer.anchoredPosition.x, 0f), ContainerMoveDuration);
        }
        else
        {
            ContentContainer.DOAnchorPos(_startContentPos, ContainerMoveDuration);
        }
    }

    private void ShowAchieventsContent()
    {
        // Background index 0 belongs to the Achievements tab and index 1 to Top Friends.
        BackgroundImage.sprite = BackgroundSprites[0];

        AchieventsContent.SetActive(true);
        TopFriendsContent.SetActive(false);
        FBLogInGroup.SetActiveState(false);

        UpdateUI();
    }

    private void ShowTopFriendsContent()
    {
        BackgroundImage.sprite = BackgroundSprites[1];

        AchieventsContent.SetActive(false);
        TopFriendsContent.SetActive(true);

        // The login prompt shows only while logged out, and the high-score pane and invite button
        // show only while logged in. The Collect pane is always hidden on entering this tab.
        FBLogInGroup.SetActiveState(!FacebookManager.Instance.IsLogIn);

        TFHighScoresContent.SetActive(FacebookManager.Instance.IsLogIn);
        InviteFriends.SetActive(FacebookManager.Instance.IsLogIn);
        TFCollectContent.SetActive(false);

        UpdateUI();
    }

    private void ShowMyAwards()
    {
        // My Awards and My Friends share TBScrollRect, so switching panes retargets its content.
        TBScrollRect.content = MyAvardsContent.GetComponent<RectTransform>();

        MyAvardsContent.SetActive(true);
        MyFriendsContent.SetActive(false);

        FBLogInGroup.SetActiveState(false);

        UpdateUI();
    }

    private void GenerateMyAwards()
    {
        // The pane is cleared before the empty check, so an empty achievement list leaves it
        // blank.
        foreach (Transform item in MyAvardsContent.transform)
        {
            Destroy(item.gameObject);
        }

        var achivs = AchievementsManager.Instance.GetAchievements();
        if (achivs.Count <= 0)
        {
            return;
        }

        foreach (var a in achivs)
        {
            UIAchievementItem item = Instantiate<UIAchievementItem>(UIMyAchievementItemPrefab);
            item.transform.SetParent(MyAvardsContent.transform, false);
            // InitFrom also registers each row's prize button.
            item.InitFrom(a);
        }
    }
    private void ShowMyFriends()
    {
        TBScrollRect.content = MyFriendsContent.GetComponent<RectTransform>();

        MyAvardsContent.SetActive(false);
        MyFriendsContent.SetActive(true);

        // Unlike My Awards, this pane shows the login prompt while logged out.
        FBLogInGroup.SetActiveState(!FacebookManager.Instance.IsLogIn);

        UpdateUI();
    }

    private void ShowHighScores()
    {
        FBLogInGroup.SetActiveState(!FacebookManager.Instance.IsLogIn);

        TFHighScoresContent.SetActive(FacebookManager.Instance.IsLogIn);
        InviteFriends.SetActive(FacebookManager.Instance.IsLogIn);
        TFCollectContent.SetActive(false);

        // High Scores and Collect share TFScrollRect in the same way.
        TFScrollRect.content = TFHighScoresContent.GetComponent<RectTransform>();

        UpdateUI();
    }

    private void ShowFriendsCollect()
    {
        FBLogInGroup.SetActiveState(!FacebookManager.Instance.IsLogIn);

        TFHighScoresContent.SetActive(false);
        InviteFriends.SetActive(false);
        // Collect rows show only while logged in, and the invite button is hidden on this pane
        // regardless.
        TFCollectContent.SetActive(FacebookManager.Instance.IsLogIn);
        TFScrollRect.content = TFCollectContent.GetComponent<RectTransform>();

        UpdateUI();
    }

    private void UpdateUI()
    {
        // The My Awards button is shown only while the Achievements tab is up.
        ButtonMyAwards.gameObject.SetActive(AchieventsContent.gameObject.activeInHierarchy);

        // Index 1 is the selected sprite and index 0 the idle one in both arrays.
        // activeInHierarchy also needs every parent to be active, so a pane inside the hidden tab
        // reads as unselected.
        ButtonMyAwards.image.sprite = MyAvardsContent.activeInHierarchy ? TBStateSprites[1] : TBStateSprites[0];

        ButtonAchievents.image.sprite = AchieventsContent.activeInHierarchy ? MBStateSprites[1] : MBStateSprites[0];
        // Top Friends counts as selected whenever the Achievements tab is not shown.
        ButtonTopFriends.image.sprite = !AchieventsContent.activeInHierarchy ? MBStateSprites[1] : MBStateSprites[0];

        TFHighScoresButton.image.sprite = TFHighScoresContent.activeInHierarchy ? TBStateSprites[1] : TBStateSprites[0];
        TFCollectButton.image.sprite = TFCollectContent.activeInHierarchy ? TBStateSprites[1] : TBStateSprites[0];
    }
}
