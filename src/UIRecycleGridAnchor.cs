/*
 * Sets the grid's local position once in Awake so that its first cell lines up with an edge or the
 * center of the parent UIPanel's clip region. It does nothing when there is no parent UIPanel.
 */
using UnityEngine;

[RequireComponent(typeof(UIRecycleGrid))]
public class UIRecycleGridAnchor : MonoBehaviour
{
    public enum eANCHOR
    {
        TOP_LEFT, TOP_CENTER, TOP_RIGHT,
        MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT,
        BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT
    }


    protected UIRecycleGrid mGrid;
    protected UIPanel mPanel;
    public eANCHOR anchor;

    void Awake()
    {
        if (!transform.parent) return;
        mGrid = this.GetComponent<UIRecycleGrid>();
        mPanel = transform.parent.GetComponent<UIPanel>();
        UpdatePosition();

    }
    void OnEnable()
    {
    }


    private void UpdatePosition()
    {
        if (!mGrid || !mPanel) return;

        Vector3 pos = Vector3.zero;

        //x
        switch (anchor)
        {
            case eANCHOR.TOP_LEFT:
            case eANCHOR.MIDDLE_LEFT:
            case eANCHOR.BOTTOM_LEFT:
                // Inset by half a cell plus the clip softness. For example, a clip width of 800,
                // cell width of 200 and softness of 10 give -400 + 110 = -290.
                pos.x = -(mPanel.baseClipRegion.z / 2f) + (mGrid.cellWidth / 2f + mPanel.clipSoftness.x);
                break;
            case eANCHOR.TOP_RIGHT:
            case eANCHOR.MIDDLE_RIGHT:
            case eANCHOR.BOTTOM_RIGHT:
                pos.x = (mPanel.baseClipRegion.z / 2f) - (mGrid.cellWidth / 2f + mPanel.clipSoftness.x);
                break;
            default:
                // Centers a multi-column horizontal grid. For example, 4 columns of 200 give -300,
                // putting the columns from -300 to 300.
                if (mGrid.arrangement == UIRecycleGrid.Arrangement.Horizontal
                  && 1 < mGrid.maxPerLine)
                    pos.x = ((mGrid.maxPerLine - 1) * mGrid.cellWidth) * -0.5f;
                else pos.x = 0;
                break;
        }

        //y
        switch (anchor)
        {
            case eANCHOR.TOP_LEFT:
            case eANCHOR.TOP_CENTER:
            case eANCHOR.TOP_RIGHT:
                // The top edge includes the clip region's y center; the middle anchors have no
                // case here, so y stays 0.
                pos.y = (mPanel.baseClipRegion.w / 2f) - (mGrid.cellHeight / 2f) + mPanel.baseClipRegion.y - mPanel.clipSoftness.y;
                break;
            case eANCHOR.BOTTOM_LEFT:
            case eANCHOR.BOTTOM_CENTER:
            case eANCHOR.BOTTOM_RIGHT:
                pos.y = -(mPanel.baseClipRegion.w / 2f) + (mGrid.cellHeight + mPanel.clipSoftness.y);
                break;
        }

        transform.localPosition = pos;
    }
}
