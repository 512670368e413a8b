/*
 * Video popup opened through Create. OnEnter sets isWaiting, and Close calls ClosePopup only while
 * it is set. The close button and outside callers therefore close the popup at most once per
 * opening.
 */
using UnityEngine;


public class UIPopup_VideoPlayer : UIPopup
{
	public	UIButton	CloseButton;
    private bool        isWaiting;

    public bool IsWaiting { get { return isWaiting; } }

    public static UIPopup_VideoPlayer Create()
    {
        return MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_VideoPlayer>(PopupType.VideoPlayer);
    }

	void Start() 
	{
		EventDelegate.Add(CloseButton.onClick, OnClickCloseButton);
	}
	
	void OnClickCloseButton() 
	{
		Close();
	}
	
	public override void OnEnter()
	{
        isWaiting = true;
	}

    public void Close()
	{
        if (isWaiting)
        {
            isWaiting = false;
            ClosePopup();
        }
    }
}
