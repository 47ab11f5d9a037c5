/*
 * Message box with one or two buttons. It reports the user's choice by calling a method, named in
 * Init, on a notify target: true for OK, false for Cancel. The button mode indexes parallel arrays
 * that set the OK button's position and the label ids of both buttons. Both buttons hide the box
 * after they act.
 */
using UnityEngine;

public class TempMsgBox : MonoBehaviour {
    public enum BTNMODE
    {
        OK,
		OKCANCEL,
		RETRYQUIT,
        /// <summary>
        /// NUM only marks the count; the arrays have three entries, one for each mode before it.
        /// </summary>
        NUM
    }

    [SerializeField]
    private UILabel Label = null;

    [SerializeField]
    private UILabelButton OkBtn = null;
    [SerializeField]
    private UILabelButton CancelBtn = null;
    protected BTNMODE m_eBtnMode;

    [SerializeField]
    private Vector3[] m_vOkBtnOffset = new Vector3[] { new Vector3( 0.0f, 0.0f, 0.0f ), new Vector3( 100.0f, 0.0f, 0.0f ), new Vector3( 100.0f, 0.0f, 0.0f ) };
    private int[] m_aiOkString  = new int[] { 1, 1, 3 };
    private int[] m_aiCancelString  = new int[] { 4, 4, 6 };
    private string m_strMsgFuncName = string.Empty;

    /// <summary>
    /// Reset by Init. It lets OK send its message only once per Init; Cancel has no such guard.
    /// </summary>
    protected bool BtnTouch;

	protected GameObject m_lpNortifyTarget = null;
	public GameObject mNortifyTarget { get { return m_lpNortifyTarget; } set { m_lpNortifyTarget = value; } }

    void Start()
    {
        if (OkBtn)
        {
            UIEventListener.Get(OkBtn.lpRoot).onClick = OkClick;
        }
        if (CancelBtn)
        {
            UIEventListener.Get(CancelBtn.lpRoot).onClick = CancelClick;
        }
    }

    public void Init(string strMsgText, GameObject pNortifyTarget, string strMsgFuncName, BTNMODE eBtnMode = BTNMODE.OK)
    {
        m_lpNortifyTarget = pNortifyTarget;

        Label.text = strMsgText;
        m_strMsgFuncName = strMsgFuncName;
        BtnTouch = false;
        m_eBtnMode = eBtnMode;
        if (OkBtn)
        {
            OkBtn.transform.localPosition = m_vOkBtnOffset[ (int)m_eBtnMode ];
            OkBtn.ChangeLabel(m_aiOkString[(int)m_eBtnMode]);
        }
        if (CancelBtn)
        {
			// Cancel is hidden only in OK mode.
			CancelBtn.SetActive(m_eBtnMode == BTNMODE.OK ? false : true);
            CancelBtn.ChangeLabel(m_aiCancelString[(int)m_eBtnMode]);
        }
    }
    public void ChangeLabel(string strMsgText)
    {
        Label.text = strMsgText; 
    }
    public void ChangeBtnMsg(string strMsgFuncName)
    {
        m_strMsgFuncName = strMsgFuncName;
    }
    public void OkClick ( GameObject obj )
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        if (!BtnTouch)
        {
            BtnTouch = true;
			if( m_lpNortifyTarget ) {
				m_lpNortifyTarget.SendMessage( m_strMsgFuncName, true );
			}//if( m_lpNortifyTarget )
        }
        gameObject.SetActive(false);
    }
    public void CancelClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
		if( m_lpNortifyTarget ) {
			m_lpNortifyTarget.SendMessage( m_strMsgFuncName, false );
		}//if( m_lpNortifyTarget )
        gameObject.SetActive(false);
    }
}
