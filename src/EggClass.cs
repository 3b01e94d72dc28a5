/*
 * Base behaviour for pooled, tappable eggs that can carry chains and expire on a timer. OnEnable
 * resets the animator's "EggState" to 0, re-enables the collider and unblocks taps. It also shows
 * chains if the chain bird is active and starts the AutomaticDisable timer. Subclasses override
 * ActivateEgg: a tap hides one chain, and the tap with no chains left pays out. After ActiveTime
 * seconds, a special egg turns into a pooled normal egg and a normal egg cracks and falls back
 * into the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

using NS_Systems.Analytic;

public class EggClass : MonoBehaviour
{
    public GameObject[] ChainTransforms;
    public int PickUpEggs;
    public int ActiveTime = 3;

    public enum EggSide { Left, Right }

    public enum EggType { Normal, Gift, X2, X3, Faberge, DiamondFaberge}

    public Animator animator;

    public EggSide EggBrancheSide;
    public EggType EggCurrentType;
    public int chainCount = 0;
    public AudioClip TapEgg;
    public AudioClip CrackEgg;

    public bool chained = false;

    /// <summary>
    /// Set by BlockUse; subclasses check it first in ActivateEgg, so a blocked egg ignores taps
    /// entirely.
    /// </summary>
    protected bool _isBlockUse = false;
    private bool _doubleEggsActive = false;

    public enum BonusType {
        EggsNAmmount,
        FishNAmmount,
        CollectibleItem1N,
        CollectibleItem2N,
        Plus10PercentToGameCounts,
        Plus20PercentToGameCounts
    }

    /// <summary>
    /// Wraps an optional callback; Activate does nothing when no action was supplied.
    /// </summary>
    [Serializable()]
    public class BonusItem
    {
        public delegate void ActivateAction ();

        public BonusType BonusItemType;
        private readonly ActivateAction _action;

        public BonusItem (BonusType bType, ActivateAction action)
        {
            BonusItemType = bType;
            _action = action;
        }

        public void Activate ()
        {
            if (_action != null) {
                _action();
            }
        }
    }

    public delegate void MessageHandler (GameBonusType bType, bool isActive);
    /// <summary>
    /// Static, so one subscriber hears bonus messages from every egg instance.
    /// </summary>
    public static event MessageHandler onSendEventMessage;
    protected void SendEggEvent(GameBonusType bonusType, bool isActive) {
        if (onSendEventMessage != null) {
            onSendEventMessage(bonusType, isActive);
        }
    }

    /// <summary>
    /// "EggState" 0 is the idle egg; any other value (1 after pickup, 2 while breaking) keeps every
    /// chain hidden each frame.
    /// </summary>
    void Update()
    {
        if (animator.GetInteger("EggState") != 0)
        {
            foreach (GameObject go in ChainTransforms)
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The timer is started by name so StopCoroutine("AutomaticDisable") in StopAutomaticDisable
    /// and the subclasses can cancel it.
    /// </summary>
    void OnEnable()
    {
        animator = GetComponent<Animator>();
        animator.SetInteger("EggState", 0);
        GetComponent<Collider2D>().enabled = true;
        _isBlockUse = false;
        CheckChainBirdIsActive();
        StartCoroutine("AutomaticDisable", ActiveTime);
    }

    public void CheckChainBirdIsActive()
    {
        if (GameManager.Instance == null) {
            return;
        }

        bool active = GameManager.Instance.ChainBirdActive;

        ActivateChain(active);
    }

    public void BlockUse (bool val) {
        _isBlockUse = val;
    }

    /// <summary>
    /// Chains are shown only when requested and the egg is still idle, and chainCount then equals
    /// ChainTransforms.Length, so an egg with 2 chain objects needs 2 chain-removing taps before
    /// the payout tap.
    /// </summary>
    public void ActivateChain(bool b)
    {
        if (animator.GetInteger("EggState") != 0)
        {
            chained = false;
        }
        else
        {
            chained = true;
        }

        if (b && chained)
        {
            chainCount = ChainTransforms.Length;

            foreach (GameObject go in ChainTransforms)
            {
                go.SetActive(true);
            }
        }
        else
        {

            chainCount = 0;

            foreach (GameObject go in ChainTransforms)
            {
                go.SetActive(false);
            }
        }
    }

    public void DisableChainsByStealCat ()
    {
        foreach (GameObject go in ChainTransforms)
        {
            go.SetActive(false);
        }

        chained = false;
        chainCount = 0;
    }

    void BirdsGeneratorOnChainBirdSpawn()
    {
        foreach (GameObject go in ChainTransforms)
        {
            go.SetActive(true);
        }
    }
    void OnMouseDown()
    {
        if (SFXManager.Instance.IsResult || SFXManager.Instance.IsSaveMe || SFXManager.Instance.IsPause)
            return;
        ActivateEgg();
        if (SFXManager.Instance != null)
        {
            SFXManager.Instance.PlaySound(TapEgg);
        }
    }

    /// <summary>
    /// The base egg only honours the block flag; the payout logic lives in the overrides.
    /// </summary>
    public virtual void ActivateEgg()
    {

        if (_isBlockUse)
        {
            return;
        }
    }

    void OnDisable()
    {
        foreach (GameObject go in ChainTransforms)
        {
            go.SetActive(false);
        }

        chainCount = 0;
        if (EggCurrentType == EggType.Normal)
        {
            transform.FindChild("egg-flash").gameObject.SetActive(false);
        }
    }

    public void DeactivateEgg()
    {
        Transform myParent = PoolManager.Instance.GetPoolItemParent(gameObject.name);
        this.transform.parent = myParent;
        chainCount = 0;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// While the magnet bonus is active the coroutine ends at once, so the egg never times out on
    /// its own.
    /// </summary>
    IEnumerator AutomaticDisable(float time)
    {
        if (GameManager.Instance != null) {
            IGameBonus magnetBonus = GameManager.Instance.GetBonus(GameBonusType.Magnet);
            if (magnetBonus != null && magnetBonus.IsActive) {
                yield break;
            }
        }

        WaitForSeconds waitSeconds = new WaitForSeconds(time);

        yield return waitSeconds;

        // Special eggs hand their chain state to a fresh normal egg before hiding; normal eggs
        // crack and fall.
        if (EggCurrentType != EggType.Normal)
        {
            CreateNormalEggAfterGift();
            ActivateChain(false);
            this.gameObject.SetActive(false);
        }
        else if (EggCurrentType == EggType.Normal)
        {
            ActivateChain(false);
            if (SFXManager.Instance != null)
            {
                SFXManager.Instance.PlaySound(CrackEgg);
            }
            BreakEgg();
        }

    }

    public void StopAutomaticDisable()
    {
        StopCoroutine("AutomaticDisable");
        Debug.Log("AutomaticDisable stop");
    }


    /// <summary>
    /// The new egg is activated before chainCount is copied, because its OnEnable resets the chains
    /// from the chain bird state, and the lines below then override that reset.
    /// </summary>
    void CreateNormalEggAfterGift()
    {
        Transform go = PoolManager.Instance.GetFreePoolItem("Egg_normal");
        go.parent = this.transform.parent;
        go.localPosition = this.transform.localPosition;
        go.gameObject.SetActive(true);
        go.GetComponent<EggClass>().chainCount = chainCount;

        // Chain i is shown when i < chainCount, for the first two chain objects: chainCount 1
        // shows index 0 and hides index 1.
        for (int i = 0; i < 2; i++)
            go.GetComponent<EggClass>().ChainTransforms[i].SetActive(i < chainCount ? true : false);

        if (EggCurrentType == EggType.Normal)
        {
            go.GetComponent<EggNormal>().CreateRibbon(this.transform);
        }
        go.FindChild("egg-flash").gameObject.SetActive(true);
        
    }


    public void AddEggAmmount()
    {
        int count = PickUpEggs;
        GameManager.Instance.AddEggs(count);
        // Disabling the collider stops further OnMouseDown calls on this egg.
        GetComponent<Collider2D>().enabled = false;
    }


    /// <summary>
    /// EggState 2 plays the break, and the collider is off so a falling egg cannot be tapped.
    /// </summary>
    public void BreakEgg()
    {
        foreach (GameObject go in ChainTransforms)
        {
            go.SetActive(false);
        }

        GetComponent<Collider2D>().enabled = false;
        animator.SetInteger("EggState", 2);
        StartCoroutine(ApplyGravity(3.0f));
        chainCount = 0;
    }

    /// <summary>
    /// Unparented so it falls in world space; at the default speed of 5 units per second over 3
    /// seconds it drops about 15 units, then it returns to its pool parent inactive with EggState
    /// 1.
    /// </summary>
    IEnumerator ApplyGravity(float time, int speed = 5)
    {
        float tempTime = time;
        transform.parent = null;
        while (tempTime > 0)
        {
            transform.Translate(Vector3.down * speed * Time.deltaTime);
            tempTime -= Time.deltaTime;

            yield return null;
        }

        animator.SetInteger("EggState", 1);

        Transform myParent = PoolManager.Instance.GetPoolItemParent(gameObject.name);
        transform.parent = myParent;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Coroutines are stopped first so neither the timer nor a running fall acts on the egg after
    /// it is hidden.
    /// </summary>
    public void ResetEgg()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }
}
