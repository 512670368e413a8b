// Stand-in for NGUI's UICenterOnChild: moves the scroll view above it so a given child sits in the centre of the view; the move is immediate.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public delegate void OnFinished();

	/// <summary>
	/// Called with the child that was centred.
	/// </summary>
	public OnCenterCallback onCenter;

	/// <summary>
	/// Called when the move has ended.
	/// </summary>
	public OnFinished onFinished;

	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || target == null) return;

		UIPanel panel = sv.panel;
		Transform pt = panel.transform;
		Vector4 clip = panel.finalClipRegion;

		// Both points in the panel's local space, where the clip region lives.
		Vector3 offset = pt.InverseTransformPoint(target.position) - new Vector3(clip.x, clip.y, 0f);
		if (!sv.canMoveHorizontally) offset.x = 0f;
		if (!sv.canMoveVertically) offset.y = 0f;
		offset.z = 0f;

		sv.MoveRelative(-offset);

		if (onCenter != null) onCenter(target.gameObject);
		if (onFinished != null) onFinished();
	}
}
