/*
 * Base panel for a row of shortcut icons, with a tab that slides the panel between shown and
 * hidden. A tab click plays the tween forward or in reverse, and further tab clicks are ignored
 * while it runs. OnTweenEnd must be wired to the tween's finish: it flips the stored state and
 * disables the tween, which unlocks the tab. Icon clicks pass an integer code to the OnItemClick
 * callback. MsgChangeShortKey and MsgChangeEquip messages go to virtual hooks that subclasses
 * override for their own shortcut type.
 */
using System;
using UnityEngine;

public class ShortKeyDlg : MonoBehaviour {
    public enum STATE
    {
        SHOW,
        HIDE,
    }

    [SerializeField]
    protected UIEventListener m_lpTab = null;

    [SerializeField]
    protected UITweener m_lpChangeState = null;

    [SerializeField]
    protected UIIconClick [] m_alpItem = new UIIconClick[0];

    protected Action<int> m_lpItemClickProc = null;

    /// <summary>
    /// Starts hidden, so the first tab click plays the tween forward.
    /// </summary>
    STATE m_eState = STATE.HIDE;

    public Action<int> OnItemClick
    {
        get { return m_lpItemClickProc; }
        set { m_lpItemClickProc = value; }
    }

    void Start()
    {
        InitTab();
        // InitCode runs after InitTab; the base version gives each icon its index as its click
        // code.
        InitCode();
    }

    protected virtual void InitTab()
    {
        if (m_lpChangeState)
            m_lpChangeState.enabled = false;

        if (m_lpTab)
        {
            m_lpTab.onClick = OnTabClickProc;
        }
    }

    protected virtual void InitCode()
    {
        for (int i=0; i<m_alpItem.Length; ++i )
            m_alpItem[i].Init(i, OnItemClickProc);
    }

    protected virtual void OnTabClickProc(GameObject obj)
    { 
        if (m_lpChangeState == false)
            return;

        // An enabled tween means an animation is in progress, so this click is dropped.
        if (m_lpChangeState.enabled)
            return;

        m_lpChangeState.enabled = true;

        if (m_eState == STATE.SHOW)
            m_lpChangeState.PlayReverse();
        else
            m_lpChangeState.PlayForward();
    }

    protected virtual void OnItemClickProc(int iCode)
    {
        if (m_lpItemClickProc != null)
        {
            m_lpItemClickProc(iCode);
        }
    }

    public virtual void OnTweenEnd()
    {
        // The state flips only when the tween finishes, so m_eState always describes where the
        // panel ended up.
        if( m_eState == STATE.SHOW )
            m_eState = STATE.HIDE;
        else
            m_eState = STATE.SHOW;

        m_lpChangeState.enabled = false;
    }

    protected virtual void OnChangeShortKey(SHORTKEY eTarget)
    {
    }

    void MsgChangeShortKey(SHORTKEY eTarget)
    {
        OnChangeShortKey(eTarget);
    }

    protected virtual void OnChangeEquip(SHORTKEY eTarget)
    {
    }

    void MsgChangeEquip(SHORTKEY eTarget)
    {
        OnChangeEquip(eTarget);
    }
}
