/*
 * Drives the alchemy screen: a recycle scroll list of menus (Daily and Level always, DarkMatter
 * and Super only while their events are open) beside a set of detail panels. OnLoading starts the
 * illustration load and runs coRefreshScreen, which rebuilds the menu list, chooses the current
 * menu, fetches that menu's data from the server, computes badges and then calls setMenu. setMenu
 * records the menu as seen in local data, points the header help at it, shows its detail panel and
 * re-runs the badge check. m_eCurMenu and the two event IDs are shared by all of these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AlchemyScreen : ScreenBase
{
	[SerializeField]
	private UIRecycleScrollView m_scrollViewMenu;

	[SerializeField]
	private UILabel m_labelTalk;

	[SerializeField]
	private UIButton m_btnBack;
	
	private Coroutine m_RandTalk;

	[SerializeField]
	private List<UIContent> m_listMenuCont;

    [SerializeField]
    private UITexture m_textureillust;   

    private List<AlchemyMenu> m_listMenu = new List<AlchemyMenu>();   

    /// <summary>
    /// End means no selection yet; OnExit resets to it, so the next entry falls back to Daily
    /// unless a menu was sent in.
    /// </summary>
    private AlchemyMenu m_eCurMenu = AlchemyMenu.End;
	/// <summary>
	/// Indexed by casting an AlchemyMenu value to int, not by scroll position.
	/// </summary>
	private bool[] m_bIsBadge;
	/// <summary>
	/// Filled by ref from the open-date check and also appended to the local badge key, so each new
	/// event ID starts unseen.
	/// </summary>
	private int curDarkMatter_ID;	// 현재 이벤트가 진행중인지 파악
	private int curSuper_ID;	// 현재 이벤트가 진행중인지 파악

	private void Awake()
	{
		m_btnBack.SetEventOnClick(EventBack);
		GlobalUtils.SetUISound(gameObject);
		m_btnBack.SoundCancel();
	}

	public override IEnumerator OnLoading()
	{
        m_textureillust.gameObject.SetActive(true);

        // isActiveAndEnabled is false while a parent is inactive; the texture arrives later
        // through the callback, and the refresh does not wait for it.
        if(m_textureillust.isActiveAndEnabled)
        {
            MonoSingletonDontDestroyed<ResourceManager>.Instance.LoadAssetCallback<Texture>("CharaImage/ch036/ch036_img01.png", (Texture x) =>
            {
                {
                    m_textureillust.mainTexture = x;
                }
			});
        }

		yield return coRefreshScreen();
	}

	public override void OnEnter()
	{
		Debug.Log("OnEnter by Alchemy Screen.");
	}

	public override void OnExit()
	{
		Debug.Log("OnExit by Alchemy Screen.");
		m_eCurMenu = AlchemyMenu.End;
	}

	/// <summary>
	/// Must run before menus are re-added, or each refresh would append duplicates to m_listMenu.
	/// </summary>
	private void setRelease()
	{
		if(null != m_scrollViewMenu)
		{
			m_scrollViewMenu.Destory();
		}
		m_listMenu.Clear();
	}

    /// <summary>
    /// When given, each production is passed to RefreshGotFacilityItem before the current menu's
    /// data is requested.
    /// </summary>
    public void RefreshScreen(List<GotFacilityProductions> list = null)
    {
        TransparentLoading.Process(true, coRefreshScreen(list));
    }

	private IEnumerator coRefreshScreen(List<GotFacilityProductions> list = null)
	{
		setRelease();

		MonoStaticUI<UIStaticHeader>.Instance.SetHeaderRefresh(UIStaticHeader.HeaderType.darkmatter);
        
        // The sent menu is used once and then cleared, so later refreshes keep the player's
        // current selection.
        if(MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend != null)
        {
            m_eCurMenu = (AlchemyMenu)MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend;
            MonoSingletonDontDestroyed<ScreenManager>.Instance.objMenuSend = null;
		}
		var listCategory = new List<magic_stone_fund_categoryRow>(Singleton<TableManager>.Instance.magic_stone_fund_categoryList.Data.Values);

		for (var i = 0; i < listCategory.Count; i++)
		{
			Debug.Log(listCategory[i].id);
		}

		var curDate = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;

		var bIsDarkmatter = MonoSingleton<AlchemyDataProcess>.Instance.IsOpenDateCheck_Darkmatter(ref curDarkMatter_ID);
		var bIsSuper = MonoSingleton<AlchemyDataProcess>.Instance.IsOpenDateCheck_Super(ref curSuper_ID);

		// The fallbacks run before the list is built, so the selection is never a menu left out of
		// the list.
		if (m_eCurMenu == AlchemyMenu.End)
		{
            m_eCurMenu = AlchemyMenu.Daily;
		}

		if (!bIsDarkmatter && m_eCurMenu == AlchemyMenu.DarkMatter)
		{
			m_eCurMenu = AlchemyMenu.Daily;
		}

		if (!bIsSuper && m_eCurMenu == AlchemyMenu.Super)
		{
			m_eCurMenu = AlchemyMenu.Daily;
		}

        // Daily and Level are always added first; m_listMenu order decides what each scroll row
        // shows.
        m_listMenu.Add(AlchemyMenu.Daily);
        m_listMenu.Add(AlchemyMenu.Level);

		if (bIsDarkmatter)
		{
			m_listMenu.Add(AlchemyMenu.DarkMatter);
		}

		if (bIsSuper)
		{
			m_listMenu.Add(AlchemyMenu.Super);
		}
        
		if (null != list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				MonoSingleton<MyPageDataProcess>.Instance.RefreshGotFacilityItem(list[i]);
			}
		}

		// Only the selected menu's top data is requested here.
		switch ( m_eCurMenu)
		{
		case AlchemyMenu.Super:
			if (bIsSuper)
				yield return MonoSingleton<APIRequest>.Instance.coMagicStoneFundAlchemyTop();
			break;
		case AlchemyMenu.DarkMatter:
			if (bIsDarkmatter)
				yield return MonoSingleton<APIRequest>.Instance.coMagicStoneFunddarkMatterTop();
			break;
		case AlchemyMenu.Daily:
			yield return MonoSingleton<APIRequest>.Instance.coMagicStoneFundMiningCampTop();
			break;
		case AlchemyMenu.Level:
			yield return MonoSingleton<APIRequest>.Instance.coMagicStoneFundLevelBonusTop();
			break;
		default:
			break;
		}
		// Badges must be ready before Init, because Init calls cbMenuUpdate, which reads
		// m_bIsBadge.
		yield return coBadgeCheck(bIsDarkmatter, bIsSuper);

		m_scrollViewMenu.Init("UI/Prefab/Scr_AlchemyMenu", m_listMenu.Count, cbMenuUpdate, true);
		m_scrollViewMenu.InitPosition(false);

		// 저장된 인덱스 번호로 출력
		setMenu((int)m_eCurMenu);

		yield return null;
	}

	private IEnumerator coBadgeCheck(bool _bIsDarkmatter, bool _bIsSuper)
	{
		m_bIsBadge = new bool[4];
		for (int i = 0; i < m_bIsBadge.Length; ++i)
			m_bIsBadge[i] = false;

		Home_Badge.Data badgeData = null;
		yield return MonoStaticUI<UIStaticHeader>.Instance.coUpdateBadgeData((Home_Badge.Data x) =>
		{
			badgeData = x;
		});

		// With no badge data, every badge stays false.
		if (badgeData == null)
			yield break;
		
		var strDarkMatter = GlobalUtils.GetLocalData(SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_badge_alchemy_darkmatter_", curDarkMatter_ID));
		// A badge shows when the server flag is set or the value stored under this user and event
		// ID is empty; setMenu writes that value, which clears the local half.
		bool darkmatterBadge = badgeData.darkMatterBadge | strDarkMatter.Length == 0;
		m_bIsBadge[(int)AlchemyMenu.DarkMatter] = darkmatterBadge;

		var strSuper = GlobalUtils.GetLocalData(SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_badge_alchemy_super_", curSuper_ID));
		bool superBadge = badgeData.alchemyBadge | strSuper.Length == 0;
		m_bIsBadge[(int)AlchemyMenu.Super] = superBadge;

		var strFactory = GlobalUtils.GetLocalData(SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_badge_alchemy_factory_", 1));
		bool superFactory = badgeData.magicStoneFundMinigBadge | strFactory.Length == 0;
		m_bIsBadge[(int)AlchemyMenu.Daily] = superFactory;

		var strFund = GlobalUtils.GetLocalData(SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_badge_lvfund_", 1));
		// Level has no server flag, so only its local key counts.
		bool superFund = strFund.Length == 0;
		m_bIsBadge[(int)AlchemyMenu.Level] = superFund;
	}

    private void cbMenuUpdate(GameObject _go, int _nIndex)
    {
        var script = _go.GetComponent<UIScr_AlchemyMenu>();

        if(script != null)
        {
            // Badge lookup goes through the menu value: with Daily, Level and Super open, row 2 is
            // Super and reads m_bIsBadge[(int)Super].
            script.Set(m_listMenu[_nIndex], m_bIsBadge[(int)m_listMenu[_nIndex]], cbSelectMenu);
            script.setSelect(m_eCurMenu);
        }
    }

    private void setMenu(int _nIndex)
    {
        // _nIndex is an AlchemyMenu value cast to int, not a scroll row.
        m_eCurMenu = (AlchemyMenu)_nIndex;
		switch (m_eCurMenu)
        {
		case AlchemyMenu.DarkMatter:
			GlobalUtils.SetLocalData(SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_badge_alchemy_darkmatter_", curDarkMatter_ID), curDarkMatter_ID.ToString());
			MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(
				GD.ContentType.toStr(ContentType.darkmatter), string.Empty);
			break;
		case AlchemyMenu.Super:
			GlobalUtils.SetLocalData(SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_badge_alchemy_super_", curSuper_ID), curSuper_ID.ToString());
			MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(
				GD.ContentType.toStr(ContentType.alchemy), string.Empty);
			break;
		case AlchemyMenu.Level:
			GlobalUtils.SetLocalData(SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_badge_lvfund_", 1), "1");
			MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(
				GD.ContentType.toStr(ContentType.fund), string.Empty);
			break;
		case AlchemyMenu.Daily:
			GlobalUtils.SetLocalData(SB.Str(MonoSingleton<AccountManager>.Instance.UserID, "_badge_alchemy_factory_", 1), "1");
			MonoStaticUI<UIStaticHeader>.Instance.HelpArticle = MonoSingleton<ContentsDataProcess>.Instance.GetHelpPostId(
				GD.ContentType.toStr(ContentType.mining), string.Empty);
			break;
		default:
			break;
        }

		// 메뉴상세 출력
		for(int i = 0; i < m_listMenuCont.Count; ++i)
		{
			if (null == m_listMenuCont[i])
			{
				continue;
			}
			
			// Matched against the menu value, so m_listMenuCont must be ordered the same way as
			// the AlchemyMenu values.
			if (_nIndex == i)
			{
				m_listMenuCont[i].setEnable(null);
			}
			else
			{
				m_listMenuCont[i].setDisable();
			}			
		}

		// Re-checks badges after the local keys above are written, so the chosen menu's local
		// badge part clears.
		TransparentLoading.Process(true, RefreshBadge());
	}

	private IEnumerator RefreshBadge()
	{
		// Open flags are derived from the IDs: an ID of 0 counts as closed.
		yield return coBadgeCheck(curDarkMatter_ID != 0, curSuper_ID != 0);
		// Redraws the rows so each one picks up the new selection and badges through cbMenuUpdate.
		m_scrollViewMenu.RefreshItems();
	}

    private void cbSelectMenu(AlchemyMenu _eMenu)
    {
        // Tapping the current menu again does nothing, so no keys are rewritten and no reload is
        // started.
        if (m_eCurMenu == _eMenu)
        {
            return;
        }
        
        setMenu((int)_eMenu);
    }

	private void EventHelper(GameObject _go)
	{
	}

    private void EventBack(GameObject _go)
    {
        MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(true);
    }
}
