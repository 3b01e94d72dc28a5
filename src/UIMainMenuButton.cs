/*
 * Shows or hides a notification badge on a main-menu button. AccountManager switches the badge on
 * when it reports a notification for this button's MyWindow. For the achievements window, the
 * badge is also recomputed from AchievementsManager at Start and whenever that window opens or
 * closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenuButton : MonoBehaviour
{

	#region Variables

	[SerializeField] private MenuManager.UIWindowType MyWindow;
    [SerializeField] private Image NotificationImage;
    [SerializeField] private bool HaveNotification;

	private Dictionary<MenuManager.UIWindowType,Action<MenuManager.UIWindowType,bool>> ActionsNotifications;
	#endregion

	private void Awake()
	{
		MenuManager.onChangeWindowState += MenuManagerOnChangeWindowState;
		AccountManager.onHaveNotification += AccountManagerOnHaveNotification;

		ActionsNotifications = new Dictionary<MenuManager.UIWindowType, Action<MenuManager.UIWindowType, bool>> ()
		{
			{MenuManager.UIWindowType.Achievents, (t,b) => CheckNotification()}
		};
	}

	private void Start()
	{
        if (MyWindow == MenuManager.UIWindowType.Achievents)
        {
            CheckNotification();
        }
	}

	public void CheckNotification()
	{
		// Unlike the AccountManager path, this can also switch the badge off when no achievement
		// prize is waiting.
		HaveNotification = AchievementsManager.Instance.ExistNotTakingPrize();
		ShowNotification(HaveNotification);
	}

	private void MenuManagerOnChangeWindowState(MenuManager.UIWindowType window,bool active)
    {
		switch (window)
		{
			case MenuManager.UIWindowType.Achievents:
				CheckNotification ();
				break;
			default:
				break;
		}
    }

    /// <summary>
    /// Notifications for other windows are ignored, and this handler only ever turns the badge on.
    /// </summary>
    private void AccountManagerOnHaveNotification(MenuManager.UIWindowType windowType)
    {
        if (windowType == MyWindow)
        {
            HaveNotification = true;
            ShowNotification(HaveNotification);
        }
    }

    public void ShowNotification(bool isShow)
    {
        NotificationImage.gameObject.SetActive(isShow);
    }

	#region Init

	private void OnDestroy()
	{
		MenuManager.onChangeWindowState -= MenuManagerOnChangeWindowState;
		AccountManager.onHaveNotification -= AccountManagerOnHaveNotification;
	}
	#endregion
}
