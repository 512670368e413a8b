/*
 * Places active children on a grid of cellWidth by cellHeight cells, filling maxPerLine cells
 * along one axis before stepping to the next line. positionOffset shifts where the first line
 * starts. Layout waits until Start in play mode, and afterwards runs once per Update request, with
 * the component disabling itself after each pass. Finally the parent scroll view's bounds are
 * invalidated.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRecycleGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }
    public Arrangement arrangement = Arrangement.Horizontal;
    [Range(1f, 10000f)] public int maxPerLine = 1;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly = false;

    protected bool sorted = true;
    protected bool hideInactive = true;
    private bool mStarted = false;
    private bool mReposition = false;
    /// <summary>
    /// Index of the first line. For example, with a horizontal grid, an offset of 3 and a cell
    /// height of 200, the first row sits at y = -600.
    /// </summary>
    public int positionOffset { get; protected set; }

    /// <summary>
    /// Only true has an effect: it queues a layout and re-enables the component for one Update.
    /// </summary>
    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    public void SetOffset(int value)
    {
        // Layout runs only when the offset actually changes.
        bool dirty = (value != positionOffset);
        positionOffset = value;
        if (dirty)
            Reposition();
    }

    void Start()
    {
        mStarted = true;
        // The first layout snaps into place without spring animation, after which the setting is
        // restored and Update is switched off.
        var tmp_ani = animateSmoothly;
        animateSmoothly = false;
        Reposition();
        animateSmoothly = tmp_ani;
        enabled = false;

        UIRecycleScrollView panel = NGUITools.FindInParents<UIRecycleScrollView>(gameObject);
        if (null != panel)
        {
            panel.InvalidateBounds();
            panel.CheckScrollbars();
        }
    }

    void Update()
    {
        if (mReposition)
            Reposition();
        enabled = false;
    }

    /// <summary>
    /// Name-based sorting.
    /// </summary>
    static public int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }
    [ContextMenu("Execute")]
    public void Reposition()
    {
        // Before Start in play mode the request is only flagged; in edit mode, through the context
        // menu, it runs at once.
        if (Application.isPlaying && !mStarted)
        {
            mReposition = true;
            return;
        }
        mReposition = false;

        Transform myTrans = transform;
        int x = 0;
        int roffset = positionOffset;
        if (sorted)
        {
            // Children are sorted by name with culture-aware string.Compare, so "item10" comes
            // before "item2".
            List<Transform> list = new List<Transform>();

            for (int i = 0; i < myTrans.childCount; ++i)
            {
                Transform t = myTrans.GetChild(i);
                if (!t) continue;
                if (hideInactive && !NGUITools.GetActive(t.gameObject)) continue;
                list.Add(t);
            }
            list.Sort(SortByName);

            for (int i = 0, imax = list.Count; i < imax; ++i)
            {
                Transform t = list[i];
                var tmp_go = t.gameObject;
                if (!NGUITools.GetActive(tmp_go) && hideInactive) continue;
                var pos = t.localPosition;
                float depth = pos.z;
                // Horizontal grids fill along +x and step lines down -y, while vertical grids do
                // the reverse. Each child keeps its own z.
                Vector3 v = arrangement == Arrangement.Horizontal ?
                    new Vector3(cellWidth * x, -cellHeight * roffset, depth) :
                    new Vector3(cellWidth * roffset, -cellHeight * x, depth);
    
                if(animateSmoothly && Application.isPlaying) {
                    SpringPosition.Begin(tmp_go, v, 15f);
                }
                else {
                    t.localPosition = v;
                }

                // For example, with maxPerLine 3 the fourth child starts column 0 of the next
                // line. A maxPerLine of 0 or less never wraps.
                if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++roffset; }
            }
        }
        else
        {
            // Uses the current child order unchanged.
            for (int i = 0; i < myTrans.childCount; ++i)
            {		
				Transform t = myTrans.GetChild(i);
				var tmp_go = t.gameObject;
				if (!NGUITools.GetActive(tmp_go) && hideInactive) continue;
				var pos = t.localPosition;
                float depth = pos.z;
                Vector3 v = arrangement == Arrangement.Horizontal ?
                    new Vector3(cellWidth * x, -cellHeight * roffset, depth) :
                    new Vector3(cellWidth * roffset, -cellHeight * x, depth);

                if (animateSmoothly && Application.isPlaying)
                {
                    SpringPosition.Begin(tmp_go, v, 15f);
                }
                else t.localPosition = v;

                if (++x >= maxPerLine && maxPerLine > 0)
                {
                    x = 0;
                    ++roffset;
                }
            }
        }
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (null != sv)
            sv.InvalidateBounds();
    }
}
