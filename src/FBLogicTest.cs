/*
 * Test screen that wires three buttons to the Facebook manager's login, score query and score set
 * calls, and shows what the manager sends back through its static events. User data fills a name
 * label and a picture. Score JSON is parsed into a container and written out as "name:score "
 * pairs. Handlers are attached in Awake and detached in OnDestroy, so a destroyed screen leaves no
 * handler on the static events.
 */
using UnityEngine;
using UnityEngine.UI;

public class FBLogicTest : MonoBehaviour
{
    [SerializeField]
    private Button LogInButton;
    [SerializeField]
    private Button GetScoresButton;
    [SerializeField]
    private Button SetScoresButton;

    [SerializeField]
    private Text UserNameLable;
    [SerializeField]
    private Image UserImage;
    [SerializeField]
    private Text Scores;

    public FacebookManager.UsersDataContainer JsonDataContainer;
    private void Awake()
    {
        FacebookManager.onSendUserData += FacebookManagerOnSendUserData;
        FacebookManager.onSendMessage += FacebookManagerOnSendMessage;
    }

    private void FacebookManagerOnSendMessage(FacebookManager.FBMessage message, object value)
    {
        if (message == FacebookManager.FBMessage.GetScoresJsonData)
        {
            
            // The payload is cast to string, so this branch expects the value to be the raw JSON
            // text.
            JsonDataContainer = JsonUtility.FromJson<FacebookManager.UsersDataContainer>((string)value);

            if (JsonDataContainer != null)
            {
                // The label is cleared before the loop so each reply replaces the previous list
                // instead of appending to it; for example, two entries give "A:20 B:31 ".
                Scores.text = string.Empty;

                foreach (FacebookManager.UserLocalData userData in JsonDataContainer.data)
                {
                    Scores.text += ( userData.user.name + ":"+ userData.score +" ");
                }
            }
        }
        else if(message == FacebookManager.FBMessage.SetScoresJsonData)
        {
            Debug.Log("Set scores:" + (string)value);
        }
    }

    private void FacebookManagerOnSendUserData(FacebookManager.FBUser user, Sprite uSprite)
    {
        UserNameLable.text = user.first_name;
        UserImage.sprite = uSprite;
    }

    private void Start()
    {
        LogInButton.onClick.AddListener(FacebookManager.Instance.LogIn);
        GetScoresButton.onClick.AddListener(FacebookManager.Instance.QueryScores);
        SetScoresButton.onClick.AddListener(() =>
        {
            // Random.Range with int arguments excludes the upper bound, so the score sent is
            // between 15 and 49.
            FacebookManager.Instance.SetScores(Random.Range(15, 50));
        } );
    }

    private void OnDestroy()
    {
        FacebookManager.onSendUserData -= FacebookManagerOnSendUserData;
        FacebookManager.onSendMessage -= FacebookManagerOnSendMessage;
    }
}
