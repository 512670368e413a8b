/*
 * Popup for linking the account with an SNS service. Set fills the title and two description
 * labels from SystemString. Each link button starts APIRequest.coDataLoginSNS under the loading
 * overlay with its own code, 1 or 2, and leaves the popup open.
 */
using UnityEngine;

public class UIPopup_ConnectionSnS : UIPopup
{
	// ラベル
	[ SerializeField ] UILabel m_labelTitle;								// タイトル
	[ SerializeField ] UILabel m_labelDesc01;							// 連携アカウント削除説明
	[ SerializeField ] UILabel m_labelDesc02;							// 連携アカウント削除説明

	// ボタン
	[ SerializeField ] UIButton m_btnClose;								// 閉じる
	[ SerializeField ] UIButton m_btnTwitter;								// twitter連携
	[ SerializeField ] UIButton m_btnFacebook;								// facebook連携

	// ====== メソッド ======
	void Awake()
	{
		// ボタンイベントの追加
		m_btnClose.SetEventOnClick( EventClose );
		m_btnTwitter.SetEventOnClick( EventTwitter );
		m_btnFacebook.SetEventOnClick( EventFacebook );

		GlobalUtils.SetUISound( gameObject );
		m_btnClose.SoundCancel();
	}

	/// <summary>
	/// The labels get their text only here, so this must be called once the popup is shown.
	/// </summary>
	public void Set(	)
	{
		// ラベル設定
		m_labelTitle.text = SystemString.Get( "word_sns_connection" );
		m_labelDesc01.text = SystemString.Get( "msg_sns_connection_desc" );
		m_labelDesc02.text = SystemString.Get( "msg_sns_connection_caution" );
	}


	// ====== イベント ======
	private void EventClose( GameObject _go )
	{
		ClosePopup();
	}
	
	// ツイッター連携
	private void EventTwitter( GameObject _go )
	{
		TransparentLoading.Process( true, APIRequest.Instance.coDataLoginSNS( 1 ) );
	}

	// Facebook連携
	private void EventFacebook( GameObject _go )
	{
		TransparentLoading.Process( true, APIRequest.Instance.coDataLoginSNS( 2 ) );
	}
}
