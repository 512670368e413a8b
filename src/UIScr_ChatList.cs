/*
 * Shows one chat line in a recycled list as a text talk, a stamp, a replay notice or an empty row.
 * Set first returns any pooled character and stamp icons, then switches the panels by TalkType. It
 * fills the title from the chat room row and the sender, and takes fresh icons from UIPool as each
 * type needs. Tapping a character icon opens the chat user info popup with the stored tell
 * callback, and the replay button sends the replay id to the replay callback. Set must run before
 * either click, since both read what it stores.
 */
using UnityEngine;
using System;

public class UIScr_ChatList : UIRecycleScrollItem
{
    public UILabel labelChatText;
    public GameObject goTalk;
    public GameObject goStamp;
    public GameObject goReplay;
    public GameObject goCommon;
    
    public UILabel labelTitle;
    public Transform tsmCharIcon;
    /// <summary>
    /// The icon components and their pooled objects belong to this row. OnReleaseUIResources hands
    /// them back and nulls the fields, so a second release does nothing.
    /// </summary>
    private CharIcon charIcon;
    private GameObject goCharIcon;

    public Transform tsmStampIcon;
    private StampIcon stampIcon;
    private GameObject goStampIcon;

    public UISprite bgTalk;
    public UISprite bgReplayTalk;

    public UIButton btnReplay;

    /// <summary>
    /// cbTell is passed on to the user info popup; cbReplay receives the replay id.
    /// </summary>
    private Action<int, string> cbTell;
    private Action<int> cbReplay;

    /// <summary>
    /// Kept for its replay_id when the replay button is pressed.
    /// </summary>
    private UIPopup_ChatTop.ChatTalkData Data;

    void Awake()
    {
        NGUIExtensions.SetEventOnClick(btnReplay, EventReplay);
        GlobalUtils.SetUISound(gameObject);
    }

    public void ReleaseItem()
    {

    }

    public override void OnReleaseUIResources()
    {
        if (goCharIcon != null)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", goCharIcon);
            goCharIcon = null;
            charIcon = null;
        }

        if (goStampIcon != null)
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/StampIcon", goStampIcon);
            goStampIcon = null;
            stampIcon = null;
        }
    }

    public void Set(UIPopup_ChatTop.ChatTalkData data, Action<int, string> cb, Action<int> replayCB = null)
    {
        // Releasing first keeps a reused row from holding two sets of pooled icons.
        OnReleaseUIResources();
        Data = data;
        goTalk.SetActive(data.TalkType == UIPopup_ChatTop.TalkType.talk);
        goStamp.SetActive(data.TalkType == UIPopup_ChatTop.TalkType.stamp);
        goReplay.SetActive(data.TalkType == UIPopup_ChatTop.TalkType.replay);
        // The shared header is hidden only for empty rows.
        goCommon.SetActive(data.TalkType != UIPopup_ChatTop.TalkType.empty);

        switch (data.TalkType)
        {
            case UIPopup_ChatTop.TalkType.talk:
                labelChatText.text = data.Message;

                master_chat_roomRow roomT = Singleton<TableManager>.Instance.chat_roomList.GetRow(data.Data.room_id);
                // A missing room row shows "NotFound:" followed by the id instead of a name.
                string strRoomT = roomT == null ? "NotFound:" + data.Data.room_id : roomT.name;
                labelTitle.text = SB.FormatStr(SystemString.Get("label_chat_title"), data.Data.name, strRoomT, data.Data.modified);

                // A new character icon is taken from the pool on each Set; Set releases the
                // previous one first.
                goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsmCharIcon);
                charIcon = goCharIcon.GetComponent<CharIcon>();
                master_unitRow unitT = Singleton<TableManager>.Instance.unitList.GetRow(data.Data.unit_id);
                if (unitT != null)
                {
                    charIcon.Set(unitT, onSelectPlayer);
                    charIcon.SetPlayerId(data.Data.player_id);
                }

                // The bubble follows the printed text size plus padding: text printed at 200 by 30
                // gives a 250 by 52 bubble. The text is assigned above so that the printed size
                // reflects this message.
                bgTalk.width = (int)labelChatText.printedSize.x + 50;
                bgTalk.height = (int)labelChatText.printedSize.y + 22;
                break;
            case UIPopup_ChatTop.TalkType.empty:                
                break;
            case UIPopup_ChatTop.TalkType.stamp:
                {
                    labelChatText.text = data.Message;

                    master_chat_roomRow roomS = Singleton<TableManager>.Instance.chat_roomList.GetRow(data.Data.room_id);
                    string strRoomS = roomS == null ? "NotFound:" + data.Data.room_id : roomS.name;
                    labelTitle.text = SB.FormatStr(SystemString.Get("label_chat_title"), data.Data.name, strRoomS, data.Data.modified);

                    goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsmCharIcon);
                    charIcon = goCharIcon.GetComponent<CharIcon>();
                    master_unitRow unitS = Singleton<TableManager>.Instance.unitList.GetRow(data.Data.unit_id);
                    if (unitS != null)
                    {
                        charIcon.Set(unitS, onSelectPlayer);
                        charIcon.SetPlayerId(data.Data.player_id);
                    }

                    goStampIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/StampIcon", tsmStampIcon);
                    stampIcon = goStampIcon.GetComponent<StampIcon>();
                    // Stamp rows also show the sender's icon; the stamp icon is filled only when
                    // the stamp id has a row.
                    master_stampRow stamp = Singleton<TableManager>.Instance.stampList.GetRow(data.stamp_id);
                    if (stamp != null)
                    {
                        stampIcon.Set(stamp, null);
                    }
                }   
                break;
            case UIPopup_ChatTop.TalkType.replay:
                {
                    labelChatText.text = SystemString.Get("msg_chat_replay");

                    master_chat_roomRow roomR = Singleton<TableManager>.Instance.chat_roomList.GetRow(data.Data.room_id);
                    string strRoomR = roomR == null ? "NotFound:" + data.Data.room_id : roomR.name;
                    labelTitle.text = SB.FormatStr(SystemString.Get("label_chat_title"), data.Data.name, strRoomR, data.Data.modified);

                    goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", tsmCharIcon);
                    charIcon = goCharIcon.GetComponent<CharIcon>();
                    master_unitRow unitR = Singleton<TableManager>.Instance.unitList.GetRow(data.Data.unit_id);
                    if (unitR != null)
                    {
                        charIcon.Set(unitR, onSelectPlayer);
                        charIcon.SetPlayerId(data.Data.player_id);
                    }

                    // The replay bubble gets wider padding. The button sits 30 units past the
                    // right end of the printed text and keeps its own y.
                    bgReplayTalk.width = (int)labelChatText.printedSize.x + 100;
                    bgReplayTalk.height = (int)labelChatText.printedSize.y + 22;
                    btnReplay.transform.localPosition = new Vector3(
                        labelChatText.transform.localPosition.x + (int)labelChatText.printedSize.x + 30.0f,
                        btnReplay.transform.localPosition.y);

                    // cbReplay is set only in this branch; rows of other types keep the value it
                    // last held.
                    cbReplay = replayCB;

                }
                break;
        }
        // cbTell is stored after the switch, so it is in place before any icon tap.
        cbTell = cb;
    }

    /// <summary>
    /// Called by the character icon with the sender's id and unit id; the popup also receives
    /// cbTell.
    /// </summary>
    void onSelectPlayer(int id, int unit_id)
    {        
        UIPopup_ChatUserInfo p = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ChatUserInfo>(PopupType.ChatUserInfo);
        if (p != null)
        {
            p.Set(id, unit_id, cbTell);
        }
    }

    void EventReplay(GameObject go)
    {
        if (cbReplay != null)
        {
            // Records ChatTop on ScreenManager before the callback runs, and only when a replay
            // callback exists.
            MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = PopupType.ChatTop;
            cbReplay(Data.replay_id);
        }
    }
}
