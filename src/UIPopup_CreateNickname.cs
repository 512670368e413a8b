/*
 * Nickname popup that starts with a random name built from two rows of the player name table. The
 * random button rerolls the name, and confirm strips emoji from the typed value and passes it to
 * the callback given in Set; the popup does not close itself here.
 */
using UnityEngine;

public class UIPopup_CreateNickname : UIPopup
{
    public UILabel  labelNameText;
    public UIInput  inputName;
    public UIButton btnRandom;
    public UIButton btnOk;
    System.Action<string> callback;

    #region Common Popup Functions
    void Awake()
    {
        EventDelegate.Add(btnRandom.onClick, new EventDelegate.Callback(OnClickRandom));
        EventDelegate.Add(btnOk.onClick, new EventDelegate.Callback(OnClickConfirm));

        GlobalUtils.SetUISound(gameObject);
    }

    public void Set(string str, System.Action<string> cb)
    {
        OnClickRandom();
        callback = cb;
    }
    #endregion

    void OnClickRandom()
    {
        SetName(GetRandomName());
    }

    void OnClickConfirm()
    {
        if (inputName.value.Length == 0)
        {
            return;
        }

        /// 이모지 섞인 이름은 안전을 위해 제거한다. 
        var name = GlobalUtils.RemoveEmoji(inputName.value);

        if (callback != null)
        {
            callback(name);
        }
    }

    void SetName(string value)
    {
        // Input and label are kept equal so the shown name matches the value that confirm reads.
        inputName.value = value;
        labelNameText.text = value;
    }

    string GetRandomName()
    {
        // Random.Range with ints excludes its upper bound, so each draw picks a row id from 1 to
        // nCount - 1; the first part and the second part come from separate draws.
        int nCount= Singleton<TableManager>.Instance.player_nameList.Data.Count;
        int r = Random.Range(1, nCount);
        player_nameRow row = Singleton<TableManager>.Instance.player_nameList.GetRow(r);
        string str = row.player_name_01;

        r = Random.Range(1, nCount);
        row = Singleton<TableManager>.Instance.player_nameList.GetRow(r);
        str = SB.Str(str, row.player_name_02);

        return str;
    }
}
