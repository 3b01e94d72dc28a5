/*
 * Balances a tilting branch that holds two stacks of cats. Adding a cat pushes it onto that side's
 * list and adds its Mass; removing pops the last one added and subtracts it. Each FixedUpdate
 * compares the two masses. In automatic mode it steps the rotation toward the heavier side, or
 * back to the start when they are equal. With Automat off, as FreezeBranche(true) sets it, only
 * the R, E and D keys act. The fail check runs in both modes, and ResetBranche restores the start
 * rotation and empties both stacks.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Tilts the branch toward the heavier side and fails the game past MaxFailAngel (45) degrees from
/// the start rotation.
/// </summary>
public class BrancheControll : MonoBehaviour
{
    public static BrancheControll Instance;

    /// <summary>
    /// The sides double as tilt directions; Normal means balanced and makes FixedUpdate ease back
    /// to the start.
    /// </summary>
    [HideInInspector]
    public enum Branche
    {
        Left, Right, Normal
    }
    public delegate void DamageAction(float time);

    public List<Transform> Branches = new List<Transform>();
    public List<Transform> LeftBrancheCatsList = new List<Transform>();
    public List<Transform> RightBrancheCatsList = new List<Transform>();
    public Transform LeftCatCatchpoint;
    public Transform RightCatCatchpoint;

    public int MaxCatsInBranche = 4;
    public float MaxFailAngel = 45;


    public float AngleZ;
    public bool Automat;
    public float AngleVelocity;
    /// <summary>
    /// Captured once in Start; both the fail angle and RotStart measure against it.
    /// </summary>
    Quaternion startRot;
    /// <summary>
    /// Latches so GameFail is called once per run; only ResetBranche clears it.
    /// </summary>
    public bool isFailed;

    public float MainAngle;
    float LeftY;
    float RightY;

    [HideInInspector]
    public Branche branche = Branche.Normal;


    [Space(10)]
    public int LeftBrancheMass;
    public int RightBrancheMass;

    public int CurrentCatsInLeftBranche
    {
        get { return LeftBrancheCatsList.Count; }
    }

    public int CurrentCatsInRightBranche
    {
        get { return RightBrancheCatsList.Count; }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        startRot = transform.rotation;
        branche = Branche.Normal;
    }

    public void CalcRotSide()
    {
        // Ties give Normal, e.g. 3 against 3; 3 against 5 gives Right.
        if (LeftBrancheMass > RightBrancheMass)
        {
            branche = Branche.Left;
        }
        else if (LeftBrancheMass < RightBrancheMass)
        {
            branche = Branche.Right;
        }
        else
        {
            branche = Branche.Normal;
        }
    }

    void FixedUpdate()
    {
        // Quaternion.Angle is unsigned, so either side past MaxFailAngel degrees fails.
        AngleZ = Quaternion.Angle(startRot, transform.rotation);

        if (AngleZ > MaxFailAngel && isFailed == false)
        {
            isFailed = true;
            GameGUIManager.Instance.GameFail();
        }

        // The masses tilt the branch only here, so with Automat off the weight no longer moves it.
        if (Automat)
        {
            CalcRotSide();

            if (branche == Branche.Right)
            {
                RotRight();
            }
            else if (branche == Branche.Left)
            {
                RotLeft();
            }
            else
            {
                RotStart();
            }
        }
        else
        {
            // R and E are exclusive, with R winning if both are held; with neither key down there
            // is no rotation this step.
            if (Input.GetKey(KeyCode.R))
            {
                branche = Branche.Right;
                if (branche == Branche.Right)
                {
                    RotRight();
                }
            }
            else if (Input.GetKey(KeyCode.E))
            {
                branche = Branche.Left;
                if (branche == Branche.Left)
                {
                    RotLeft();
                }
            }
            

            if (Input.GetKey(KeyCode.D))
            {
                DropCats();
            }
        }
    }

    /// <summary>
    /// Signed tilt record: RotLeft stores minus the angle and RotRight plus it, and each stops
    /// stepping once its side reaches 45. AngleZ is read before the Slerp, so Ind lags one step
    /// behind; 30.7 degrees measured on a left step gives -30.
    /// </summary>
    public int Ind;
    void RotLeft()
    {
            if (Ind > -45)
            {
                AngleZ = Quaternion.Angle(startRot, transform.rotation);
                Quaternion tmp = transform.rotation;
                // This shifts the raw quaternion z component, not an angle in degrees, and the
                // Slerp at 2 * deltaTime moves only part of the way toward it each step.
                tmp.z += AngleVelocity;
                tmp.z = Mathf.Clamp(tmp.z, -(45f + 3f), 45f + 3f);
                transform.rotation = Quaternion.Slerp(transform.rotation, tmp, 2 * Time.deltaTime);
                Ind = -(int)AngleZ;
            }
    }

    void RotRight()
    {
            if (Ind < 45)
            {
                AngleZ = Quaternion.Angle(startRot, transform.rotation);
                Quaternion tmp = transform.rotation;
                tmp.z -= AngleVelocity;
                transform.rotation = Quaternion.Slerp(transform.rotation, tmp, 2 * Time.deltaTime);
                Ind = (int)AngleZ;
            }
    }

    void RotStart()
    {
        transform.rotation = Quaternion.Slerp(transform.rotation, startRot, 2 * Time.deltaTime);
    }

    public void AddCatToBranche(Transform cat, string side)
    {
        switch (side)
        {
            case "Left":
                AddCatToLeftBranch(cat);
                break;
            case "Right":
                AddCatToRightBranch(cat);
                break;
            default:
                Debug.LogError("No find side");
                break;
        }
    }

    void AddCatToLeftBranch(Transform cat)
    {
        // A full stack ignores the cat without changing mass or state.
        if (CurrentCatsInLeftBranche >= MaxCatsInBranche)
            return;

        LeftBrancheMass += cat.GetComponent<Cat>().Mass;
        
        cat.gameObject.SetActive(true);
        cat.parent = LeftCatCatchpoint;
        // Kinematic keeps physics from pulling the hanging cat down.
        cat.GetComponent<Rigidbody2D>().isKinematic = true;

        // Half the cat's height. Subtracting it puts the cat's top at the catch point, or at the
        // previous cat's NextCatCatchPoint, so the stack hangs downward.
        Vector3 ySize = new Vector3(0, cat.GetComponent<Renderer>().bounds.extents.y, 0);

        if (LeftBrancheCatsList.Count > 0)
        {
            cat.position = (LeftBrancheCatsList[LeftBrancheCatsList.Count - 1].GetComponent<Cat>().NextCatCatchPoint.position - ySize);
        }
        else
        {
            cat.position = LeftCatCatchpoint.position - ySize;
        }


        LeftBrancheCatsList.Add(cat);
    }

    void AddCatToRightBranch(Transform cat)
    {
        if (CurrentCatsInRightBranche >= MaxCatsInBranche)
            return;

        RightBrancheMass += cat.GetComponent<Cat>().Mass;

        cat.gameObject.SetActive(true);
        cat.parent = RightCatCatchpoint;
        cat.GetComponent<Rigidbody2D>().isKinematic = true;
        RightY += cat.GetComponent<Renderer>().bounds.extents.y;

        Vector3 ySize = new Vector3(0, cat.GetComponent<Renderer>().bounds.extents.y, 0);

        if (RightBrancheCatsList.Count > 0)
        {
            cat.position = (RightBrancheCatsList[RightBrancheCatsList.Count - 1].GetComponent<Cat>().NextCatCatchPoint.position - ySize);
        }
        else
        {
            cat.position = RightCatCatchpoint.position - ySize;
        }

        RightBrancheCatsList.Add(cat);
    }

    /// <summary>
    /// The cat dropped is always the bottom of that side's stack, and its mass and height come off;
    /// the cat argument is not read.
    /// </summary>
    public void RemoveCatFromBranche(Transform cat, string side)
    {
        switch (side)
        {
            case "Left":
                if (CurrentCatsInLeftBranche <= 0)
                    return;

                var lastCatLeft = LeftBrancheCatsList[LeftBrancheCatsList.Count - 1].GetComponent<Cat>();
                LeftBrancheMass -= lastCatLeft.Mass;
                LeftY -= lastCatLeft.GetComponent<Renderer>().bounds.extents.y;

                lastCatLeft.RemoveFromBranche();
                LeftBrancheCatsList.Remove(lastCatLeft.transform);
                break;
            case "Right":
                if (CurrentCatsInRightBranche <= 0)
                    return;

                var lastCatRight = RightBrancheCatsList[RightBrancheCatsList.Count - 1].GetComponent<Cat>();
                RightBrancheMass -= lastCatRight.Mass;
                RightY -= lastCatRight.GetComponent<Renderer>().bounds.extents.y;

                lastCatRight.RemoveFromBranche();
                RightBrancheCatsList.Remove(lastCatRight.transform);
                break;
            default:
                Debug.LogError("No find side");
                break;
        }
    }

    public void ResetBranche()
    {
        Ind = 0;
        isFailed = false;
        LeftBrancheMass = RightBrancheMass = 0;
        LeftY = RightY = 0;

        transform.rotation = startRot;
        branche = Branche.Normal;
        CalcRotSide();

        // Each cat gets RemoveFromBranche so it falls before the lists are cleared; the masses
        // were zeroed above.
        foreach (Transform cat in RightBrancheCatsList)
        {
            Cat c = cat.GetComponent<Cat>();
            c.RemoveFromBranche();
        }
        RightBrancheCatsList.Clear();

        foreach (Transform cat in LeftBrancheCatsList)
        {
            Cat c = cat.GetComponent<Cat>();
            c.RemoveFromBranche();
        }
        LeftBrancheCatsList.Clear();
    }

    public void FreezeBranche(bool val)
    {
        // Freezing only turns off automatic tilting; the fail check still runs.
        Automat = !val;
    }

    public void DropCats()
    {
        // ToArray copies the list because RemoveCatFromBranche removes from it, and changing a
        // list during foreach throws.
        foreach (Transform cat in LeftBrancheCatsList.ToArray())
        {
            RemoveCatFromBranche(cat, "Left");
        }

        foreach (Transform cat in RightBrancheCatsList.ToArray())
        {
            RemoveCatFromBranche(cat, "Right");
        }
    }


    void OnDestroy()
    {
    }
}
