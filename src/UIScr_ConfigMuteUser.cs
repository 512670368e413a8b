using UnityEngine;

/// <summary>
/// 환경설정 유저차단 유저정보를 표시하기 위한 UI아이템
/// </summary>
public class UIScr_ConfigMuteUser : MonoBehaviour
{
    public UILabel NameLabel;           // 이름
    public UILabel LevelLabel;          // 레벨
    public UILabel UnionNameLabel;      // 연합이름
    public UILabel UnionRankLabel;      // 연합때 랭킹
    public UIButton ReleaseButton;      // 차단해제버튼

    [System.NonSerialized]
    public int Index;                   // 배열에서 0부터 인덱스번호
    [System.NonSerialized]
    public UIPopup_Config ConfigPopup;  // 팝업에 대한 참조

    private void Start()
    {
        // The handler is added in Start, so the button has no action until this object's first
        // frame.
        EventDelegate.Add(ReleaseButton.onClick, OnClickReleaseButton);
    }

    private void OnClickReleaseButton()
    {
        if (ConfigPopup != null)
        {
            ConfigPopup.OnClickReleaseButton(Index);
        }
    }
}
