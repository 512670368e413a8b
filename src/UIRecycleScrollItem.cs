using UnityEngine;
using System;

/// <summary>
/// Base component for one reusable row of a UIRecycleScrollView; it holds the row's data index and
/// reports index changes through a callback so the row can be refilled.
/// </summary>
public class UIRecycleScrollItem : MonoBehaviour
{
    protected int mIndex;
    protected UIRecycleScrollView mScrollView;
    /// <summary>
    /// Receives this item's GameObject and its index; set by Init.
    /// </summary>
    protected Action<GameObject, int> _EventIndexChanged;

    /// <summary>
    /// ITEM的索引
    /// </summary>
    public int scrollitem_Index
    {
        get { return mIndex; }
        set
        {
            // Before Init sets the scroll view, assignments are ignored and the index keeps its
            // old value.
            if (null != mScrollView)
            {
                if (mIndex != value)
                {
                    mIndex = value;
                    // The index is stored even when out of range, but the callback fires only for
                    // 0 through MaxItemCount - 1; with MaxItemCount 10, setting 10 stores it
                    // silently.
                    if (mIndex >= 0 && mIndex < mScrollView.MaxItemCount)
                    {
                        if (_EventIndexChanged != null)
                        {
                            _EventIndexChanged(this.gameObject, mIndex);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 初始化自身
    /// </summary>
    /// <param name="scrollView">容器的引用</param>
    /// <param name="index">在容器中的索引</param>
    /// <param name="itemname">预制件的名字</param>
    /// <param name="eve">当index改变时的回调处理</param>
    public void Init(UIRecycleScrollView scrollView, int index, string itemname, Action<GameObject, int> eve)
    {
        mScrollView = scrollView;
        mIndex = index;
        gameObject.name = itemname;
        // Runs before the callback is stored, so subclass setup cannot trigger it.
        OnCreateUIResources();
        _EventIndexChanged = eve;
        // Unlike the setter, Init fires without a range check.
        if (_EventIndexChanged != null)
        {
            _EventIndexChanged(this.gameObject, mIndex);
        }
    }
    /// <summary>
    /// 释放元素
    /// </summary>
    public void Release()
    {
        OnReleaseUIResources();
    }
    /// <summary>
    /// 显示物体，设置物体的状态
    /// </summary>
    public void SetActive(bool tf)
    {
        gameObject.SetActive(tf);
    }
    /// <summary>
    /// 刷新物体
    /// </summary>
    public void Refresh()
    {
        // Re-sends the current index, so the row is redrawn without changing position.
        if (mIndex >= 0 && mIndex < mScrollView.MaxItemCount)
        {
            if (_EventIndexChanged != null)
            {
                _EventIndexChanged(this.gameObject, mIndex);
            }
        }
    }

    /// <summary>
    /// Overridden by subclasses to build or free their own UI.
    /// </summary>
    public virtual void OnCreateUIResources() { }
    public virtual void OnReleaseUIResources() { }
}
