/*
 * Drives the tutorial's single bird through one visit to a branch: flying in, sitting, laying an
 * egg, and flying back to its spawn point. StartFlyToBrunch and StartFlyToStartPoint are
 * coroutines that a caller chains. Each one faces the sprite toward its target, runs a movement
 * coroutine to completion, then updates the branch controller's per-side mass, choosing the side
 * from the branch tag. The bird's weight is added on arrival and subtracted on departure, so the
 * two calls must be paired or the branch mass drifts. Reaching the spawn point deactivates the
 * bird, and a chained bird clears egg chains when it is disabled.
 */
using System.Collections;

using UnityEngine;


public class TutorialBird : MonoBehaviour
{
    public enum BirdType { Normal, Chained, DropedCat }
    public TutorialEgg Egg;
    public Transform BirdShadow;


    /// <summary>
    /// StartFlyToBrunch does nothing unless this is set and freeBranche is assigned.
    /// </summary>
    public bool CanMove;

    /// <summary>
    /// Weight added to the side the bird sits on, then compared against the other side's total to
    /// pick the tilt direction.
    /// </summary>
    public int Mass = 5;
    public float FlySpeed = 2f;
    public Transform freeBranche;
    public Transform spawnpoint;
    public float SitTime = 3f;
    public bool MakeEgg = true;
    [Space(10)]
    public GameObject Chains;
    public BirdType BirdTypes;
    public SpriteRenderer DropCatsIcon;

    private Animator _animator;
    public TutorialBrancheControll brancheControll;
    void OnEnable()
    {
        _animator = GetComponent<Animator>();
    }
    public IEnumerator StartFlyToBrunch()
    {
        if (freeBranche != null && CanMove)
        {
            if (transform.position.x < freeBranche.position.x)
            {
                // Facing is chosen by comparing x: a bird left of its branch gets x scale -1,
                // otherwise 1; the icon's x is negated here but kept as is in the other case.
                transform.localScale = new Vector3(-1, transform.localScale.y, transform.lossyScale.z);

                DropCatsIcon.transform.localScale = new Vector3(-DropCatsIcon.transform.localScale.x, DropCatsIcon.transform.localScale.y, 1f);

            }
            else
            { 
                transform.localScale = new Vector3(1, transform.localScale.y, transform.lossyScale.z);

                DropCatsIcon.transform.localScale = new Vector3(DropCatsIcon.transform.localScale.x, DropCatsIcon.transform.localScale.y, 1f);
            }

            yield return StartCoroutine(MoveToBranche(freeBranche, FlySpeed));
            _animator.SetBool("Sit", true);
            if (MakeEgg)
            {
                CreateEgg();
            }

            if (freeBranche.gameObject.CompareTag("LeftBranche"))
            {
                brancheControll.LeftBrancheMass += Mass;
            }
            else if (freeBranche.gameObject.CompareTag("RightBranche"))
            {
                brancheControll.RightBrancheMass += Mass;
            }
            BirdShadow.gameObject.SetActive(true);
            // Reparenting to the branch's parent keeps the sitting bird attached while that object
            // rotates.
            transform.parent = freeBranche.parent;
            yield return new WaitForSeconds(1f);
            // Disabling the controller stops its FixedUpdate, so after this one-second pause the
            // branch neither tilts nor checks for failure.
            brancheControll.enabled = false;
        }
    }


    public IEnumerator StartFlyToStartPoint()
    {
        BirdShadow.gameObject.SetActive(false);
        if (freeBranche.gameObject.CompareTag("LeftBranche"))
        {
            brancheControll.LeftBrancheMass -= Mass;
            brancheControll.CalcRotSide();
        }
        else if (freeBranche.gameObject.CompareTag("RightBranche"))
        {
            brancheControll.RightBrancheMass -= Mass;
            brancheControll.CalcRotSide();
        }


        _animator.SetBool("Sit", false);
        if (MakeEgg)
        {
            CreateEgg();
        }
        transform.parent = null;

        transform.parent = null;
        yield return StartCoroutine(MoveToStartSpawnPos(spawnpoint, FlySpeed));
    }

    void CreateEgg()
    {
        Transform egg = null;
        egg = Egg.transform;

        if (egg != null)
        {
            // The egg is placed at the bird's position and hung under the catch point of the side
            // named by the branch tag; a tag matching neither side leaves its parent unchanged.
            if (freeBranche.gameObject.CompareTag("LeftBranche"))
            {
                egg.parent =TutorialBrancheControll.Instance.LeftCatCatchpoint;
            }
            else if (freeBranche.gameObject.CompareTag("RightBranche"))
            {
                egg.parent = TutorialBrancheControll.Instance.RightCatCatchpoint;
            }
            egg.gameObject.SetActive(true);
            egg.position = transform.position;
            // Enabling the timer restarts its countdown from full.
            TutorialManager.Instance.EggBrakeTimer.gameObject.SetActive(true);

        }
    }

    IEnumerator MoveToBranche(Transform target, float moveSpeed)
    {
        while (transform.position != target.position)
        {
            // Lerp moves a fixed fraction of the remaining distance each frame, so the bird slows
            // as it nears: FlySpeed 2 at 0.02 s per frame covers 4%. The y test ends the loop once
            // the bird is less than 0.2 above the target, or at once if it starts below it.
            transform.position = Vector3.Lerp(transform.position, target.position, (moveSpeed * Time.deltaTime));
            float distToBranche = transform.position.y - target.position.y;
            if (distToBranche < 0.2f)
            {
                break;
            }
            yield return null;
        }
    }

    IEnumerator MoveToStartSpawnPos(Transform target, float moveSpeed)
    {
        freeBranche.gameObject.SetActive(false);
        // K is the sign of bird x minus spawn x: a bird right of its spawn gets +1, one to the
        // left gets -1, and equal x also gives +1.
        float K = Mathf.Sign((-target.position.x) + transform.position.x);
        transform.localScale = new Vector3(K, transform.localScale.y, transform.lossyScale.z);
        if (DropCatsIcon.enabled == true)
        {
            DropCatsIcon.transform.localScale = new Vector3(K * DropCatsIcon.transform.localScale.x, DropCatsIcon.transform.localScale.y, 1f);
        }
        while (transform.position != target.position)
        {
            // MoveTowards steps a fixed distance, e.g. 2 × 0.02 = 0.04 units per frame, and lands
            // exactly on the target, so the equality loop ends.
            transform.position = Vector3.MoveTowards(transform.position, target.position, (moveSpeed * Time.deltaTime));
            yield return null;
        }

        ResetBird();
    }
    void ResetBird()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // Only a chained bird, on being disabled, releases the chain on every object tagged Egg
        // and clears the game-wide chain flag.
        if (BirdTypes == BirdType.Chained)
        {
            GameObject[] eggs = GameObject.FindGameObjectsWithTag("Egg");
            if (eggs.Length > 0)
            {
                foreach (var egg in eggs)
                {
                    egg.GetComponent<EggClass>().ActivateChain(false);
                }
            }
            GameManager.Instance.ChainBirdActive = false;
        }
    }
}
