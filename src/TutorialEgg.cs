/*
 * A tap plays a sound, if sound is on, and sets the animator's EggState to 1; DeactivateEgg hides
 * the egg.
 */
using UnityEngine;


public class TutorialEgg : MonoBehaviour
{
    public AudioClip TapEgg;


    public void ActivateEgg()
    {
        if (SFXManager.Instance != null)
            if (SFXManager.Instance.SoundEnabled)
            {
                SFXManager.Instance.PlaySound(TapEgg, 1f);
            }

        GetComponent<Animator>().SetInteger("EggState", 1);
    }

    public void DeactivateEgg()
    {
        gameObject.SetActive(false);
    }

}
