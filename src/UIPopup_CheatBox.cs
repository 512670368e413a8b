/*
 * Debug popup that sends level, unit, present and facility changes through APIRequest and gives
 * items and equipment through the data process singletons. Each button reads its input field as
 * space-separated integers, performs or starts the change, and closes the popup. The master
 * refresh button is the exception: it reloads the tables and leaves the popup open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPopup_CheatBox : UIPopup
{
	// ====== 定数 ======

	// ====== インスペクタ設定 ======
	public UIButton btnClose;
	public UIInput playerLv_InputText;
	public UIInput getItem_InputText;
	public UIInput getEquip_InputText;
	public UIInput getUnit_InputText;
	public UIInput getPresent_InputText;
	public UIInput getFacility_InputText;
	
	public UIButton btnPlayerLvUP;
	public UIButton btnGetItem;
	public UIButton btnEquipment;
	public UIButton btnUnit;
	public UIButton btnPresent;
	public UIButton btnFacility;
	public UIButton btnRefreshMaster;

	void Start ()
	{
		// ボタンイベントの登録
		btnClose.SetEventOnClick( EventClose );
		btnPlayerLvUP.SetEventOnClick( EventPlayerLvUP );
		btnGetItem.SetEventOnClick( EventGetItem );
		btnEquipment.SetEventOnClick( EventEquipment );
		btnUnit.SetEventOnClick( EventUnit );
		btnPresent.SetEventOnClick( EventPresent );
		btnFacility.SetEventOnClick( EventFacility );
		btnRefreshMaster.SetEventOnClick( EventRefreshMaster );

		GlobalUtils.SetUISound( gameObject );
		btnClose.SoundCancel();
	}
	
	//PopupCloseボタンを押した時のイベント
	private void EventClose( GameObject go )
	{
		ClosePopup();
	}

	private void EventPlayerLvUP( GameObject go )
	{
		// Convert.ToInt32 throws FormatException for non-numeric text, and every handler here
		// parses its input without a check.
		TransparentLoading.Process( true, APIRequest.Instance.coDebugUpdatePlayerLevel( Convert.ToInt32( playerLv_InputText.value ) ));
		ClosePopup();
	}

	private void EventGetItem( GameObject go )
	{
		string text = getItem_InputText.value;
		// Expects two numbers separated by a single space; for example, "100 5" passes 100 and
		// then 5. Fewer parts throw IndexOutOfRangeException.
		string[] split = text.Split( ' ' );
		ItemDataProcess.Instance.Cheat_GetItem( Convert.ToInt32( split[0] ), Convert.ToInt32( split[1] ) );
		ClosePopup();
	}

	private void EventEquipment( GameObject go )
	{
		EquipmentDataProcess.Instance.Cheat_GetItem( Convert.ToInt32( getEquip_InputText.value ) );
		ClosePopup();
	}

	private void EventUnit( GameObject go )
	{
		TransparentLoading.Process( true, APIRequest.Instance.coDebugUnitGrant( Convert.ToInt32( getUnit_InputText.value ) ));
		ClosePopup();
	}

	private void EventFacility( GameObject go )
	{
		string text = getFacility_InputText.value;
		string[] split = text.Split( ' ' );
		// Expects a position and a value separated by a space. The position is checked with
		// AllowFacilityPos, and a message box names it when the check refuses it.
		if( !MyPageDataProcess.Instance.AllowFacilityPos( Convert.ToInt32( split[ 0 ] ) ) )
		{
			MonoSingletonDontDestroyed< UIPopupManager >.Instance.ShowMsgBox( SB.Str( "Not allow this positon. already fixed.:", Convert.ToInt32( split[ 0 ] ) ) );
		}
		TransparentLoading.Process( true, APIRequest.Instance.coDebugUpdatePlayerFacility(
			Convert.ToInt32( split[ 0 ] ),
			Convert.ToInt32( split[ 1 ] ), // 相対的
			1
		));
		ClosePopup();
	}

	private void EventPresent( GameObject go )
	{
		string text = getPresent_InputText.value;
		string[] split = text.Split( ' ' );
		// Expects three numbers; the first two typed values are passed in swapped order, so "1 2
		// 3" sends 2, 1, 3.
		TransparentLoading.Process( true, APIRequest.Instance.coDebugPresentGrant( 
			Convert.ToInt32( split[ 1 ] ),
			Convert.ToInt32( split[ 0 ] ),
			Convert.ToInt32( split[ 2 ] )
		));
		ClosePopup();
	}
	IEnumerator coTableLoad(){
		yield return Singleton< TableManager >.Instance.Initialize();
	}
	private void EventRefreshMaster( GameObject go ){
		// Reruns TableManager.Initialize under the loading overlay; this handler does not close
		// the popup.
		TransparentLoading.Process( true, coTableLoad() );
	}

	private void OnGUI()
	{
	}

}
