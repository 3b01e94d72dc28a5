/*
 * Balances a tutorial branch that tilts toward its heavier side and fails the level when tilted
 * too far. Birds and cats add their Mass to LeftBrancheMass or RightBrancheMass. CalcRotSide turns
 * that comparison into a Branche value, and FixedUpdate rotates the transform toward that side, or
 * back to its starting rotation when the masses are equal. In manual mode, keys pick the side and
 * drop cats instead. Cats hang in a chain under each side's catch point, held in per-side lists
 * used as stacks: adding appends below the last cat and removing takes the last one.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialBrancheControll : MonoBehaviour
{
    public static TutorialBrancheControll Instance;

    public List<Transform> Branches = new List<Transform>();
    public List<Transform> LeftBrancheCatsList = new List<Transform>();
    public List<Transform> RightBrancheCatsList = new List<Transform>();

    public Transform LeftCatCatchpoint;
    public Transform RightCatCatchpoint;

    /// <summary>
    /// Adding to a side that already holds this many cats is ignored, with no change to its mass.
    /// </summary>
    public int MaxCatsInBranche = 4;
    [HideInInspector]
    public enum Branche
    {
        Left,
        Right,
        Normal
    }


    [HideInInspector]
    public Branche branche = Branche.Normal;
    public float AngleZ;
    public bool Automat;
    /// <summary>
    /// Rotation captured in Start; the tilt angle is measured from it, and RotStart eases back to
    /// it.
    /// </summary>
    private Quaternion startRot;

    public int CurrentCatsInLeftBranche
    {
        get
        {
            return LeftBrancheCatsList.Count;
        }
    }
    public int CurrentCatsInRightBranche
    {
        get
        {
            return RightBrancheCatsList.Count;
        }
    }
    //Failed
    public delegate void DamageAction(float time);
    public bool isFailed;

    public float MainAngle;
    float LeftY;
    float RightY;

    [Space(10)]

    public int LeftBrancheMass;
    public int RightBrancheMass;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        startRot = transform.rotation;
        branche = Branche.Normal;
    }

    /// <summary>
    /// Example: left 10 and right 5 give Left; 5 and 5 give Normal.
    /// </summary>
    public void CalcRotSide()
    {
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

    /// <summary>
    /// Signed tilt in whole degrees from the start rotation, negative for left and positive for
    /// right; the rotation methods stop once it reaches ±45.
    /// </summary>
    public int Ind;

    void FixedUpdate()
    {
        AngleZ = Quaternion.Angle(startRot, transform.rotation);
        // isFailed makes the fail call happen once, on the first physics step past 45 degrees,
        // however long the tilt stays there.
        if (AngleZ > 45f && !isFailed)
        {
            isFailed = true;
            GameGUIManager.Instance.GameFail();

        }
        else
        {

        }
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
            // Manual mode: holding R tilts right, E tilts left only while R is not held, and
            // holding D drops every cat on each physics step the key is pressed.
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

    void RotLeft()
    {
        if (Ind > -45)
        {
            // Quaternion.Angle is unsigned, so the sign of Ind comes from which method ran; each
            // step slerps 2 × deltaTime of the way toward a rotation nudged on its z component.
            AngleZ = Quaternion.Angle(startRot, transform.rotation);
            Quaternion tempRot = transform.rotation;
            tempRot.z += 0.1f;
            tempRot.z = Mathf.Clamp(tempRot.z, -48, 48);

            transform.rotation = Quaternion.Slerp(transform.rotation, tempRot, (2f * Time.deltaTime));
            Ind = -((int)AngleZ);
        }
    }

    void RotRight()
    {
        if (Ind < 45)
        {
            AngleZ = Quaternion.Angle(startRot, transform.rotation);
            Quaternion tempRot = transform.rotation;

            tempRot.z -= 0.1f;
            transform.rotation = Quaternion.Slerp(transform.rotation, tempRot, (2f * Time.deltaTime));
            Ind = ((int)AngleZ);
        }
    }

    void RotStart()
    {
        transform.rotation = Quaternion.Slerp(transform.rotation, startRot, (2f * Time.deltaTime));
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
        if (CurrentCatsInLeftBranche < MaxCatsInBranche)
        {
            // The cat is made kinematic so physics does not pull it away, and it is offset by half
            // its rendered height so its top sits at the hanging point: extents.y 0.5 under a
            // point at y 2 puts its centre at y 1.5.
            LeftBrancheMass += cat.GetComponent<TutorialCat>().Mass;
            cat.gameObject.SetActive(true);
            cat.parent = LeftCatCatchpoint;
            cat.GetComponent<Rigidbody2D>().isKinematic = true;
            Vector3 offset = new Vector3(0, cat.GetComponent<Renderer>().bounds.extents.y, 0);
            // Each later cat hangs from the NextCatCatchPoint of the cat above it, which forms a
            // chain running down from the catch point.
            if (LeftBrancheCatsList.Count > 0)
            {
                cat.position = LeftBrancheCatsList[LeftBrancheCatsList.Count - 1].GetComponent<Cat>().NextCatCatchPoint.position - offset;
            }
            else
            {
                cat.position = LeftCatCatchpoint.position - offset;
            }
            LeftBrancheCatsList.Add(cat);
        }
        else
        {
        }
    }

    void AddCatToRightBranch(Transform cat)
    {
        if (CurrentCatsInRightBranche < MaxCatsInBranche)
        {
            RightBrancheMass += cat.GetComponent<TutorialCat>().Mass;
            cat.gameObject.SetActive(true);
            cat.parent = RightCatCatchpoint;
            cat.GetComponent<Rigidbody2D>().isKinematic = true;
            // RightY accumulates the half-heights of hung cats and is reduced again when a cat is
            // removed.
            RightY = RightY + (cat.GetComponent<Renderer>().bounds.extents.y);
            Vector3 offset = new Vector3(0, cat.GetComponent<Renderer>().bounds.extents.y, 0);
            if (RightBrancheCatsList.Count > 0)
            {
                cat.position = RightBrancheCatsList[RightBrancheCatsList.Count - 1].GetComponent<Cat>().NextCatCatchPoint.position - offset;
            }
            else
            {
                cat.position = RightCatCatchpoint.position - offset;
            }
            RightBrancheCatsList.Add(cat);
        }
        else
        {
        }
    }

    public void RemoveCatFromBranche(Transform cat, string side)
    {
        // The mass subtracted is that of the cat passed in, while the cat that falls is the last
        // one in the list. That cat loses its hanging animation, is released to physics, and is
        // hidden after 1.5 seconds by a coroutine run on this controller.
        switch (side)
        {
            case "Left":
                // An empty side is left unchanged.
                if (CurrentCatsInLeftBranche > 0)
                {
                    LeftBrancheMass -= cat.GetComponent<TutorialCat>().Mass;
                    LeftY = LeftY - (cat.GetComponent<Renderer>().bounds.extents.y);
                    TutorialCat temp = LeftBrancheCatsList[LeftBrancheCatsList.Count - 1].GetComponent<TutorialCat>();
                    temp._animator.SetBool("Handing", false);
                    temp._animator.SetBool("Fall", true);
                    temp.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                    StartCoroutine(temp.WaitAndHide(1.5f));
                    LeftBrancheCatsList.RemoveAt(LeftBrancheCatsList.Count - 1);
                }
                else
                {
                }
                break;
            case "Right":
                if (CurrentCatsInRightBranche > 0)
                {
                    RightBrancheMass -= cat.GetComponent<TutorialCat>().Mass;
                    RightY = RightY - (cat.GetComponent<Renderer>().bounds.extents.y);
                    TutorialCat temp = RightBrancheCatsList[RightBrancheCatsList.Count - 1].GetComponent<TutorialCat>();
                    temp._animator.SetBool("Handing", false);
                    temp._animator.SetBool("Fall", true);
                    temp.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
                    StartCoroutine(temp.WaitAndHide(1.5f));

                    RightBrancheCatsList.Remove(RightBrancheCatsList[RightBrancheCatsList.Count - 1]);
                }
                else
                {

                }
                break;
            default:
                Debug.LogError("No find side");
                break;
        }
    }

    public void DropCats()
    {
        // Lists are copied first because each removal shrinks them; with n cats on a side, n calls
        // remove them one by one from the bottom of the chain upward.
        Transform[] leftCats = LeftBrancheCatsList.ToArray();
        Transform[] rightCats = RightBrancheCatsList.ToArray();
        foreach (var cat in leftCats)
        {
            RemoveCatFromBranche(cat, "Left");
        }
        foreach (var cat in rightCats)
        {
            RemoveCatFromBranche(cat, "Right");
        }
    }

}
