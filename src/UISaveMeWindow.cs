/*
 * Offers a paid continue after a fail. When GameGUIManager raises onGameFail, Init increments
 * CountEnds, blocks cats, freezes time, shows the offer and starts a countdown that drains
 * FillImage. If the bar empties, OnTimerEnded hands over to the Faberge and result flow. A
 * purchase with enough Fish stops the countdown and resumes play. Without enough Fish, the shop
 * opens and the countdown pauses while the shop is shown.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class UISaveMeWindow : MonoBehaviour
{
    public static UISaveMeWindow Instance;

    [SerializeField]
    RectTransform ContentContainer;
    [SerializeField]
    Image FillImage;
    [SerializeField]
    Text FishCountsLable;
    [SerializeField]
    int StartCostFishAmmount;
    [SerializeField]
    Text CostFishLable;
    [SerializeField]
    Button PurchaseLiveButton;

    [SerializeField]
    GameObject Pause;
    [SerializeField]
    GameObject SaveMeShop;

    StoreManager.AMValuteItem fishValute;

    public int CostFishAmmount
    {
        // Init increments CountEnds before this is read. If CountEnds becomes 1, the cost is
        // StartCostFishAmmount; at 2 it is one more, and at 3 it is four more.
        get { return Mathf.RoundToInt((GameManager.CountEnds -1) * (GameManager.CountEnds-1)) + StartCostFishAmmount; }
    }

    /// <summary>
    /// Captured once in Start. The drain is therefore a fixed amount per frame: with Delta 0.02 and
    /// WaitTime 3, each frame removes about 0.0067, and the bar empties in 150 frames.
    /// </summary>
    float Delta;

    [SerializeField]
    float WaitTime = 3f;

    void Awake()
    {
        Instance = this;
        GameGUIManager.onGameFail += Init;
    }

    public void DisableSaveMeShop()
    {
        SaveMeShop.SetActive(false);
        // Refilling the bar means the countdown starts again from full when the shop closes.
        FillImage.fillAmount = 1f;
    }    

    void Start()
    {
        Delta = Time.deltaTime;

        fishValute = Singleton<StoreManager>.Instance.GetValuteItem(PurchaseValuteType.Fish);

        ContentContainer.gameObject.SetActive(false);

        PurchaseLiveButton.onClick.AddListener(() =>
        {
            if (fishValute.ValuteCounts >= CostFishAmmount)
            {
                Singleton<StoreManager>.Instance.SubtractValuteCounts(PurchaseValuteType.Fish, CostFishAmmount);

                // Stops RunTimer so that OnTimerEnded does not fire after the continue.
                StopAllCoroutines();

                ContentContainer.gameObject.SetActive(false);
                FillImage.fillAmount = 1f;

                Time.timeScale = 1f;

                GameManager.Instance.ResetGame();
                GameManager.Instance.CanUseCats = true;

                SFXManager.Instance.IsSaveMe = false;
                Pause.SetActive(true);
            }
            else
            {
                SaveMeShop.SetActive(true);
            }
        });
    }

    void Update()
    {
        // Redraws every frame, so spending Fish in the shop shows up at once.
        FishCountsLable.text = fishValute.ValuteCounts.ToString();
    }

    void Init()
    {
        GameManager.Instance.CanUseCats = false;
        Pause.SetActive(false);

        SFXManager.Instance.IsSaveMe = true;

        GameManager.CountEnds++;

        // Without a StoreManager, the offer is skipped and the run goes straight to the end flow.
        if (Singleton<StoreManager>.Instance != null)
        {
            StoreManager.AMValuteItem fishValute = Singleton<StoreManager>.Instance.GetValuteItem(PurchaseValuteType.Fish);

            FishCountsLable.text = fishValute.ValuteCounts.ToString();
            CostFishLable.text = CostFishAmmount.ToString();

            Time.timeScale = 0f;

            ContentContainer.gameObject.SetActive(true);

            FillImage.fillAmount = 1;

            StartCoroutine(RunTimer(OnTimerEnded));
        }
        else
        {
            Debug.LogWarning("No find Account Manager");
            OnTimerEnded();
        }
    }

    void OnTimerEnded()
    {
        GameGUIManager.Instance.TryShowFabergeBonusesWindow();
        ContentContainer.gameObject.SetActive(false);
    }

    IEnumerator RunTimer(OnTimerEnd onTimerEnd)
    {
        while (FillImage.fillAmount > 0)
        {
            // The drain pauses while the shop is active.
            if (!SaveMeShop.activeSelf)
                FillImage.fillAmount -= (1f / WaitTime) * Delta;

            yield return null;
        }

        onTimerEnd();
    }

    void OnDestroy()
    {
        GameGUIManager.onGameFail -= Init;
    }

    delegate void OnTimerEnd();
}
