/*
 * Sends a pooled steal cat after each new egg while the magnet bonus is active. The cat blocks the
 * egg, carries it back to this object's height, then unblocks and activates it on arrival.
 */
using UnityEngine;

public class StealCatsGenerator : MonoBehaviour {

    [SerializeField]
    bool IsActive = false;

    [SerializeField]
    float ActiveTime = 20.0f;

    GameBonusMagnet.MessageHandler _magnetHandler;

    /// <summary>
    /// Subscribed in Awake and removed in OnDestroy, and every message turns egg blocking off on all
    /// eggs in the scene, not only on eggs held by a cat.
    /// </summary>
    private void Awake ()
    {
        GameBonusMagnet.onSendMessage += _magnetHandler = delegate (GameManager.GMMessage message, bool isActive) {
            if (message != GameManager.GMMessage.ActivateMagnetBonus) {
                return;
            }

            IsActive = isActive;
            EggClass[] eggs = GameObject.FindObjectsOfType<EggClass>();
            foreach (EggClass egg in eggs) {
                egg.BlockUse(false);
            }
        };
        Bird.onCreateEgg += BirdOnCreateEgg;
    }

	/// <summary>
	/// Requires IsActive from the magnet message and a free "StealCat" pool item; otherwise the egg
	/// is left alone.
	/// </summary>
	private void BirdOnCreateEgg (EggClass egg)
    {
        if (!IsActive)
            return;

        Debug.Log("CreateEgg");

        Transform stealCat = PoolManager.Instance.GetFreePoolItem("StealCat");
        if (stealCat == null)
            return;

        Debug.Log("stealCat");

        // The cat starts below or above the egg at the egg's x and this object's y, so its
        // vertical move lines up with the egg.
        stealCat.transform.position = new Vector2(egg.transform.position.x, this.transform.position.y);
        stealCat.gameObject.SetActive(true);
        stealCat.GetComponent<StealCat>().Move(egg.transform, this.transform, 0.0f, 5.0f, delegate(string status) {
            // The timer is stopped and taps are blocked so the egg neither expires nor reacts to
            // taps while the cat travels.
            if (status.Equals("start"))
            {
                egg.StopAutomaticDisable();
                egg.BlockUse(true);
            }
            else if (status.Equals("half"))
            {
                // Parenting the egg to the cat makes it ride back with the cat on the return leg.
                egg.transform.SetParent(stealCat.transform);
                egg.DisableChainsByStealCat();
            }
            else if (status.Equals("finish"))
            {
                // Chains are cleared again so the activation below pays out at once instead of
                // removing a chain.
                egg.DisableChainsByStealCat();
                egg.BlockUse(false);
                egg.ActivateEgg();
                egg.transform.SetParent (null);
                stealCat.gameObject.SetActive(false);
            }
        });
	}

    private void MoveCatCallback(string status)
    {

    }

    private void OnDestroy ()
    {
        GameBonusMagnet.onSendMessage -= _magnetHandler;
        Bird.onCreateEgg -= BirdOnCreateEgg;
    }
}
