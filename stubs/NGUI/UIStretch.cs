// Stand-in for NGUI's UIStretch: each frame sizes the widget on its GameObject to the screen (in UI units) by its style.
using UnityEngine;

public class UIStretch : MonoBehaviour
{
	public enum Style
	{
		None,
		Horizontal,
		Vertical,
		Both,
		BasedOnHeight,
		FillKeepingRatio,
		FitInternalKeepingRatio,
	}

	public Style style = Style.None;

	/// <summary>
	/// The widget's proportions, kept by BasedOnHeight and the two KeepingRatio styles.
	/// </summary>
	public Vector2 initialSize = Vector2.one;

	void Update()
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w == null || style == Style.None) return;

		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		float adjustment = (root != null) ? root.pixelSizeAdjustment : 1f;
		float sw = Screen.width * adjustment;
		float sh = Screen.height * adjustment;

		switch (style)
		{
			case Style.Horizontal:
				w.width = Mathf.RoundToInt(sw);
				break;
			case Style.Vertical:
				w.height = Mathf.RoundToInt(sh);
				break;
			case Style.Both:
				w.width = Mathf.RoundToInt(sw);
				w.height = Mathf.RoundToInt(sh);
				break;
			case Style.BasedOnHeight:
				w.height = Mathf.RoundToInt(sh);
				w.width = Mathf.RoundToInt(sh * initialSize.x / initialSize.y);
				break;
			case Style.FillKeepingRatio:
			case Style.FitInternalKeepingRatio:
				float scaleX = sw / initialSize.x;
				float scaleY = sh / initialSize.y;
				float scale = (style == Style.FillKeepingRatio) ? Mathf.Max(scaleX, scaleY) : Mathf.Min(scaleX, scaleY);
				w.width = Mathf.RoundToInt(initialSize.x * scale);
				w.height = Mathf.RoundToInt(initialSize.y * scale);
				break;
		}
	}
}
