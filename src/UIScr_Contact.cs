/*
 * Drives a contact form: Awake wires click handlers and fills fixed month, day, hour and
 * contact-type option lists. Set must then be called to fill the user, device and time labels and
 * to build the server options from the cached account data. Each sprite click opens a shared
 * DropDownMenu popup. Its selection callback writes the picked text into labels and, for server
 * and type, records the chosen position. EventSend checks the email and content, rebuilds a
 * timestamp from the time labels and sends the inquiry through a loading wrapper. SendOK then
 * shows a completion message and hands this object to the close callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIScr_Contact : UIRecycleScrollItem
{
	/// <summary>
	/// Number of contact-type entries loaded in Awake, keyed label_contact_type_0 through
	/// label_contact_type_6; GetContentType maps these seven positions to category codes.
	/// </summary>
	private const int ContactTypeCount = 7;

	public UISprite spriteMonth;
	public UISprite spriteDay;
	public UISprite spriteHour;
	public UISprite spriteServer;
	public UISprite spriteType;


	public UILabel labelMonth;
	public UILabel labelDay;
	public UILabel labelHour;

	public UILabel labelServer;
	public UILabel labelType;

	public UILabel labelUserID;
	public UILabel labelDevice;
	public UILabel labelOS;
	public UILabel labelTimeMonth;
	public UILabel labelTimeDay;
	public UILabel labelTimeHour;

	public UILabel labelSelectedServer;
	public UILabel labelEmail;
	public UILabel labelContact;
	public UILabel labelContactContent;

	public UIButton btnContackSend;

	public UIInput inputEmail;
	public UIInput inputContent;

	/// <summary>
	/// Option lists shown by the drop-downs; the month, day, time and type lists are filled once in
	/// Awake, while serverList is rebuilt on each Set.
	/// </summary>
	List<string> monthList = new List<string>();
	List<string> dayList = new List<string>();
	List<string> timeList = new List<string>();
	List<string> serverList = new List<string>();
	List<string> contactTypeList = new List<string>();

	/// <summary>
	/// Sorted server ids parsed from the account's list; the id at selectedServerIndex is the one
	/// EventSend sends.
	/// </summary>
	List<int>serverIndex = new List<int>();

	/// <summary>
	/// The most recently opened drop-down popup, shared by every Event* opener and closed by the
	/// selection callbacks.
	/// </summary>
	DropDownMenu dropDownMenu;

	/// <summary>
	/// Category codes sent with an inquiry; GetContentType maps type positions 0 to 5 onto values 1
	/// to 6 and any other position onto etc.
	/// </summary>
	public enum CategoryType
	{
		data = 1,//data 不具合
		purchase = 2,

		bug	= 3,//bug
		bug1 = 4,// バグ報告
		proposal = 5,// 要望
		notice = 6,//お知らせ

		etc = 99,//その他
	};

	/// <summary>
	/// Positions into serverList/serverIndex and into contactTypeList; Set resets both to 0.
	/// </summary>
	int selectedServerIndex;
	int selectedContactType;

	System.Action<GameObject> callbackClose = null;

	void Awake()
	{
		spriteMonth.SetEventOnClick(EventMonth);
		spriteDay.SetEventOnClick(EventDay);
		spriteHour.SetEventOnClick(EventHour);

		spriteServer.SetEventOnClick(EventServer);
		spriteType.SetEventOnClick(EventContactType);

		// Produces the strings 1 to 12; the day and hour loops below give 1 to 31 and 1 to 24.
		for (int i = 1; i < 13; ++i) {
			monthList.Add (i.ToString ());
		}

		for (int i = 1; i < 32; ++i) {
			dayList.Add (i.ToString ());
		}

		for (int i = 1; i < 25; ++i) {
			timeList.Add (i.ToString ());
		}

		for (int i = 0; i < ContactTypeCount; ++i) {
			contactTypeList.Add (SystemString.Get ("label_contact_type_" + i));
		}

		btnContackSend.SetEventOnClick (EventSend);
	}

	public void ReleaseItem()
	{
	}

	/// <summary>
	/// Must run after Awake so that contactTypeList is already filled; cbClose is kept for SendOK.
	/// </summary>
	public void Set(GameObject parentObj, System.Action<GameObject> cbClose)
	{
		callbackClose = cbClose;

		labelUserID.text = MonoSingleton<AccountManager>.Instance.CachedUserData.public_id;
		labelDevice.text = SystemInfo.deviceModel;
		labelOS.text = SystemInfo.operatingSystem;

		// Uses the device clock while realServerTimeStamp is 0 and the server clock otherwise;
		// EventSend repeats the same choice.
		DateTime now = ( MonoSingleton<GlobalGameDataProcess>.Instance.realServerTimeStamp == 0 ) ? DateTime.Now : MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;

		// These time labels are what EventSend parses back into integers, so they must keep
		// holding numeric text.
		labelTimeHour.text  = SB.Str( now.Hour);
		labelTimeMonth.text = SB.Str( now.Month);
		labelTimeDay.text   = SB.Str( now.Day);


		if (MonoSingleton<AccountManager>.Instance.CachedUserData != null) {
			serverList.Clear ();
			// The server id list is comma separated; empty entries are skipped and int.Parse throws
			// on a non-numeric entry.
			string[] strArray = MonoSingleton<AccountManager>.Instance.CachedUserData.player_server_id_list.Split (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

			serverIndex.Clear ();

			for (int i = 0; i < strArray.Length; i++) {
				int tmpIndex = int.Parse (strArray [i]);
				serverIndex.Add(tmpIndex);
			}

			// Sorting puts servers in ascending id order, so ids 12,3,7 become 3,7,12 and the
			// drop-down lists them in that order.
			serverIndex.Sort (); // ソート

			for (int i = 0; i < serverIndex.Count; i++) {
				ServerListData serverData = null;
				// An id with no entry in GameSettingManager's serverList is left out of the
				// display list but stays in serverIndex.
				if (!MonoSingleton<GameSettingManager>.Instance.serverList.TryGetValue (serverIndex [i], out serverData))
					continue;

				serverList.Add (SB.FormatStr (SystemString.Get ("label_server_name"), new object[]{ serverData.id, serverData.name }));
			}	
		}

		selectedServerIndex = 0;
		selectedContactType = 0;

		// Reads position 0 directly, so at least one server name must have been built; the type
		// list has seven entries once Awake has run.
		labelServer.text = serverList [selectedServerIndex];
		labelType.text = contactTypeList [selectedContactType];

		// EventSend compares the content against this default prompt to detect content that was
		// never changed.
		labelContactContent.text = SystemString.Get ("msg_default_contact_content");

		inputEmail.value = string.Empty;
		inputContent.value = string.Empty;
	}

	public override void OnReleaseUIResources()
	{
	}

	void EventMonth(GameObject go)
	{
		dropDownMenu = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<DropDownMenu>(PopupType.DropDownMenu, true);
		if (dropDownMenu != null) {
			dropDownMenu.transform.position = go.transform.position;
			// Height is 30 per entry, capped at 600 once there are 20 or more entries; the 12
			// months give 360.
			dropDownMenu.Set (monthList, new Rect (80.0f, 29.0f, 100.0f, (monthList.Count >= 20) ? 600 : (monthList.Count * 30)), onSelectDropDown_Month, onCloseDropDown);
		}
	}

	void EventDay(GameObject go)
	{
		dropDownMenu = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<DropDownMenu>(PopupType.DropDownMenu, true);
		if (dropDownMenu != null) {
			dropDownMenu.transform.position = go.transform.position;
			// The 31 days reach the 20-entry cap, so the height is 600.
			dropDownMenu.Set (dayList, new Rect(80.0f, 29.0f, 100.0f, (dayList.Count >= 20)? 600: (dayList.Count * 32)), onSelectDropDown_Day, onCloseDropDown);
		}
	}

	void EventHour(GameObject go)
	{
		dropDownMenu = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<DropDownMenu>(PopupType.DropDownMenu, true);
		if (dropDownMenu != null) {
			dropDownMenu.transform.position = go.transform.position;
			dropDownMenu.Set (timeList, new Rect(80.0f, 29.0f, 100.0f, (timeList.Count >= 20)? 600: (timeList.Count * 32)), onSelectDropDown_Hour, onCloseDropDown);
		}
	}

	void EventServer(GameObject go)
	{
		dropDownMenu = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<DropDownMenu>(PopupType.DropDownMenu, true);
		if (dropDownMenu != null) {
			dropDownMenu.transform.position = go.transform.position;
			dropDownMenu.Set (serverList, new Rect(505.0f, 29.0f, 525.0f, (serverList.Count >= 20) ? 600 : (serverList.Count * 32)), onSelectDropDown_Server, onCloseDropDown);
		}
	}

	void EventContactType(GameObject go)
	{
		dropDownMenu = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<DropDownMenu>(PopupType.DropDownMenu, true);
		if (dropDownMenu != null) {
			dropDownMenu.transform.position = go.transform.position;
			// The seven contact types give 7 times 32 = 224.
			dropDownMenu.Set (contactTypeList, new Rect(505.0f, 29.0f, 525.0f, (contactTypeList.Count >= 20) ? 600 : (contactTypeList.Count * 32)), onSelectDropDown_Type, onCloseDropDown);
		}
	}

	void onCloseDropDown()
	{
	}

	void onSelectDropDown(int index)
	{
		Debug.Log ("Select:" + index);

		if (dropDownMenu != null) {		
			dropDownMenu.ClosePopup();
		}
	}
	
	
	/// <summary>
	/// Month, day and hour selections write the picked text into both the selector label and the
	/// time label; only the time label feeds EventSend.
	/// </summary>
	void onSelectDropDown_Month(int index)
	{
		Debug.Log ("Select:" + index);

		labelMonth.text = monthList[index];
		labelTimeMonth.text = monthList[index];

		if (dropDownMenu != null) {		
			dropDownMenu.ClosePopup();
		}
	}
	void onSelectDropDown_Day(int index)
	{
		Debug.Log ("Select:" + index);

		labelDay.text = dayList[index];
		labelTimeDay.text = dayList[index];

		if (dropDownMenu != null) {		
			dropDownMenu.ClosePopup();
		}
	}

	void onSelectDropDown_Hour(int index)
	{
		Debug.Log ("Select:" + index);

		labelHour.text = timeList[index];
		labelTimeHour.text = timeList[index];

		if (dropDownMenu != null) {		
			dropDownMenu.ClosePopup();
		}
	}

	/// <summary>
	/// The chosen position picks the displayed name here and, in EventSend, the id from
	/// serverIndex.
	/// </summary>
	void onSelectDropDown_Server(int index)
	{
		Debug.Log ("Select:" + index);

		selectedServerIndex = index;
		labelServer.text = serverList [selectedServerIndex];

		if (dropDownMenu != null) {		
			dropDownMenu.ClosePopup();
		}
	}

	void onSelectDropDown_Type(int index)
	{
		Debug.Log ("Select:" + index);

		selectedContactType = index;
		labelType.text = contactTypeList[selectedContactType];

		if (dropDownMenu != null) {		
			dropDownMenu.ClosePopup();
		}
	}

	/// <summary>
	/// Shows a message box and stops if the email text fails GlobalUtils.IsValidEmail or the
	/// content still equals the default prompt; otherwise it sends.
	/// </summary>
	void EventSend(GameObject go)
	{
		if (!GlobalUtils.IsValidEmail (labelEmail.text)) {
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox (SystemString.Get ("msg_error_email"));
			return;
		}
		if (labelContactContent.text.Length > 0 && labelContactContent.text == SystemString.Get ("msg_default_contact_content")) {
			MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox (SystemString.Get ("msg_default_contact_content"));
			return;
		}

		DateTime now = (MonoSingleton<GlobalGameDataProcess>.Instance.realServerTimeStamp == 0) ? DateTime.Now : MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
		// Convert.ToInt32 turns label text such as "9" into 9; with the year taken from now, these
		// build the hour-precision time that is sent as Unix time.
		int timeHour = System.Convert.ToInt32( labelTimeHour.text);
		int timeMonth = System.Convert.ToInt32( labelTimeMonth.text);
		int timeDay = System.Convert.ToInt32( labelTimeDay.text);

		// TransparentLoading.Process runs the coInquirySend coroutine, and SendOK is passed in for
		// when the request completes.
		TransparentLoading.Process(true,
			MonoSingleton<APIRequest>.Instance.coInquirySend (
				MonoSingleton<AccountManager>.Instance.CachedUserData.player_id,
				SystemInfo.deviceModel,
				SystemInfo.operatingSystem,
				GlobalUtils.DateTimeToUnixTime(new DateTime(now.Year, timeMonth, timeDay, timeHour, 0, 0, 0)),
				serverIndex[selectedServerIndex],
				"error_message",
				labelEmail.text,
				GetContentType(selectedContactType),
				labelContactContent.text,
				SendOK));
	}

	/// <summary>
	/// Maps a contact-type position to a category code: position 2 becomes 3, and position 6, the
	/// seventh type, falls to the default and becomes 99.
	/// </summary>
	int GetContentType(int index)
	{
		switch (index) {
		case 0:case 1:case 2:case 3:case 4:case 5:
			return index + 1;
		default:
			return (int)CategoryType.etc;
		}
	}

	/// <summary>
	/// Shows the completion message first, then passes this item's GameObject to the close callback
	/// given to Set, if there is one.
	/// </summary>
	void SendOK()
	{
		MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowMsgBox (SystemString.Get ("msg_contact_complete"));

		if (callbackClose != null) {
			callbackClose (gameObject);
		}
	}
}
