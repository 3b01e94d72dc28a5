using System;
using UnityEngine;

/// <summary>
/// Source of one bundled achievement: counts the eggs the player collects and opens at NeedToOpenAmmount.
/// </summary>
public class EggsAchievement : MonoBehaviour, IAchievement
{
    public event EventHandler<ReceivedDataEventArgs> ReceivedData;

    private AchievementsManager.AchievementStorageData _achievement;
    private int _eggs;

    public void Init(AchievementsManager.AchievementStorageData achievement)
    {
        _achievement = achievement;
        _eggs = Mathf.RoundToInt(achievement.AchOpenPercents * achievement.NeedToOpenAmmount);
        GameManager.onSendMessage += GameManagerOnSendMessage;
    }

    private void GameManagerOnSendMessage(GameManager.GMMessage message, object value)
    {
        if (message != GameManager.GMMessage.AddEggs || IsOpen())
        {
            return;
        }

        _eggs += (int)value;
        if (ReceivedData != null)
        {
            ReceivedData(this, new ReceivedDataEventArgs(this));
        }
    }

    public string GetID() { return _achievement.Id; }

    public string GetName() { return _achievement.Name; }

    public Sprite GetSprite() { return _achievement.AchSprite; }

    public bool IsOpen() { return _eggs >= _achievement.NeedToOpenAmmount; }

    public float GetOpenPercents() { return Mathf.Clamp01((float)_eggs / _achievement.NeedToOpenAmmount); }

    private void OnDestroy()
    {
        GameManager.onSendMessage -= GameManagerOnSendMessage;
    }
}
