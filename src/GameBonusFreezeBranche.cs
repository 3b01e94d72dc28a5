/*
 * A bonus that stops automatic branch tilting for a set time. Use restarts the timer coroutine,
 * which freezes the branch, shows ObjectRenderer, waits, and then undoes both. StopWork undoes
 * them at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameBonusFreezeBranche : MonoBehaviour,IGameBonus
{

    public bool IsActive { get { return _isUsed; } }

    [SerializeField]
    GameBonusType BType;
    [SerializeField]
    GameObject ObjectRenderer;
    [SerializeField]
    string BoosterIndex;

    public bool _isUsed = false;
    [SerializeField]
    float _activeTime;
    [SerializeField]
    float StartActiveTime = 15;


    void Start()
    {
        // A purchased store booster with this id lengthens the time once and is then consumed: 15
        // s with PercentUpTimeFreeze 0.5 gives 22.5 s.
        this._activeTime = StartActiveTime;
        var boosters = Singleton<StoreManager>.Instance.GetBoosters();
        var myBooster = boosters.Find(x => x.Id.Equals(this.BoosterIndex));
        if (myBooster != null)
            if (myBooster.IsPurchased)
            {
                _activeTime *= (1f + GameBoostersManager.Instance.PercentUpTimeFreeze);
                myBooster.IsPurchased = false;
            }
    }


    public GameBonusType GetBType()
    {
        return BType;
    }

    public void StopWork()
    {
        StopCoroutine("UseNumerator");
        _isUsed = false;
        ObjectRenderer.SetActive(false);
        BrancheControll.Instance.FreezeBranche(false);
    }

    public void Use()
    {
        // A coroutine started by name can only be stopped by name, so each Use call restarts the
        // full duration.
        StopCoroutine("UseNumerator");
        StartCoroutine("UseNumerator");
    }

    IEnumerator UseNumerator()
    {
        _isUsed = true;
        ObjectRenderer.SetActive(true);
        BrancheControll.Instance.FreezeBranche(true);
        yield return new WaitForSeconds(_activeTime);
        BrancheControll.Instance.FreezeBranche(false);
        _isUsed = false;
        ObjectRenderer.SetActive(false);
    }


}
