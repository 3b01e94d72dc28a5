/*
 * Chain-tapped egg that pays out PickUpEggs on the tap made with no chains left. That tap also
 * stops the timer, sets EggState 1 and locks the egg.
 */
using UnityEngine;


using NS_Systems.Analytic;

public class EggX2 : EggClass {
    public GameObject ribbon;
    public Vector3 position;

    public override void ActivateEgg() {
        if (this._isBlockUse) {
            return;
        }
        AnalyticsManager.Instance.AddItem("Egg_X2", 1);

        if (this.chainCount > 0) {
            ChainTransforms[this.chainCount - 1].SetActive(false);
            this.chainCount--;
        }
        else {
       	 	StopCoroutine("AutomaticDisable");
            this.AddEggAmmount();
            this.animator.SetInteger("EggState", 1);
            this.ActivateChain(false);
            this.BlockUse(true);
		}
    }
}
