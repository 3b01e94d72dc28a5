/*
 * Moves each FixedUpdate toward the bottom edge of folowTarget, at most folowSpeed units per step;
 * the offset is minus half the target's height.
 */
using UnityEngine;

public class CatCatchPoint : MonoBehaviour
{
    public Transform folowTarget;
    private Vector3 offset;
    public float folowSpeed = 15;

    // Use this for initialization
    void Start()
    {
        offset = new Vector3(0, -folowTarget.GetComponent<Renderer>().bounds.extents.y, 0);
    }

    void FixedUpdate()
    {
        transform.position = Vector3.MoveTowards(transform.position, folowTarget.position + offset, folowSpeed);
    }
}
