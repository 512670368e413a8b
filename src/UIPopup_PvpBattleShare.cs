/*
 * Shows the rewards from a Player_UseItem result, either as one pooled item icon with its item
 * name or as a recycle scroll list, and reports back through a callback when dismissed. Set must
 * run before the popup is closed, because EventClose calls the callback that Set stores.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_PvpBattleShare : UIPopup
{
	public UIRecycleScrollView scrollview;
	
	public GameObject goGetSingle;
	public GameObject goGetMultiple;
	public Transform tsmGetItem;
	public UIButton btnOK;
	public UIButton btnClose;
	
	public UILabel labelItemName;

	private GameObject goItemIcon;
	private ItemIcon itemIcon;

	private List<UseItem> rewardList;
	
	System.Action<int> callback;

	void Awake() {
		NGUIExtensions.SetEventOnClick(btnOK, EventClose);
		NGUIExtensions.SetEventOnClick(btnClose, EventClose);
		GlobalUtils.SetUISound(gameObject);
		NGUIExtensions.SoundCancel (btnClose);
	}

	public override void OnExit()
	{
		Release();
	}

	public void Set(Player_UseItem list, System.Action<int> cb)
	{
		rewardList = list.data;
		// Exactly one reward uses the single layout; zero or several rewards use the scroll list.
		if(rewardList.Count == 1)
		{
			goGetSingle.SetActive(true);
			goGetMultiple.SetActive(false);
			// The icon is borrowed from the UIPool and goes back through Release, which OnExit
			// calls.
			goItemIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_ItemIcon", tsmGetItem);
			itemIcon = goItemIcon.GetComponent<ItemIcon>();
			itemIcon.SetReward(rewardList[0].item_id, rewardList[0].item_count);
			master_itemRow item = Singleton<TableManager>.Instance.itemList.GetRow(rewardList[0].item_id);
			if(item != null)
			{
				labelItemName.text = item.name;
			}
		}
		else
		{
			goGetSingle.SetActive(false);
			goGetMultiple.SetActive(true);
			scrollview.Init("UI/Prefab/Ico_ItemIcon", list.data.Count, EventListUpdate);
			scrollview.InitPosition();

			UIPanel panel = transform.GetComponent<UIPanel>();
			
			UIPanel scrollPanel = scrollview.GetComponent<UIPanel>();
			// Keeps the list one depth step above the popup panel.
			scrollPanel.depth = panel.depth + 1;
		}
		callback = cb;
	}

	private void EventListUpdate(GameObject go, int index) {
		ItemIcon icon = go.GetComponent<ItemIcon>();
		if(icon != null) {
			icon.SetReward(rewardList[index].item_id, rewardList[index].item_count);
		}
	}

	public void Release()
	{
		if(goItemIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_ItemIcon", goItemIcon);
		}
		goItemIcon = null;
		itemIcon = null;
	}
		
	void EventClose(GameObject go)
	{
		// Both OK and close report 0.
		if(callback != null)
			callback(0);
		ClosePopup();
	}
}
