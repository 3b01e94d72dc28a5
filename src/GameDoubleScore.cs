/*
 * Shows ObjectRenderer for a timed run. Start sets the run's length from ActiveTime, stretches it
 * once by PercentUpTimeDoubleScore if the matching store booster was bought, and clears that
 * purchase.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Double score bonus: sends true on Use and false at its end or on StopWork through a static event.
/// </summary>
public class GameDoubleScore : MonoBehaviour, IGameBonus
{
    public delegate void BoosterMessageHandler(bool isActive);
    public static event BoosterMessageHandler onSendBoosterMessage;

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
    /// <summary>
    /// Coroutine handle, so a restart or StopWork stops the current run.
    /// </summary>
    Coroutine _useRoutine;

    void Start()
    {
        this._activeTime = this.ActiveTime;
        var boosters = Singleton<StoreManager>.Instance.GetBoosters();
        var myBooster = boosters.Find(x => x.Id.Equals(this.BoosterIndex));
        if (myBooster != null)
            if (myBooster.IsPurchased)
            {
                _activeTime *= (1f + GameBoostersManager.Instance.PercentUpTimeDoubleScore);
                myBooster.IsPurchased = false;
            }
    }

    public void Use()
    {
        // Restarting drops the old run, so each Use sends one true now and one false when the
        // newest wait ends; a second Use 5 s into a 10 s run ends it at 15 s.
        if (_useRoutine != null) StopCoroutine(_useRoutine);
        _useRoutine = StartCoroutine(UseNumerator(ActiveTime, ObjectRenderer));
        onSendBoosterMessage(true);
    }

    IEnumerator UseNumerator(float activeTime, GameObject rend)
    {
        _isUsed = true;
        // ObjectRenderer may be unset, so it is null-checked here and in StopWork.
        if (rend != null)
        {
            rend.SetActive(true);
        }
        yield return new WaitForSeconds(_activeTime);
        if (rend != null)
        {
            rend.SetActive(false);
        }
        onSendBoosterMessage(false);
        _isUsed = false;
    }

    public void StopWork()
    {
        if (_useRoutine != null) StopCoroutine(_useRoutine);
        _isUsed = false;
        if (ObjectRenderer != null) ObjectRenderer.SetActive(false);
        onSendBoosterMessage(false);
    }

    public GameBonusType GetBType()
    {
        return BType;
    }
}
