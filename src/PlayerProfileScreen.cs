/*
 * Shows a player profile screen, either for the local player or for another player whose id is
 * read during loading. Toggles switch between a Basic page and a Coin page. Loading decides the
 * mode, picks the Basic page and runs a refresh. The refresh releases earlier visuals, requests
 * the profile from the server, then draws the current page from m_cData. The Basic page fills
 * labels, a pooled character icon, an optional 3D model of the recommended unit and a recycled
 * list of top units, and Release undoes these before each redraw and on exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlayerProfileScreen : ScreenBase
{
	public enum FacilityType : byte
	{
		Fac_Count,
		MaxAp_Acc,
		Elixir_Create,
		Elixir_Save,
		Gold_Create,
		Gold_Save,
		Exp_Create,
		Fruite_Create,
		Ether_Create,
		Soul_Create
	}

	public enum MenuType : byte
	{
		Basic,
		Coin,
	}

	public enum ProfileType : byte
	{
		Me,
		Guest,
	}

	/// <summary>
	/// Toggle i selects MenuType i and m_goMenuContents[i], so both arrays share one order: 0 is
	/// Basic and 1 is Coin.
	/// </summary>
	[SerializeField]
	private UIToggle[] m_toggleMenu;
	[SerializeField]
	private GameObject[] m_goMenuContents;
	[SerializeField]
	private GameObject goMyPlayerInfo;
	[SerializeField]
	private GameObject goSubMenu;
	[SerializeField]
	private UILabel labelVipLevel;
	[SerializeField]
	private Transform m_trnCharIconRoot;
	/// <summary>
	/// Pooled character icon taken from UIPool in coBasicMenuInfo and handed back in Release.
	/// </summary>
	private GameObject m_goCharIcon;
	[SerializeField]
	private UILabel m_labelLv;
	[SerializeField]
	private UILabel m_labelName;
	[SerializeField]
	private UISlider m_sliderExp;
	[SerializeField]
	private UILabel m_labelExp;
	[SerializeField]
	private UILabel m_labelTitle;
	[SerializeField]
	private UILabel m_labelUserIdTitle;
	[SerializeField]
	private UILabel m_labelUserId;
	[SerializeField]
	private UILabel m_labelTotalPower;
	[SerializeField]
	private UILabel m_labelUnitCount;
	[SerializeField]
	private UILabel m_labelPvPRank;
	[SerializeField]
	private UILabel m_labelEquipCount;
	[SerializeField]
	private UILabel m_labelRecentLogin;
	[SerializeField]
	private UIRecycleScrollView m_scrollView_Unit;
	[SerializeField]
	private UIButton m_btnSetRecommendUnit;
	[SerializeField]
	private UIButton m_btnChangeName;
	[SerializeField]
	private UIButton m_btnChangeComment;
	[SerializeField]
	private UILabel m_labelComment;
	[SerializeField]
	private UIButton m_btnVip;
	[SerializeField]
	private UIButton m_btnCopyID;
	/// <summary>
	/// Value labels that setFacilityInfo fills by fixed slots 0 to 9, so this array needs at least
	/// ten entries.
	/// </summary>
	[SerializeField]
	private UILabel[] m_labelFacDesc01;
	[SerializeField]
	private UILabel[] m_labelFacDesc02;
	[SerializeField]
	private UIScrollView m_scrollView_Fac;
	[SerializeField]
	private UILabel m_labelElixirTotalCnt;
	[SerializeField]
	private UILabel m_labelElixirCreate;
	[SerializeField]
	private UILabel m_labelElixirCreateCnt;
	[SerializeField]
	private UILabel m_labelElixirGiveCnt;
	/// <summary>
	/// Slot 0 shows the current elixir value and the later slots show the entries of
	/// elixir_old_info; setElixirInfo resets the first eleven.
	/// </summary>
	[SerializeField]
	private UISlider[] m_sliderElixir;
	[SerializeField]
	private UILabel[] m_labelElixir;
	[SerializeField]
	private UILabel[] m_labelCoin;
	[SerializeField]
	private UISprite[] m_spriteCoin;
	[SerializeField]
	private UIButton m_btnBack;
	/// <summary>
	/// Background root that SetLayerArrangeForDetailCharView moves under the bottom UI root and
	/// Release moves back under this screen.
	/// </summary>
	public GameObject goBGRoot;
	private GameObject goCharUI3D;
	private UnionActor myChar3dActor;
	/// <summary>
	/// Profile being drawn; the guest overload of setData builds it with currency_info left null.
	/// </summary>
	private PlayerProfile m_cData;
	private MenuType m_eMenu;
	private ProfileType m_eType;
	/// <summary>
	/// Id read during loading: 0 means the local player's own profile, and any other value means a
	/// guest profile.
	/// </summary>
	private int profilePlayerID;

	/// <summary>
	/// Every toggle shares EventMenu, which finds the clicked toggle by comparing GameObjects, so
	/// the order of m_toggleMenu decides the menu index.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < m_toggleMenu.Length; i++)
		{
			m_toggleMenu[i].SetEventOnClick(EventMenu);
		}
		m_btnBack.SetEventOnClick(EventBack);
		m_btnSetRecommendUnit.SetEventOnClick(EventFavoriteChange);
		m_btnChangeName.SetEventOnClick(EventNameChange);
		m_btnChangeComment.SetEventOnClick(EventCommentChange);
		m_btnVip.SetEventOnClick(EventVip);
		m_btnCopyID.SetEventOnClick(EventCopyID);
		GlobalUtils.SetUISound(base.gameObject);
		m_btnBack.SoundCancel();
	}

	public override void OnEnter()
	{
	}

	public override void OnExit()
	{
		Release();
	}

	/// <summary>
	/// The id is parsed first because the toggle and panel choices below depend on it. SetMenu(0)
	/// runs before the refresh because coMenuChange draws whatever page m_eMenu names.
	/// </summary>
	public override IEnumerator OnLoading()
	{
		// Reset first, so the screen falls back to the local player if ParseProfileScreenString
		// leaves the value untouched.
		profilePlayerID = 0;
		MonoSingletonDontDestroyed<GD>.Instance.ParseProfileScreenString(ref profilePlayerID);
		for (int i = 0; i < m_toggleMenu.Length; i++)
		{
			m_toggleMenu[i].value = false;
		}
		m_toggleMenu[0].value = true;
		m_toggleMenu[1].SetActive(true);
		// A guest view hides the Coin toggle, because the Coin branch of coMenuChange dereferences
		// currency_info and the guest overload of setData leaves it null.
		if (profilePlayerID != 0)
		{
			m_toggleMenu[1].SetActive(false);
		}
		goMyPlayerInfo.SetActive(profilePlayerID == 0);
		goSubMenu.SetActive(profilePlayerID == 0);
		SetMenu(0);
		yield return coRefreshScreen();
	}

	public void setData(PlayerProfile _cData)
	{
		m_eType = ProfileType.Me;
		m_cData = _cData;
	}

	/// <summary>
	/// Copies the guest's facility, basic and elixir data into a fresh PlayerProfile and marks the
	/// view as Guest.
	/// </summary>
	public void setData(GuestPlayerProfile _cData)
	{
		m_eType = ProfileType.Guest;
		m_cData = new PlayerProfile();
		m_cData.currency_info = null;
		m_cData.facility_info = _cData.facility_info;
		m_cData.basic_info = _cData.basic_info;
		m_cData.elixir_info = _cData.elixir_info;
		m_cData.elixir_old_info = _cData.elixir_old_info;
	}

	public void RefreshScreen()
	{
		TransparentLoading.Process(false, coRefreshScreen());
	}

	/// <summary>
	/// Releases pooled and spawned visuals before fetching, so repeated refreshes do not stack
	/// icons or 3D models.
	/// </summary>
	private IEnumerator coRefreshScreen()
	{
		Release();
		Debug.Log(profilePlayerID);
		if (profilePlayerID == 0)
		{
			yield return MonoSingleton<APIRequest>.Instance.coPlayerGetProfile();
		}
		else
		{
			yield return MonoSingleton<APIRequest>.Instance.coPlayerGetGuestProfile(profilePlayerID);
		}
		// Stops without drawing when no profile has been set.
		if (m_cData == null)
		{
			yield break;
		}
		yield return coMenuChange();
	}

	/// <summary>
	/// Draws only the page named by m_eMenu; the Coin page reads currency_info, so it works only
	/// for the local player's profile.
	/// </summary>
	private IEnumerator coMenuChange()
	{
		switch (m_eMenu)
		{
		case MenuType.Basic:
			yield return coBasicMenuInfo();
			break;
		case MenuType.Coin:
			m_labelCoin[0].text = SB.Str(m_cData.currency_info.game_coin_1);
			// This amount comes from the local account's MyPageData, not from the fetched profile.
			m_labelCoin[1].text = SB.Str(MonoSingleton<AccountManager>.Instance.MyPageData.elixir);
			m_labelCoin[2].text = SB.Str(m_cData.currency_info.pf_coin_1);
			m_labelCoin[3].text = SB.Str(m_cData.currency_info.paid_pf_coin_1);
			m_labelCoin[4].text = SB.Str(m_cData.currency_info.colosseo_coin);
			m_labelCoin[5].text = SB.Str(m_cData.currency_info.dark_matter);
			// Each coin sprite loads its icon from a fixed item_icon row. The third and fourth
			// sprites use the same row, and the sixth uses Dark_MatterItemIndex.
			item_iconRow iconRow2 = Singleton<TableManager>.Instance.item_iconList.GetRow(2);
			yield return ItemIconManager.SetItemIconAsync(m_spriteCoin[0], iconRow2.id);
			iconRow2 = Singleton<TableManager>.Instance.item_iconList.GetRow(3);
			yield return ItemIconManager.SetItemIconAsync(m_spriteCoin[1], iconRow2.id);
			iconRow2 = Singleton<TableManager>.Instance.item_iconList.GetRow(226);
			yield return ItemIconManager.SetItemIconAsync(m_spriteCoin[2], iconRow2.id);
			iconRow2 = Singleton<TableManager>.Instance.item_iconList.GetRow(226);
			yield return ItemIconManager.SetItemIconAsync(m_spriteCoin[3], iconRow2.id);
			iconRow2 = Singleton<TableManager>.Instance.item_iconList.GetRow(4);
			yield return ItemIconManager.SetItemIconAsync(m_spriteCoin[4], iconRow2.id);
			iconRow2 = Singleton<TableManager>.Instance.item_iconList.GetRow(Singleton<TableManager>.Instance.Dark_MatterItemIndex);
			yield return ItemIconManager.SetItemIconAsync(m_spriteCoin[5], iconRow2.id);
			break;
		}
	}

	/// <summary>
	/// Name, level, VIP, power, counts, rank, last login and comment come from m_cData, while the
	/// experience text, the exp slider and the user id come from the local AccountManager.
	/// </summary>
	private IEnumerator coBasicMenuInfo()
	{
		m_labelName.text = m_cData.basic_info.name;
		m_labelLv.text = SB.Str(m_cData.basic_info.level);
		string strNextExp = string.Empty;
		int nNextExp = MonoSingleton<AccountManager>.Instance.getPlayerNextExp();
		// A next-level requirement of 0 is shown as MAX, so the label reads for example "5200/MAX"
		// instead of a number.
		if (nNextExp == 0)
		{
			strNextExp = "MAX";
		}
		else
		{
			strNextExp = SB.Str(nNextExp);
		}
		m_labelExp.text = SB.Str(MonoSingleton<AccountManager>.Instance.MyPageData.exp, "/", strNextExp);
		m_sliderExp.value = MonoSingleton<AccountManager>.Instance.getPlayerExpSliderValue();
		labelVipLevel.text = SB.Str("VIP ", m_cData.basic_info.vip);
		m_labelUserIdTitle.text = SB.Str(SystemString.Get("word_user_name"), ":");
		m_labelUserId.text = SB.Str(MonoSingleton<AccountManager>.Instance.LoginData.public_id);
		m_labelTotalPower.text = SB.Str(m_cData.basic_info.total_power);
		m_labelUnitCount.text = SB.Str(m_cData.basic_info.unit_count);
		m_labelEquipCount.text = SB.Str(m_cData.basic_info.equipment_count);
		string strCurRank = SB.FormatStr(SystemString.Get("text_rank"), m_cData.basic_info.pvp_rank.rank);
		string strBestRank = SB.FormatStr(SystemString.Get("text_rank"), m_cData.basic_info.pvp_rank.best_rank);
		m_labelPvPRank.text = SB.Str(strCurRank, "(", SystemString.Get("word_best"), strBestRank, ")");
		// DateTime.Parse reads last_play_time with the current culture and throws FormatException
		// on a string it cannot parse.
		DateTime lastDate = DateTime.Parse(m_cData.basic_info.last_play_time);
		DateTime curDate = MonoSingleton<GlobalGameDataProcess>.Instance.ServerTime;
		TimeSpan span = curDate - lastDate;
		// Sorts the time since last play into buckets. 40 minutes (Days 0, Hours 0) shows the
		// online message, 3 h 20 min shows "3 hours ago", 2 days 5 h shows "2 days ago", and 10
		// days or more shows the second day message with a fixed 10.
		if (span.Days == 0 && span.Hours < 1)
		{
			m_labelRecentLogin.text = SystemString.Get("msg_login_ing");
		}
		else if (span.Days < 1 && span.Hours >= 1)
		{
			m_labelRecentLogin.text = SB.FormatStr(SystemString.Get("msg_login_hour_ago"), span.Hours);
		}
		else if (span.Days < 10)
		{
			m_labelRecentLogin.text = SB.FormatStr(SystemString.Get("msg_login_day_ago01"), span.Days);
		}
		else
		{
			m_labelRecentLogin.text = SB.FormatStr(SystemString.Get("msg_login_day_ago02"), 10);
		}
		Debug.Log("현재 시간 : " + curDate.Year + "-" + curDate.Month + "-" + curDate.Day + "-" + curDate.Hour + ":" + curDate.Minute + ":" + curDate.Second);
		Debug.Log("마지막 로그인 : " + m_cData.basic_info.last_play_time + ", " + m_labelRecentLogin.text);
		m_labelComment.text = m_cData.basic_info.comment;
		// The icon is parented under m_trnCharIconRoot and returned to the pool in Release.
		m_goCharIcon = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject("UI/Prefab/Ico_CharaIcon", m_trnCharIconRoot);
		CharIcon scrIcon = m_goCharIcon.GetComponent<CharIcon>();
		// The local player's icon shows their captain unit, and a guest's icon shows the master
		// row of their recommended unit.
		switch (m_eType)
		{
		case ProfileType.Me:
			scrIcon.Set(MonoSingleton<CharacterDataProcess>.Instance.CaptainChar, null, null);
			break;
		case ProfileType.Guest:
		{
			master_unitRow mRow = Singleton<TableManager>.Instance.unitList.GetRow(m_cData.basic_info.recommend_unit_id);
			scrIcon.Set(mRow, null, false);
			break;
		}
		}
		// The 3D model loads only for a positive recommended unit id whose master row exists.
		// goCharUI3D is fetched before that row check and is returned in Release either way.
		if (m_cData.basic_info.recommend_unit_id > 0)
		{
			goCharUI3D = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Etc/CharUI3D_CHAR");
			master_unitRow mRow = Singleton<TableManager>.Instance.unitList.GetRow(m_cData.basic_info.recommend_unit_id);
			if (mRow != null)
			{
				yield return coLoadChar(mRow.id);
			}
		}
		// The list gets one cell per entry of top_units, and cbBestUnitUpdate fills each cell by
		// its index.
		m_scrollView_Unit.Init("UI/Prefab/Ico_CharaIcon", m_cData.basic_info.top_units.Length, cbBestUnitUpdate, true);
		m_scrollView_Unit.InitPosition(false);
	}

	/// <summary>
	/// Writes zero defaults into every label, then overwrites the slots of each facility type
	/// present. Types 1 to 4 and 8 to 11 map onto slots 0 to 9. Any other type is ignored, and its
	/// slots keep their defaults.
	/// </summary>
	private void setFacilityInfo()
	{
		UIPanel m_uiPanel = base.gameObject.GetComponent<UIPanel>();
		// Puts the facility scroll panel one depth above this screen's UIPanel so it draws on top.
		m_scrollView_Fac.panel.depth = m_uiPanel.depth + 1;
		for (int j = 0; j < m_labelFacDesc02.Length; j++)
		{
			m_labelFacDesc02[j].text = "-";
		}
		m_labelFacDesc01[0].text = SB.FormatStr(SystemString.Get("word_count"), 0);
		m_labelFacDesc01[1].text = SB.Str("+", 0);
		m_labelFacDesc01[2].text = SB.Str(0, "/min");
		m_labelFacDesc01[3].text = SB.FormatStr(SystemString.Get("word_count"), 0);
		m_labelFacDesc01[4].text = SB.Str(0, "/min");
		m_labelFacDesc01[5].text = SB.Str(0, SystemString.Get("word_gamecoin"));
		m_labelFacDesc01[6].text = SB.Str(0, "/min");
		m_labelFacDesc01[7].text = SB.Str(0, "/min");
		m_labelFacDesc01[8].text = SB.Str(0, "/min");
		m_labelFacDesc01[9].text = SB.Str(0, "/min");
		// If a type appears more than once, the last entry wins, since each match overwrites the
		// same slots.
		for (int i = 0; i < m_cData.facility_info.Length; i++)
		{
			switch (m_cData.facility_info[i].type)
			{
			case 1:
				m_labelFacDesc01[0].text = SB.FormatStr(SystemString.Get("word_count"), m_cData.facility_info[i].storage);
				break;
			case 2:
				m_labelFacDesc01[1].text = SB.Str("+", m_cData.facility_info[i].storage);
				break;
			case 3:
				m_labelFacDesc01[2].text = SB.Str(m_cData.facility_info[i].amount_per_minute, "/min");
				m_labelFacDesc01[3].text = SB.FormatStr(SystemString.Get("word_count"), m_cData.facility_info[i].storage);
				break;
			case 4:
				m_labelFacDesc01[4].text = SB.Str(m_cData.facility_info[i].amount_per_minute, "/min");
				m_labelFacDesc01[5].text = SB.Str(m_cData.facility_info[i].storage, SystemString.Get("word_gamecoin"));
				break;
			case 8:
				m_labelFacDesc01[6].text = SB.Str(m_cData.facility_info[i].amount_per_minute, "/min");
				break;
			case 9:
				m_labelFacDesc01[7].text = SB.Str(m_cData.facility_info[i].amount_per_minute, "/min");
				break;
			case 10:
				m_labelFacDesc01[8].text = SB.Str(m_cData.facility_info[i].amount_per_minute, "/min");
				break;
			case 11:
				m_labelFacDesc01[9].text = SB.Str(m_cData.facility_info[i].amount_per_minute, "/min");
				break;
			}
		}
	}

	/// <summary>
	/// Scales the current and older elixir values against their common maximum. For example, elixir
	/// 50 with elixir_old_info [100, 25] gives iMax 100 and sliders 0.5, 1.0 and 0.25.
	/// </summary>
	private void setElixirInfo()
	{
		m_labelElixirTotalCnt.text = SB.NumberStr(MonoSingleton<AccountManager>.Instance.MyPageData.elixir);
		m_labelElixirCreate.text = SB.NumberStr(m_cData.elixir_info.elixir_amount_per_minute, "/min");
		m_labelElixirCreateCnt.text = SB.NumberStr(m_cData.elixir_info.total_elixir);
		m_labelElixirGiveCnt.text = "-";
		// Needs at least eleven sliders and labels; the reset clears the slots that the shorter
		// history below does not reach.
		for (int j = 0; j < 11; j++)
		{
			m_sliderElixir[j].value = 0f;
			m_labelElixir[j].text = string.Empty;
		}
		int iMax = m_cData.elixir_info.elixir;
		for (int num = 0; num < m_cData.elixir_old_info.Length; num++)
		{
			if (iMax < m_cData.elixir_old_info[num])
			{
				iMax = m_cData.elixir_old_info[num];
			}
		}
		float fValue = (float)m_cData.elixir_info.elixir / (float)iMax;
		m_sliderElixir[0].value = fValue;
		m_labelElixir[0].text = SB.NumberStr(m_cData.elixir_info.elixir);
		for (int i = 0; i < m_cData.elixir_old_info.Length; i++)
		{
			// History entries beyond the slider array are skipped rather than indexed past its
			// end.
			if (i + 1 < m_sliderElixir.Length)
			{
				fValue = (float)m_cData.elixir_old_info[i] / (float)iMax;
				m_sliderElixir[i+1].value = fValue;
				m_labelElixir[i+1].text = SB.NumberStr(m_cData.elixir_old_info[i]);
			}
		}
	}

	/// <summary>
	/// Fills one recycled cell with the top unit at _nIndex, and leaves cells without a CharIcon
	/// untouched.
	/// </summary>
	private void cbBestUnitUpdate(GameObject _go, int _nIndex)
	{
		CharIcon scr = _go.GetComponent<CharIcon>();
		if (scr != null)
		{
			switch (m_eType)
			{
			case ProfileType.Me:
			{
				// For the local player, the owned unit is found by a linear search of CharList,
				// and the first unit with a matching unit_id is used. If none matches, the cell
				// keeps its previous content.
				int unit_id = m_cData.basic_info.top_units[_nIndex];
				using (Dictionary<long, UnitData>.Enumerator enumerator = MonoSingleton<CharacterDataProcess>.Instance.CharList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<long, UnitData> item = enumerator.Current;
						if (item.Value.Data.unit_id == unit_id)
						{
							scr.Set(item.Value, null, null);
							break;
						}
					}
				}
				break;
			}
			case ProfileType.Guest:
			{
				master_unitRow mRow = Singleton<TableManager>.Instance.unitList.GetRow(m_cData.basic_info.top_units[_nIndex]);
				scr.Set(mRow, null, false);
				break;
			}
			}
			scr.SetSize(0.63f);
		}
	}

	/// <summary>
	/// Undoes what coBasicMenuInfo and coLoadChar set up. It returns the icon to its pool, moves
	/// goBGRoot back under this screen, returns the 3D UI object, releases and destroys the actor,
	/// and tears down the unit list.
	/// </summary>
	private void Release()
	{
		if (m_goCharIcon != null)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return("UI/Prefab/Ico_CharaIcon", m_goCharIcon);
			m_goCharIcon = null;
		}
		goBGRoot.transform.parent = base.transform;
		if (goCharUI3D != null)
		{
			MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(goCharUI3D);
			goCharUI3D = null;
		}
		if (myChar3dActor != null)
		{
			myChar3dActor.Release();
			UnityEngine.Object.Destroy(myChar3dActor.gameObject);
		}
		if (m_scrollView_Unit != null)
		{
			m_scrollView_Unit.Destory();
		}
	}

	/// <summary>
	/// Gives the progress within the current level as (exp minus current threshold) / (next
	/// threshold minus current threshold). Thresholds 1000 and 1500 with 1200 exp give 200/500 =
	/// 0.4. At or above MaxPlayerLevel it returns 0. The level comes from the local account and exp
	/// from m_cData.
	/// </summary>
	private float getPlayerExp()
	{
		int prev_exp = 0;
		master_player_expRow gr = Singleton<TableManager>.Instance.player_expList.GetRow(MonoSingleton<AccountManager>.Instance.MyPageData.level);
		if (gr != null)
		{
			prev_exp = gr.threshold_exp;
		}
		if (Singleton<TableManager>.Instance.MaxPlayerLevel <= MonoSingleton<AccountManager>.Instance.MyPageData.level)
		{
			return 0f;
		}
		master_player_expRow nextGr = Singleton<TableManager>.Instance.player_expList.GetRow(MonoSingleton<AccountManager>.Instance.MyPageData.level + 1);
		int cur_exp = m_cData.basic_info.exp - prev_exp;
		int max_exp = nextGr.threshold_exp - prev_exp;
		return (float)cur_exp / (float)max_exp;
	}

	/// <summary>
	/// Switches to the page of the clicked toggle. Release runs before the redraw, so the previous
	/// page's pooled icon, 3D model and list are handed back first.
	/// </summary>
	private void EventMenu(GameObject go)
	{
		for (int i = 0; i < m_toggleMenu.Length; i++)
		{
			if (m_toggleMenu[i].gameObject == go)
			{
				SetMenu(i);
				Release();
				StartCoroutine(coMenuChange());
				break;
			}
		}
	}

	private void SetMenu(int index)
	{
		// The byte cast maps index 0 to Basic and 1 to Coin, and m_goMenuContents needs an entry
		// at that index.
		m_eMenu = (MenuType)(byte)index;
		for (int i = 0; i < m_goMenuContents.Length; i++)
		{
			m_goMenuContents[i].SetActive(false);
		}
		m_goMenuContents[index].SetActive(true);
	}

	private void EventBack(GameObject go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.backScreen(true);
	}

	/// <summary>
	/// Blocks input with the black screen while a new UnionActor replaces any earlier one. The
	/// block is lifted only after Initialize completes, the layers are arranged and the actor is
	/// placed.
	/// </summary>
	private IEnumerator coLoadChar(int unit_id)
	{
		UIBlackScreen.Instance.SetBlock(true);
		if (myChar3dActor != null)
		{
			myChar3dActor.Release();
			UnityEngine.Object.Destroy(myChar3dActor.gameObject);
		}
		GameObject charUI = new GameObject(SB.Str("Char3D:", unit_id));
		UnionActor actor = charUI.AddComponent<UnionActor>();
		yield return actor.Initialize(unit_id);
		actor.SetCharUIScreen(true);
		actor.VisibleLabel(false);
		myChar3dActor = actor;
		SetLayerArrangeForDetailCharView();
		actor.transform.localPosition = new Vector3(-1.4f, 0.17f, 0f);
		UIBlackScreen.Instance.SetBlock(false);
	}

	/// <summary>
	/// Puts the bottom camera and the background on the GUI_BOTTOM layer and reparents the
	/// background under the bottom UI root, where Release later takes it back. The camera object is
	/// then switched off and on again.
	/// </summary>
	private void SetLayerArrangeForDetailCharView()
	{
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetLayerRecursively("GUI_BOTTOM");
		goBGRoot.SetLayerRecursively("GUI_BOTTOM");
		MonoStaticUI<UIMainRoot>.Instance.SetChild(UIRootType.Bottom, goBGRoot);
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(false);
		MonoStaticUI<UIMainRoot>.Instance.UIBottomCamera.gameObject.SetActive(true);
	}

	private void EventFavoriteChange(GameObject _go)
	{
		// ShowPopup may return null, so Set is called only when a popup instance came back.
		UIPopup_ProfileFavoriteChange scr = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ProfileFavoriteChange>(PopupType.ProfileFavorite, true, false);
		if (scr != null)
		{
			scr.Set();
		}
	}

	private void EventNameChange(GameObject _go)
	{
		// Name and comment editing share one popup type, and the InputType passed to Set picks
		// which field is edited.
		UIPopup_ProfileTextChange scr = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ProfileTextChange>(PopupType.ProfileTextChange, true, false);
		if (scr != null)
		{
			scr.Set(UIPopup_ProfileTextChange.InputType.Name);
		}
	}

	private void EventCommentChange(GameObject _go)
	{
		UIPopup_ProfileTextChange scr = MonoSingletonDontDestroyed<UIPopupManager>.Instance.ShowPopup<UIPopup_ProfileTextChange>(PopupType.ProfileTextChange, true, false);
		if (scr != null)
		{
			scr.Set(UIPopup_ProfileTextChange.InputType.Comment);
		}
	}

	private void EventVip(GameObject _go)
	{
		MonoSingletonDontDestroyed<ScreenManager>.Instance.Set(ScreenState.Vip);
	}

	/// <summary>
	/// TextEditor reaches the system clipboard: OnFocus selects its text and Copy places the shown
	/// user id there.
	/// </summary>
	private void EventCopyID(GameObject _go)
	{
		TextEditor em = new TextEditor();
		em.text = m_labelUserId.text;
		em.OnFocus();
		em.Copy();
	}
}
