/*
 * Holds gacha results by gacha id and a list of gacha entries, and answers whether a free pull is
 * ready or an auction badge applies. Results are replaced per id, while each list setData call
 * appends entries.
 */
using System.Collections.Generic;

public class GachaDataProcess : MonoSingleton<GachaDataProcess>
{
    public GachaDataProcess() { }  // 기본 생성자

    List<GachaData> m_listData = new List<GachaData>();
    Dictionary<int, GachaResult> m_dicResult = new Dictionary<int, GachaResult>();

    public void setData(int _nGachaID, GachaResult _cData)
    {
        // A null result is ignored, and an existing id is overwritten.
        if (_cData == null)
            return;

        if (!m_dicResult.ContainsKey(_nGachaID))
            m_dicResult.Add(_nGachaID, _cData);
        else
            m_dicResult[_nGachaID] = _cData;
    }

    public GachaResult getData(int _nGachaID)
    {
        if (!m_dicResult.ContainsKey(_nGachaID))
            return null;

        return m_dicResult[_nGachaID];
    }

    public void setData(List<GachaData> _listData)
    {
        if (_listData == null)
            return;

        // Appends without clearing, so repeated calls accumulate entries.
        m_listData.AddRange(_listData);
    }

    public bool IsFreeCheck(GachaData _cData)
    {
        // 무료일수 체크
        if (_cData.free_num == 0)
            return false;

        // 마지막 사용시간 체크
        if (string.IsNullOrEmpty(_cData.free_cool_time))
            return true;

        // A non-empty free_cool_time must parse as a date, as DateTime.Parse throws otherwise. The
        // pull is free when that time is not after the server time, so equal times count as free.
        System.DateTime _nLastUseTime = System.DateTime.Parse(_cData.free_cool_time);
        if (_nLastUseTime > GlobalGameDataProcess.Instance.ServerTime)
            return false;

        return true;
    }

    // 가챠 상점 버튼에 배지 표시 가능한지.
    public bool IsBadgeCheck()
    {
        // Returns true as soon as any non-null entry has a free pull ready.
        for (int i = 0; i < m_listData.Count; ++i)
        {
            if (m_listData[i] == null)
                continue;

            if (IsFreeCheck(m_listData[i]))
                return true;
        }

        return false;
    }

    //------------------------------------------------------
    public int IsAuctionOpenCheck()
    {
        // Only the first auction_gacha entry decides. It returns 3 when nothing is stored locally
        // under "<UserID>_badge_auction_gacha_<id>" and 1 when a value is. It returns 0 when no
        // such entry exists.
        for (int i = 0; i < m_listData.Count; ++i)
        {
            if (m_listData[i] == null)
                continue;

            if (m_listData[i].gacha_type != "auction_gacha")
                continue;

            string sKey = SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_badge_auction_gacha_", m_listData[i].id);

            string sBadge = GlobalUtils.GetLocalData(sKey);
            if (sBadge.Length == 0)
                return 3;
            else
                return 1;
        }

        return 0;
    }
}
