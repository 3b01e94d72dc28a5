/*
 * Shows one friend row with a name, an avatar, a background colour and a medal container, all
 * filled by Init from a friend's game data. The avatar arrives later through the callback passed
 * to the Facebook avatar loader, and SetProfileSprite ignores a null sprite or a missing image.
 * Update also grants random medals from input. Two or more touches add one medal to the container
 * on every frame they are held. The T key adds one medal to both the saved medal list and the
 * container, but only on the main user's row.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIAchievementsFriendsItem : MonoBehaviour
{
    [SerializeField] Text ItemUserProfileName;
    [SerializeField] Image ItemUserProfileImage;
    [SerializeField] Image ItemBackImage;
    [SerializeField] Sprite[] BackSprites;

    public UIMedalContainer MedalConteiner;

    [SerializeField] AWSCognitoSyncManager.UserSavedData _usersSavedData;

    string _id = "none";
    public string ID
    {
        get { return _id; }
    }

    private void Awake()
    {
        MenuManager.onInit += MenuManagerOnInit;
    }

    private void MenuManagerOnInit()
    {
    }

    void Update()
    {
        if (Input.touchCount >= 2 && gameObject.activeSelf)
        {
            // Range with int bounds excludes the upper one, so the cast yields medal values 0, 1
            // or 2.
            int medalInt = UnityEngine.Random.Range(0, 3);
            UIMedalContainer.MedalType medalType = (UIMedalContainer.MedalType)medalInt;
            MedalConteiner.AddMedal(medalType, 1);
        }
        else if (Input.GetKeyDown(KeyCode.T) && gameObject.activeSelf)
        {
            int medalInt = UnityEngine.Random.Range(0, 3);
            UIMedalContainer.MedalType medalType = (UIMedalContainer.MedalType)medalInt;
            Debug.Log("Id: " + ID);
            SocialDataManager.UserGameData ugData = Singleton<SocialDataManager>.Instance.MainUserData;
            if (ugData != null)
            {
                if (ugData.UserData.user.id.Equals(ID))
                {
                    ugData.Medals.Add(new AWSCognitoSyncManager.UserSavedMedal(medalType, 1));
                    MedalConteiner.AddMedal(medalType, 1);
                }
            }
        }
    }

    public void Init(SocialDataManager.UserGameData userSavedData, int spriteIndex)
    {
        _usersSavedData = userSavedData;
        _id = userSavedData.UserData.user.id;
        ItemUserProfileName.text = userSavedData.UserData.user.name;
        gameObject.name = ItemUserProfileName.text;
        // The window passes 0 or 1 for alternating rows and 2 for the main user, so BackSprites
        // needs at least three entries.
        ItemBackImage.sprite = BackSprites[spriteIndex];
        MedalConteiner.Init(userSavedData.Medals, _usersSavedData);
        FacebookManager.Instance.LoadAvatar(ID, SetProfileSprite);
    }

    public void SetProfileSprite(Sprite profileSprite)
    {
        if (profileSprite == null || ItemUserProfileImage == null)
        {
            return;
        }

        ItemUserProfileImage.sprite = profileSprite;
    }
    private void OnDestroy()
    {
        MenuManager.onInit -= MenuManagerOnInit;
    }
}
