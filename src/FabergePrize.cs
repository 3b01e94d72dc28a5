/*
 * Draws random prize amounts for normal and diamond Faberge eggs. It picks one configured Min/Max
 * range from the list for the egg type, then draws a value within that range.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FabergePrize : MonoBehaviour {

    [SerializeField]
    [Header("Setting the prize of Normal Faberge egg")]
    private List<Prize> PrizeNormalFabergeEgg;

    [SerializeField]
    [Space(5)]
    [Header("Setting the prize of Dimond Faberge egg")]
    private List<Prize> PrizeDimondFabergeEgg;


    public static FabergePrize Instance;

    void Awake ()
    {
        Instance = this;
    }

    /// <summary>
    /// The integer Random.Range excludes Max, so a prize with Min 5 and Max 10 returns 5 to 9, and
    /// Min equal to Max returns Min.
    /// </summary>
    public int this[TypeFabergeEgg type, int index] {
        get {
            switch (type)
            {
                case TypeFabergeEgg.Normal:
                    return UnityEngine.Random.Range (PrizeNormalFabergeEgg[index].Min, PrizeNormalFabergeEgg[index].Max);
                case TypeFabergeEgg.Dimond:
                    return UnityEngine.Random.Range (PrizeDimondFabergeEgg[index].Min, PrizeDimondFabergeEgg[index].Max);
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// An index from 0 to Count - 1 is drawn first, so each configured prize range is equally
    /// likely; each list needs at least one entry for its egg type.
    /// </summary>
    public int GetRandomCount (TypeFabergeEgg type) {
        int count = 0;
        switch (type) {
            case TypeFabergeEgg.Normal:
                count = PrizeNormalFabergeEgg.Count;
                break;
            case TypeFabergeEgg.Dimond:
                count = PrizeDimondFabergeEgg.Count;
                break;
        }

        return this[type, UnityEngine.Random.Range (0, count)];
    }

    public enum TypeFabergeEgg {
        Normal,
        Dimond
    }

    [Serializable]
    protected class Prize {
        public int Min;
        public int Max;
    }
}
