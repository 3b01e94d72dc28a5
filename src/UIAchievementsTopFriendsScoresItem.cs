/*
 * Shows one top-scores row with a background, a name, a score and an avatar that the Facebook
 * loader delivers later through SetProfileSprite, which ignores a null sprite or a missing image.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIAchievementsTopFriendsScoresItem : MonoBehaviour
{
    [SerializeField] Image ItemBackImage;
    [SerializeField] Sprite[] BackSprites;

    [Space(10), SerializeField] Image ProfileImage;
    [SerializeField] Text ProfileName;
    [SerializeField] Text ProfileScores;

    string _id = "none";
    public string ID
    {
        get { return _id; }
        set { _id = value; }
    }

    public void InitItem(FacebookManager.UserLocalData userSavedData, int spriteIndex)
    {
        _id = userSavedData.user.id;
        // spriteIndex is 0 or 1 for alternating rows and 2 for the main user, as chosen by the
        // window.
        ItemBackImage.sprite = BackSprites[spriteIndex];
        ProfileName.text = userSavedData.user.name;
        gameObject.name = ProfileName.text;
        ProfileScores.text = userSavedData.score.ToString();
        FacebookManager.Instance.LoadAvatar(ID, SetProfileSprite);
    }

    public void SetProfileSprite(Sprite profileSprite)
    {
        if (profileSprite == null || ProfileImage == null)
        {
            return;
        }

        ProfileImage.sprite = profileSprite;
    }
}
