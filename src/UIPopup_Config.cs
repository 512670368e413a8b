/*
 * Runs the settings popup: volume sliders with plus and minus buttons, groups of toggles stored
 * under string keys, and a list of muted players. Awake wires every control and makes each
 * ToggleData group act as a single choice. OnEnter loads toggle indices from PlayerPrefs, slider
 * values from AccountManager, and the mute list from the player/getConfigData request into a
 * recycled scroll view. Volume changes go to AccountManager at once, while toggle choices are
 * saved to PlayerPrefs only by the close button.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIPopup_Config : UIPopup
{
	/// <summary>
	/// The toggles of one setting; the index of the toggle that is on is the stored value.
	/// </summary>
	[System.Serializable]
	private class ToggleData
	{
		// key
		public string Key;
		// value
		public UIToggle[] ValueToggles;
	}

	[SerializeField] private UIButton closeButton = null;
	[SerializeField] private GameObject[] tabObjects = null;											// タブのリスト
	[SerializeField] private ToggleData[] toggleDatas = null;

	[SerializeField] private UISlider bgmVolumeSlider = null;
	[SerializeField] private UISlider seVolumeSlider = null;
	[SerializeField] private UISlider voiceVolumeSlider = null;

	[SerializeField] private UIRecycleScrollView muteScrollView = null;
	[SerializeField] private UIPanel muteScrollPanel = null;

	[SerializeField] private UIButton[] bgmVolumeBtn = null;
	[SerializeField] private UIButton[] seVolumeBtn = null;
	[SerializeField] private UIButton[] voiceVolumeBtn = null;

	/// <summary>
	/// Filled by the getConfigData response. Scroll row indices index into it, so it must shrink
	/// together with muteScrollView.
	/// </summary>
	private List< PlayerGetConfigData.Data.Mute > muteList;

	private void Awake()
	{
		// ----- コールバック処理登録 -----
		EventDelegate.Add( closeButton.onClick, OnClickCloseButton );
		EventDelegate.Add( bgmVolumeSlider.onChange, OnChangeBGMSlider );
		EventDelegate.Add( seVolumeSlider.onChange, OnChangeSESlider );
		EventDelegate.Add( voiceVolumeSlider.onChange, OnChangeVoiceSlider );
		EventDelegate.Add( bgmVolumeBtn[ 0 ].onClick, OnPlusBGMBtn );
		EventDelegate.Add( bgmVolumeBtn[ 1 ].onClick, OnMinusBGMBtn );
		EventDelegate.Add( seVolumeBtn[ 0 ].onClick, OnPlusSEBtn );
		EventDelegate.Add( seVolumeBtn[ 1 ].onClick, OnMinusSEBtn );
		EventDelegate.Add( voiceVolumeBtn[ 0 ].onClick, OnPlusVoiceBtn );
		EventDelegate.Add( voiceVolumeBtn[ 1 ].onClick, OnMinusVoiceBtn );

		foreach( var data in toggleDatas )
		{
			for( int i = 0; i < data.ValueToggles.Length; i++ )
			{
				UIToggle toggle = data.ValueToggles[ i ];
				// Group 0 leaves NGUI grouping off; OnClickToggle turns the other toggles of the
				// same ToggleData off instead.
				toggle.group = 0;
				EventDelegate.Add( toggle.onChange, () => OnClickToggle( toggle, data ) );
			}
		}

		//----- タブ非アクティブ処理 -----
		foreach( var tabObject in tabObjects )
		{
			// Each tab is enabled once before being disabled, so the components under every tab
			// get their Awake call even though all tabs start hidden.
			tabObject.SetActive( true );
		}
		foreach( var tabObject in tabObjects )
		{
			tabObject.SetActive( false );
		}

		GlobalUtils.SetUISound( gameObject );
		closeButton.SoundCancel();
	}

	public override void OnEnter()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so on a first run the first toggle of
		// each group is selected.
		SetToggleValue( "Auto", PlayerPrefs.GetInt( "Battle_Toggle_Auto" ) );
		SetToggleValue( "Fast", PlayerPrefs.GetInt( "Battle_Toggle_Fast" ) );

		bgmVolumeSlider.value = AccountManager.Instance.fBGM_Volume;
		seVolumeSlider.value = AccountManager.Instance.fEff_Volume;
		voiceVolumeSlider.value = AccountManager.Instance.fTalk_Volume;

		TransparentLoading.Process( false,
			APIRequest.Instance.RequestAsync< PlayerGetConfigData >( "player/getConfigData", null,
			( list ) =>
			{
				muteList = list.data.mute;
				muteScrollView.Init( "UI/Prefab/Scr_ConfigMuteUser", muteList.Count, OnMuteScrollViewItemUpdate, true );
				muteScrollView.InitPosition( false );
			}, false ) );
		// The mute list panel is drawn one step above the popup's own panel.
		muteScrollPanel.depth = GetComponent< UIPanel >().depth + 1;
	}

	public override void OnExit()
	{
		muteScrollView.Destory();
	}

	// ======= メソッド ========

	private void OnChangeBGMSlider()
	{
		AccountManager.Instance.setBGM_Volume( bgmVolumeSlider.value );
	}

	private void OnChangeSESlider()
	{
		AccountManager.Instance.setEff_Volume( seVolumeSlider.value );
	}

	private void OnChangeVoiceSlider()
	{
		AccountManager.Instance.setTalk_Volume( voiceVolumeSlider.value );
	}

	private void OnPlusBGMBtn()
	{
		// The plus and minus buttons step by 0.1 and clamp to the 0 to 1 range; for example, 0.95
		// + 0.1 gives 1.0 and 0.05 - 0.1 gives 0.0.
		float newValue = bgmVolumeSlider.value + 0.1f;
		if( newValue >= 1.0f ) { newValue = 1.0f; }
		bgmVolumeSlider.value = newValue;
		AccountManager.Instance.setBGM_Volume( bgmVolumeSlider.value );
	}

	private void OnMinusBGMBtn()
	{
		float newValue = bgmVolumeSlider.value - 0.1f;
		if( newValue <= 0.0f ) { newValue = 0.0f; }
		bgmVolumeSlider.value = newValue;
		AccountManager.Instance.setBGM_Volume( bgmVolumeSlider.value );
	}

	private void OnPlusSEBtn()
	{
		float newValue = seVolumeSlider.value + 0.1f;
		if( newValue >= 1.0f ) { newValue = 1.0f; }
		seVolumeSlider.value = newValue;
		AccountManager.Instance.setEff_Volume( seVolumeSlider.value );
	}

	private void OnMinusSEBtn()
	{
		float newValue = seVolumeSlider.value - 0.1f;
		if( newValue <= 0.0f ) { newValue = 0.0f; }
		seVolumeSlider.value = newValue;
		AccountManager.Instance.setEff_Volume( seVolumeSlider.value );
	}

	private void OnPlusVoiceBtn()
	{
		float newValue = voiceVolumeSlider.value + 0.1f;
		if( newValue >= 1.0f ) { newValue = 1.0f; }
		voiceVolumeSlider.value = newValue;
		AccountManager.Instance.setTalk_Volume( voiceVolumeSlider.value );
	}

	private void OnMinusVoiceBtn()
	{
		float newValue = voiceVolumeSlider.value - 0.1f;
		if( newValue <= 0.0f ) { newValue = 0.0f; }
		voiceVolumeSlider.value = newValue;
		AccountManager.Instance.setTalk_Volume( voiceVolumeSlider.value );
	}

	/// <summary>
	/// Called by the scroll view for each row. The row is given its index and a reference to this
	/// popup, along with the name and level of that mute entry.
	/// </summary>
	private void OnMuteScrollViewItemUpdate( GameObject gameObject, int index )
	{
		UIScr_ConfigMuteUser scr_configMuteUser = gameObject.GetComponent< UIScr_ConfigMuteUser >();
		if( scr_configMuteUser != null )
		{
			PlayerGetConfigData.Data.Mute muteData = muteList[ index ];
			scr_configMuteUser.Index = index;
			scr_configMuteUser.ConfigPopup = this;
			scr_configMuteUser.NameLabel.text = muteData.name;
			scr_configMuteUser.LevelLabel.text = muteData.level.ToString();
		}
	}

	public void OnClickReleaseButton( int index )
	{
		// The id is read before RemoveAt, so the request targets the removed entry. Rows after it
		// move down one index, and the scroll view is resized to match.
		TransparentLoading.Process( false,
			APIRequest.Instance.RequestAsync< PlayerDropMute >( "player/dropMute",
			new object[]{ "target_player_id", muteList[ index ].id }, null, false ) );
		muteList.RemoveAt( index );
		muteScrollView.Resize( muteList.Count );
	}

	private void OnClickCloseButton()
	{
		// Stores the index of the toggle that is on; a group with none on is saved as 0.
		PlayerPrefs.SetInt( "Battle_Toggle_Auto", GetToggleValue( "Auto" ) );
		PlayerPrefs.SetInt( "Battle_Toggle_Fast", GetToggleValue( "Fast" ) );
		PlayerPrefs.Save();
		ClosePopup();
	}

	private void OnClickToggle( UIToggle sender, ToggleData toggleData )
	{
		// Only a toggle turning on clears the others, so turning off the one selected toggle
		// leaves the group with none on.
		if( sender.value )
		{
			for( int i = 0; i < toggleData.ValueToggles.Length; i++ )
			{
				if( toggleData.ValueToggles[ i ] != sender )
				{
					toggleData.ValueToggles[ i ].Set( false );
				}
			}
		}
	}

	private void SetToggleValue( string key, int value )
	{
		var toggleData = GetToggleData( key );
		if( toggleData != null )
		{
			for( int i = 0; i < toggleData.ValueToggles.Length; i++ )
			{
				// Only the toggle at index value is turned on; a value outside the group turns
				// every toggle off.
				toggleData.ValueToggles[ i ].Set( i == value );
			}
		}
	}

	private int GetToggleValue( string key )
	{
		var toggleData = GetToggleData( key );
		if( toggleData != null )
		{
			for( int i = 0; i < toggleData.ValueToggles.Length; i++ )
			{
				if( toggleData.ValueToggles[ i ].value )
				{
					return i;
				}
			}
		}
		return 0;
	}

	private ToggleData GetToggleData( string key )
	{
		// Linear search that returns the first group whose Key matches, or null; callers then set
		// nothing or read a value of 0.
		for( int i = 0; i < toggleDatas.Length; i++ )
		{
			if( toggleDatas[ i ].Key == key )
			{
				return toggleDatas[ i ];
			}
		}
		return null;
	}
}
