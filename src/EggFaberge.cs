/*
 * A Faberge egg whose taps first remove chains one at a time from the highest index down. The tap
 * made with no chains left cancels the expiry timer and raises the static normal Faberge pickup
 * count. It then sets EggState 1, clears the chains and blocks further taps. Analytics count every
 * unblocked tap.
 */
using UnityEngine;

using System.Collections.Generic;

using NS_Systems.Analytic;

public class EggFaberge : EggClass {    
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
        AnalyticsManager.Instance.AddItem("Egg_Faberge", 1);

        this.ActivateRandomBonus();
    }

    private void ActivateRandomBonus() {
        if (this.chainCount > 0) {
            // With 2 chains, the first tap hides index 1, the second hides index 0, and the third
            // pays out.
            ChainTransforms[this.chainCount - 1].SetActive(false);
            this.chainCount--;
        }
        else {
            this.StopAutomaticDisable();
            GameManager.PickupNormalFabergeEggs++;
            this.animator.SetInteger("EggState", 1);
            this.ActivateChain(false);
            this.BlockUse(true);
        }
    }
}
