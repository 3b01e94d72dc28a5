/*
 * Shows one achievement row with its name, description, icon, earned stars, a percentage progress
 * bar and a take-prize button that pays fish currency. InitFrom fills the widgets from stored
 * achievement data and routes the percentage through AddAchCounts, which sets the prize flag once
 * progress reaches 100. TakePrize spends that flag, credits the store and marks the stored
 * achievement as collected. UpdateTakePrizeUI then swaps the progress bar for the prize group
 * according to the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIAchievementItem : MonoBehaviour
{
    [SerializeField] string ID;
    [SerializeField] Text Name;
    [SerializeField] Text Description;
    [SerializeField] Image IconImage;

    [Header("Stars params")]
    [SerializeField] Image[] StarsImages;
    [SerializeField] Sprite[] StarsStateSprites;

    [Header("Main images params")]
    [SerializeField] Image MainImage;
    [SerializeField] Sprite[] MainImageStateSprites;

    [Header("Progress bar params")]
    [SerializeField] Image PBBackImage;
    [SerializeField] Image PBFillImage;
    [SerializeField] Text PBFillLable;

    [SerializeField] Button TPButton;
    [SerializeField] GameObject TPGroup;
    [SerializeField] Image TPFishImage;
    [SerializeField] Text TPCostLable;
    [Header("Take prize params")]
    [SerializeField] int AddFishesAfterTakePrize = 3;

    [Header("Upgrade params")]
    [SerializeField] Button UpgradeButton;
    [SerializeField] Text UpgradeCostLable;

    public float _fillCount;
    public bool _isHavePrize = false;

    private void Awake()
    {

    }

    public void InitFrom(AchievementsManager.AchievementStorageData achievement)
    {
        ID = achievement.Id;
        Name.text = achievement.Name;
        Description.text = string.Format(achievement.DescriptionForOpen, achievement.NeedToOpenAmmount);
        PBFillLable.text = string.Format("{0}", ((int)(achievement.AchOpenPercents *100)));
        IconImage.sprite = achievement.AchSprite;

        // Stars is treated as zero-based, so Stars = 2 lights the first three star images with the
        // second state sprite; the rest keep the prefab's sprite.
        int countStars = (int)achievement.Stars + 1;
        for (int i = 0; i < countStars; i++)
        {
            StarsImages[i].sprite = StarsStateSprites[1];
        };

        // AchOpenPercents is scaled and truncated, so 0.456 becomes 45; this call also overwrites
        // the label set above with the "45%" form.
        AddAchCounts((int)(achievement.AchOpenPercents * 100));
        TPButton.onClick.AddListener(TakePrize);

        // A prize that was already collected keeps the button hidden even though progress is full.
        if (_isHavePrize && achievement.IsTakePrize)
        {
            _isHavePrize = false;
        }
        UpdateTakePrizeUI();
    }

    private void AddAchCounts(int v)
    {
        // Adds to the current value rather than replacing it. The prize check runs before
        // clamping, so 120 still sets the flag and then shows as 100.
        _fillCount += v;
        if (_fillCount >= 100)
        {
            _isHavePrize = true;
        }
        _fillCount = Mathf.Clamp(_fillCount, 0, 100);
        UpdateProgressBarUI();
    }

    private void UpdateProgressBarUI()
    {
        PBFillImage.fillAmount = _fillCount / 100;
        PBFillLable.text = _fillCount + "%";
    }

    private void TakePrize()
    {
        if (_isHavePrize)
        {
            Singleton<StoreManager>.Instance.AddValuteCounts(PurchaseValuteType.Fish, AddFishesAfterTakePrize);

            var achList = AchievementsManager.Instance.GetAchievements();
            // Matches the stored achievement by ID, so the collected state is still seen by
            // InitFrom when the row is rebuilt.
            var achivShowed = achList.Find(x => x.Id.Equals(ID));
            if (achivShowed != null)
            {
                achivShowed.IsTakePrize = true;
            }
            _isHavePrize = false;
        }
        UpdateTakePrizeUI();
    }

    void UpdateTakePrizeUI()
    {
        PBBackImage.gameObject.SetActive(!_isHavePrize);
        TPGroup.SetActive(_isHavePrize);
        TPFishImage.gameObject.SetActive(_isHavePrize);
        TPCostLable.text = TPCostLable.text = AddFishesAfterTakePrize.ToString();
    }
}
