/*
 * Gift egg: taps strip chains from the highest index down. On the tap made with no chains left, it
 * stops the timer and draws a uniformly random GameBonusType, which it broadcasts as active
 * through the static egg event. It then locks the egg.
 */
using UnityEngine;

using System;
using NS_Systems.Analytic;

public class EggGift : EggClass {
    public override void ActivateEgg() {
        if (this._isBlockUse) {
            return;
        }
        AnalyticsManager.Instance.AddItem ("Egg_Gift", 1);

        this.ActivateRandomBonus();
    }

    private void ActivateRandomBonus() {
        if (this.chainCount > 0) {
            ChainTransforms[this.chainCount - 1].SetActive(false);
            this.chainCount--;
        }
        else {
            StopAutomaticDisable();
            int enumLength = Enum.GetNames(typeof(GameBonusType)).Length;
            // The integer Range excludes the upper bound, so with 4 bonus names the result is 0 to
            // 3; the cast below relies on the enum values running from zero without gaps.
            int random = UnityEngine.Random.Range(0, enumLength);
            GameBonusType bonusType = (GameBonusType)random;
            Debug.Log("Gift bonusType: " + bonusType + "; Random: " + random);

            SendEggEvent(bonusType, true);
            
            this.animator.SetInteger("EggState", 1);
            this.ActivateChain(false);
            this.BlockUse(true);
        }
    }
}
