/*
 * Each Update pins this object to PivotPoint plus PivotOffset with no rotation, so it follows
 * without tilting.
 */
using UnityEngine;

public class Branche : MonoBehaviour {

    public Transform PivotPoint;

    public Vector3 PivotOffset;

	void Start ()
    {

	}

	void Update ()
    {
        transform.position = PivotPoint.position + PivotOffset;
        transform.rotation = Quaternion.identity;
    }
}
