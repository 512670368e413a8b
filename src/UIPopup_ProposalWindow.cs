/*
 * One-button notice popup that shows a title and a message, then on OK passes the stored int to
 * the callback and closes.
 */
using UnityEngine;

public class UIPopup_ProposalWindow : UIPopup
{
	public UILabel labelText;
	public UILabel labelTitle;
    public UIButton btnOK;

	System.Action<int>		returnCB;
	int						returnValue;

	void Start ()
	{
        NGUIExtensions.SetEventOnClick(btnOK, EventOK);
        GlobalUtils.SetUISound(this.gameObject);
	}

	public void Set(string titlestr, string msgstr, int value, System.Action<int> cb)
	{
        labelTitle.text = titlestr;
		labelText.text  = msgstr;

        returnValue = value;
        returnCB    = cb;
	}

	void EventOK(GameObject go)
	{
        // There is no null check here, so Set must have supplied a callback before OK is pressed.
        returnCB.Invoke(returnValue);
		ClosePopup();
	}
}
