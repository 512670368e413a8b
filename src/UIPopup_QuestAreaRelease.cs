/*
 * Plays a chapter-unlock banner: Set fills title and summary for a chapter id and starts
 * coProgress, which fades the panel, records the chapter event, calls back with 0 and closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopup_QuestAreaRelease : UIPopup {


	public UILabel labelTitle;
	public UILabel labelSummary;



	int			ID;

	System.Action<int> callback;

	public void Set(int chapter_id , System.Action<int> cb)
	{
		ID = chapter_id;
		chapterRow row = Singleton<TableManager>.Instance.chapterList.GetRow(chapter_id);
		if(row != null)
		{
			// Table text stores line breaks as a backslash followed by n; they become real
			// newlines.
			labelTitle.text = row.title.Replace("\\n", "\n");
			labelSummary.text = row.summary.Replace("\\n", "\n");
		}

		callback = cb;

		StartCoroutine(coProgress());
	}

	IEnumerator coProgress()
	{
		UIPanel MainPanel = transform.GetComponent<UIPanel>();
		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("wind_noise");

		// The first pass sets alpha to x and the later pass to 1 - x, with a 2.5 second hold
		// between them.
		yield return GlobalUtils.ProcessDelta(1f,x => MainPanel.alpha = x);

		yield return new WaitForSeconds(2.5f);

		yield return GlobalUtils.ProcessDelta(1f,x => MainPanel.alpha = (1f - x));

		MonoSingletonDontDestroyed<GD>.Instance.SaveChapterEvent(ID);

		if(callback != null)
			callback(0);
		
		ClosePopup();
	
	}



}
