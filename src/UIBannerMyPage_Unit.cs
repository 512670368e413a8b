/*
 * One banner cell: keeps its table row for click handling, shows the close date and loads the
 * banner image asynchronously.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class UIBannerMyPage_Unit : MonoBehaviour
{
    public UITexture texture;
    public UILabel label;

    private mypage_bannerRow m_data;

    public mypage_bannerRow data
    {
        get
        {
            return m_data;
        }
    }

    public IEnumerator Set(mypage_bannerRow row, DateTime date)
    {
        texture.fixedAspect = true;

        m_data = row;

        // A close date in year 2030 shows no text; other dates show month/day and a 12-hour time.
        label.text = (date.Year != 2030) ? SB.Str(string.Format("{0:MM/dd hh:mm:ss}", date)) : string.Empty;

        // The caller yields on this load, so the cell is only added once its texture is assigned.
        yield return MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetAsync<Texture>(m_data.img, (Texture x) =>
        {
            texture.mainTexture = x;
        });
    }
}
