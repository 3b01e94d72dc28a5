/*
 * Expandable list button that animates a VerticalLayoutGroup's spacing by one Velocity step per
 * frame, between open (0) and closed (about -27.5). The child grids are shown before opening and
 * hidden once closing ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIScrollButton : MonoBehaviour
{
    public float Space = 27.55f;
    public bool IsOpen;
    public float Velocity;

    public List<Transform> grids;

    public VerticalLayoutGroup Vertical;

    public void OnClickButton()
    {
        IsOpen = !IsOpen;

        // Grids are shown at once when opening so they are visible while the spacing grows; hiding
        // waits until the closing run finishes.
        if (IsOpen)
            grids.ForEach(n => n.gameObject.SetActive(true));
            
        // A click while a run is active stops it; the new run goes on from the current spacing.
        StopCoroutine("MoveScroll");
        StartCoroutine("MoveScroll");
    }

    public IEnumerator MoveScroll()
    {
        while (true)
        {
            // Opening stops at the first frame the spacing goes above 0 and snaps it to 0; for
            // example, from -27.5 with Velocity 10 the spacing runs -17.5, -7.5, 2.5 and then 0.
            if (IsOpen && Vertical.spacing > 0)
            {
                Vertical.spacing = 0;
                break;
            }
            
            else if (!IsOpen && Vertical.spacing < -27.55f)
            {
                grids.ForEach(n => n.gameObject.SetActive(false));
                Vertical.spacing = -27.5f;
                break;
            }

            Vertical.spacing += Velocity * (IsOpen ? (1) : (-1));
            yield return null;
        }
    }
}
