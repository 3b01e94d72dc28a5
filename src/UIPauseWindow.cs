/*
 * Runs the pause menu through the static onPauseStateChange event. The value true shows the
 * content, sets the SFX pause flag and stops time, and false reverses all three. Resume calls the
 * same handler with false, and Exit loads the menu scene. The music and sound buttons toggle
 * SFXManager and then redraw their sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIPauseWindow : MonoBehaviour
{
    [SerializeField]
    RectTransform ContentContainer;

    [SerializeField]
    Button ButtonExit;

    [Header("Music")]
    [Space(10)]
    [SerializeField]
    Button ButtonMusic;
    [SerializeField]
    Sprite[] ButtonMusicSprites;

    [Header("Sound")]
    [Space(10)]
    [SerializeField]
    Button ButtonSound;
    [SerializeField]
    Sprite[] ButtonSoundSprites;

    [Space(5)]
    [SerializeField]
    Button ButtonResume;

    void Awake()
    {
        // Subscribing in Awake rather than Start lets a pause raised before Start still reach the
        // window.
        GameGUIManager.onPauseStateChange += GameGUIManager_onPauseStateChange;
    }
    void Start()
    {
        ButtonExit.onClick.AddListener(() =>
        {
            SceneManager.LoadScene("Menu");

            // Time.timeScale is global and would stay 0 in the menu scene. The scene loads after
            // this frame, so these lines still run.
            Time.timeScale = 1;

            SFXManager.Instance.IsPause = false;
        });

        ButtonMusic.onClick.AddListener(() =>
        {
            if (SFXManager.Instance != null)
            {
                SFXManager.Instance.ChangeMusicState();
            }

            UpdateUI();
        });

        ButtonSound.onClick.AddListener(() =>
        {
            if (SFXManager.Instance != null)
            {
                SFXManager.Instance.ChangeSoundState();
            }

            UpdateUI();
        });

        ButtonResume.onClick.AddListener(() =>
        {
            GameGUIManager_onPauseStateChange(false);
        });

        UpdateUI();
    }

    void UpdateUI()
    {
        if (SFXManager.Instance == null)
        {
            return;
        }

        // Index 1 is the enabled sprite and index 0 the disabled one, so each array needs two
        // entries.
        ButtonMusic.image.sprite = SFXManager.Instance.MusicEnabled ? ButtonMusicSprites[1] : ButtonMusicSprites[0];
        ButtonSound.image.sprite = SFXManager.Instance.SoundEnabled ? ButtonSoundSprites[1] : ButtonSoundSprites[0];
    }

    void GameGUIManager_onPauseStateChange(bool val)
    {
        Debug.Log("GameGUIManager_onPauseStateChange:" + val);
        ContentContainer.gameObject.SetActive(val);
        // SFXManager.Instance is not null-checked here, unlike in UpdateUI.
        SFXManager.Instance.IsPause = val;

        Time.timeScale = (val == true) ? 0 : 1;
    }

    void OnDestroy()
    {
        GameGUIManager.onPauseStateChange -= GameGUIManager_onPauseStateChange;
    }
}
