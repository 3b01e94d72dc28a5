/*
 * On each frame, every touch that began that frame is cast as a 3D physics ray from the main
 * camera, and an "OnTouchDown" message is sent to whatever collider it hits.
 */
using UnityEngine;

public class OnTouchDown : MonoBehaviour
{
	void Update ()
    {
        RaycastHit hit;
        hit = new RaycastHit();

        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.GetTouch(i).phase.Equals(TouchPhase.Began))
            {
                // Построить луч
                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);

                if (Physics.Raycast(ray, out hit))
                {
                    hit.transform.gameObject.SendMessage("OnTouchDown");
                    Debug.LogWarning("Tooooooooooooo");
                }
            }
        }
    }
}
