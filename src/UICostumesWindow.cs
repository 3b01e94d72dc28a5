/*
 * Slides the costume content in and out. MenuManager's window-state event opens or closes it, and
 * the back button closes it and then saves the costume selection and the store data. Init records
 * the starting anchored position that closing returns to, so it has to run before the first close.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UICostumesWindow : MonoBehaviour
{

	#region Variables

	[SerializeField] private RectTransform ContentContainer;
	[SerializeField] private Button BackButton;

	private Vector2 _startContentPos;

	/// <summary>
	/// True while MoveTo runs, and any open or close request made during a slide is dropped rather
	/// than queued.
	/// </summary>
	private bool isMove;
	#endregion

	#region Init

	private void Awake()
	{
		MenuManager.onInit += Init;
		MenuManager.onChangeWindowState += MenuManagerOnChangeWindowState;
	}

	private void Init()
	{
		_startContentPos = ContentContainer.anchoredPosition;
        BackButton.onClick.AddListener(() =>
        {
            ActivateWindow(false);
			AccountManager.Instance.SaveSelectedCostumes();
			StartCoroutine(Singleton<StoreManager>.Instance.SaveStoreDataToBinary());
        });
	}

	private void MenuManagerOnChangeWindowState(MenuManager.UIWindowType window, bool active)
	{
        if (window == MenuManager.UIWindowType.Costumes)
        {
            ActivateWindow(active);
        }
	}

	private void ActivateWindow(bool active)
	{
	    if (active)
	    {
	        if(!isMove)
                StartCoroutine(MoveTo(ContentContainer,new Vector2(ContentContainer.anchoredPosition.x, 0f),800f));
	    }
	    else
	    {
            if (!isMove)
                StartCoroutine(MoveTo(ContentContainer, _startContentPos, 800f));
        }
	}

	/// <summary>
	/// The third argument works as a speed in units per second. At 800 and 60 frames per second
	/// each step moves about 13.3 units, so a 400-unit slide takes about half a second.
	/// </summary>
	private IEnumerator MoveTo(RectTransform target, Vector2 endValue, float duration)
	{
	    isMove = true;
		while (target.anchoredPosition != endValue)
		{
			target.anchoredPosition = Vector2.MoveTowards(target.anchoredPosition, endValue, duration * Time.deltaTime);
			yield return null;
		}
	    isMove = false;
	}
	#endregion

	private void OnDestroy()
	{
		MenuManager.onInit -= Init;
		MenuManager.onChangeWindowState -= MenuManagerOnChangeWindowState;
	}
}
