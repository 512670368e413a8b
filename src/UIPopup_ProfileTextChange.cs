/*
 * Popup for editing either the player name or the profile comment. It shows one of two input
 * groups, keeps a live "length / limit" counter, and on OK sends the text to the server before
 * closing.
 */
using UnityEngine;

public class UIPopup_ProfileTextChange : UIPopup
{
	public enum InputType : byte
	{
		Name = 0,
		Comment
	}

	#region INSPECTOR
	/// <summary>
	/// Index 0 is the name group and index 1 is the comment group. Set turns on exactly one of
	/// them.
	/// </summary>
	[SerializeField] GameObject[]	m_goType;
	[SerializeField] UIInput		m_inputName;
	[SerializeField] UILabel		m_labelName;
	[SerializeField] UILabel		m_labelNameCount;

	[SerializeField] UIInput		m_inputComment;
	[SerializeField] UILabel		m_labelComment;
	[SerializeField] UILabel		m_labelCommentCount;

	[SerializeField] UIButton		m_btnClose;
	[SerializeField] UIButton		m_btnCancel;
	[SerializeField] UIButton		m_btnOk;
	#endregion	// INSPECTOR

	InputType	m_eType;

	void Awake()
	{
		NGUIExtensions.SetEventOnClick(m_btnClose, EventClose);
		NGUIExtensions.SetEventOnClick(m_btnCancel, EventClose);
		NGUIExtensions.SetEventOnClick(m_btnOk, EventOk);

		// Both inputs share one handler, and setChangeTextLength uses m_eType to decide which
		// counter to refresh.
		EventDelegate.Set(m_inputName.onChange, onChangeInput);
		EventDelegate.Set(m_inputComment.onChange, onChangeInput);
        GlobalUtils.SetUISound(this.gameObject);

        //AndroidCancel 
        NGUIExtensions.SoundCancel(m_btnClose);
	}

	public void Set(InputType _eType)
	{
		m_eType	= _eType;
		switch( _eType )
		{
			case InputType.Name:
				m_goType[0].SetActive(true);
				m_goType[1].SetActive(false);
				// Clears both the label and the input so that text from an earlier opening does
				// not carry over.
				m_labelName.text	= string.Empty;
				m_inputName.value	= string.Empty;
				break;

			case InputType.Comment:
				m_goType[0].SetActive(false);
				m_goType[1].SetActive(true);
				m_labelComment.text = string.Empty;
				m_inputComment.value = string.Empty;
				break;
		}

		// Refreshes the counter at once so that it reads zero before any typing.
		setChangeTextLength();
	}

	void onChangeInput()
	{
		setChangeTextLength();
	}

	void setChangeTextLength()
	{
		switch( m_eType )
		{
			case InputType.Name:
				// The count comes from the label's text, which is also what OK sends. For example,
				// 5 characters with a limit of 12 shows "5 / 12".
				m_labelNameCount.text	= SB.Str(m_labelName.text.Length, " / ", m_inputName.characterLimit);
				break;

			case InputType.Comment:
				m_labelCommentCount.text	= SB.Str(m_labelComment.text.Length, " / ", m_inputComment.characterLimit);
				break;
		}
	}

	void EventClose(GameObject _go)
	{
		ClosePopup();
	}

	void EventOk(GameObject _go)
	{
		switch( m_eType )
		{
			case InputType.Name:
				// Empty text leaves the popup open and sends nothing.
				if( string.IsNullOrEmpty(m_labelName.text) )
					return;
				TransparentLoading.Process(false,
					MonoSingleton<APIRequest>.Instance.coPlayerUpdateName(m_labelName.text));
				break;

			case InputType.Comment:
				if( string.IsNullOrEmpty(m_labelComment.text) )
					return;
				TransparentLoading.Process(false,
					MonoSingleton<APIRequest>.Instance.coPlayerUpdateComment(m_labelComment.text));
				break;
		}

		ClosePopup();
	}
}
