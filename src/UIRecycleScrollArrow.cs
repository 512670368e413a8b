/*
 * Shows and hides the previous and next arrow objects from a scroll position type, and remembers
 * the last type applied. Center only turns arrows on: prev when coming from Begin and next when
 * coming from End. End hides next and leaves prev as it was.
 */
using UnityEngine;

public class UIRecycleScrollArrow : MonoBehaviour
{
    public enum TYPE
    {
        None = 0,
        Begin,
        Center,
        End,
        BeginRevers,
    }

    public GameObject       goArrowPrev         = null;
    public GameObject       goArrowNext         = null;

    private UIRecycleScrollView m_recycleScrollview = null;
    private TYPE                m_eType = TYPE.None;

    public void SetRecycleScrollView(UIRecycleScrollView recycleScrollview)
    {
        m_recycleScrollview = recycleScrollview;
    }

    public void SetScrollPos(int nType)
    {
        // The int is cast to TYPE; a value outside 0 to 4 matches no case but is still stored as
        // the last type.
        SetScrollPos((TYPE)nType);
    }
    
    public void SetScrollPos(TYPE eType)
    {
        switch (eType)
        {
        // None hides both arrows.
        case TYPE.None:
                SetActivePrev(false);
                SetActiveNext(false);
                break;
        case TYPE.Begin:
                SetActivePrev(false);
                SetActiveNext(true);
                break;
        case TYPE.Center:
                if (m_eType == TYPE.Begin ) SetActivePrev(true);
                if (m_eType == TYPE.End)    SetActiveNext(true);
                break;
        case TYPE.End:
                SetActiveNext(false);
                break;
        case TYPE.BeginRevers:
                // Shows prev and hides next, the reverse of Begin.
                SetActivePrev(true);
                SetActiveNext(false);
                break;
        }
        m_eType = eType;
    }

    public void SetActivePrev( bool isShow)
    {
        // A missing arrow object is logged instead of throwing.
        if( goArrowPrev != null)
            goArrowPrev.SetActive(isShow);
        else 
            Debug.Log("UIRecycleScrollArrow::SetActivePrev() - > goArrowPrev is null ");
    }

    public void SetActiveNext( bool isShow)
    {
        if( goArrowNext != null)
            goArrowNext.SetActive(isShow);
        else
            Debug.Log("UIRecycleScrollArrow::SetActivePrev() - > goArrowNext is null ");
    }


}
