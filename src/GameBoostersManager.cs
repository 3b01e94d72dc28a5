/*
 * Holds the booster list and the percentage settings that the bonus scripts read. At Start it
 * raises OnBoosterStateUpdate for each store booster that is purchased and also appears in the
 * local list. ActivateBooster shows the sprite of purchased, not yet active items with the given
 * id, and GetBoosterState reports whether that id is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameBoostersManager : MonoBehaviour
{
    public static GameBoostersManager Instance;

    public delegate void BoosterStateHandler(string boosterId);

    public static event BoosterStateHandler OnBoosterStateUpdate;

    [Space(5)]

    [Header("Setting of boosters")]

    [Range(0, 1)]
    public float PercentDownVelocityAngle;
    /// <summary>
    /// The PercentUpTime values are read by the bonus scripts, which multiply their time by 1 plus
    /// the value: 0.25 turns 20 seconds into 25.
    /// </summary>
    [Range(0,1)]
    public float PercentUpTimeMagnet;
    [Range(0, 1)]
    public float PercentUpTimeFreeze;
    [Range(0, 1)]
    public float PercentUpTimeDoubleScore;

    [SerializeField]
    List<GameBoosterItem> Boosters = new List<GameBoosterItem>();

    [Serializable]
    public class GameBoosterItem
    {
        public string ID;
        public bool IsPurchase;
        public float BoosterTime;
        public Sprite BoosterSprite;
        public bool IsActivated;

        [SerializeField]
        Image BoosterImage;

        /// <summary>
        /// IsActivated is set before the frame yield, so ActivateBooster will not start this item
        /// again.
        /// </summary>
        public IEnumerator Activate(float time, BoosterStateHandler onStateUpdateAction = null)
        {
            Debug.LogWarning("activate: " + ID);
            BoosterImage.sprite = BoosterSprite;
            BoosterImage.gameObject.SetActive(true);
            IsActivated = true;
            yield return null;
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        InitBoosters();
    }

    void UpdateBoosterState(string id)
    {
        Debug.Log("Booster:" + id);
        if (OnBoosterStateUpdate != null)
        {
            OnBoosterStateUpdate(id);
        }
    }

    void InitBoosters()
    {
        var boosters = Singleton<StoreManager>.Instance.GetBoosters();
        // With no store data, nothing is announced.
        if (boosters == null)
        {
            return;
        }
        foreach (var booster in boosters)
        {
            var myBooster = Boosters.Find(x => x.ID.Equals(booster.Id));
            if (myBooster != null && booster.IsPurchased )
            {
                UpdateBoosterState(booster.Id);
            }
        }
    }

    public void ActivateBooster(string id,float time,BoosterStateHandler onStateUpdateAction = null)
    {
        foreach(var item in Boosters)
        {
            // The loop does not stop at the first match, so every matching item is started.
            if (item.ID.Equals(id) && item.IsPurchase && !item.IsActivated)
            {
                Debug.LogWarning("Force of Nature before activate");
                StartCoroutine(item.Activate(time,onStateUpdateAction));
            }
        }
    }

    public bool GetBoosterState(string id)
    {
        foreach (var item in Boosters)
        {
            // The first item with this id decides; an unknown id reads as false.
            if (item.ID.Equals(id))
            {
                return item.IsActivated;
            }
        }
        return false;
    }
}
