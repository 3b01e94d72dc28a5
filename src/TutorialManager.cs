/*
 * Runs the scripted tutorial as two coroutine sequences split by a Resume button. Start marks the
 * tutorial as seen, launches the first sequence and wires the buttons to scene loads or to the
 * second sequence. The first sequence shows the bird landing and the hand dragging a cat, then the
 * equals panel. The second sends the bird back and replays a landing and departure, then has the
 * hand pick the egg, awards one point and shows the finish panel. Each step waits for the previous
 * coroutine to finish.
 */
using System.Collections;

using DG.Tweening;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class TutorialManager : MonoBehaviour
{
    public static TutorialManager Instance;

    public GameObject TutPanel;
    public GameObject EqualsPanel;
    public GameObject FinishTutorialPanel;
    public GameObject ScoreArrow;


    public Button SkipTutButton;
    public Button StartTutButton;

    public Button ResumeTutButton;
    public Button FinishTutButton;
    public Button RestartTutButton;

    public Button FinishTutorialG;
    public Button FinishTutorialF;
    [Space(10)]
    public TutorialBird tutorialBird;
    public TutorialCat tutorialCat;
    public TutorialEgg tutorialEgg;
    public HandController Hand;

    public TutorialEggBrakeTimer EggBrakeTimer;

    [Space(10)]
    private bool catIsPutOnBranche;

    /// <summary>
    /// Write-only flag set by the drag button once a cat is hung; setting it to true calls
    /// HidePutOnBrancheHand.
    /// </summary>
    public bool CatIsPutOnBranche
    {
        set
        {
            catIsPutOnBranche = value;
            if (catIsPutOnBranche)
            {
                HidePutOnBrancheHand();
            }
        }
    }


    [Space(10)]
    public Animator HandAnimator;
    public Image CatImage;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        MenuManager.IsTutorial = true;
        // Saving 1 under Tutorial records that the tutorial has been started.
        PlayerPrefs.SetInt("Tutorial", 1); PlayerPrefs.Save();

        StartTutorial();

        ResumeTutButton.onClick.AddListener(() =>
         {
             StartCoroutine(StartTutorialLogicAfterResume());
         });

        FinishTutorialG.onClick.AddListener(() =>
         {
             SceneManager.LoadScene("Menu");

         });

        FinishTutorialF.onClick.AddListener(() =>
         {
             SceneManager.LoadScene("Menu");

         });

        FinishTutButton.onClick.AddListener(() =>
        {
            SceneManager.LoadScene("GameScene");
        });

        RestartTutButton.onClick.AddListener(() =>
         {
             SceneManager.LoadScene(SceneManager.GetActiveScene().name);
         });
        SkipTutButton.onClick.AddListener(SkipTutorial);
    }
    void SkipTutorial()
    {
        // Time scale carries over between scenes, so it is reset to 1 here and the loaded scene
        // runs at normal speed.
        Time.timeScale = 1;
        SceneManager.LoadScene("GameScene");
    }

    void StartTutorial()
    {
        StartCoroutine(StartTutorialLogic());
    }

    IEnumerator StartTutorialLogic()
    {
        Time.timeScale = 1f;
        TutPanel.SetActive(false);

        tutorialBird.gameObject.SetActive(true);
        // The flight coroutine runs on this manager, so the sequence waits until the bird has
        // landed and its one-second settle delay has passed.
        yield return StartCoroutine(tutorialBird.StartFlyToBrunch());
        Debug.Log("Bird Finish Fly");
        yield return StartCoroutine(Hand.MoveToCatGUIButton());
        Debug.Log("Move to gui finish ");

        yield return StartCoroutine(Hand.DragCatToBrunch());

        yield return StartCoroutine(Hand.MoveHandToStartPos());
        Debug.Log("FinishHandAction");

        yield return new WaitForSeconds(.5f);
        EqualsPanel.SetActive(true);
        yield return new WaitForSeconds(3f);

        ResumeTutButton.gameObject.SetActive(true);
    }

    IEnumerator StartTutorialLogicAfterResume()
    {
        EqualsPanel.SetActive(false);
        ResumeTutButton.gameObject.SetActive(false);

        yield return StartCoroutine(tutorialBird.StartFlyToStartPoint());
        // Reaching the spawn point deactivates the bird, so it is reactivated here before its next
        // flight, whose movement coroutine starts on the bird itself.
        tutorialBird.gameObject.SetActive(true);
        tutorialBird.MakeEgg = true;
        yield return new WaitForSeconds(2f);
        yield return StartCoroutine(Hand.PickCat());

        yield return StartCoroutine(tutorialBird.StartFlyToBrunch());

        yield return StartCoroutine(tutorialBird.StartFlyToStartPoint());
        yield return StartCoroutine(Hand.PickEgg());
        // Hiding the timer stops its countdown coroutine.
        EggBrakeTimer.gameObject.SetActive(false);
        yield return new WaitForSeconds(2f);
        ScoreArrow.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        // Adds one to the game score while the arrow is shown.
        GameManager.Instance.AddCounts(1);
        yield return new WaitForSeconds(1f);
        ScoreArrow.SetActive(false);
        yield return new WaitForSeconds(2f);
        FinishTutorialG.gameObject.SetActive(false);
        FinishTutorialPanel.SetActive(true);
    }

    void HidePutOnBrancheHand()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
