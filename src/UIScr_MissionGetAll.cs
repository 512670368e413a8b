/*
 * Shows a name and a count passed in as strings, and shows the background object only when bgType
 * is true; the other methods do nothing.
 */
using UnityEngine;

public class UIScr_MissionGetAll : UIRecycleScrollItem
{
		public GameObject goBG;
		public UILabel	 labelName;
		public UILabel	 labelCount;

		void Awake()
		{				
		}

		public void ReleaseItem()
		{
		}

		public void Set(string item_id, string item_count , bool bgType)
		{
			bool flag = true;
			labelName.text	= item_id;
			labelCount.text	= item_count;

			// flag is always true, so this is the same as SetActive(bgType).
			goBG.SetActive(bgType == flag);
		}
		public override void OnReleaseUIResources()
		{
		}
}
