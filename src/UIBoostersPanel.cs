/*
 * Rebuilds the booster list when the panel starts. It destroys the existing children, waits 0.2
 * seconds, then instantiates one UIBoosterItem for each booster from the StoreManager singleton
 * and initializes it.
 */
using System.Collections;
using UnityEngine;

public class UIBoostersPanel : MonoBehaviour
{

	#region Variables

	[SerializeField]private UIBoosterItem BoosterPrefab;
	#endregion

	#region Init

	private IEnumerator Start()
    {
        yield return StartCoroutine(GenerateBoosters());
    }

    #endregion

    #region Generate inner boosters 

    private IEnumerator GenerateBoosters()
    {
        foreach (Transform child in transform)
            Destroy(child.gameObject);

        yield return new WaitForSeconds(0.2f);
		var boosters = Singleton<StoreManager>.Instance.GetBoosters();
		foreach (var booster in boosters)
        {
            UIBoosterItem boosterItem = Instantiate(BoosterPrefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            boosterItem.transform.SetParent(transform, false);
            boosterItem.InitFrom(booster);
        }
    }
	#endregion
}
