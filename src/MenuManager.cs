/*
 * Drives the main menu. On start it reads the tutorial flag, wires the menu buttons and subscribes
 * to store and currency-panel events, then raises onInit after a short delay. Window changes are
 * not handled here: each request, from a button or a store event, is broadcast through the static
 * onChangeWindowState event for listeners to act on. Clicking the cat plays its fall animation and
 * loads the game scene 0.7 seconds later, and the escape key quits the application.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {
    public UnityEngine.UI.Button Tutorial;
    public KeyCode EscapeKeyCode = KeyCode.Escape;
    [Space(10)]
    public UnityEngine.UI.Button CatButton;
    public GameObject Cat;
    public GameObject ButtonTutorial;
    public GameObject GroupNetButton;

    [Space(10)]
    public Sprite MusicOnImage;
    public Sprite MusicOffImage;

    [Space(10)]
    public Sprite SoundOnImage;
    public Sprite SoundOffImage;

    [Space(10)]
    public AudioClip ButtonClickAudioClip;

    [Header("New UI")]
    [SerializeField]
    private UnityEngine.UI.Button CostumesButton;
    [SerializeField]
    private UnityEngine.UI.Button AchievementsButton;
    [SerializeField]
    private UnityEngine.UI.Button ShopButton;
    [SerializeField]
    private UnityEngine.UI.Button OptionsButton;
    public delegate void InitHandler();
    /// <summary>
    /// Raised 0.3 seconds after Start, so subscribers run only once the menu's wiring in Start has
    /// finished.
    /// </summary>
    public static event MenuManager.InitHandler onInit;
    public delegate void ShowWindoHandler(UIWindowType window, bool active);
    public static event ShowWindoHandler onChangeWindowState;
    public GameObject SFXManagerPrefab;
    /// <summary>
    /// True only when the stored Tutorial preference equals 1, and a missing key reads as 0. Being
    /// static, it is readable without a menu reference.
    /// </summary>
    public static bool IsTutorial =false;
    public bool IsGroupNetButton;

    // Use this for initialization
    void Start () {
        IsTutorial = PlayerPrefs.GetInt("Tutorial")==1;
        GameManager.CountEnds = 0;

        Tutorial.onClick.AddListener(delegate () { SceneManager.LoadScene("LearnScene"); });
        CatButton.onClick.AddListener(delegate () { ClickOnCat(); });
        CostumesButton.onClick.AddListener(delegate () { ActivateWindow(UIWindowType.Costumes,true); });
        AchievementsButton.onClick.AddListener(delegate () { ActivateWindow(UIWindowType.Achievents, true); });
        ShopButton.onClick.AddListener(delegate () { ActivateWindow(UIWindowType.Shop, true);});

        // Stores Menu as PrevLevel and flushes preferences to disk at once.
        PlayerPrefs.SetString("PrevLevel","Menu");
        PlayerPrefs.Save();

        StoreManager.onNeedMoreValuteForPurchase +=StoreItemOnNeedMoreValuteForPurchase;
        UICurrencyPanel.onActivateShopWindow += UICurrencyPanelOnActivateShopWindow;

       
        StartCoroutine(InitWithDelay(0.3f));
    }

    IEnumerator InitWithDelay(float sec)
    {
        yield return new WaitForSeconds(sec);
        if (onInit != null)
        {
            onInit();
        }
    }

    /// <summary>
    /// Any currency shortfall, whatever its type or amount, just opens the shop window.
    /// </summary>
    private void StoreItemOnNeedMoreValuteForPurchase(PurchaseValuteType valute, int needCounts)
    {
        ActivateWindow(UIWindowType.Shop, true);
    }

    private void UICurrencyPanelOnActivateShopWindow()
    {
        ActivateWindow(UIWindowType.Shop, true);
    }

    /// <summary>
    /// The null check keeps a request from throwing when nothing has subscribed.
    /// </summary>
    private void ActivateWindow(UIWindowType windowType, bool val)
    {
        if (onChangeWindowState!=null)
        {
            onChangeWindowState(windowType,val);
        }
    }
	void Update () {
	 	if(Input.GetKeyDown(EscapeKeyCode))
		 {
			 Application.Quit();
		 }
	}

	   private void ClickOnCat () {
		Cat.GetComponent<Animator>().SetTrigger("Fall");   
		 StartCoroutine(WaitAndLoadGameScene("GameScene"));
	}

    /// <summary>
    /// The 0.7 second wait gives the cat's Fall animation time to play before the scene is
    /// replaced.
    /// </summary>
    public IEnumerator WaitAndLoadGameScene(string nameScene)
	{
		 yield return new WaitForSeconds(0.7f);
		 SceneManager.LoadScene(nameScene);	
	}

	public void ActivateSocialButton(string url) {
		Application.OpenURL(url);
	}

    void OnDestroy()
    {
        // The static events would otherwise keep a reference to this destroyed menu.
        StoreManager.onNeedMoreValuteForPurchase -=StoreItemOnNeedMoreValuteForPurchase;
        UICurrencyPanel.onActivateShopWindow -= UICurrencyPanelOnActivateShopWindow;
    }

    public enum UIWindowType
    {
        Main,Achievents,Costumes,Shop
    }
}
