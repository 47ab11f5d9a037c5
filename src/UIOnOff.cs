/*
 * A two-state view. On activates the "on" objects and deactivates the "off" objects, and off does
 * the reverse. Both states set the color and sprite switchers to ID 1 for on or 0 for off. The
 * state starts off and is applied at Start, by ChangeState, or by a MsgOnOff message.
 */
using UnityEngine;
using System;

public class UIOnOff : MonoBehaviour
{
	private bool m_bOn = false;

    [SerializeField]
    private GameObject[] m_alpOnObject = new GameObject[0];
    [SerializeField]
    private GameObject[] m_alpOffObject = new GameObject[0];
    [SerializeField]
    private UIColorChange[] m_alpColorChange = new UIColorChange[0];
    [SerializeField]
    private UISpriteChange[] m_alpSpriteChange = new UISpriteChange[0];

    public bool bOn { get { return m_bOn; } }

    void Start()
    {
        ApplyState();
    }

    public void ChangeState(Boolean bOn)
    {
        m_bOn = bOn;
        ApplyState();
    }

    private void ApplyState()
    {
        for (Int32 i = 0; i < m_alpOnObject.Length; ++i )
        {
            // Unassigned or destroyed entries compare as false and are skipped, here and in the
            // loops below.
            if ( m_alpOnObject[i] )
            {
                m_alpOnObject[i].SetActive(m_bOn);
            }
        }

        for ( Int32 i = 0; i < m_alpOffObject.Length; ++i )
        {
            if ( m_alpOffObject[i] )
            {
                m_alpOffObject[i].SetActive(!m_bOn);
            }
        }

        // The bool becomes the switcher ID, so switchers need entries with IDs 0 and 1.
        Int32 iValue = m_bOn ? 1 : 0;

        for ( Int32 i = 0; i < m_alpColorChange.Length; ++i )
        {
            if ( m_alpColorChange[i] )
            {
                m_alpColorChange[i].Change(iValue);
            }
        }

        for ( Int32 i = 0; i < m_alpSpriteChange.Length; ++i )
        {
            if ( m_alpSpriteChange[i] )
            {
                m_alpSpriteChange[i].Change(iValue);
            }
        }
    }
    
    /// <summary>
    /// This is reached through SendMessage with a bool argument.
    /// </summary>
    private void MsgOnOff(Boolean bOn)
    {
        ChangeState(bOn);
    }
}
