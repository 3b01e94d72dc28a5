/*
 * Slides the object sideways, against the device's tilt, each frame while keeping its x position
 * between -0.3 and 0.3.
 */
using UnityEngine;

public class FonAxelerometr : MonoBehaviour {

	public Vector3 Axel;

	public float MinXValue=0.15f;
	public float MaxXValue=-0.4f;

	void Start () {
	}

	void Update() {
		Axel = Input.acceleration;

		// Tilts inside the 0.1 dead zone leave the object still. A right tilt targets a point 0.1
		// further left, eased in at deltaTime*5 per frame.
		if (Axel.x > 0.1f) {
			Debug.Log ("r");
			Vector3 pos = new Vector3 (transform.position.x-0.1f,transform.position.y,transform.position.z);
			pos.x = Mathf.Clamp (pos.x,-0.3f,0.3f);
			transform.position = Vector3.Lerp (transform.position,pos,Time.deltaTime*5);			
		} else if (Axel.x <= -0.1f) {
			Debug.Log ("l");
			Vector3 pos = new Vector3 (transform.position.x+0.1f,transform.position.y,transform.position.z);
			// From x 0.25, the target 0.35 clamps to 0.3.
			pos.x = Mathf.Clamp (pos.x,-0.3f,0.3f);
			transform.position = Vector3.Lerp (transform.position,pos,Time.deltaTime*5);						
		}
	}


}
