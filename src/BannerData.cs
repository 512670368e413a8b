using UnityEngine;

/// <summary>
/// Data for one banner entry.
/// </summary>
public class BannerData
{
    public int Num;
    public BannerPositionType Pos;
    public BannerActionType ActionType;
    public string Url;

    /// <summary>
    /// 배너 전용 텍스쳐
    /// </summary>
    public Texture2D Tex;
}
