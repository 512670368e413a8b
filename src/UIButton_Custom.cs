/*
 * Adds a long press to a UI object. A press starts delayPress, which checks every 0.1 s. After
 * five checks with the pointer still over this object and within 30 pixels of the press point, it
 * fires m_ActionPressDown and marks a long press. Release then fires m_ActionPressUp, and the
 * click that follows is swallowed instead of firing m_ActionClick.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class UIButton_Custom : MonoBehaviour
{
    public Action m_ActionClick;
    public Action m_ActionPressDown;
    public Action m_ActionPressUp;

    private Coroutine m_curCoroutine;

    private bool m_bIsPress;
    /// <summary>
    /// True only after a hold completes; a new press or a click clears it.
    /// </summary>
    private bool m_bIsPressPlay;

    private Vector2 m_v2PressPos = Vector2.zero;

    private void OnDisable()
    {
        // Disabling stops delayPress, so a pending long press never fires.
        StopAllCoroutines();
    }


    private void OnClick()
    {
        if (!m_bIsPressPlay && m_ActionClick != null)
        {
            m_ActionClick();
        }

        m_bIsPressPlay = false;
        // A quick tap stops the pending hold, so PressDown cannot fire after the click.
        if (m_curCoroutine != null)
        {
            StopCoroutine(m_curCoroutine);
        }
    }

    private void OnPress(bool _bPress)
    {
        m_bIsPress = _bPress;
        if( _bPress)
        {
            m_v2PressPos = MonoSingletonDontDestroyed<InputManager>.Instance.IsPressedPos(0);
            m_bIsPressPlay = false;
            m_curCoroutine = StartCoroutine(delayPress());
        }
        else
        {
            if( m_bIsPressPlay && m_ActionPressUp != null)
            {
                m_ActionPressUp();
            }
        }
    }

    private IEnumerator delayPress()
    {
        int nCount = 0;

        for(; ;)
        {
            yield return new WaitForSeconds(0.1f);
            

            if (UICamera.hoveredObject != gameObject)
            {
                m_bIsPress = false;
            }


            // Moving 30 pixels or more from the recorded press position cancels the hold; a
            // 40-pixel drag ends it at the next check.
            float fDist = Vector2.Distance(m_v2PressPos, Input.mousePosition);

            if(fDist >= 30.0f)
            {
                m_bIsPress = false;
            }


            if(!m_bIsPress)
            {
                m_bIsPressPlay = false;
                yield break;
            }

            nCount++;
            if(nCount >= 5)
            {
                break;
            }
        }

        m_bIsPressPlay = true;
        if(m_ActionPressDown != null)
        {
            m_ActionPressDown();
        }

        m_curCoroutine =  null;
    }
}
