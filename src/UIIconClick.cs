/*
 * A clickable icon that passes its integer code to the callback given to Init. OnOff drives an
 * optional UIOnOff view. Unless only the view should change, OnOff also installs or removes the
 * click handler, so an off icon ignores clicks.
 */
using UnityEngine;
using System;

public class UIIconClick : MonoBehaviour
{
	[SerializeField]
	private Int32 m_iCode;
	[SerializeField]
	private Action<Int32> m_lpClickProc;
	[SerializeField]
	private UIOnOff		  m_lpOnOff;

	void Awake()
	{
        CheckOnOffComponent();
    }

    public void ChangeCode(Int32 iCode)
    {
        m_iCode = iCode;
    }

	public void Init( Int32 iCode, Action<Int32> lpClickProc )
	{
        // The lookup is repeated here because Awake has not run on an object that is still
        // inactive when Init is called.
        CheckOnOffComponent();

        ChangeCode( iCode );
		m_lpClickProc = lpClickProc;
		UIEventListener.Get( gameObject ).onClick = OnIconClick;
    }

	public void OnOff(Boolean bOn, Boolean bOnlyViewChange = false)
	{
        if (m_lpOnOff)
        {
            m_lpOnOff.ChangeState(bOn);
        }

		if (bOnlyViewChange == false)
			UIEventListener.Get( gameObject ).onClick = bOn ? OnIconClick : null;
    }

	private void OnIconClick( GameObject obj )
	{
		// Clicks whose sender is not this object are ignored.
		if( obj != gameObject )
			return;

		if( m_lpClickProc != null )
			m_lpClickProc( m_iCode );
	}

    private void CheckOnOffComponent()
    {
        if (m_lpOnOff == false)
        {
            // The first UIOnOff on this object or its children is used, inactive ones included.
            UIOnOff[] alp = gameObject.GetComponentsInChildren<UIOnOff>(true);
            if (alp.Length > 0)
                m_lpOnOff = alp[0];
        }
    }
}
