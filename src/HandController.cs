/*
 * Tutorial pointer hand that moves a UI RectTransform across the screen in coroutines to show the
 * player what to tap or drag. Start caches the hand's and the cat icon's start positions and a
 * target just below the icon. The coroutines step the hand with MoveTowards at MoveSpeed units per
 * second, play touch or drop animations, and then trigger the real tutorial objects: dropping a
 * cat on the branch, or activating a cat or an egg. Each world target is converted with
 * Camera.main.WorldToScreenPoint and shifted down by half the hand's height.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HandController : MonoBehaviour
{
    public float MoveSpeed = 130f;
    public Transform CatIcon;
    public GameObject CatHanding;
    private Animator _animator;
    private Vector3 CatIconStartPos;
    private Vector3 StartPos;
    public Transform Branche;

    public TutorialBrancheControll brancheControll;
    public Transform freeCat;

    private Vector3 startCatPosition;

    private RectTransform myRect;
    private RectTransform CatIconRect;

    private  Vector3 BrancheRectVector;
    private Vector3 targetBranchePosition;

    private Vector3 targetPosition;

    
    void Start()
    {
        _animator = GetComponent<Animator>();

        // Resets the time scale to 1 so the Time.deltaTime-driven moves and the WaitForSeconds
        // delays run even if time was left paused at 0.
        Time.timeScale = 1;

        myRect = GetComponent<RectTransform>();

        CatIconRect = CatIcon.GetComponent<RectTransform>();

        CatIconStartPos = CatIcon.GetComponent<RectTransform>().position;


        StartPos = GetComponent<RectTransform>().position;

        // Target for MoveToCatGUIButton: the icon's position, lowered by half the hand's rect
        // height.
        targetPosition = new Vector3(CatIconRect.position.x, CatIconRect.position.y - (myRect.rect.height / 2), CatIconRect.position.z);
    }
  
    public IEnumerator MoveToCatGUIButton()
    {
        // The loop ends once the hand is within 0.1 of the target.
        while (Vector3.Distance(myRect.position, targetPosition) > 0.1f)
        {
            myRect.position = Vector3.MoveTowards(myRect.position, targetPosition, MoveSpeed * Time.deltaTime);
            yield return null;
        }
        _animator.Play("HandTouch");
        yield return new WaitForSeconds(0.3f);
    }
    public IEnumerator DragCatToBrunch()
    {
        // Branche is a world object, so its position is turned into screen space to match the
        // hand's screen-space RectTransform position.
        BrancheRectVector =   Camera.main.WorldToScreenPoint(Branche.position);

        targetBranchePosition = new Vector3(BrancheRectVector.x, BrancheRectVector.y - (myRect.rect.height / 2), BrancheRectVector.z);

        // Exact equality can end this loop because MoveTowards lands exactly on the target once
        // the remaining distance fits in one step.
        while (myRect.position != targetBranchePosition)
        {
            myRect.position = Vector3.MoveTowards(myRect.position, targetBranchePosition, MoveSpeed * Time.deltaTime);

            // The cat icon follows the hand, raised by half the hand's height, so it appears to be
            // carried; it is put back at its start position after the drop.
            CatIcon.transform.position = transform.position + new Vector3(0,myRect.rect.height /2 ,0);
            
            yield return null;
        }

        _animator.Play("HandDrop");
        yield return new WaitForSeconds(0.1f);
        CatIcon.transform.position = CatIconStartPos;

        // The branch controller is enabled only around the real cat landing and the one-second
        // wait, then disabled again.
        brancheControll.enabled = true;


        DropRealCat();
        yield return new WaitForSeconds(1);

        brancheControll.enabled = false;
    }

    public IEnumerator MoveHandToStartPos()
    {
        while (myRect.position != StartPos)
        {
            myRect.position = Vector3.MoveTowards(myRect.position, StartPos, MoveSpeed * Time.deltaTime);
            yield return null;
        }

    }

    private void DropRealCat()
    {
        freeCat.gameObject.SetActive(true);

        if (freeCat)
        {
            // Attaches the cat to the branch's right side, records the right catch point as its
            // branch, and then flags to the tutorial manager that the cat is placed.
            brancheControll.AddCatToBranche(freeCat, "Right");
            freeCat.GetComponent<TutorialCat>().myBranche = brancheControll.RightCatCatchpoint.gameObject;

            TutorialManager.Instance.CatIsPutOnBranche = true;
        }
    }

    public IEnumerator StartHandActionAfterResume()
    {
        // Waits 3 seconds of scaled time, then runs PickCat to completion before this coroutine
        // ends.
        yield return new WaitForSeconds(3);
        yield return StartCoroutine(PickCat());

    }

    public IEnumerator PickCat()
    {

        // The cat's screen position is read once at the start, so if the cat moves during the
        // approach, the hand still goes to where the cat was.
        Vector3 catPos = Camera.main.WorldToScreenPoint(freeCat.position);
        catPos.y = catPos.y - (myRect.rect.height / 2);

        while (myRect.position != catPos)
        {
            myRect.position = Vector3.MoveTowards(myRect.position, catPos, MoveSpeed * Time.deltaTime);
            yield return null;
        }
        _animator.Play("HandTouch");
        yield return new WaitForSeconds(0.4f);

        // The cat is activated after the 0.4 s touch animation and before the hand returns to
        // StartPos.
        freeCat.GetComponent<TutorialCat>().ActivateCat();
        _animator.Play("HandDrop");

        while (myRect.position != StartPos)
        {
            myRect.position = Vector3.MoveTowards(myRect.position, StartPos, MoveSpeed * Time.deltaTime);
            yield return null;
        }
    }

    public IEnumerator PickEgg()
    {
        TutorialEgg egg = TutorialManager.Instance.tutorialEgg;

        Vector3 eggPos = Camera.main.WorldToScreenPoint(egg.transform.position);
        eggPos.y = eggPos.y - (myRect.rect.height / 2);

        while (myRect.position != eggPos)
        {
            myRect.position = Vector3.MoveTowards(myRect.position, eggPos, MoveSpeed * Time.deltaTime);
            yield return null;
        }
        _animator.Play("HandTouch");
        yield return new WaitForSeconds(0.2f);
        _animator.Play("HandDrop");
        yield return new WaitForSeconds(0.1f);

        // The egg is activated only after the touch (0.2 s) and drop (0.1 s) steps; then the hand
        // returns to its start.
        egg.ActivateEgg();

        while (myRect.position != StartPos)
        {
            myRect.position = Vector3.MoveTowards(myRect.position, StartPos, MoveSpeed * Time.deltaTime);
            yield return null;
        }
    }
}
