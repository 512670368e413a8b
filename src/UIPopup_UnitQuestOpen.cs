/*
 * Shows a unit quest unlock notice that removes itself. Set fills the message and step labels.
 * coProgress fades the panel in over 1 s, holds 3 s and fades out over 1 s, then invokes the
 * callback with 0 and closes.
 */
using UnityEngine;
using System.Collections;

public class UIPopup_UnitQuestOpen : UIPopup {

	public UILabel labelTitle;
	public UILabel labelSummary;
	public UILabel labelStep;

	private System.Action<int> callback;
	
	int ID;
	
	public void Set( System.Action<int> cb, int unit_id, int step )
	{
		labelSummary.text = SystemString.Get("msg_unit_quest_open");
		
		master_unitRow cRow = Singleton<TableManager>.Instance.unitList.GetRow(unit_id);
		// An unknown unit id leaves the step label empty.
		if(cRow != null)
			labelStep.text = SB.FormatStr(SystemString.Get("label_unitquest_open"), cRow.name_ja, step);
		else
			labelStep.text = string.Empty;
		
		callback = cb;
		StartCoroutine(coProgress());
	}
	
	IEnumerator coProgress()
	{
		UIPanel MainPanel = this.transform.GetComponent<UIPanel>();
		yield return GlobalUtils.ProcessDelta(1f, delegate(float x)
		                                      {
			MainPanel.alpha = x;
		});
		
		yield return new WaitForSeconds(3f);
		
		yield return GlobalUtils.ProcessDelta(1f, delegate(float x)
		                                      {
			MainPanel.alpha = (1f - x);
		});

		if(callback != null) callback(0);
		ClosePopup(false);
	}
}
