/*
 * One row of a drop-down list: Set gives it its text, size, position index and select callback,
 * and a click on the text widget reports that index back.
 */
using UnityEngine;

public class UIScr_DropDownItem : UIRecycleScrollItem
{
	public UILabel labelText;
	public UIWidget widgetText;

	System.Action<int> callbackSelect = null;
	int Index;

	void Awake()
	{
		widgetText.SetEventOnClick(EventSelect);
	}

	void Start()
	{
	}

	void Update()
	{	
	}

	public void Set(int index, float width, float height, string str, System.Action<int> cbSelect)
	{
		labelText.text = str;
		widgetText.width = labelText.width = (int)width;
		widgetText.height = labelText.height = (int)height; 

		Index = index;

		callbackSelect = cbSelect;
	}

	void EventSelect(GameObject go)
	{
		if (callbackSelect != null) {
			callbackSelect (Index);
		}
	}
}
