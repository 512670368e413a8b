/*
 * Purchase confirmation popup whose OK and close buttons both close it. OnEnter and OnExit log to
 * the console, and OnEnter also sets the title and OK labels through SystemString.
 */
using UnityEngine;


public class UIPopup_VipBuyComplete : UIPopup
{
	[SerializeField]	private UILabel		m_labelTitle;
	[SerializeField]	private UILabel		m_labelContent;
	[SerializeField]	private UIButton	m_btnOk;
	[SerializeField]	private UILabel		m_labelOk;
	[SerializeField]	private UIButton	m_btnClose;

	private void Awake()
	{
		m_btnOk.SetEventOnClick(EventClose);
		m_btnClose.SetEventOnClick(EventClose);

		// ETC
		this.gameObject.SetUISound();
		m_btnClose.SoundCancel();
	}

	public override void OnEnter()
	{
		Debug.Log("OnEnter By VIP Buy Complete.");
		m_labelTitle.text					= SystemString.Get("");
		m_labelOk.text						= SystemString.Get("");
	}

	public override void OnExit()
	{
		Debug.Log("OnExit By VIP Buy Complete.");
	}

	public void Set()
	{
	}

	private void EventClose(GameObject _go)
	{
		ClosePopup(false);
	}
}
