using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves this object vertically to a target, waits, then returns to a start point. It reports each
/// phase through a callback.
/// </summary>
public class StealCat : MonoBehaviour
{
    public delegate void MoveFinishCallback (string moveStatus);

    private void Start()
    {

    }

    public void Move(Transform targetTransform, Transform startPoint, float delay, float speed, MoveFinishCallback moveCallback)
    {
        StartCoroutine(MoveAndReturnNumerator(targetTransform, startPoint, delay, speed, moveCallback));
    }

    /// <summary>
    /// Only y changes; x and z are taken from the target's position once at the start and stay
    /// fixed.
    /// </summary>
    private IEnumerator MoveAndReturnNumerator (Transform targetTransform, Transform startPoint,  float delay, float speed, MoveFinishCallback moveCallback)
    {
        // Callbacks fire with "start" before moving, "half" on arrival at the target and "finish"
        // back at the start point.
        moveCallback("start");

        Vector3 targetPos = targetTransform.position;
        // The loop stops within 0.15 units of the target's current y, which is re-read every
        // frame. MoveTowards never overshoots; at speed 5, each frame moves at most 5 × deltaTime.
        while (Mathf.Abs(this.transform.position.y - targetTransform.position.y) > 0.15f)
        {
            targetPos.y = Mathf.MoveTowards(transform.position.y, targetTransform.position.y, speed * Time.deltaTime);
            transform.position = targetPos;
            yield return null;
        }

        moveCallback("half");
        yield return new WaitForSeconds(delay);

        while (Mathf.Abs(this.transform.position.y - startPoint.position.y) > 0.15f)
        {
            targetPos.y = Mathf.MoveTowards(transform.position.y, startPoint.position.y, speed * Time.deltaTime);
            transform.position = targetPos;
            yield return null;
        }

        moveCallback("finish");
    }

}
