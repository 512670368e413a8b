/*
 * Lets the player type a continue code and checks it with the server. A valid code opens the
 * confirm popup with the returned account and the same code, while cancel or close goes back to
 * the data-continue menu; either path closes this popup.
 */
using UnityEngine;

public class UIPopup_ContinueInput : UIPopup
{
	public UILabel labelCodeText;
	public UIInput inputCode;
	public UIButton btnCancel;
	public UIButton btnOk;
	public UIButton btnClose;
	System.Action<BasicInfo> callback;

	#region Common Popup Functions
	void Awake()
	{
		btnCancel.SetEventOnClick(EventClose);
		btnOk.SetEventOnClick(EventOk);
		btnClose.SetEventOnClick(EventClose);

		GlobalUtils.SetUISound(gameObject);
		btnClose.SoundCancel();
	}

	public override void OnEnter()
	{
	}

	public override void OnExit()
	{
	
	}
	#endregion

	public void Set(System.Action<BasicInfo> cb)
	{
		callback = cb;	
	}

	void EventOk(GameObject go)
	{
		// An empty field sends nothing.
		if (inputCode.value.Length == 0)
		{
			return;
		}

		TransparentLoading.Process(true, MonoSingleton<APIRequest>.Instance.coDataConfirm(inputCode.value,
			(x) =>
			{
				// A null result means the code was not accepted, so the popup stays open and shows
				// an error line.
				if (x == null)
				{
					labelCodeText.text = SystemString.Get("label_error_continue_code");
				}
				else
				{
					labelCodeText.text = string.Empty;
					var POPUP = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ContinueConfirm>(PopupType.ContinueComplete);
					if (POPUP != null)
					{
						POPUP.Set(x, inputCode.value);
					}

					ClosePopup();
				}
			}));
	}

	void EventClose(GameObject go)
	{
		var POPUP = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_DataContinue>(PopupType.DataContinue);
		if (POPUP != null)
		{
			POPUP.Set();
		}

		ClosePopup();
	}
}
