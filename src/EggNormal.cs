/*
 * Normal egg: taps strip chains from the highest index down. The final tap stops the timer, adds
 * PickUpEggs, sets EggState 1 and locks the egg. It can also spawn a free-falling ribbon at an
 * offset from another egg.
 */
using UnityEngine;


using NS_Systems.Analytic;

public class EggNormal : EggClass {
    public GameObject ribbon;
    public Vector3 position;

    public override void ActivateEgg() {
        if (this._isBlockUse) {
            return;
        }
        AnalyticsManager.Instance.AddItem("Egg_Normal", 1);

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

    /// <summary>
    /// The ribbon is parented to the given egg only so that position and scale are applied in that
    /// egg's local space; it is then detached, so it keeps that world placement and does not follow
    /// the egg.
    /// </summary>
    public void CreateRibbon(Transform tr) {
        GameObject newRibbon = (GameObject)Instantiate(ribbon, Vector3.zero, Quaternion.identity);
        newRibbon.transform.parent = tr;
        newRibbon.transform.localPosition = position;
        newRibbon.transform.localScale = Vector3.one;
        newRibbon.transform.parent = null;
    }
}
