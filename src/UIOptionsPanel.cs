/*
 * Options panel that wires the sound and music toggle buttons to the SFX manager and two social
 * buttons to external pages. It subscribes to the manager's two state-change events in Awake and
 * unsubscribes in OnDestroy. It also sets both toggle icons once in Start, so they match the
 * current state before any change event arrives.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIOptionsPanel : MonoBehaviour
{
    [SerializeField]
    private Button OptionsButton;

    [Header("Facebook")]
    [SerializeField, Space(10f)]
    private Button FBButton;

    [Space(10f), Header("Twitter")]
    [SerializeField]
    private Button TWButton;

    [Header("Sound"),Space(10f)]
    [SerializeField]
    private Button SoundButton;
    [SerializeField]
    private Sprite[] SoundStatesSprites;

    [Space(10f), Header("Music")]
    [SerializeField]
    private Button MusicButton;
    [SerializeField]
    private Sprite[] MusicStatesSprites;

    private bool _isOptionsActive;

    private void Awake()
    {
        SFXManager.MusicStateChanged += SfxManagerOnStateChanged;
        SFXManager.SoundStateChanged += SfxManagerOnStateChanged;
    }

    /// <summary>
    /// Both icons are refreshed on either event. Index 0 is the enabled sprite and index 1 the
    /// disabled one, so each sprite array needs at least two entries.
    /// </summary>
    private void SfxManagerOnStateChanged(SFXManager sfxManager)
    {
        SoundButton.image.sprite = sfxManager.SoundEnabled ? SoundStatesSprites[0] : SoundStatesSprites[1];
        MusicButton.image.sprite = sfxManager.MusicEnabled ? MusicStatesSprites[0] : MusicStatesSprites[1];
    }

    private void Start()
    {
        // This reads SFXManager.Instance directly, so unlike the click handlers it assumes an
        // instance exists by Start.
        SfxManagerOnStateChanged(SFXManager.Instance);

        SoundButton.onClick.AddListener(() =>
        {
            // The null check makes a click do nothing when no SFX manager instance exists.
            if(SFXManager.Instance != null)
                SFXManager.Instance.ChangeSoundState();
        });

        MusicButton.onClick.AddListener(() =>
        {
            if (SFXManager.Instance != null)
                SFXManager.Instance.ChangeMusicState();
        });

        FBButton.onClick.AddListener(() =>
        {
            OpenFBURL("https://www.facebook.com/groups/examplestudio");
        });

        TWButton.onClick.AddListener(() =>
        {
            // The Twitter button reuses OpenFBURL, which opens whatever address it is given.
            OpenFBURL("https://twitter.com/ExampleStudioGames");
        });
    }

    private void OpenFBURL(string adress)
    {
        Application.OpenURL(adress);
        Debug.LogWarning("URL: " + adress);
    }

    private void CallSwichOptionsPanel()
    {
        _isOptionsActive = !_isOptionsActive;
    }

    private void OnDestroy()
    {
        SFXManager.MusicStateChanged -= SfxManagerOnStateChanged;
        SFXManager.SoundStateChanged -= SfxManagerOnStateChanged;
    }
}
