/*
 * A two-tap reveal for a Faberge egg prize. Activate freezes time and starts CustomUpdate, a
 * per-frame loop that spins the rays and handles clicks according to _windowState. The first tap
 * cracks the egg, and ShowAmmountText rolls and credits the prize. Only after the amount text
 * finishes growing does the state become SecondTap. The second tap uses up one picked-up egg,
 * resets the visuals and hands control back to GameGUIManager, which opens the next panel or the
 * results. The animations step a fixed amount per frame, so they run even at timeScale 0.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class UIGetFabergeBonusesPanel : MonoBehaviour
{
    enum WindowState
    {
        ShowFullEgg,
        FirstTap,
        ShowAllStars,
        SecondTap
    }

    /// <summary>
    /// The default is ShowFullEgg, which Activate treats as the first showing.
    /// </summary>
    WindowState _windowState;

    [SerializeField]
    RectTransform ContentContainer;

    /// <summary>
    /// This field chooses how the prize is rolled, while FabergeType chooses which counter is used
    /// up and what gets credited. The two need to match for one egg.
    /// </summary>
    [SerializeField]
    FabergePrize.TypeFabergeEgg typeFabergeEgg;
    [SerializeField]
    EggClass.EggType FabergeType = EggClass.EggType.Faberge;

    [SerializeField]
    AudioClip CrackEggAudioClip;

    [Space(10)]
    [SerializeField]
    RectTransform[] EggPartsImages;
    [SerializeField]
    Image EggFull;
    [SerializeField]
    RectTransform RaysImage;
    [SerializeField]
    Text AmmountText;
    [SerializeField]
    [Space(10)]
    Image[] NeedShowImages;

    Animator _anim;

    void Start()
    {
        if (_anim == null)
        {
            _anim = GetComponent<Animator>();
        }

        Activate();
    }

    IEnumerator CustomUpdate()
    {
        while (true)
        {
            RaysImage.Rotate(Vector3.back);

            // Clicks during ShowAllStars or ShowFullEgg fall through, so taps made during the
            // reveal are ignored.
            if (Input.GetMouseButtonDown(0) && gameObject.activeInHierarchy)
            {
                if (_windowState == WindowState.FirstTap)
                {
                    GetBonuses();
                }
                else if (_windowState == WindowState.SecondTap)
                {
                    if (FabergeType == EggClass.EggType.Faberge)
                    {
                        GameManager.PickupNormalFabergeEggs--;
                    }
                    else if (FabergeType == EggClass.EggType.DiamondFaberge)
                    {
                        GameManager.PickupDiamondFabergeEggs--;
                    }

                    // Alpha is reset to 0 so that the next panel's ShowImage fades in from
                    // transparent.
                    Color tempColor = Color.white;
                    tempColor.a = 0;

                    foreach (Image im in NeedShowImages)
                    {
                        im.color = tempColor;
                    }

                    ContentContainer.gameObject.SetActive(false);

                    // This may instantiate the next panel or open the result window before this
                    // loop ends.
                    GameGUIManager.Instance.TryShowFabergeBonusesWindow();

                    // Also stops any MovePart, ShowImage or ShowAmmountText routine that is still
                    // running.
                    StopAllCoroutines();
                    break;
                }
            }

            yield return null;
        }

        while (true)
        {
            if (Input.GetMouseButtonDown(1) && gameObject.activeInHierarchy)
            {
                Time.timeScale = 0f;
            }

            yield return null;
        }
    }

    public void Activate()
    {
        // Game time stops while the panel is open. The coroutines below step once per frame
        // regardless.
        Time.timeScale = 0f;
        
        // On the first showing the text keeps its prefab scale. If that scale is already at least
        // 1, ShowAmmountText skips its growth loop and moves to SecondTap at once.
        if (_windowState != WindowState.ShowFullEgg)
        {
            AmmountText.rectTransform.localScale = Vector2.zero;
        }

        ContentContainer.gameObject.SetActive(true);

        // The first pass of the loop runs inside this call, before the state changes below, so a
        // click in this frame is checked against the old state.
        StartCoroutine(CustomUpdate());

        _windowState = WindowState.FirstTap;
    }

    void GetBonuses()
    {
        // Taps do nothing until the amount has been shown.
        _windowState = WindowState.ShowAllStars;

        Color tempColor = Color.white;
        tempColor.a = 0;
        EggFull.color = tempColor;

        if (SFXManager.Instance != null)
        {
            SFXManager.Instance.PlaySound(CrackEggAudioClip, 1f);
        }

        _anim.SetTrigger("Activate");

        // EggPartsImages needs at least two entries.
        StartCoroutine(MovePart(EggPartsImages[0], Vector2.up * 10f));
        StartCoroutine(MovePart(EggPartsImages[1], Vector2.down * 10f));

        StartCoroutine(ShowAmmountText(() =>
        {
            _windowState = WindowState.SecondTap;
        }));

        foreach (Image im in NeedShowImages)
        {
            StartCoroutine(ShowImage(im, 0.02f));
        }
    }

    /// <summary>
    /// Each frame removes 0.03 from 3, so the part moves for about 100 frames, which is about 1000
    /// units at 10 per frame.
    /// </summary>
    IEnumerator MovePart(RectTransform part, Vector2 direction, System.Action finishAction = null)
    {
        float time = 3f;

        while (time > 0)
        {
            time -= 0.03f;
            part.Translate(direction);

            yield return null;
        }

        if (finishAction != null)
        {
            finishAction();
        }
    }

    IEnumerator ShowAmmountText(System.Action finishAction = null)
    {
        int bonusesAmmount = 0;
        // The prize count comes from FabergePrize for typeFabergeEgg and is credited before the
        // text appears.
        bonusesAmmount += FabergePrize.Instance.GetRandomCount(typeFabergeEgg);

        AmmountText.text = "+" + bonusesAmmount;

        // A Faberge type adds eggs, and DiamondFaberge adds Fish currency. Any other type shows
        // the number but credits nothing.
        if (FabergeType == EggClass.EggType.Faberge)
        {
            GameManager.Instance.AddEggs(bonusesAmmount);
        }
        if (FabergeType == EggClass.EggType.DiamondFaberge)
        {
            Singleton<StoreManager>.Instance.AddValuteCounts(PurchaseValuteType.Fish, bonusesAmmount);
        }
        
        Vector3 tempScale = Vector3.zero;
        tempScale.z = 1f;

        // The scale grows by 0.03 a frame from zero, so it passes 1 after about 34 frames and ends
        // slightly above 1.
        while (AmmountText.rectTransform.localScale.x < 1f)
        {
            tempScale.x += 0.03f;
            tempScale.y += 0.03f;
            AmmountText.rectTransform.localScale = tempScale;

            yield return null;
        }

        if (finishAction != null)
        {
            finishAction();
        }
    }

    IEnumerator ShowImage(Image image, float fadePower, System.Action finishAction = null)
    {
        Color tempColor = image.color;

        // With fadePower 0.02 and a start at alpha 0, the image reaches full opacity after 50
        // frames.
        while (tempColor.a < 1f)
        {
            tempColor.a += fadePower;
            image.color = tempColor;

            yield return null;
        }
        if (finishAction != null)
        {
            finishAction();
        }
    }

}
