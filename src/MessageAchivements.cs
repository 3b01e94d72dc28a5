/*
 * Shakes the object periodically. Every WaitTime seconds it jitters around its starting local
 * position, then snaps back, and it repeats until it is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MessageAchivements : MonoBehaviour {

	Vector3 originalPos;
	public float WaitTime;
	public float ShakeTime = 0.05f;
	public float ShakeAmount = 0.1f;
	public float DecreaseFactor = 0.2f;
	private float TempShakeTime;

	IEnumerator Start()
	{

		originalPos = transform.localPosition;
		TempShakeTime = ShakeTime;
		while (true) {
			WaitForSeconds wTime = new WaitForSeconds (WaitTime);	
			yield return wTime;	
			while (TempShakeTime>0)
			{

				transform.localPosition = originalPos + Random.insideUnitSphere * ShakeAmount;
				// The shake runs down at DecreaseFactor per second, so the defaults of 0.05 and
				// 0.2 give about 0.25 seconds of shaking.
				TempShakeTime -= Time.deltaTime * DecreaseFactor;
				yield return null;
			} 
			TempShakeTime = ShakeTime;
			transform.localPosition = originalPos;
			yield return null;
		}
	}
	void OnDisable() {
		StopAllCoroutines();
	}
}
