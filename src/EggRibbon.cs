/*
 * A falling, spinning decoration that destroys itself after timeStart seconds. Each frame it moves
 * down by speed units per second and turns by angle degrees about z.
 */
using UnityEngine;
using System.Collections;

public class EggRibbon : MonoBehaviour {
    Transform EggTransform;
    public float timeStart;

    float time;

    public float speed;
    public float angle;
	// Use this for initialization
	void Start () {
        this.time = timeStart;
        StartCoroutine("PRtransform");
	}
	
    IEnumerator PRtransform() {
        while (time > 0) {
            time -= Time.deltaTime;
            this.transform.localPosition += Vector3.down * speed * Time.deltaTime;
            // While the game is paused, deltaTime is zero, so the move stops; this check also
            // stops the per-frame spin, which does not use deltaTime.
            if (Time.timeScale != 0)
            {
                transform.localRotation = Quaternion.Euler(0, 0, transform.localRotation.eulerAngles.z - angle);
            }
            yield return null;
        }
        DestroyObject(this.gameObject);
        yield return null;
    }
}
