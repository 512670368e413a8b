/*
 * Menu for carrying data across devices. Input code opens the code entry popup, and show code asks
 * the server for this account's code and opens a popup showing it; both close this menu, as do
 * cancel and close.
 */
using UnityEngine;

public class UIPopup_DataContinue : UIPopup
{
	public UILabel labelTitle;
	public UILabel labelDesc;
	public UILabel labelBtnCancel;
	public UILabel labelBtnInput;
	public UILabel labelBtnShowCode;

	public UIButton btnCancel;
	public UIButton btnClose;
	public UIButton btnInput;
	public UIButton btnShowCode;

	public void Awake()
	{
		labelTitle.text = SystemString.Get("label_data_continue_title");
		labelDesc.text = SystemString.Get("label_data_continue_desc");

		labelBtnCancel.text = SystemString.Get("word_cancel");
		labelBtnInput.text = SystemString.Get("label_input_code");
		labelBtnShowCode.text = SystemString.Get("label_show_code");

		btnCancel.SetEventOnClick(EventClose);
		btnClose.SetEventOnClick(EventClose);
		btnInput.SetEventOnClick(EventInput);
		btnShowCode.SetEventOnClick(EventShowCode);
	}

	public void Set()
	{
	}

	void EventClose(GameObject go)
	{
		ClosePopup();
	}

	void EventInput(GameObject go)
	{
		// The entry popup is opened before this one closes, so the player lands on it directly.
		var POPUP = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ContinueInput>(PopupType.ContinueInput);
		if (POPUP != null)
		{
			POPUP.Set(onInputCode);
		}
		ClosePopup();
	}

	void onInputCode(BasicInfo data)
	{
	}

	void EventShowCode(GameObject go)
	{
		// The menu stays open while the request runs and closes only inside the callback, after
		// the code popup has been opened with the result.
		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coDataCode(x =>
			{
				var POPUP = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ShowContinueCode>(PopupType.ShowContinueCode);
				if (POPUP != null)
				{
					POPUP.Set(x);
				}

				ClosePopup();
			}));
	}
}
