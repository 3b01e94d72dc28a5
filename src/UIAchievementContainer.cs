/*
 * Slides an achievement banner down and back up. Awake records the resting position and subscribes
 * to ReceivedData on every IAchievement that InterfaceHelper finds, and OnDestroy removes the same
 * handlers. When an event reports an open achievement, ShowAchievement fills in the sprite and
 * name, picks a random background and plays a tween sequence.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementContainer : MonoBehaviour
{
    [SerializeField]
    private Image MainImage;
    [SerializeField]
    [Space(10)]
    private Image BackImage;
    [SerializeField]
    private Sprite[] BackSprites;
    [SerializeField]
    private Text NameLable;

    private RectTransform _rectTransform;
    private Vector2 _startPos;
    
    [SerializeField]
    [Space(10)]
    private float ShowDelay = 2f;
    [SerializeField]
    private float ShowDuration = 0.6f;
    
    private List<IAchievement> _achievements;

    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        _startPos = _rectTransform.anchoredPosition;

        // The found objects are copied into a list so that OnDestroy can unsubscribe from exactly
        // the same set. An empty result just means no subscriptions.
        _achievements = new List<IAchievement>(InterfaceHelper.FindObjects<IAchievement>(false));
        if (_achievements.Count > 0)
        {
            foreach (var achievement in _achievements)
            {
                achievement.ReceivedData += Achievement_ReceivedData;
            }
        }
    }

    void Achievement_ReceivedData(object sender, ReceivedDataEventArgs e)
    {
        Debug.LogWarning("Achievement_ReceivedData:" + e.Achievement.GetID());
        // Achievements that are not open are logged and produce no banner.
        if (e.Achievement.IsOpen())
        {
            Debug.LogWarningFormat("{0} {1} {2}", e.Achievement.GetID(), e.Achievement.GetName(),
                e.Achievement.GetSprite().name);
            ShowAchievement(e.Achievement.GetID(), e.Achievement.GetName(), e.Achievement.GetSprite());
        }
    }

    public void ShowAchievement(string id, string aName, Sprite sprite)
    {
        MainImage.sprite = sprite;
        NameLable.text = aName;

        // The upper bound is exclusive, so any index from 0 to Length-1 can be picked. BackSprites
        // needs at least one entry.
        Sprite sp = BackSprites[UnityEngine.Random.Range(0, BackSprites.Length)];
        BackImage.sprite = sp;

        // Moves to Y 0, holds, then returns to the recorded Y. With the defaults this takes 0.6 +
        // 2 + 0.6 = 3.2 seconds.
        Sequence seq = DOTween.Sequence();
        seq.Append(_rectTransform.DOAnchorPosY(0, ShowDuration))
            .AppendInterval(ShowDelay)
            .Append(_rectTransform.DOAnchorPosY(_startPos.y, ShowDuration));
    }

    void OnDestroy()
    {
        if (_achievements != null)
        {
            foreach (var achievement in _achievements)
            {
                achievement.ReceivedData -= Achievement_ReceivedData;
            }
        }
    }
}
