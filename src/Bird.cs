using System.Collections;
using UnityEngine;

/// <summary>
/// Game bird: once BirdsGenerator enables it, it flies from its spawn point to freeBranche, sits,
/// weighs that side, lays an egg, and after a random sit time flies back, frees the branch and
/// disables itself.
/// </summary>
public class Bird : MonoBehaviour
{
    public enum BirdType { Normal, Chained, DropedCat }

    public delegate void EggHandler(EggClass egg);
    public static event EggHandler onCreateEgg;

    public bool CanMove;

    public int Mass = 5;
    public Transform freeBranche;
    public Transform spawnpoint;
    [Space(10)]
    public GameObject Chains;
    public BirdType BirdTypes;
    public SpriteRenderer DropCatsIcon;

    private Animator _animator;
    private bool _isSitting;

    void OnEnable()
    {
        _animator = GetComponent<Animator>();
        if (CanMove && freeBranche != null)
        {
            StartCoroutine(StartFlyToBrunch());
        }
    }

    IEnumerator StartFlyToBrunch()
    {
        transform.position = spawnpoint.position;
        Chains.SetActive(BirdTypes == BirdType.Chained);
        DropCatsIcon.enabled = BirdTypes == BirdType.DropedCat;

        yield return StartCoroutine(MoveTo(freeBranche));
        // Mass is added only after arrival, as TutorialBird does.
        _animator.SetBool("Sit", true);
        SetSitMass(true);

        // The flag is set before the egg is laid, so EggClass.OnEnable chains it.
        if (BirdTypes == BirdType.Chained)
        {
            GameManager.Instance.ChainBirdActive = true;
        }
        else if (BirdTypes == BirdType.DropedCat)
        {
            BrancheControll.Instance.DropCats();
        }
        CreateEgg();

        yield return new WaitForSeconds(Random.Range(BirdsGenerator.Instance.MinSitTime, BirdsGenerator.Instance.MaxSitTime));
        yield return StartCoroutine(StartFlyToStartPoint());
    }

    IEnumerator StartFlyToStartPoint()
    {
        SetSitMass(false);
        _animator.SetBool("Sit", false);
        // Unparented first, so freeing the branch does not disable the bird with it.
        transform.parent = null;
        yield return StartCoroutine(MoveTo(spawnpoint));
        ResetBird();
    }

    /// <summary>
    /// Adds or takes off Mass on the side named by the branch tag, once each way.
    /// </summary>
    void SetSitMass(bool sit)
    {
        if (_isSitting == sit)
            return;
        _isSitting = sit;
        int mass = sit ? Mass : -Mass;
        if (freeBranche.gameObject.CompareTag("LeftBranche"))
        {
            BrancheControll.Instance.LeftBrancheMass += mass;
        }
        else if (freeBranche.gameObject.CompareTag("RightBranche"))
        {
            BrancheControll.Instance.RightBrancheMass += mass;
        }
    }

    void CreateEgg()
    {
        EggClass egg = EggsGenerator.Instance.GetRandomEgg();
        if (egg == null)
            return;

        bool left = freeBranche.gameObject.CompareTag("LeftBranche");
        egg.EggBrancheSide = left ? EggClass.EggSide.Left : EggClass.EggSide.Right;
        egg.transform.parent = left ? BrancheControll.Instance.LeftCatCatchpoint : BrancheControll.Instance.RightCatCatchpoint;
        egg.transform.position = transform.position;
        egg.gameObject.SetActive(true);
        GameManager.SpawnedEggs++;

        if (onCreateEgg != null)
        {
            onCreateEgg(egg);
        }
    }

    /// <summary>
    /// Faces the target (a negative x scale when it lies to the right) and moves at
    /// BirdsGenerator's BirdMoveSpeed until it is there.
    /// </summary>
    IEnumerator MoveTo(Transform target)
    {
        transform.localScale = new Vector3(Mathf.Sign(transform.position.x - target.position.x), transform.localScale.y, transform.localScale.z);
        while (Vector3.Distance(transform.position, target.position) > 0.01f)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, BirdsGenerator.Instance.BirdMoveSpeed * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Sends the bird away at once: takes its mass off, frees its branch and disables it.
    /// </summary>
    public void ResetBird()
    {
        StopAllCoroutines();
        SetSitMass(false);
        transform.parent = null;
        if (freeBranche != null)
        {
            freeBranche.gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only chained birds release the chains on every object tagged "Egg" and clear the game-wide
    /// chain flag.
    /// </summary>
    void OnDisable()
    {
        if (BirdTypes == BirdType.Chained)
        {
            foreach (GameObject egg in GameObject.FindGameObjectsWithTag("Egg"))
            {
                egg.GetComponent<EggClass>().ActivateChain(false);
            }
            GameManager.Instance.ChainBirdActive = false;
        }
    }
}
