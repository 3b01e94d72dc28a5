/*
 * Shows one friend entry with a hunt progress bar toward a prize. Init fills in the id, name and
 * background sprite, adds the friend's played games to the count and requests the avatar, which
 * arrives through SetProfileSprite. When the count reaches MaxCollectScores and SocialDataManager
 * reports no prize taken for this id, the prize group replaces the scores group until TakePrize
 * records the prize.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFriendItem : MonoBehaviour
{

	#region Enums
	public enum FriendItemType
    {
        HighScores,
        Collect
    }
	#endregion

    #region Variables

	[SerializeField] private Image PImage;
	[SerializeField] private FriendItemType FType;
    [SerializeField] private Image MainImage;
    [SerializeField] private Sprite[] MainSprites;

    [SerializeField] private Text PNameLable;
    [SerializeField] private Text PCollectNameLable;
    [SerializeField] private Text PScores;

    [SerializeField] private GameObject FProgressBar;
	[Header("Groups")]
    [SerializeField] private GameObject ScoresGroup;
    [SerializeField] private GameObject TakePrizeGroup;

    [Header("Progress Bar")]
    [SerializeField] private int MaxCollectScores = 50;
    [SerializeField] private Image PBFillImage;
    [SerializeField] private Text PBFillScoresLable;

    [SerializeField][Space(10)]private Button TakePrizeButton;
    [SerializeField] private Text TakePrizeCostLable;

    public bool _isHavePrize;
    public float _fillCount;
    private string _id;
    [SerializeField] private int _collectScoresCount;
	#endregion

	public string ID{
        get { return _id; }
    }

	#region Init

	public void Init(SocialDataManager.UserGameData userSavedData, int spriteIndex)
	{
	    _id = userSavedData.UserData.user.id;

        // Init uses the Collect layout whatever FType is serialized as.
        FType = FriendItemType.Collect;
        MainImage.sprite = MainSprites[spriteIndex];

		PCollectNameLable.text = userSavedData.UserData.user.name;

        TakePrizeButton.onClick.AddListener(TakePrize);
        
        UpdateUI();
        UpdateProgressBar();
        // Example with MaxCollectScores 50: 30 played games give a fill of 0.6 and the label
        // "30/50 hunts". 70 games are clamped to 50, which gives a fill of 1 and may unlock the
        // prize.
        AddCollectScores(userSavedData.PlayedGamesAmmount);

        FacebookManager.Instance.LoadAvatar(ID, SetProfileSprite);

    }

    private void UpdateUI()
    {
        PScores.gameObject.SetActive(FType == FriendItemType.HighScores);
        FProgressBar.gameObject.SetActive(FType == FriendItemType.Collect);
        PNameLable.gameObject.SetActive(FType == FriendItemType.HighScores);
        PCollectNameLable.gameObject.SetActive(FType == FriendItemType.Collect);

	    if (FType == FriendItemType.Collect)
	    {
	        TakePrizeGroup.SetActive(_isHavePrize);
	        ScoresGroup.SetActive(!_isHavePrize);
	    }
    }

    private void PurchaseCollect()
    {

    }

    public void AddCollectScores(int val)
    {
        _collectScoresCount += val;
		UpdateProgressBar();

        // UpdateProgressBar has already clamped the count, so this holds only when the count
        // equals MaxCollectScores.
        if (_collectScoresCount >= MaxCollectScores && !Singleton<SocialDataManager>.Instance.IsTakePrize(ID))
        {
            _isHavePrize = true;
            UpdateUI();
        }
    }

    private void UpdateProgressBar()
    {
        // Clamping keeps the fill between 0 and 1 and the label at or below the maximum.
        // MaxCollectScores must not be 0, because the division would then give NaN or infinity.
        _collectScoresCount = Mathf.Clamp(_collectScoresCount, 0, MaxCollectScores);
        _fillCount = (float) _collectScoresCount/(float) MaxCollectScores;
        PBFillImage.fillAmount = _fillCount;
        PBFillScoresLable.text = _collectScoresCount + "/" + MaxCollectScores + " hunts";
    }

    private void TakePrize()
    {
        // The bar stays full after the prize is taken, and IsTakePrize is what stops the prize
        // from showing again on later additions.
        Singleton<SocialDataManager>.Instance.TakeCollectPrize(ID);

        _isHavePrize = false;
        _fillCount = 1;
        _collectScoresCount = MaxCollectScores;
        UpdateProgressBar();
        UpdateUI();
    }

    public void SetProfileSprite(Sprite uDSprite)
    {
        if (uDSprite == null || PImage == null)
            return;

        PImage.sprite = uDSprite;
    }
	#endregion
}
