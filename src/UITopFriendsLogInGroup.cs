/*
 * Facebook login prompt that offers a one-time reward of eggs and fish. The reward labels are
 * hidden once the PlayerPrefs key marking the first login exists. The first score-data message
 * from the Facebook manager grants the rewards, sets that key and hides the group.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITopFriendsLogInGroup : MonoBehaviour {

    [SerializeField]
    private Button FBLoginButton;
    [SerializeField]
    private Text LogInTextPartTwo;

    [SerializeField]
    private Text AddEggsText;
    [SerializeField]
    private Image AddEggsImage;

    [SerializeField]
    private Text AddFishText;
    [SerializeField]
    private Image AddFishImage;
    [SerializeField]
    private int AddEggsForLogin = 5;
    [SerializeField]
    private int AddFishForLogin = 5;

    void Start () {

        // When the key already exists, the reward icons and texts are hidden and the second login
        // text is shown instead.
        if (PlayerPrefs.HasKey("FacebookFirstLogin"))
        {
            AddEggsImage.enabled = false;
            AddFishImage.enabled = false;
            AddEggsText.enabled = false;
            AddFishText.enabled = false;
            LogInTextPartTwo.enabled = true;
        }

        AddEggsText.text ="+"+ AddEggsForLogin;
        AddFishText.text = "+" + AddFishForLogin;

        FBLoginButton.onClick.AddListener(FacebookManager.Instance.LogIn);
        // The handler is attached in Start and removed in OnDestroy.
        FacebookManager.onSendMessage += FacebookManagerOnSendMessage;
    }

    private void FacebookManagerOnSendMessage(FacebookManager.FBMessage message, object value)
    {
        if (message == FacebookManager.FBMessage.GetScoresJsonData)
        {
            // The key makes the reward one-time across sessions: later messages skip the grant but
            // still hide the group.
            if (!PlayerPrefs.HasKey("FacebookFirstLogin"))
            {
                Singleton<StoreManager>.Instance.AddValuteCounts(PurchaseValuteType.Eggs, AddEggsForLogin);
                Singleton<StoreManager>.Instance.AddValuteCounts(PurchaseValuteType.Fish, AddFishForLogin);

                PlayerPrefs.SetInt("FacebookFirstLogin", 1);
            }

            gameObject.SetActive(false);
        }
    }

    public void SetActiveState(bool state)
    {
        gameObject.SetActive(state);
    }

    private void OnDestroy()
    {
        FacebookManager.onSendMessage -= FacebookManagerOnSendMessage;
    }
}
