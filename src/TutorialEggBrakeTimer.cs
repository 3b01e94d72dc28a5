/*
 * Drains a radial image from full over 20 seconds, at 0.05 of fill per second, restarting each
 * time it is enabled and stopping when disabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialEggBrakeTimer : MonoBehaviour
{
    public Image image;


    void OnEnable()
    {
        image = GetComponent<Image>();
        image.fillAmount = 1;
        StartCoroutine(StartTimeOut());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator StartTimeOut()
    {
        while (image.fillAmount > 0)
        {
            image.fillAmount -= 0.05f * Time.deltaTime;
            yield return null;
        }
    }
}
