/*
 * Shows a list of mMaxSize entries on an NGUI scroll view using only about a screenful of pooled
 * item objects, which are relabelled as the content moves. Init or Resize size that set from the
 * panel clip region and the grid cell size, and AddItems fills it from UIPool. Each frame, Update
 * calls ScrolViewUpdate, which turns the content offset into a first line index n, moves items
 * from one end of mItems to the other with new indexes, then calls mGrid.SetOffset. Awake takes
 * the scroll bars away from the UIScrollView so this class drives them: UpdateScrollbars writes
 * their values from the position, and OnScrollBar moves the content when a bar changes. Arrow
 * state goes to UIRecycleScrollArrow through SetScrollPos.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIScrollView))]
public class UIRecycleScrollView : MonoBehaviour
{
	public enum ShowCondition : int {
		Always			= 0,
		OnlyIfNeeded	= 1,
		WhenDragging	= 2,
	}

	/// <summary>
	/// Awake sets this by an integer cast of the scroll view's own setting, so the numbers 0, 1 and
	/// 2 must keep matching that setting's values.
	/// </summary>
	ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;

	/// <summary>
	/// Awake takes these from the scroll view and then clears the scroll view's references, so only
	/// this class moves them.
	/// </summary>
	UIProgressBar horizontalScrollBar;
	UIProgressBar verticalScrollBar;

	UIRecycleScrollArrow.TYPE m_eType = UIRecycleScrollArrow.TYPE.None;
	
	/// <summary>
	/// Awake does not set these two; Init sets them for the scroll axis. m_fEndOffest is the
	/// content length minus the view length, so zero or less means all content fits.
	/// </summary>
	float m_fBegineOffset;
	float m_fEndOffest;
	float m_isBegin;
	float m_isLast;

	protected UIRecycleScrollArrow mArrow;
	protected UIRecycleGrid mGrid;
	protected UIScrollView mScrollView;
	protected Vector3 mStartPos;
	/// <summary>
	/// mMaxSize is the total number of entries, and mItemSize is how many item objects are live at
	/// once.
	/// </summary>
	protected int mMaxSize = 0;
	protected int mItemSize;
	protected string mItemName;
	protected string mFormat;
	protected string m_assetpath;
	private System.Action<GameObject, int> mItemEvent;
	public List<UIRecycleScrollItem> mItems;

	protected Transform mTrans;
	protected Vector3 mLastPosition;
	/// <summary>
	/// Holds every object fetched from UIPool. Objects past mItemSize are deactivated but kept, so
	/// a later Init or Resize can reuse them.
	/// </summary>
	protected List<GameObject> mObjectPool = new List<GameObject>();
	protected bool mIsRecycle = true;
	protected bool mInit = false;
	protected float m_vecticalBarValue = 0;
	/// <summary>
	/// Set while this class writes bar values itself, so OnScrollBar ignores the onChange calls
	/// those writes cause.
	/// </summary>
	protected bool mIgnoreCallbacks;
	protected Bounds mBounds;
	protected bool mCalculatedBounds;
	protected int m_margin = 5;
	public float m_horizontalBarValue = 0;

	public UIPanel panel
	{
		get
		{
			return (null != mScrollView) ? mScrollView.panel : null;
		}
	}

	public UIRecycleGrid grid
	{
		get
		{
			return mGrid;
		}
	}

	public UIScrollView scrollview
	{
		get
		{
			return mScrollView;
		}
	}

	public int Count
	{
		get
		{
			return mItems.Count;
		}
	}

	public int MaxItemCount
	{
		get
		{
			return mMaxSize;
		}
	}

	public bool canMoveVertically
	{
		get
		{
			return (null == mScrollView) ? false : mScrollView.canMoveVertically;
		}
	}

	public bool canMoveHorizontally
	{
		get
		{
			return (null == mScrollView) ? false : mScrollView.canMoveHorizontally;
		}
	}

	public float VerticalScrollValue
	{
		get
		{
			return m_vecticalBarValue;
		}
	}

	public bool isRecycle { get { return mIsRecycle; } }

	void Awake()
	{
		mScrollView = GetComponent<UIScrollView>();
		mArrow = GetComponent<UIRecycleScrollArrow>();
		mGrid = GetComponentInChildren<UIRecycleGrid>();
		if (null == mGrid)
		{
			Debug.LogError("Need UIRecycleGrid !! ");
		}
		if (null != mArrow)
		{
			mArrow.SetRecycleScrollView(this);
		}
		mStartPos = this.transform.localPosition;
		mTrans = transform;

		// The bars are taken over here. Without clearing the scroll view's references, both
		// classes would set the same bars.
		showScrollBars = (ShowCondition)mScrollView.showScrollBars;
		horizontalScrollBar = mScrollView.horizontalScrollBar;
		mScrollView.horizontalScrollBar = null;
		verticalScrollBar = mScrollView.verticalScrollBar;
		mScrollView.verticalScrollBar = null;
	}

	void OnDisable()
	{
		if (null != mScrollView)
		{
			mScrollView.DisableSpring();
		}
	}

	public void InvalidateBounds()
	{
		if (null != mScrollView)
		{
			mScrollView.InvalidateBounds();
		}
	}

	public void SetMargin(int margin)
	{
		m_margin = margin;
	}

	/// <summary>
	/// Releases every live item and hands every pooled object back to UIPool. Init calls this
	/// first, so each Init starts from an empty list. mItems must already exist, because nothing in
	/// this class creates it.
	/// </summary>
	public void Destory()
	{
		for (int i = 0; i < mItems.Count; ++i)
		{
			mItems[i].Release();
		}
		mItems.Clear();
		for (int j = 0; j < mObjectPool.Count; j++)
		{
			MonoSingletonDontDestroyed<UIPool>.Instance.Return(m_assetpath, mObjectPool[j],
				false);
		}
		mObjectPool.Clear();
		mMaxSize = 0;
	}

	/// <summary>
	/// Puts the content back at the start, with zero momentum and zero clip offset, and zeroes the
	/// bars with callbacks muted.
	/// </summary>
	public void InitPosition(bool keepPosition = false)
	{
		if (null != mScrollView)
		{
			mScrollView.currentMomentum = Vector3.zero;
			mScrollView.ResetPosition();
		}
		this.transform.localPosition = mStartPos;
		if (null != this.panel)
			this.panel.clipOffset = new Vector2(0.0f, 0.0f);

		mIgnoreCallbacks = true;
		if (null != horizontalScrollBar)
		{
			horizontalScrollBar.value = 0f;
		}
		if (null != verticalScrollBar)
		{
			verticalScrollBar.value = 0f;
		}
		mIgnoreCallbacks = false;
		if (null != mGrid)
		{
			mGrid.Reposition();
		}
		CheckScrollbars();
		if (null != this.panel)
		{
			this.panel.Refresh();
			this.panel.Invalidate(true);
		}

		// These writes are not muted, so their onChange calls run OnScrollBar and move the content
		// back to the bar values saved by ScrolViewUpdate.
		if (keepPosition)
		{
			if (verticalScrollBar != null)
			{
				verticalScrollBar.value = m_vecticalBarValue;
			}

			if (horizontalScrollBar != null)
			{
				horizontalScrollBar.value = m_horizontalBarValue;
			}
		}
	}

	public void RefreshItems()
	{
		for (int i = 0; i < mItems.Count; ++i)
		{
			mItems[i].Refresh();
		}
	}

	public void Init(string path, int size, System.Action<GameObject, int> eve, bool isRecycle = true)
	{
		Destory();
		m_assetpath = path;
		mMaxSize = size;
		mIsRecycle = isRecycle;
		mItemEvent = eve;
		mItemName = "item";
		// The name format pads indexes to the digit count of size. For example, size 150 gives
		// "d3", so index 7 is named "item007".
		mFormat = "d" + size.ToString().Length;

		// This is the number of grid lines. For example, 25 items at 4 per line gives Ceil(6.25) =
		// 7.
		float itemmaxcount = Mathf.Ceil((float)mMaxSize / mGrid.maxPerLine);
		// 垂直滚动
		if (mScrollView.canMoveVertically)
		{
            // This is the number of lines that fit in the view, plus m_margin spare lines. For
            // example, a clip height of 400 and a cell height of 100 give 4 + 5 = 9. When both
            // axes can move, the horizontal block runs second and its values win.
            mItemSize = (int)(mScrollView.panel.baseClipRegion.w / mGrid.cellHeight) + m_margin;
			m_fBegineOffset = mGrid.cellHeight;
			m_fEndOffest = mGrid.cellHeight * itemmaxcount - mScrollView.panel.baseClipRegion.w;
		}
		// 平行滚动
		if (mScrollView.canMoveHorizontally)
		{
            mItemSize = (int)(mScrollView.panel.baseClipRegion.z / mGrid.cellWidth) + m_margin;
			m_fBegineOffset = mGrid.cellWidth;
			m_fEndOffest = mGrid.cellWidth * itemmaxcount - mScrollView.panel.baseClipRegion.z;
		}
		if (null != mArrow)
		{
			// If the content fits, the arrow goes to None. Otherwise the start state depends on
			// the content pivot, and isSkip forces it past the None and same-type checks in
			// SetScrollPos.
			if (0 >= m_fEndOffest)
			{
				// 설정 종료 
				SetScrollPos(UIRecycleScrollArrow.TYPE.None);
			}
			else if (UIWidget.Pivot.Top == scrollview.contentPivot)
			{
				// 시작 
				SetScrollPos(UIRecycleScrollArrow.TYPE.Begin, true);
			}
			else
			{
				// 시작 
				SetScrollPos(UIRecycleScrollArrow.TYPE.BeginRevers, true);
			}
		}
		
        mItemSize *= Mathf.Max(1, mGrid.maxPerLine);

		if (isRecycle)
		{
			mItemSize = Mathf.Min(mItemSize, size);
		}
		else
		{
			mItemSize = size;		
		}

		this.transform.localPosition = mStartPos;

		// Pooled objects beyond the new count are hidden but stay in mObjectPool.
		for (int i = mItemSize; i < mObjectPool.Count; ++i)
		{
			mObjectPool[i].SetActive(false);
		}
		AddItems();
        
        mGrid.Reposition();
		mInit = true;
		CheckScrollbars();
		UpdateScrollbars(true);
	}

	/// <summary>
	/// Takes pool objects up to mItemSize and makes an item for each slot past mItems, each showing
	/// the index after the last item's (from 0 when there is none).
	/// </summary>
	void AddItems()
	{
		for (int i = mObjectPool.Count; i < mItemSize; i++)
		{
			GameObject obj = MonoSingletonDontDestroyed<UIPool>.Instance.
				GetGameObject(m_assetpath, mGrid.gameObject);
			mObjectPool.Add(obj);
		}
		for (int i = mItems.Count; i < mItemSize; ++i)
		{
			// The item component is added when the pooled prefab lacks one.
			UIRecycleScrollItem item = mObjectPool[i].GetComponent<UIRecycleScrollItem>();
			if (null == item)
			{
				item = mObjectPool[i].AddComponent<UIRecycleScrollItem>();
			}
			int index = (0 < mItems.Count) ? mItems[mItems.Count - 1].scrollitem_Index + 1 : i;
			item.SetActive(true);
			item.Init(this, index, IndexofName(index), mItemEvent);
			mItems.Add(item);
		}
	}

	public void Resize(int size)
	{
		// This only runs after Init. It recomputes the live count like Init does, but it leaves
		// the arrow offsets alone.
		if (mInit)
		{
			mMaxSize = size;
			mFormat = "d" + size.ToString().Length;
            if (mScrollView.canMoveVertically)
            {
                mItemSize = (int)(mScrollView.panel.baseClipRegion.w / mGrid.cellHeight) + m_margin;
            }
            // 평행 이동
            if (mScrollView.canMoveHorizontally)
            {
                mItemSize = (int)(mScrollView.panel.baseClipRegion.z / mGrid.cellWidth) + m_margin;
            }

            mItemSize *= Mathf.Max(1, mGrid.maxPerLine);
			if (mIsRecycle)
			{
				mItemSize = Mathf.Min(mItemSize, size);
			}
			else
			{
				mItemSize = size;
			}

			for (int i = mItemSize; i < mObjectPool.Count; ++i)
			{
				mObjectPool[i].SetActive(false);
			}
			AddItems();
			// Every live item is reactivated and refreshed, so the items it keeps show the new
			// data.
			for (int i = 0; i < mItemSize; ++i)
			{
				mItems[i].SetActive(true);
				mItems[i].Refresh();
			}
			mGrid.Reposition();
			CheckScrollbars();
			UpdateScrollbars(true);

			// Stopping the spring first keeps an old spring target from pulling the content after
			// RestrictWithinBounds clamps it.
			mScrollView.DisableSpring();
			mScrollView.RestrictWithinBounds(true);
		}

	}

	void Update()
	{
		ScrolViewUpdate(true);
	}

	void ScrolViewUpdate(bool updateScrollbars)
	{
		// Only runs when the transform moved, and only for recycled lists. A non-recycled list
		// already has one object per entry.
		if (mLastPosition == mTrans.position || !mIsRecycle)
		{
			return;
		}
		if (mItems.Count == 0)
		{
			return;
		}
		mLastPosition = mTrans.position;

		if (mScrollView.canMoveVertically)
		{
			Vector3 value = mTrans.localPosition - mStartPos;

			// n is the first shown line, kept 2 lines behind the view as a buffer. For example, y
			// = 750 and a cell height of 100 give 7 - 2 = 5, which is then clamped to
			// 0..mScrollCount.
			int n = (int)(value.y / mGrid.cellHeight) - 2;
			n = Mathf.Max(0, n);
			n = Mathf.Min(mScrollCount, n);

			// This is how many whole lines the grid must move to reach n.
			int offset = Mathf.Abs(mGrid.positionOffset - n);
			// 화살표 각 체적
				if (null != mArrow)
				{
					float limitP = Mathf.Abs(value.y);
					float limitN = Mathf.Abs(m_fEndOffest - value.y);

					// 시작 
					if (0 > value.y || 10 >= limitP)
					{
						SetScrollPos(UIRecycleScrollArrow.TYPE.Begin);
					}
				// 마지막 
				else if (value.y > m_fEndOffest || 10 >= limitN)
				{
					
					SetScrollPos(UIRecycleScrollArrow.TYPE.End);
				}
				// 가운데 
				else if ((0 < value.y && 10 < limitN) && value.y < m_fEndOffest)
				{
					SetScrollPos(UIRecycleScrollArrow.TYPE.Center);
				}
			}


			// Going forward, each step takes the first item and gives it the index after the last
			// item's. It is hidden when that index is at or past mMaxSize, then moved to the end.
			// This is done maxPerLine times for each line.
			if (mGrid.positionOffset < n)
			{
				for (int i = 0; i < offset; ++i)
				{
					for (int j = 0; j < Mathf.Max(1, mGrid.maxPerLine); ++j)
					{
						int index = mItems[mItems.Count - 1].scrollitem_Index + 1;
						UIRecycleScrollItem item = mItems[0];
						item.name = IndexofName(index);
						item.scrollitem_Index = index;
						if (index >= mMaxSize)
						{
							item.SetActive(false);
						}
						else
						{
							item.SetActive(true);
						}
						mItems.RemoveAt(0);
						mItems.Add(item);
					}
				}

				mGrid.SetOffset(n);
			}
			else if (mGrid.positionOffset > n)
			{

				// Going back, the last item moves to the front with the index before the first
				// item's. The step is skipped once the first index is 0, so no negative index is
				// shown.
				for (int i = 0; i < offset; ++i)
				{
					for (int j = 0; j < Mathf.Max(1, mGrid.maxPerLine); ++j)
					{
						int index = mItems[0].scrollitem_Index - 1;
						if (0 > index)
						{
							continue;
						}
						UIRecycleScrollItem item = mItems[mItems.Count - 1];
						item.SetActive(true);
						item.scrollitem_Index = index;

						item.name = IndexofName(index);

						mItems.RemoveAt(mItems.Count - 1);
						mItems.Insert(0, item);

					}
				}

				mGrid.SetOffset(n);
			}

			if (updateScrollbars)
			{
				UpdateScrollbars(false);
			}

			// Saved so InitPosition(true) can restore this bar position.
			if (verticalScrollBar != null)
			{
				m_vecticalBarValue = verticalScrollBar.value;
			}
		}

		if (mScrollView.canMoveHorizontally)
		{
			// The sign is reversed from the vertical case because horizontal scrolling moves the
			// content toward negative x.
			Vector3 value = mStartPos - mTrans.localPosition;
			int n = (int)(value.x / mGrid.cellWidth) - 2;
			n = Mathf.Max(0, n);
			n = Mathf.Min(mScrollCount, n);
            float limitP, limitN;

			if (null != mArrow)
			{
				// 시작 
				if (0 >= value.x || 10 >= (limitP = Mathf.Abs(value.x)))
				{
					SetScrollPos(UIRecycleScrollArrow.TYPE.Begin);
				}
				// 마지막 
				else if (value.x >= m_fEndOffest || 10 >= (limitN = Mathf.Abs(m_fEndOffest - value.x)))
				{
					SetScrollPos(UIRecycleScrollArrow.TYPE.End);
				}
				// 가운데 
				else if ((0 < value.x && 10 < limitN) && value.x < m_fEndOffest)
				{
					SetScrollPos(UIRecycleScrollArrow.TYPE.Center);
				}
			}


			int offset = Mathf.Abs(mGrid.positionOffset - n);
			if (mGrid.positionOffset < n)
			{
				for (int i = 0; i < offset; ++i)
				{
					for (int j = 0; j < Mathf.Max(1, mGrid.maxPerLine); ++j)
					{
						int index = mItems[mItems.Count - 1].scrollitem_Index + 1;
						UIRecycleScrollItem item = mItems[0];
						item.name = IndexofName(index);
						item.scrollitem_Index = index;
						if (index >= mMaxSize)
						{
							item.SetActive(false);
						}
						else
						{
							item.SetActive(true);
						}
						mItems.RemoveAt(0);
						mItems.Add(item);
					}
				}

				mGrid.SetOffset(n);
			}
			else if (mGrid.positionOffset > n)
			{

				for (int i = 0; i < offset; ++i)
				{
					for (int j = 0; j < Mathf.Max(1, mGrid.maxPerLine); ++j)
					{
						int index = mItems[0].scrollitem_Index - 1;
						if (0 > index)
						{
							continue;
						}

						UIRecycleScrollItem item = mItems[mItems.Count - 1];
						item.SetActive(true);
						item.scrollitem_Index = index;
						item.name = IndexofName(item.scrollitem_Index);
						mItems.RemoveAt(mItems.Count - 1);
						mItems.Insert(0, item);

					}
				}

				mGrid.SetOffset(n);
			}

			if (updateScrollbars)
			{
				UpdateScrollbars(false);
			}

			if (horizontalScrollBar != null)
			{
				m_horizontalBarValue = horizontalScrollBar.value;
			}
		}
	}

	/// <summary>
	/// This is the largest first-line index n can take. For example, 100 entries, 36 live and 4 per
	/// line give (64 / 4) + 1 = 17. With maxPerLine 0, 25 entries and 9 live give 16.
	/// </summary>
	protected int mScrollCount
	{
		get
		{
			if (mGrid.maxPerLine == 0)
			{
				return mMaxSize - mItemSize;
			}
			else
			{
				return (mMaxSize - mItemSize) / mGrid.maxPerLine + 1;
			}
		}
	}

	private string IndexofName(int n)
	{
		return mItemName + n.ToString(mFormat);
	}

	/// <summary>
	/// A bar is hidden (alpha 0) unless it is set to Always or the scroll view reports content that
	/// should move on that axis.
	/// </summary>
	public void CheckScrollbars()
	{
		if (null != horizontalScrollBar)
		{
			EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
			horizontalScrollBar.alpha = ((showScrollBars != ShowCondition.Always) && !mScrollView.shouldMoveHorizontally) ? 0f : 1f;
		}
		if (null != verticalScrollBar)
		{
			EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
			verticalScrollBar.alpha = ((showScrollBars != ShowCondition.Always) && !mScrollView.shouldMoveVertically) ? 0f : 1f;
		}
	}

	/// <summary>
	/// Turns bar values into content offsets, moves the transform, and shifts clipOffset by the
	/// opposite amount so the clip region stays over the same screen area.
	/// </summary>
	public void OnScrollBar()
	{
		if (!mIgnoreCallbacks && mInit && shouldMove)
		{
			mIgnoreCallbacks = true;

			mScrollView.DisableSpring();
			
			float vertical = (verticalScrollBar != null) ? verticalScrollBar.value : 0;
			float horizontal = (horizontalScrollBar != null) ? horizontalScrollBar.value : 0;
			// A bar value from 0 to 1 is scaled by the scrollable length. For example, 0.5 × (2500
			// - 400) = 1050 units.
			horizontal *= bounds.size.x - mScrollView.panel.GetViewSize().x;
			vertical *= bounds.size.y - mScrollView.panel.GetViewSize().y;

			if (mScrollView.canMoveHorizontally)
			{
				Vector3 localPos = new Vector3(mStartPos.x - horizontal, mStartPos.y, mStartPos.z) - mScrollView.transform.localPosition;
				mTrans.localPosition += localPos;
				Vector2 offset = mScrollView.panel.clipOffset;
				offset.x -= localPos.x;
				offset.y -= localPos.y;
				mScrollView.panel.clipOffset = offset;
			}
			if (mScrollView.canMoveVertically)
			{
				Vector3 localPos = new Vector3(mStartPos.x, mStartPos.y + vertical, mStartPos.z) - mScrollView.transform.localPosition;
				mTrans.localPosition += localPos;
				Vector2 offset = mScrollView.panel.clipOffset;
				offset.x -= localPos.x;
				offset.y -= localPos.y;
				mScrollView.panel.clipOffset = offset;
			}

			// It passes false so ScrolViewUpdate does not write the bar values back while the bar
			// is being dragged.
			ScrolViewUpdate(false);
			mIgnoreCallbacks = false;
		}
	}

	/// <summary>
	/// The size comes from the entry count and cell size, not from the live children, which cover
	/// only part of the list. It is centred on zero, and it is cached until UpdateScrollbars(true)
	/// clears mCalculatedBounds.
	/// </summary>
	public Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mTrans = transform;
                float cellWidth = mGrid.cellWidth;
                float cellHeight = mGrid.cellHeight;
                int maxPerLine = mGrid.maxPerLine == 0 ? 1 : mGrid.maxPerLine;

                // For example, 25 entries at 4 per line give 6 + 1 = 7 rows. With horizontal
                // arrangement and 100×120 cells, the size is 400×840, and soft clipping adds twice
                // the softness on each axis.
                int row = mMaxSize / maxPerLine + ((0 >= mMaxSize % maxPerLine) ? 0 : 1);
                if (UIRecycleGrid.Arrangement.Horizontal == mGrid.arrangement)
                {
                    cellWidth = (mGrid.maxPerLine > mMaxSize) ? mGrid.cellWidth * mMaxSize : mGrid.cellWidth * maxPerLine;
                    cellHeight = mGrid.cellHeight * row;
				}
				else
				{
					cellWidth = mGrid.cellWidth * row;
                    cellHeight = (mGrid.maxPerLine > mMaxSize) ? mGrid.cellHeight * mMaxSize : mGrid.cellHeight * maxPerLine;
				}
				if (null != panel && UIDrawCall.Clipping.SoftClip == panel.clipping)
				{
					cellWidth += panel.clipSoftness.x * 2f;
					cellHeight += panel.clipSoftness.y * 2f;
				}
				mBounds = new Bounds(Vector3.zero, new Vector3(cellWidth, cellHeight, 0f));
			}
			return mBounds;
		}
	}

	/// <summary>
	/// When disableDragIfFits is off, this is always true. Otherwise it is true only when the
	/// bounds stick out past the clip region on a movable axis. A clip size of 0 uses the screen
	/// size as the half-extent.
	/// </summary>
	public bool shouldMove
	{
		get
		{
			if (!mScrollView.disableDragIfFits) return true;
			Vector4 clip = panel.finalClipRegion;
			Bounds b = bounds;
			float hx = (clip.z == 0f) ? Screen.width : clip.z * 0.5f;
			float hy = (clip.w == 0f) ? Screen.height : clip.w * 0.5f;

			if (mScrollView.canMoveHorizontally)
			{
				if (b.min.x < clip.x - hx) return true;
				if (b.max.x > clip.x + hx) return true;
			}
			if (mScrollView.canMoveVertically)
			{
				if (b.min.y < clip.y - hy) return true;
				if (b.max.y > clip.y + hy) return true;
			}
			return false;
		}
	}

	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (null == this.mScrollView)
		{
			return;
		}
		if (null == this.mScrollView.panel)
		{
			return;
		}
		if (recalculateBounds)
		{
			mCalculatedBounds = false;
		}
		mIgnoreCallbacks = true;
		// pos is how far the content has moved from its start, with signs flipped.
		Vector3 pos = mStartPos - mTrans.localPosition;
		Bounds b = this.bounds;

		float scaleX, scaleY;

		scaleX = b.size.x - mScrollView.panel.GetViewSize().x;
		// 종 좌표 UI 가 다르다 좌표가 뒤집힘 주의하시오 
		float scrollHorizontal = Mathf.Min(Mathf.Max(0, pos.x), scaleX) / scaleX;

		if (null != horizontalScrollBar)
		{
			horizontalScrollBar.value = scrollHorizontal;
		}

		scaleY = b.size.y - mScrollView.panel.GetViewSize().y;
		float scrollVertical = 0;
		// Scrolling down gives a negative pos.y. For example, pos.y = -700 with a scrollable
		// height of 2100 gives 700 / 2100 = 0.333.
		scrollVertical = -(Mathf.Max(Mathf.Min(0, pos.y), -scaleY) / scaleY);
		
		if (null != verticalScrollBar)
		{
			verticalScrollBar.value = scrollVertical;
		}

		mIgnoreCallbacks = false;
	}

    //  m_horizontalBarValue / m_vecticalBarValue 를 직접 설정하는 대신
    //  프로그레스바 값 변경, OnScrollBar 연쇄를 통해 목록이 재조정되도록
    public void UpdateVerticalValue(float value)
    {
        // Needs the vertical bar that Awake found.
        verticalScrollBar.value = value;
    }

	/// <summary>
	/// ItemNumber로 index 따라서 이동
	/// </summary>
	/// <param name="ItemNumber"></param>
	/// <param name="fItemHeight"></param>
	public void MoveByItem(int ItemNumber, float fItemHeight)
	{
		// This puts the target item on the last visible row. For example, a clip height of 400 and
		// items 100 high show 4, so item 10 moves the content to y = 700 with a clip offset of
		// -700. Items 0 to 3 leave the content at 0.
		Vector4 clip = panel.finalClipRegion;
		int showItem = (int)(clip.w / fItemHeight);
		if (ItemNumber < showItem)
		{
			ItemNumber = 0;
		}
		else
		{
			ItemNumber -= (showItem - 1);

			if (ItemNumber < 0)
			{
				ItemNumber = 0;
			}
		}
		mTrans.transform.localPosition = new Vector3(0, fItemHeight, 0) * ItemNumber;
		panel.clipOffset = (Vector2)(mTrans.transform.localPosition * -1f);
	}

	/// <summary>
	/// ItemNumber로 index 따라서 이동
	/// </summary>
	/// <param name="ItemNumber"></param>
	/// <param name="fItemWidth"></param>
	public void MoveByItemHorizontal(int ItemNumber, float fItemWidth)
	{
		// This works like MoveByItem on the x axis, with the content moved toward negative x.
		Vector4 clip = panel.finalClipRegion;
		int showItem = (int)(clip.z / fItemWidth);
		if (ItemNumber < showItem)
		{
			ItemNumber = 0;
		}
		else
		{
			ItemNumber -= (showItem - 1);

			if (ItemNumber < 0)
			{
				ItemNumber = 0;
			}
		}
		mTrans.transform.localPosition = new Vector3(fItemWidth, 0, 0) * ItemNumber * -1f;
		panel.clipOffset = (Vector2)(mTrans.transform.localPosition * -1f);
	}

	
	/// <summary>
	/// Once the state is None, only isSkip calls (from Init) can set another state. A repeated type
	/// is ignored unless isSkip is true. mArrow must be non-null here.
	/// </summary>
	public void SetScrollPos(UIRecycleScrollArrow.TYPE eType, bool isSkip = false)
	{
		if(false == isSkip && UIRecycleScrollArrow.TYPE.None == m_eType)
		{
            mArrow.SetScrollPos(UIRecycleScrollArrow.TYPE.None);
			return;
		}

		//// 같은 것이 들어 오면 강제로 나감 
		if (false == isSkip && m_eType == eType)
		{
			return;
		}

		m_eType = eType;

		mArrow.SetScrollPos(m_eType);
	}
	
}
