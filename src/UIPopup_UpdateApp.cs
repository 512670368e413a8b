/*
 * Update prompt whose title, two message lines and button captions are read from SystemString in
 * Awake. Both the cancel and update buttons only close the popup, and Set has nothing to prepare.
 */
using UnityEngine;

public class UIPopup_UpdateApp : UIPopup
{
	public UILabel		labelTitle;
	public UILabel		labelContent1;
	public UILabel		labelContent2;
	public UILabel		labelBtnCancel;
	public UILabel		labelBtnUpdate;
	
	public UIButton		btnCancel;
	public UIButton		btnUpdate;
	
	private void Awake()
	{
		labelTitle.text		= SystemString.Get("title_update");		
		labelContent1.text	= SystemString.Get("msg_update_content_01");
		labelContent2.text	= SystemString.Get("msg_update_content_02");
		labelBtnCancel.text	= SystemString.Get("word_cancel");
		labelBtnUpdate.text	= SystemString.Get("btn_goto_store");

		btnCancel.SetEventOnClick(EventCancel);
		btnUpdate.SetEventOnClick(EventUpdate);
	}

	public void Set() 
	{
	}

	private void EventCancel(GameObject go)
	{
		ClosePopup(false);
	}

	private void EventUpdate(GameObject go)
	{
		ClosePopup(false);
	}
}
