/*
 * Lets the player drag a cat icon from the UI onto a branch. Pointer down makes the icon follow
 * the mouse on each physics step. Pointer up takes a free cat of this button's type from the pool
 * and hangs it on the left side if released in the left half of the screen, or on the right
 * otherwise, then snaps the icon back.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TutorialCatsGUIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public RectTransform CatRectTransform;
    public enum CatType { Cat1, Cat2, Cat3 };
    public CatType catType;
    Vector3 mousePos = new Vector3();

    bool isDrag;
    public BrancheControll brancheControll;
    private Vector3 startCatPosition;

    void Start()
    {
        startCatPosition = CatRectTransform.transform.position;
    }

    private void FixedUpdate()
    {
        if (isDrag)
        {
            mousePos = Input.mousePosition;
            CatRectTransform.transform.position = mousePos;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isDrag = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDrag = false;
        // Rect.Contains excludes the right edge, so on a 1080-pixel-wide screen x 539 counts as
        // left and x 540 as right.
        Rect leftSide = new Rect(0, 0, Screen.width / 2, Screen.height);
        Transform catToChangePos = PoolManager.Instance.GetFreePoolItem(catType.ToString());

        if (catToChangePos)
        {
            brancheControll.AddCatToBranche(catToChangePos, leftSide.Contains(Input.mousePosition) ? "Left" : "Right");
            catToChangePos.GetComponent<Cat>().myBranche = leftSide.Contains(Input.mousePosition) ? brancheControll.LeftCatCatchpoint.gameObject : brancheControll.RightCatCatchpoint.gameObject;
            TutorialManager.Instance.CatIsPutOnBranche = true;
        }
       
        CatRectTransform.transform.position = startCatPosition;
    }

    public void MoveToStartPosotion()
    {
        CatRectTransform.transform.position = startCatPosition;
    }
}
