/*
 * A cat that hangs from a tutorial branch. Enabling it starts the hanging animation. ActivateCat
 * plays a falling sound and asks the branch controller to drop a cat from the side named by
 * myBranche's tag. WaitAndHide makes it kinematic again and hides it once the fall is over.
 */
using System.Collections;
using UnityEngine;

public class TutorialCat : MonoBehaviour
{
    public int Mass;
    public GameObject myBranche;

    public Animator _animator;


    public Transform NextCatCatchPoint;

    public AudioClip ClipFalling;

    void OnEnable()
    {
        _animator.SetBool("Handing", true);
    }

    public void ActivateCat()
    {
        if (SFXManager.Instance != null)
            if (SFXManager.Instance.SoundEnabled)
            {
                SFXManager.Instance.PlaySound(ClipFalling, 1f);
            }

        // A myBranche tag that matches neither catch-point tag removes nothing.
        if (myBranche.CompareTag("LeftCatchPoint"))
        {
            TutorialBrancheControll.Instance.RemoveCatFromBranche(transform, "Left");
        }
        else if (myBranche.CompareTag("RightCatchPoint"))
        {

            TutorialBrancheControll.Instance.RemoveCatFromBranche(transform, "Right");
        }
    }

    public IEnumerator WaitAndHide(float time)
    {
        WaitForSeconds waitTime = new WaitForSeconds(time);
        yield return waitTime;
        GetComponent<Rigidbody2D>().isKinematic = true;
        _animator.SetBool("Fall", false);
        gameObject.SetActive(false);
    }
}
