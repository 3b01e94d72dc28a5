/*
 * A double eggs bonus that reports its BType through a static event, true at the start and false
 * at the end, and shows its sprite in between. Use is ignored while a run is going on. When the
 * matching store booster is purchased, the run adds 20 seconds and clears the purchase.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameDoubleEggs : MonoBehaviour,IGameBonus
{
    public delegate void BoosterMessageHandler(GameBonusType bType, bool isActive);
    public static event BoosterMessageHandler onSendBoosterMessage;

    public bool IsActive { get { return _isUsed; } }

    [SerializeField]
    GameBonusType BType;
    [SerializeField]
    float ActiveTime;
    [SerializeField]
    string BoosterIndex;
    [SerializeField]
    SpriteRenderer ObjectRenderer;

    public bool _isUsed = false;
    float _activeTime;
    /// <summary>
    /// Kept so StopWork can end this run's coroutine.
    /// </summary>
    Coroutine _useRoutine;

    void Start()
    {
        this._activeTime = this.ActiveTime;
    }

    public void Use()
    {
        if (!_isUsed)
        {
            _useRoutine = StartCoroutine(UseNumerator(ActiveTime, ObjectRenderer));
        }
    }

    IEnumerator UseNumerator(float activeTime, SpriteRenderer rend)
    {
        _isUsed = true;
        var boosters = Singleton<StoreManager>.Instance.GetBoosters();
        var myBooster = boosters.Find(x => x.Id.Equals(this.BoosterIndex));
        // The purchase is checked when each run starts, not in Start.
        if (myBooster.IsPurchased)
        {
            _activeTime += 20;
            myBooster.IsPurchased = false;
        }
        if (onSendBoosterMessage != null)
            onSendBoosterMessage(BType, true);
        rend.enabled = true;
        yield return new WaitForSeconds(_activeTime);
        rend.enabled = false;
        if (onSendBoosterMessage != null)
            onSendBoosterMessage(BType, false);
        _isUsed = false;
    }

    /// <summary>
    /// Stops the timer, sends the end message and frees the bonus for the next Use.
    /// </summary>
    public void StopWork()
    {
        if (_useRoutine != null) StopCoroutine(_useRoutine);
        _isUsed = false;
        ObjectRenderer.enabled = false;
        if (onSendBoosterMessage != null)
            onSendBoosterMessage(BType, false);
    }

    public GameBonusType GetBType()
    {
        return BType;
    }
}
