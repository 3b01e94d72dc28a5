/*
 * A cat that hangs on the branch and can be tapped off. A tap asks BrancheControll to drop from
 * the side its myBranche tag names. That call comes back into RemoveFromBranche, which plays the
 * fall animation, lets physics take the cat and hides it after 1.5 seconds.
 */
using System.Collections;
using UnityEngine;

public class Cat : MonoBehaviour
{
    public int Mass;
    public GameObject myBranche;

    Animator _animator;

    public Transform NextCatCatchPoint;

    public AudioClip ClipFalling;
    public bool FirstTap = false;

	// Use this for initialization
	void OnEnable ()
    {
        _animator = GetComponent<Animator>();
        _animator.SetBool("Handing",true);

        // Reset on each enable, so the falling sound plays once each time the cat is shown.
        FirstTap = false;
    }

    void OnMouseDown()
    {
        // Taps are ignored while any of these SFXManager states is on.
        if (SFXManager.Instance.IsResult || SFXManager.Instance.IsSaveMe || SFXManager.Instance.IsPause)
        {
            return;
        }

        if (myBranche.CompareTag("LeftCatchPoint"))
        {
            BrancheControll.Instance.RemoveCatFromBranche(this.transform,"Left");
        }
        else if (myBranche.CompareTag("RightCatchPoint"))
        {
            BrancheControll.Instance.RemoveCatFromBranche(this.transform, "Right");
        }
    }

    public void RemoveFromBranche()
    {
        _animator.SetBool("Handing", false);
        _animator.SetBool("Fall", true);
		gameObject.GetComponent<Rigidbody2D> ().isKinematic = false;

        StartCoroutine(WaitAndHide(1.5f));

        if (SFXManager.Instance != null && !FirstTap)
        {
            SFXManager.Instance.PlaySound(ClipFalling, 1);
            FirstTap = true;
        }
    }

    public IEnumerator WaitAndHide(float time)
    {
        var waitTime = new WaitForSeconds(time);
        yield return waitTime;

        // Set kinematic again before hiding, so the cat is enabled next time without gravity
        // acting on it.
        GetComponent<Rigidbody2D> ().isKinematic = true; 
        _animator.SetBool("Fall", false);
        gameObject.SetActive(false);
    }

    public Animator GetAnimator()
    {
        return _animator;
    }
}
