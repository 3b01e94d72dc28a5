/*
 * A diamond Faberge egg that works like the normal one. Taps remove chains from the highest index
 * down. The final tap stops the timer by coroutine name and raises the static diamond pickup
 * count. It then sets EggState 1, clears the chains and locks the egg.
 */
using UnityEngine;

using System.Collections.Generic;

using NS_Systems.Analytic;

public class EggFabergeDiamond : EggClass {    
    [SerializeField]
    private int AddEgsBonusAmmount = 10;

    [SerializeField]
    private int AddFishBonusAmmount = 10;

    [SerializeField]
    private List<BonusItem> Bonuses = new List<BonusItem> ();

    public override void ActivateEgg() {
        if (this._isBlockUse) {
            return;
        }
        AnalyticsManager.Instance.AddItem("Egg_Faberge_Diamond", 1);

        this.ActivateRandomBonus();
    }

    private void ActivateRandomBonus() {
        if (this.chainCount > 0) {
            ChainTransforms[this.chainCount - 1].SetActive(false);
            this.chainCount--;
        }
        else {
            StopCoroutine("AutomaticDisable");
            GameManager.PickupDiamondFabergeEggs++;
            this.animator.SetInteger("EggState", 1);
            this.ActivateChain(false);
            this.BlockUse(true);
        }
    }
}
