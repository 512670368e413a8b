/*
 * Shows a chapter's title and summary from the chapter table. It fades the panel in over one
 * second, holds it for 2.5 seconds and fades it out. It then saves the chapter event, calls the
 * callback with 0 and closes.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIPopup_BeginChapter : UIPopup
{
	public UILabel labelTitle;
	public UILabel labelSummary;

	Action<int> callback = null;
	int ID;

	public void Set(int chapter_id, Action<int> cb)
    {
		ID = chapter_id;

		var c = Singleton<TableManager>.Instance.chapterList.GetRow(chapter_id);

		if (c != null)
		{
			// Turns the table's literal backslash-n sequences into real line breaks. If the
			// chapter row is missing, the labels keep their previous text.
			labelTitle.text = c.title.Replace("\\n", "\n");
			labelSummary.text = c.summary.Replace("\\n", "\n");
		}

		callback = cb;
		StartCoroutine(coProgress());
    }

	IEnumerator coProgress()
	{
		UIPanel MainPanel = transform.GetComponent<UIPanel>();

		MonoSingletonDontDestroyed<SoundManager>.Instance.Play("wind_noise");
		yield return GlobalUtils.ProcessDelta(1.0f, (x) =>
		{
			MainPanel.alpha = x;
		});

		yield return new WaitForSeconds(2.5f);

		yield return GlobalUtils.ProcessDelta(1.0f, (x) =>
		{
			MainPanel.alpha = 1.0f - x;
		});

		MonoSingletonDontDestroyed<GD>.Instance.SaveChapterEvent(ID);

		if (callback != null)
        {
			callback(0);
        }

		ClosePopup(false);
	}
}
