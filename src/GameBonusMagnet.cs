/*
 * A timed magnet bonus that only raises a static event: ActivateMagnetBonus with true when it
 * starts and false when the wait ends, with ObjectRenderer shown in between. Start takes the
 * duration from ActiveTime and stretches it once by PercentUpTimeMagnet when the matching store
 * booster is purchased, then clears that purchase.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameBonusMagnet : MonoBehaviour, IGameBonus
{
    public delegate void MessageHandler(GameManager.GMMessage message, bool isActive);
    public static event MessageHandler onSendMessage;

    public bool IsActive { get { return _isUsed; } }

    [SerializeField]
    GameBonusType BType;
    [SerializeField]
    GameObject ObjectRenderer;
    [SerializeField]
    float ActiveTime;
    [SerializeField]
    string BoosterIndex;

    public bool _isUsed = false;
    [SerializeField]
    float _activeTime;

    void Start()
    {
        this._activeTime = this.ActiveTime;
        var boosters = Singleton<StoreManager>.Instance.GetBoosters();
        var myBooster = boosters.Find(x => x.Id.Equals(this.BoosterIndex));
        if (myBooster != null)
            if (myBooster.IsPurchased)
            {
                _activeTime *= (1f + GameBoostersManager.Instance.PercentUpTimeMagnet);
                myBooster.IsPurchased = false;
            }
    }

    public GameBonusType GetBType()
    {
        return BType;

    }

    public void StopWork()
    {
        // Sends no event; only the timer's end reports false.
        StopCoroutine("UseNumerator");
        _isUsed = false;
        ObjectRenderer.SetActive(false);
    }

    public void Use()
    {
        // Restarting by name resets the wait and drops the earlier run's false message, so
        // listeners get true again and a single false at the end.
        StopCoroutine("UseNumerator");
        StartCoroutine("UseNumerator");
    }

    IEnumerator UseNumerator()
    {
        _isUsed = true;

        if (onSendMessage != null)
            onSendMessage(GameManager.GMMessage.ActivateMagnetBonus, true);
        ObjectRenderer.SetActive(true);
        yield return new WaitForSeconds(_activeTime);
        ObjectRenderer.SetActive(false);
        if (onSendMessage != null)
            onSendMessage(GameManager.GMMessage.ActivateMagnetBonus, false);

        _isUsed = false;
    }
}
