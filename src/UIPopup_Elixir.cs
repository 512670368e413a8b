/*
 * Shown when elixir runs out: OK and close just shut it, and the elixir button closes it and sends
 * the player to the MyPage screen.
 */
using UnityEngine;

public class UIPopup_Elixir : UIPopup
{
	public UILabel labelTitle;
	public UILabel labelDesc;

	public UIButton btnOK;
	public UIButton btnElixir;
	public UILabel labelBtnOK;
	public UILabel labelBtnElixir;

	public UIButton btnClose;

	void Start()
	{
		labelTitle.text = SystemString.Get("label_notenough_elixir");
		labelDesc.text = SystemString.Get("label_notenough_elixir_desc");
		labelBtnOK.text = SystemString.Get("word_ok");
		labelBtnElixir.text = SystemString.Get("label_get_elixir");

		btnClose.SetEventOnClick(EventClose);
		btnOK.SetEventOnClick(EventClose);
		btnElixir.SetEventOnClick(EventElixir);
		GlobalUtils.SetUISound(gameObject);
		btnClose.SoundCancel();
	}

	public void Set()
	{
	}

	void EventClose(GameObject go)
	{
		ClosePopup();
	}

	void EventElixir(GameObject go)
	{
		ClosePopup();
		// The menu selection on GD is stored first, then the screen changes to MyPage with no
		// extra argument.
		MonoSingletonDontDestroyed<GD>.Instance.SetMyPageMenuString(1, 6);
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.MyPage, null);
	}
}
