/*
 * Message dialog that shows itself and then fades out on its own. LaunchMessage sets state VIEW,
 * resets the timer to m_fViewTerm and starts CoAct if it is not running; CoAct calls OnActRun each
 * frame until the state is HIDE, then OnActFinish hides the object. The dialog stays fully visible
 * for m_fViewTerm seconds, then in CLOSE its panel alpha falls to 0 over m_fCloseTerm.
 */
using System.Collections;
using UnityEngine;

public class MessageAutoCloseDlg : MessageDlg
{
	public enum STATE
	{
		HIDE = 0,
		VIEW,
		CLOSE,
		NUM
	}
	protected UIPanel m_lpUI;
	protected STATE m_eState;
	protected IEnumerator m_lpCoAct;
	protected float m_fActTime;

	[SerializeField] protected float m_fViewTerm = 2.0f;
	[SerializeField] protected float m_fCloseTerm = 0.5f;


	#region public method
	public override void ChangeMessage(string strTitle, string strMessage, bool bActivate = true)
	{
		base.ChangeMessage(strTitle, strMessage, bActivate);

		if(bActivate) LaunchMessage(Vector3.zero);
	}

	public virtual void ChangeMessage(string strMessage, Vector3 vLocalPos, bool bTimeReset = true)
	{
		m_lpMessage.text = strMessage;
		LaunchMessage(vLocalPos, bTimeReset);
	}

	public virtual void LaunchMessage(Vector3 vLocalPos, bool bTimeReset = true)
	{
		if(!gameObject.activeSelf) 
			gameObject.SetActive(true);

		GetComponent<Transform>().localPosition = vLocalPos;
		if(m_eState == STATE.HIDE)	gameObject.SetActive(true);
		if(m_lpUI)					m_lpUI.alpha = 1.0f;
		if(bTimeReset) 				m_fActTime = m_fViewTerm;

		m_eState = STATE.VIEW;

		// Only one loop runs at a time; launching again while shown just resets the state and
		// timer, and the running loop picks that up.
		if(m_lpCoAct == null)
		{
			m_lpCoAct = CoAct();
			StartCoroutine(m_lpCoAct);
		}
	}

	public virtual void ChangeTerms(float[] afTerm)
	{
		if(afTerm == null) return;
		if(afTerm.Length <= 0) return;

		m_fViewTerm = afTerm[0];
		// The first element sets the view time; a second, if given, sets the fade time.
		if(afTerm.Length > 1) m_fCloseTerm = afTerm[1];
	}
	#endregion

	#region override method
	protected override void OnAwake()
	{
		base.OnAwake();

		if(m_lpUI == null) m_lpUI = this.gameObject.GetComponent<UIPanel>();

		if(m_lpUI) m_lpUI.alpha = 0.0f;

		// The dialog starts hidden and transparent until a message is launched.
		gameObject.SetActive(false);
	}
	#endregion

	#region private, protected method
	private IEnumerator CoAct()
	{
		while(m_eState != STATE.HIDE)
		{
			yield return null;

			OnActRun();
		}

		OnActFinish();
	}

	protected virtual int OnActRun()
	{
		m_fActTime -= Time.deltaTime;

		if(m_fActTime < 0.0f)
		{
			if(m_eState == STATE.VIEW)
			{
				m_fActTime = m_fCloseTerm;
				m_eState = STATE.CLOSE;
			}
			else if(m_eState == STATE.CLOSE)
			{
				m_eState = STATE.HIDE;
			}
		}

		if(m_eState == STATE.CLOSE && m_lpUI)
		{
			// Alpha follows the remaining close time; for example with a 0.5 s close term and 0.25
			// s left, alpha is 0.5.
			m_lpUI.alpha = Mathf.Clamp01(m_fActTime / m_fCloseTerm);
		}

		return 0;
	}

	protected virtual int OnActFinish()
	{
		if(m_lpUI) m_lpUI.alpha = 0.0f;
		m_lpCoAct = null;

		gameObject.SetActive(false);

		return 0;
	}

	protected override void OnButtonClick(GameObject obj)
	{
		// A click ends the fade at once and hides the dialog before the base click handling runs.
		OnActFinish();
		base.OnButtonClick(obj);
	}
	#endregion
}
