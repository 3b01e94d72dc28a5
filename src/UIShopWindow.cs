/*
 * Shop window that slides its content container in and out with DOTween and rebuilds the product
 * list whenever the IAP system reports it is initialised. MenuManager's init event records the
 * container's starting anchored position, which later serves as the hidden position. MenuManager's
 * window-state event shows or hides the window, but only for the Shop type.
 */
using System;
using System.Collections;
using NS_Systems.IAP;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIShopWindow : MonoBehaviour
{
	[SerializeField]
	private RectTransform ContentContainer;
	[SerializeField]
	private Button BackButton;

	[SerializeField]
	private float ContainerMoveDuration = 0.5f;

	[Header("Create RootObjects settings")]
	[SerializeField]
	private RectTransform ShopContent;
	[SerializeField]
	private UIShopPurchaseItem PurchaseItemPrefab;
	[SerializeField]
	private RectTransform LabelHeader;

	private Vector2 _startContentPos;

	private void Awake()
	{
		MenuManager.onInit += Init;
		MenuManager.onChangeWindowState += MenuManagerOnChangeWindowState;
		UnityIAPSystem.OnInit += GenerateShopItems;
	}

	private void GenerateShopItems()
	{
		// Clears previously generated tiles and headers but keeps the four fixed children named
		// "AdsItem", "Ads", "Egges" and "Fish"; Destroy takes effect at frame end, so removing
		// children during this loop is fine.
		foreach (Transform child in ShopContent)
		{
			if (child.name == "AdsItem" || child.name == "Ads" || child.name == "Egges" || child.name == "Fish") continue;
			Destroy(child.gameObject);
		}


		System.Collections.Generic.IEnumerable<UnityEngine.Purchasing.Product> items = UnityIAPSystem.Instance.GetProducts();

		if (items == null)
		{
			Debug.LogWarning("NO FIND PRODUCTS");
			return;
		}

		Debug.LogWarning("before product count:");

		// type holds the previous product id and starts as "eggs". A "Fish" header goes before a
		// fish product that follows an eggs product, or that comes first; for example, ids eggs_a,
		// fish_a, fish_b give one header, before fish_a.
		string type = "eggs";

		foreach (UnityEngine.Purchasing.Product i in items)
		{
			if (type.Contains("eggs") && i.definition.id.Contains("fish"))
			{
				RectTransform t = Instantiate(LabelHeader);
				t.transform.SetParent(ShopContent, false);
				t.gameObject.GetComponent<Text>().text = "Fish";
			}



			Debug.LogWarning("New product:" + i.definition.id);

			UIShopPurchaseItem item = Instantiate(PurchaseItemPrefab);
			item.transform.SetParent(ShopContent, false);

			item.name = i.definition.id;

			item.Init(i);
			type = i.definition.id;
		}
	}

	private void Init()
	{
		_startContentPos = ContentContainer.anchoredPosition;

	}

	public void Tap()
	{
		// Tap always hides the window.
		ActivateWindow(false);
	}

	private void MenuManagerOnChangeWindowState(MenuManager.UIWindowType window, bool active)
	{
		if (window != MenuManager.UIWindowType.Shop)
			return;

		ActivateWindow(active);
	}

	private void ActivateWindow(bool active)
	{
		if (active)
			ContentContainer.DOAnchorPos(new Vector2(ContentContainer.anchoredPosition.x, 0), ContainerMoveDuration);
		else
			ContentContainer.DOAnchorPos(_startContentPos, ContainerMoveDuration);
	}

	private void OnDestroy()
	{
		MenuManager.onInit -= Init;
		UnityIAPSystem.OnInit -= GenerateShopItems;
		MenuManager.onChangeWindowState -= MenuManagerOnChangeWindowState;
	}
}
