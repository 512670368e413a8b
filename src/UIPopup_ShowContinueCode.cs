/*
 * Displays a data continue code with a button that copies it to the clipboard. Both the close and
 * OK buttons reopen the data continue popup before this one closes.
 */
using UnityEngine;

public class UIPopup_ShowContinueCode : UIPopup {

	public UILabel labelTitle;
	public UILabel labelDesc;
	public UILabel labelCode;
	public UIButton btnCopy;
	public UIButton btnClose;
	public UIButton btnOK;

	string continueCode = string.Empty;

	public void Awake()
	{
		labelTitle.text = SystemString.Get("label_data_continue_code");
		labelDesc.text = SystemString.Get ("label_your_code");
		btnClose.SetEventOnClick (EventClose);
		btnOK.SetEventOnClick (EventOK);
		btnCopy.SetEventOnClick (EventCopy);
	}

	public void Set(string code)
	{
		labelCode.text = SB.Str(code);
		// Kept separately so the copy button uses the code as passed rather than the label text.
		continueCode = code;
	}

	void EventClose( GameObject go )
	{
		UIPopup_DataContinue popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_DataContinue> (PopupType.DataContinue);
		if (popup != null) {
			popup.Set ();
		}
		ClosePopup();
	}

	void EventOK( GameObject go )
	{
		UIPopup_DataContinue popup = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_DataContinue> (PopupType.DataContinue);
		if (popup != null) {
			popup.Set ();
		}
		ClosePopup();
	}

	void EventCopy( GameObject go )
	{
		Singleton<GlobalUtils>.Instance.CopyToClipboard (continueCode);
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox (SystemString.Get ("label_copy_clipboard"));
	}
}
