/*
 * Shows one quest-area menu entry in a recycled scroll list, with an image for each menu kind, a
 * lock overlay while that content is locked, and a callback on selection. Set activates only the
 * image for its menu and looks up the lock time of the matching content type. The select button,
 * wired once in Awake, passes the stored menu back.
 */
using UnityEngine;
using System;

public class UIScr_QuestMenu : UIRecycleScrollItem
{
	public UIButton btnSelect;
	public GameObject[] goMenuImg;
	public GameObject goMenuLock;
	public UILabel labelMenuLock;
	//-------------------------------------------------------------
	//	Field
	//-------------------------------------------------------------
	Action<QuestAreaSelectScreen.Menu> callback;
	/// <summary>
	/// Menu kind from the last Set; its enum value doubles as the index into goMenuImg.
	/// </summary>
	QuestAreaSelectScreen.Menu Menu;
	//-------------------------------------------------------------
	//	Method	MonoBehaviour
	//-------------------------------------------------------------
	void Awake()
	{
		btnSelect.SetEventOnClick( EventSelect );
		GlobalUtils.SetUISound( this.gameObject );
	}
	
	public void ReleaseItem()
	{
	}

	public void Set( QuestAreaSelectScreen.Menu menu, Action<QuestAreaSelectScreen.Menu> cb )
	{
		Menu = menu;
		for( int i = 0; i < goMenuImg.Length; i++ )
		{
			goMenuImg[i].SetActive( false );
		}
		// The enum value must lie within goMenuImg, e.g. a menu with value 2 needs at least three
		// images.
		goMenuImg[(int)Menu].SetActive( true );

		// Tower, and any menu without a case, keep a lock time of 0 and so are never shown locked.
		int lockTime = 0;
		switch( Menu )
		{
			case QuestAreaSelectScreen.Menu.story:
				lockTime = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent( GD.ContentType.toStr( ContentType.main_quest ) );
				break;
			case QuestAreaSelectScreen.Menu.character:
				lockTime = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent( GD.ContentType.toStr( ContentType.unit_quest ) );
				break;
			case QuestAreaSelectScreen.Menu.limit:
				lockTime = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent( GD.ContentType.toStr( ContentType.limited_quest ) );
				break;
			case QuestAreaSelectScreen.Menu.event_quest:
				lockTime = MonoSingleton<ContentsDataProcess>.Instance.CheckLockContent( GD.ContentType.toStr( ContentType.event_quest ) );
				break;
			case QuestAreaSelectScreen.Menu.tower:
				break;
		}
		// A positive lock time shows the overlay with that time in the unlock message; otherwise
		// the overlay is hidden.
		if( lockTime > 0 )
		{
			goMenuLock.SetActive( true );
			labelMenuLock.text = SB.FormatStr( SystemString.Get( "label_menu_unlock_oneline" ), lockTime );
		}
		else
		{
			goMenuLock.SetActive( false );
		}
		callback = cb;
	}
	#region UIリソース解放
	public override void OnReleaseUIResources() {}
	#endregion // UIリソース解放

	//-------------------------------------------------------------
	//	Event
	//-------------------------------------------------------------
	private void EventSelect( GameObject go )
	{
		if( callback != null ) { callback( Menu ); }
	}
}
