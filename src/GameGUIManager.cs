/*
 * Runs the in-game HUD and the end-of-run flow. Awake publishes the instance and subscribes to
 * GameManager messages so the coin and egg labels follow their counters. The pause button only
 * raises onPauseStateChange, and the listeners do the pausing. After a fail,
 * TryShowFabergeBonusesWindow is called again and again: each call opens one Faberge reward window
 * while eggs remain and shows the result window once none are left. The file also defines
 * MinMaxVal, a serializable pair of ints.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class GameGUIManager : MonoBehaviour
{
    public delegate void FailHandler();
    public static event FailHandler onGameFail;

    public delegate void PauseHandler(bool val);
    public static event PauseHandler onPauseStateChange;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one that UIGetFabergeBonusesPanel and
    /// UISaveMeWindow reach.
    /// </summary>
    public static GameGUIManager Instance;

    public System.Collections.Generic.List<Sprite> SpritesButtonPause;
    public Button PauseButton;
    public Button ReturnToGameButton;

    public Image ResultWindow;

    public Image DountTouchImage;

    [Header("Setting Faberge Panels")]
    [Space(10)]
    public RectTransform NormalFabergeWindow;
    public RectTransform DiamondFabergeWindow;

    public RectTransform CanvasTransform;

    [Space(10)]
    [Header("Setting labels of eggs")]
    public Text CoinsLable;
    public Text EggsLable;
    public Text FabergeBlueEggsLable;
    public Text FabergeRedEggsLable;


    /// <summary>
    /// This stays false unless PauseGame runs, and ShowResultWindow reads it to decide whether the
    /// touch blocker shows.
    /// </summary>
    private bool isPause = false;

    public bool isGame = true;

    void Awake()
    {
        Instance = this;
        GameManager.onSendMessage += GameManagerOnSendMessage;
    }

    /// <summary>
    /// Only AddCounts and AddEggs are handled, and the value argument is ignored because the labels
    /// read GameManager's static counters.
    /// </summary>
    void GameManagerOnSendMessage(GameManager.GMMessage message, object value)
    {
        switch (message)
        {
            case GameManager.GMMessage.AddCounts:
                CoinsLable.text = GameManager.GameCoins.ToString();
                break;
            case GameManager.GMMessage.AddEggs:
                EggsLable.text = GameManager.PickupEggs.ToString();
                break;
        }
    }

    void Start()
    {
        PauseButton.onClick.AddListener(() =>
        {
            if (onPauseStateChange != null)
                onPauseStateChange.Invoke(true);
        });
    }

    public void PauseGame()
    {
        isPause = true;
        // isPause was set true on the line above, so this always stops time.
        Time.timeScale = isPause ? 0 : 1;
        DountTouchImage.gameObject.SetActive(isPause);

    }

    public void GameFail()
    {
        if (onGameFail != null)
            onGameFail();
    }

    public void ShowResultWindow()
    {
        // Counts every result window shown.
        GameManager.FailsIndex++;

        Time.timeScale = 0;
        ResultWindow.gameObject.SetActive( true );
        DountTouchImage.gameObject.SetActive(isPause);
        PauseButton.gameObject.SetActive( false );

        StopAllCoroutines();
    }
    /// <summary>
    /// UIGetFabergeBonusesPanel calls this again after it uses up one egg, so the windows repeat
    /// until both counts reach zero. Normal eggs come before diamond ones. For example, with 1
    /// normal and 2 diamond eggs the player sees normal, diamond, diamond, then the results.
    /// </summary>
    public void TryShowFabergeBonusesWindow()
    {
        if (GameManager.PickupNormalFabergeEggs > 0)
        {
            ActivateFabergeEgg(FabergePrize.TypeFabergeEgg.Normal);
        }
        else if (GameManager.PickupDiamondFabergeEggs > 0)
        {
            ActivateFabergeEgg(FabergePrize.TypeFabergeEgg.Dimond);
        }
        else if (GameManager.PickupNormalFabergeEggs <= 0 || GameManager.PickupDiamondFabergeEggs <= 0)
        {
            ShowResultWindow();
        }
    }

    void ActivateFabergeEgg(FabergePrize.TypeFabergeEgg type)
    {
        if (type == FabergePrize.TypeFabergeEgg.Normal)
        {
            RectTransform fabergeWindow = (RectTransform)Instantiate(NormalFabergeWindow, NormalFabergeWindow.position, Quaternion.identity);
            // worldPositionStays is false, so the clone keeps its prefab layout relative to the
            // canvas.
            fabergeWindow.SetParent(CanvasTransform, false);
        }
        if (type == FabergePrize.TypeFabergeEgg.Dimond)
        {
            RectTransform fabergeWindow = (RectTransform)Instantiate(DiamondFabergeWindow, DiamondFabergeWindow.position, Quaternion.identity);
            fabergeWindow.SetParent(CanvasTransform, false);
        }
    }

    /// <summary>
    /// A label left unassigned is skipped rather than written to.
    /// </summary>
    public void UpdateNormalFabergeEggsText(int newValue)
    {
        if (FabergeBlueEggsLable != null)
        {
            FabergeBlueEggsLable.text = newValue.ToString();
        }
    }

    public void UpdateDiamondFabergeEggsText(int newValue)
    {
        if (FabergeRedEggsLable != null)
        {
            FabergeRedEggsLable.text = newValue.ToString();
        }
    }

    void OnDestroy()
    {
        // The event is static, so without this step it would keep calling a destroyed manager.
        GameManager.onSendMessage -= GameManagerOnSendMessage;
    }
}

[System.Serializable]
public struct MinMaxVal
{
    public int Min;
    public int Max;

    /// <summary>
    /// Both values are stored as given, and Min ≤ Max is not checked.
    /// </summary>
    public MinMaxVal(int min, int max)
    {
        Min = min;
        Max = max;
    }
}
