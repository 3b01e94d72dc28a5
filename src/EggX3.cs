/*
 * Chain-tapped egg that counts every unblocked tap in analytics. Each tap removes the top chain
 * until none remain; the final tap then pays out.
 */
using UnityEngine;


using NS_Systems.Analytic;

public class EggX3 : EggClass {
    public override void ActivateEgg() {
        if (this._isBlockUse) {
            return;
        }
        AnalyticsManager.Instance.AddItem("Egg_X3", 1);

        this.ActivateRandomBonus();
    }

    /// <summary>
    /// The last tap pays out PickUpEggs, stops the timer and locks the egg.
    /// </summary>
    private void ActivateRandomBonus() {
        if (this.chainCount > 0) {
            ChainTransforms[this.chainCount - 1].SetActive(false);
            this.chainCount--;
        }
        else {
            // Chains are cleared while EggState is still 0, so ActivateChain sets chained to true
            // here, before the state changes below.
            this.ActivateChain(false);
            Debug.LogWarning("deactivate", this);
              StopAutomaticDisable();
            this.AddEggAmmount();
            this.animator.SetInteger("EggState", 1);
            this.BlockUse(true);
        }
    }
}
