/*
 * Passes one integer mode to every assigned label, color and sprite switcher by calling
 * Change(mode) on each. The mode starts at 0 and is applied at Start, by ChangeState, or by a
 * MsgChangeMode message.
 */
using UnityEngine;
using System;

public class UIMode : MonoBehaviour
{
	private int m_iMode = 0;

	[SerializeField]
	private UILabelChange[] m_alpLabelChange = new UILabelChange[0];
	[SerializeField]
	private UIColorChange[] m_alpColorChange = new UIColorChange[0];
    [SerializeField]
    private UISpriteChange[] m_alpSpriteChange = new UISpriteChange[0];

    public int iMode { get { return m_iMode; } }

    void Start()
    {
        ApplyState();
    }

    public void ChangeState(Int32 iMode)
    {
        m_iMode = iMode;
        ApplyState();
    }

    private void ApplyState()
    {
        for (int i = 0; i < m_alpLabelChange.Length; ++i)
        {
            if (m_alpLabelChange[i])
            {
                m_alpLabelChange[i].Change(m_iMode);
            }
        }

        // For example, mode 2 makes each switcher show its entry with ID 2, or its fallback if it
        // has no such entry.
        for (int i = 0; i < m_alpColorChange.Length; ++i )
        {
            if (m_alpColorChange[i])
            {
                m_alpColorChange[i].Change(m_iMode);
            }
        }

        for (int i = 0; i < m_alpSpriteChange.Length; ++i)
        {
            if (m_alpSpriteChange[i])
            {
                m_alpSpriteChange[i].Change(m_iMode);
            }
        }
    }
    
    /// <summary>
    /// This is reached through SendMessage, so it works without a direct reference to this
    /// component.
    /// </summary>
    private void MsgChangeMode(int iMode)
    {
        ChangeState(iMode);
    }
}
