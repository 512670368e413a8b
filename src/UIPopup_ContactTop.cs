/*
 * Support entry popup that fills its labels from localized strings in Start. The notice button
 * opens the GLink SDK home widget, and the Q&A button opens the contact form popup; every button
 * path ends by closing this popup.
 */
using UnityEngine;

public class UIPopup_ContactTop : UIPopup
{
	public UIButton btnClose;
	public UIButton btnNotice;
	public UIButton btnQA;

	public UILabel labelBtnNotice;
	public UILabel labelBtnQA;
	public UILabel labelNotice;
	public UILabel labelQA;

	public UILabel labelTitle;
	System.Action<int> callback;

	void Start()
	{
		btnNotice.SetEventOnClick(EventNotice);
		btnQA.SetEventOnClick(EventQA);
		btnClose.SetEventOnClick(EventClose);

		labelNotice.text = SystemString.Get("label_contact_top_notice");
		labelQA.text = SystemString.Get("label_contact_top_qa");
		labelBtnNotice.text = SystemString.Get("label_goto_notice");
		labelBtnQA.text = SystemString.Get("label_goto_qa");
		labelTitle.text = SystemString.Get("word_qa");
	}

	public void Set()
	{
	}

	void EventNotice(GameObject go)
	{
		// The widget is told to stay shown when the SDK unloads, then started and sent to its home
		// page before this popup closes.
		GLink.sharedInstance().setShowWidgetWhenUnloadSDK(true);
		GLink.sharedInstance().startWidget();
		GLink.sharedInstance().executeHome();

		ClosePopup();
	}

	void EventQA(GameObject go)
	{
		var POPUP = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ContactForm>(PopupType.ContactForm);
		if (POPUP != null)
		{
			POPUP.Set();
		}

		ClosePopup();
	}

	void onCancel()
	{
	}

	void onNotice()
	{
	}

	void onQA()
	{
	}

	void EventClose(GameObject go)
	{
		ClosePopup();
	}
}
