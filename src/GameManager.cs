/*
 * Runs one game scene: score, egg and Faberge counters, bonus activation, and the counters that
 * decide when special birds spawn. Awake publishes Instance and subscribes to static events from
 * eggs and boosters, and OnDestroy removes those subscriptions. Start resets the counters, starts
 * a coroutine that adds score on a fixed delay, and may show an interstitial ad. Changes to eggs
 * and score are broadcast through the static onSendMessage event. Double-egg and double-score
 * flags, set by the booster callbacks, make the amounts added twice as large.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;
public class GameManager : MonoBehaviour
{
    public enum GMMessage
    {
        AddEggs, AddCounts, ActivateMagnetBonus, ActivateDoubleCoinsBonus, ActivateDoubleEggsBonus, ActivateFreezeBrancheBonus
    }
    public delegate void MessageHandler(GMMessage message, object value = null);
    public static event MessageHandler onSendMessage;
    public delegate void BoosterMessageHandler(BoosterType bType, bool isPurchased);

    public static GameManager Instance = null;

    /// <summary>
    /// These counters are static, so they carry over between scenes. Only GameCoins and PickupEggs
    /// are reset in SettingStartGame, and CountEnds is reset in Start.
    /// </summary>
    public static int GameCoins = 0;
    public static int SpawnedBirds = 0;
    public static int SpawnedEggs = 0;
    public static int PickupEggs = 0;
    public static int CountEnds = 0;

    private static int _pickupNormalFabergeEggs = 0;
    private static int _pickupDiamondFabergeEggs = 0;

    public static int FailsIndex = 0;

    public static int PickupNormalFabergeEggs
    {
        get { return _pickupNormalFabergeEggs; }
        // Every assignment, including ++, also updates the GUI text, so GameGUIManager.Instance
        // must exist first.
        set
        {
            _pickupNormalFabergeEggs = value;
            GameGUIManager.Instance.UpdateNormalFabergeEggsText(_pickupNormalFabergeEggs);
        }
    }

    public static int PickupDiamondFabergeEggs
    {
        get { return _pickupDiamondFabergeEggs; }
        set
        {
            _pickupDiamondFabergeEggs = value;
            GameGUIManager.Instance.UpdateDiamondFabergeEggsText(_pickupDiamondFabergeEggs);
        }
    }

    /// <summary>
    /// Counted down by AddEggsToBonusEggCounter through start_birdsToGiftEgg.
    /// </summary>
    public int BirdsToGiftEgg = 9; // после каких пойманных птиц подглядывающая птица принесет бонусное яйцо
    [Tooltip("Шанс появления стряхивающей птицы")]
    public MinMaxVal DropCatsBirdsChanse;
    int start_birdsToGiftEgg;
    public int CountPickUpForGiftEgg;
    public int EggsToChainBird = 6;
    int start_eggsToChainBird;
    int birdsToDropCatsBirds;
    [SerializeField]
    bool activateDoubleScoresBooster;
    [SerializeField]
    bool activateDoubleEggsBonus;
    bool activateDoubleEggsGift;
    [HeaderAttribute("Adding Scores Settings")]
    public float AddScoresDelay = 0.1f;
    public int AddScoresValue = 10;

    public bool chainBirdActive;
    public bool CanUseCats = true;

    public int TimesBetweenAdvertisment = 0;

    public void SettingStartGame()
    {
        // Sets the time scale back to 1 in case a previous scene paused the game.
        Time.timeScale = 1;
        GameCoins = 0;
        PickupEggs = 0;
    }

    public bool ChainBirdActive
    {
        get
        {
            return chainBirdActive;
        }

        set
        {
            chainBirdActive = value;
        }
    }

    #region Bonuses
    [SerializeField, HeaderAttribute("Bonuses")]
    GameObject[] Bonuses;
    #endregion
    void Awake()
    {
        // Awake reads AccountManager.Instance, so the AccountManager has to have woken already,
        // for example from an earlier scene.
        Instance = this;
        AM = FindObjectOfType<AccountManager>();
        AccountManager.Instance.LoadSelectedCostumes();
        EggClass.onSendEventMessage += EggClass_onSendEventMessage;
        GameBoostersManager.OnBoosterStateUpdate += GameBoostersManager_OnBoosterStateUpdate;
        GameDoubleScore.onSendBoosterMessage += GameDoubleScore_onSendBoosterMessage;
        GameDoubleEggs.onSendBoosterMessage += GameDoubleEggs_onSendBoosterMessage;
    }

    private void GameDoubleScore_onSendBoosterMessage(bool isActive)
    {
        activateDoubleScoresBooster = isActive;
    }

    private void GameDoubleEggs_onSendBoosterMessage(GameBonusType bType, bool isActive)
    {
        activateDoubleEggsGift = isActive;
    }

    private void GameBoostersManager_OnBoosterStateUpdate(string boosterId)
    {
        Debug.Log("Good");
        if (boosterId.Equals("menu_button_booster_egg_bonus_x2"))
        {
            activateDoubleEggsBonus = true; 
        }else
        if (boosterId.Equals("menu_button_booster_strength"))
        { 
            // Lowers the branch's angular speed by the booster's percentage. For example, 0.1 with
            // a percentage of 0.25 becomes 0.1 × 0.75 = 0.075.
            BrancheControll.Instance.AngleVelocity *= 1- GameBoostersManager.Instance.PercentDownVelocityAngle;  
        }
    }

    private void EggClass_onSendEventMessage(GameBonusType bType, bool isActive)
    {
        ActivateBonus(bType, isActive);
    }

    // Use this for initialization
    void Start()
    {
        SettingStartGame();

        CountEnds = 0;
        StartCoroutine(AddScoresCircle(AddScoresDelay, AddScoresValue));
        start_birdsToGiftEgg = BirdsToGiftEgg;
        start_eggsToChainBird = EggsToChainBird;

        // An ad shows whenever FailsIndex is a multiple of the interval, and 0 counts as a
        // multiple. For example, an interval of 3 shows ads at 0, 3, 6 and so on. An interval of 0
        // turns ads off.
        if (TimesBetweenAdvertisment > 0 && GameManager.FailsIndex % TimesBetweenAdvertisment == 0)
        {
            AdvertiseService.ShowInterstitial();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The T and Y keys add one normal or one diamond Faberge egg through the setters, which
        // also update the GUI.
        if (Input.GetKeyDown(KeyCode.T))
        {
            PickupNormalFabergeEggs++;
        }
        if (Input.GetKeyDown(KeyCode.Y))
        {
            PickupDiamondFabergeEggs++;
        }
    }

    public void ResetGame()
    {
        Bird[] birds = FindObjectsOfType<Bird>();
        EggClass[] eggs = FindObjectsOfType<EggClass>();
        foreach (Bird b in birds)
        {
            b.ResetBird();
        }

        foreach (EggClass g in eggs)
        {
            g.ResetEgg();
        }

        BrancheControll.Instance.ResetBranche();
    }

    #region Bird and Egg Controll
    public IEnumerator PlusVelocity()
    {
        yield return new WaitForSeconds(2f);
        // After a 2 s delay, adds 0.002 every 5 s until the speed reaches 0.2. Starting from 0.1,
        // that takes 50 steps, about 250 s.
        while (BrancheControll.Instance.AngleVelocity < 0.2f)
        {
            BrancheControll.Instance.AngleVelocity += 0.002f;
            yield return new WaitForSeconds(5);
        }
    }

    public void AddEggsToBonusEggCounter()
    {
        // Counts down from BirdsToGiftEgg. For example, with 9, nine calls bring it to 0 and the
        // tenth call resets it to 9.
        if (start_birdsToGiftEgg > 0)
        {
            start_birdsToGiftEgg--;
        }
        else if (start_birdsToGiftEgg <= 0)
        {
            start_birdsToGiftEgg = BirdsToGiftEgg;
        }
    }

    public void AddEggsToChainBirdCounter()
    {
        // Same countdown as the gift egg. CanSpawnChainBird is true only while the counter sits at
        // 0, that is, from the call that reaches 0 until the next call resets it.
        if (start_eggsToChainBird > 0)
        {
            start_eggsToChainBird--;
        }
        else if (start_eggsToChainBird <= 0)
        {
            start_eggsToChainBird = EggsToChainBird;
        }
    }

    public bool CanSpawnChainBird
    {
        get
        {
            return start_eggsToChainBird <= 0;
        }
    }

    public void AddBirdsToDropCatsBirdCounter()
    {
        // Cycles 0, 1, … up to Max, then back to 0. For example, with Max 5: 0,1,2,3,4,5,0.
        if (birdsToDropCatsBirds < DropCatsBirdsChanse.Max)
        {
            birdsToDropCatsBirds++;
        }
        else if (birdsToDropCatsBirds >= DropCatsBirdsChanse.Max)
        {
            birdsToDropCatsBirds = 0;
        }
    }

    public bool CanSpawnDropCatsBird
    {
        get
        {
            // Random.Range with ints excludes Max, so the pick falls in Min to Max-1, and a
            // counter sitting at Max never matches. Each read rolls again, so two reads in the
            // same state can disagree.
            int ind = UnityEngine.Random.Range(DropCatsBirdsChanse.Min, DropCatsBirdsChanse.Max);
            return birdsToDropCatsBirds == ind;
        }
    }

    public void AddEggs(int val)
    {
        // Either the bought bonus or the in-game gift doubles the amount. The same doubled value
        // goes to PickupEggs, the store's egg balance and the broadcast.
        if (activateDoubleEggsBonus || activateDoubleEggsGift)
        {
            PickupEggs += val * 2;
            Singleton<StoreManager>.Instance.AddValuteCounts(PurchaseValuteType.Eggs, val*2);
            SendMessage(GMMessage.AddEggs, val*2);
        } else
        {
            PickupEggs += val;
            Singleton<StoreManager>.Instance.AddValuteCounts(PurchaseValuteType.Eggs, val);
            SendMessage(GMMessage.AddEggs, val);
        }
    }
    public void AddCounts(int val)
    {
        GameCoins += val;
        SendMessage(GMMessage.AddCounts, val);
    }
    #endregion

    #region Bonuses control
    public void ActivateBonus(GameBonusType bType, bool val)
    {
        // Every bonus object of the matching type is started or stopped, not only the first one.
        // Objects without an IGameBonus are skipped.
        foreach (GameObject g in Bonuses)
        {
            IGameBonus x = g.GetComponent<IGameBonus>();
            if (x != null && x.GetBType() == bType)
            {
                if (val)
                {
                    x.Use();
                }
                else
                {
                    x.StopWork();
                }
            }
        }
    }

    public IGameBonus GetBonus(GameBonusType bType)
    {
        foreach (GameObject g in Bonuses)
        {
            IGameBonus x = g.GetComponent<IGameBonus>();
            if (x != null && x.GetBType() == bType)
            {
                // Returns the first match. If no bonus of that type exists, the method returns
                // null.
                return x;
            }
        }
        return null;
    }
    #endregion

    #region Messages
    /// <summary>
    /// Overloads Component.SendMessage by taking a GMMessage. With no subscribers, the message is
    /// dropped.
    /// </summary>
    public void SendMessage(GMMessage message, object val = null)
    {
        if (onSendMessage != null)
        {
            onSendMessage.Invoke(message, val);
        }
    }
    #endregion

    IEnumerator AddScoresCircle(float delay, int scores)
    {
        // Waits before each addition, so the first score arrives one delay after Start. For
        // example, with 0.1 s and 10, the score grows by about 100 per second, or 200 with the
        // double-score booster.
        while (gameObject.activeSelf)
        {
            yield return new WaitForSeconds(delay);
            if (activateDoubleScoresBooster)
            {
                AddCounts(scores * 2);
            }
            else
            {
                AddCounts(scores);
            }
        }
    }

    void OnDestroy()
    {
        // The events are static and outlive this object. Unsubscribing stops callbacks from
        // reaching a destroyed manager after the scene changes.
        EggClass.onSendEventMessage -= EggClass_onSendEventMessage;
        GameBoostersManager.OnBoosterStateUpdate -= GameBoostersManager_OnBoosterStateUpdate;
        GameDoubleScore.onSendBoosterMessage -= GameDoubleScore_onSendBoosterMessage;
        GameDoubleEggs.onSendBoosterMessage -= GameDoubleEggs_onSendBoosterMessage;
        
        PlayerPrefs.SetString("PrevLevel", string.Empty);
        Time.timeScale = 1;
    }
    public AccountManager AM;
}
