/*
 * Shows one quest area map chosen by flag. RefreshScreen releases the previous area, loads the
 * area prefab, hangs a pooled point button on each numbered anchor for the current chapter's main
 * quests, marks points whose quests are in progress, and then places mission banners by area.
 * Release returns the banners, buttons and area root; it runs at the start of every refresh and on
 * exit. Point clicks go through onAreaPoint to whatever handler SetAreaPointCallback stored last.
 * LoadAreaBG separately loads an asset-bundle background into areaBGRoot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class QuestAreaScreen : ScreenBase 
{
	/// <summary>
	/// Anchors are found by this prefix plus a one-based index, so quest row 0 goes under
	/// "AreaPoint1".
	/// </summary>
	const string questButtonPrefix = "AreaPoint";

	public UILabel	QuestName;
	public GameObject goBottomRight;

	GameObject areaRoot;
	/// <summary>
	/// goButton and areaPoint run parallel to the chapter's quest rows; a slot stays null when its
	/// row has no anchor.
	/// </summary>
	GameObject[] goButton;
	AreaPoint[] areaPoint;

	GameObject areaBGRoot;
	/// <summary>
	/// The prefab's "BG" child, moved out under the parent screen's parent while the area is shown
	/// and moved back in Release.
	/// </summary>
	GameObject area2DBGRoot;

	Action<PlayerQuest> callback;
	QuestAreaSelectScreen		parentScreen;

	/// <summary>
	/// Reused for two lookups in RefreshScreen and cleared before each fill.
	/// </summary>
	List<PlayerQuest> progressQuest = new List<PlayerQuest>();

	/// <summary>
	/// Banner 01 comes from the UnitMissionBanner01 pool, while 02 and 03 both come from
	/// UnitMissionBanner02, so each must be returned under the key it was taken with.
	/// </summary>
	GameObject goMissionBanner01 = null;
	GameObject goMissionBanner02 = null;
	GameObject goMissionBanner03 = null;

	UIMissionBanner uiMissionBanner01 = null;
	UIMissionBanner uiMissionBanner02 = null;
	UIMissionBanner uiMissionBanner03 = null;

	void Awake()
    {
	}

	public override void OnEnter() 
	{
    }

    public override void OnExit() 
	{
		Release();
	}

	/// <summary>
	/// areaBGRoot is set only when the load callback runs, so callers must yield on this coroutine
	/// before using it.
	/// </summary>
	public IEnumerator LoadAreaBG(int flag)
	{
		yield return StartCoroutine(MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromAssetBundleAsync("WorldMap/quest_map_area_" + flag + ".prefab", (GameObject obj) =>
			{
				areaBGRoot = obj;
				GlobalUtils.InitGameObject(areaBGRoot);
			}));
	}

	public void RefreshScreen(int flag)
	{
		// Returns the previous area's pooled objects before the fields that point at them are
		// overwritten.
		Release();

		areaRoot = MonoSingletonDontDestroyed<InstanceManager>.Instance.GetFromResources("UI/Prefab/Quest_Area_" + flag);
		areaRoot.transform.parent = gameObject.transform;

		parentScreen = (QuestAreaSelectScreen)MonoSingletonDontDestroyed<ScreenManager>.Instance.Get(ScreenState.QuestAreaSelect);

		area2DBGRoot = areaRoot.FindByNameRecursively("BG");

		if( area2DBGRoot != null )
		{
			// With the background out of areaRoot, SetArea3dRoot can hide the area prefab while
			// the background stays visible; it starts inactive until SetAreaRoot(true).
			area2DBGRoot.transform.parent = parentScreen.transform.parent;
            GlobalUtils.InitGameObject(area2DBGRoot);
			area2DBGRoot.SetActive(false);
		}

		GlobalUtils.InitGameObject(areaRoot);

		List<master_questRow> listMainQuestRow = null;

		// The chapter comes from QuestDataProcess, not from flag; flag only picks the prefab and
		// the banner layout.
		if( Singleton<TableManager>.Instance.mainQuestDictionary.TryGetValue( MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex, out listMainQuestRow) )
		{
			goButton = new GameObject[listMainQuestRow.Count];
			areaPoint = new AreaPoint[listMainQuestRow.Count];

			for( int i=0 ; i<listMainQuestRow.Count ; ++i )
			{
				GameObject point = areaRoot.FindByName(questButtonPrefix + (i+1) );
				if( point != null )
				{
					goButton[i] = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/QuestAreaPoint", point.transform );
					areaPoint[i] = goButton[i].GetComponent<AreaPoint>();
					areaPoint[i].Set( listMainQuestRow[i], onAreaPoint );
				}
			}
		}

		progressQuest.Clear();
		MonoSingleton<QuestDataProcess>.Instance.GetProgressMainQuestList(MonoSingleton<QuestDataProcess>.Instance.CurChapterIndex, ref progressQuest);
		
		// Every in-progress quest is matched against every point by quest id; a null slot, left
		// by a row with no matching point, is skipped.
		for( int j=0 ; j<progressQuest.Count ; ++j )
		{
			for( int k=0 ; k<areaPoint.Length ; ++k )
			{
				if( areaPoint[k] != null && areaPoint[k].OriginData.id == progressQuest[j].quest_id )
				{
					areaPoint[k].SetProgressData(progressQuest[j]);
					
					// A quest cleared at least once stays playing with no symbol; an uncleared one
					// also shows the playing symbol, the arrow and the selection.
					if( progressQuest[j].clear_count > 0 )
					{
						areaPoint[k].SetState( AreaPoint.State.playing );
						areaPoint[k].EnableSymbol(false);
					}
					else
					{
						areaPoint[k].SetState( AreaPoint.State.playing );
						areaPoint[k].EnableSymbol(true);
						areaPoint[k].SetSymbol(AreaPoint.State.playing);
						areaPoint[k].EnableArrow(true);
						areaPoint[k].EnableSelect(true);
					}
				}
			}
		}



		bool isCompletedMission1 = false;
		bool isCompletedMission2 = false;
		
		bool enableMission1 = false;
		bool enableMission2 = false;

		// Areas 1 to 3 read the two mission quests from chapters 1 and 3. Cleared means completed;
		// present but uncleared means enabled.
		if (flag >= 1 && flag <= 3)
		{
			progressQuest.Clear();
			MonoSingleton<QuestDataProcess>.Instance.GetProgressMainQuestList(1, ref progressQuest);
			MonoSingleton<QuestDataProcess>.Instance.GetProgressMainQuestList(3, ref progressQuest);

			for( int i=0 ; i<progressQuest.Count ; ++i )
			{
				if( progressQuest[i].quest_id == MonoSingleton<QuestDataProcess>.Instance.Mission01_ID ) 
				{ 
					if(progressQuest[i].clear_count > 0)
						isCompletedMission1 = true;
					else
						enableMission1 = true;
				}
				else if( progressQuest[i].quest_id == MonoSingleton<QuestDataProcess>.Instance.Mission02_ID ) 
				{
					if(progressQuest[i].clear_count > 0)
						isCompletedMission2 = true;
					else
						enableMission2 = true;
				}
			}
		}

		// destroy mission banner
		if( goMissionBanner01 != null )
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/UnitMissionBanner01", goMissionBanner01, false );
			goMissionBanner01 = null;
		}
		else if( goMissionBanner03 )
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/UnitMissionBanner02", goMissionBanner03, false );
			goMissionBanner03 = null;
		}

		if( goMissionBanner02 != null )
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/UnitMissionBanner02", goMissionBanner02, false );
			goMissionBanner02 = null;
		}

		// create mission banner
		if( flag == 1 ) // area1
		{
			if(isCompletedMission1 == false)
			{
				goMissionBanner01 = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/UnitMissionBanner01", areaPoint[7].transform.parent );
				goMissionBanner01.transform.localPosition = new Vector3(0, (enableMission1 ? 138 : 56), 0);
				uiMissionBanner01 = goMissionBanner01.GetComponent<UIMissionBanner>();
				uiMissionBanner01.Set( (int)PostCode.Mission );
			}

			if(isCompletedMission2 == false)
			{
				goMissionBanner03 = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/UnitMissionBanner02", goBottomRight.transform );
				goMissionBanner03.transform.localPosition = new Vector3(-200, 70, 0);
				uiMissionBanner03 = goMissionBanner03.GetComponent<UIMissionBanner>();
				uiMissionBanner03.Set( (int)PostCode.Mission );
			}
		}
		else if( flag == 2 ) // area2
		{
			if(isCompletedMission2 == false)
			{
				goMissionBanner03 = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/UnitMissionBanner02", goBottomRight.transform );
				goMissionBanner03.transform.localPosition = new Vector3(-200, 70, 0);
				uiMissionBanner03 = goMissionBanner03.GetComponent<UIMissionBanner>();
				uiMissionBanner03.Set( (int)PostCode.Mission );
			}
		}
		else if( flag == 3 ) // area3
		{
			if(isCompletedMission2 == false)
			{
				// In area 3, the banner is placed on the tenth point's anchor (index 9), using the
				// same 138 or 56 height rule driven by mission 2.
				goMissionBanner02 = MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/UnitMissionBanner02", areaPoint[9].transform.parent );
				goMissionBanner02.transform.localPosition = new Vector3(0, (enableMission2 ? 138 : 56), 0);
				uiMissionBanner02 = goMissionBanner02.GetComponent<UIMissionBanner>();
				uiMissionBanner02.Set( (int)PostCode.Mission );
			}
		}
	}

	/// <summary>
	/// Banners and buttons go back to UIPool, and the area root goes back to InstanceManager last.
	/// </summary>
	void Release()
	{
		// mission banner
		if( goMissionBanner03 != null )
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/UnitMissionBanner02", goMissionBanner03, false );
			goMissionBanner03 = null;
		}

		if( goMissionBanner01 != null )
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/UnitMissionBanner01", goMissionBanner01, false );
			goMissionBanner01 = null;
		}
		
		if( goMissionBanner02 != null )
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/UnitMissionBanner02", goMissionBanner02, false );
			goMissionBanner02 = null;
		}

		
		if( goButton != null )
		{
			for( int i=0 ; i<goButton.Length ; ++i )
			{
				MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/QuestAreaPoint", goButton[i], false );
				goButton[i] = null;
				areaPoint[i] = null;
			}
		}

		if( area2DBGRoot != null )
		{
			// The background is put back inside areaRoot before the root is returned, so it goes
			// back with its prefab instance.
			area2DBGRoot.transform.parent = areaRoot.transform;
			area2DBGRoot = null;
		}

		MonoSingletonDontDestroyed<InstanceManager>.Instance.Return(areaRoot);
		areaRoot = null;
	}

	public void SetAreaPointCallback( Action<PlayerQuest> cb )
	{
		callback = cb;
	}

	/// <summary>
	/// Handed to every AreaPoint; the callback is read at click time, so it may be set before or
	/// after a refresh.
	/// </summary>
	void onAreaPoint(PlayerQuest quest )
	{
		if( null != callback )
			callback(quest);
	}
	
	/// <summary>
	/// Toggles only the detached background; it does nothing before the first refresh or after
	/// Release.
	/// </summary>
	public void SetAreaRoot( bool flag )
	{
		if( area2DBGRoot != null )
			area2DBGRoot.SetActive(flag);
	}
	public void SetArea3dRoot( bool flag )
	{
		if( areaRoot != null )
			areaRoot.SetActive(flag);
	}

	public override void OnPop()
	{
		Debug.Log("OnPop()");
	}
}
