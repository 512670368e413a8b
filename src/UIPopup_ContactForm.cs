/*
 * Shows a contact popup whose scroll view holds a single Scr_Contact row, and hands that row this
 * popup's object and its close handler so the row can shut the popup.
 */
using UnityEngine;

public class UIPopup_ContactForm : UIPopup
{
	public UIRecycleScrollView scrollview;
	public UIButton btnClose;

	void Awake()
	{
		btnClose.SetEventOnClick(EventClose);
	}

	public void Set()
	{
		scrollview.Init("UI/Prefab/Scr_Contact", 1, EventListUpdate, true);
		scrollview.InitPosition(false);

		var parentpanel = transform.GetComponent<UIPanel>();
		var panel = scrollview.GetComponent<UIPanel>();
		// One above the popup's own panel so the scroll view draws in front of it.
		panel.depth = (parentpanel.depth + 1);
	}

	void EventListUpdate(GameObject go, int index)
	{
		var BOX = go.GetComponent<UIScr_Contact>();
		if (BOX != null)
		{
			BOX.Set(gameObject, EventClose);
		}
	}

	void EventClose(GameObject go)
	{
		ClosePopup();
	}
}
