/*
 * Shakes the camera by offsetting its local position, each frame, from the position saved in
 * OnEnable. Shake starts a coroutine that waits, jitters until its countdown ends, then restores
 * the position.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    // Transform of the camera to shake. Grabs the gameObject's transform
    // if null.
    private Transform camTransform;

    Vector3 originalPos;

    public static CameraShake Instance;

    public CameraShake()
    {
    }

    void Awake()
    {
        Instance = this;
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        // Taken once per enable, so the restore target does not follow camera moves made later.
        originalPos = camTransform.localPosition;
    }

    public void Shake(float shakeTime = 0.05f, float waitTime = 0, float shakeAmount = 0.1f, float decreaseFactor = 0.2f)
    {
        StartCoroutine(StartShakeEnumerator(shakeTime,waitTime,shakeAmount,decreaseFactor));
    }

    IEnumerator StartShakeEnumerator(float shakeTime, float waitTime = 0, float shakeAmount = 0.1f, float decreaseFactor = 0.2f)
    {
        var wTime = new WaitForSeconds(waitTime);
        yield return wTime;

        while (shakeTime > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
            // decreaseFactor slows the countdown, so the defaults 0.05 and 0.2 shake for 0.25
            // seconds after the wait.
            shakeTime -= Time.deltaTime * decreaseFactor;
            yield return null;
        }

        shakeTime = 0f;
        camTransform.localPosition = originalPos;
    }
}
