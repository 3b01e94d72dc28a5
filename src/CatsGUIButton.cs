/*
 * A draggable on-screen cat icon that places a pooled cat on a branch when released. Start loads
 * the icon's sprite from the selected costume and records the icon's resting position. While the
 * pointer is held and GameManager allows cats, FixedUpdate moves the icon to the mouse. On release
 * it takes a free pooled cat for SelectedCatID, assigns it to the left or right catch point by
 * screen half, and snaps the icon back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CatsGUIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public RectTransform CatRectTransform;
    [SerializeField]
    private Image CatImage;
    [SerializeField]
    private string SelectedCatID = "Cat_1_Normal";

    public CatType catType = CatType.Cat1;

    public enum CatType { Cat1, Cat2, Cat3}

    private Vector3 mousePos;
    private bool isDrag;

    public BrancheControll brancheControll;


    private Vector3 startCatPosition;

    void Start()
    {
        InitCatUI();
        // Saved after InitCatUI so every release, placed or refused, returns the icon to this
        // spot.
        startCatPosition = CatRectTransform.transform.position;
    }

    void InitCatUI ()
    {

        CatImage.preserveAspect = true;

        // The local shadows the field; the costume list is indexed by catType, so Cat1 reads entry
        // 0 and Cat3 entry 2.
        string SelectedCatID = AccountManager.Instance.GetSelectedCostumesDatas()[(int)catType].ID;

        // An empty ID keeps the serialized default "Cat_1_Normal" and the existing sprite.
        if (!string.IsNullOrEmpty(SelectedCatID))
        {
            this.SelectedCatID = SelectedCatID;
            var store = Singleton<StoreManager>.Instance.GetProduct(this.SelectedCatID);

            if (store != null)
            {
                if (store.ItemSprite != null)
                {
                    CatImage.sprite = store.ItemSprite;
                }
            }
        }

    }


    void FixedUpdate()
    {
        if (isDrag && GameManager.Instance.CanUseCats)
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

        if (!GameManager.Instance.CanUseCats)
        {
            CatRectTransform.transform.position = startCatPosition;
            return;
        }

        // Left half of the screen: on a 1080-wide screen a release at x = 400 goes "Left" and one
        // at x = 700 goes "Right".
        Rect rect = new Rect(0, 0, Screen.width / 2, Screen.height);

        // A null result from the pool places no cat, but the icon still snaps back below.
        Transform cat = PoolManager.Instance.GetFreePoolItem(SelectedCatID);
        if (cat)
        {
            brancheControll.AddCatToBranche(cat, rect.Contains(Input.mousePosition) ? "Left" : "Right");
            cat.GetComponent<Cat>().myBranche = rect.Contains(Input.mousePosition) ? brancheControll.LeftCatCatchpoint.gameObject : brancheControll.RightCatCatchpoint.gameObject;
        }

        CatRectTransform.transform.position = startCatPosition;

    }




}
