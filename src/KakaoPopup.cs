/*
 * A settings popup for the linked social account, showing its login ID with logout, unlink,
 * customer-mail and close buttons. Start hides the confirm dialog and warning label, wires the
 * buttons and fills the ID label. Logout and unlink ask through ConfirmDlg when it is assigned,
 * and the answer comes back in MsgConfirmResult keyed by notify ID 0 (logout) or 1 (unlink);
 * without the dialog they run at once. BtnTouch blocks further button presses while a logout is
 * pending, and MsgKakaoUnlinkResult offers the unlink prompt again after a failed unlink.
 */
using UnityEngine;

public class KakaoPopup : MonoBehaviour
{
	/// <summary>
	/// Filled lazily by the Instance getter; OnClose clears it only when it still points at this
	/// object, so a different popup's cache is left alone.
	/// </summary>
	private static KakaoPopup _Instance;
	[SerializeField]
	private UILabel m_lpKakaoID;
	[SerializeField]
	private UILabel m_lpWarningLabel;
	[SerializeField]
	private GameObject m_lpCustomerQuestionBtn;
	[SerializeField]
	private GameObject m_lpMessageBlockBtn;
	[SerializeField]
	private GameObject m_lpLogoutBtn;
	[SerializeField]
	private GameObject m_lpUnlinkBtn;
	[SerializeField]
	private GameObject m_lpCloseBtn;
	[SerializeField]
	private ConfirmDlg m_lpConfirmDlg;
	/// <summary>
	/// Set by a logout click and cleared when the confirm answer is not an OK for ID 0 or 1; while
	/// true, logout, unlink and close clicks are ignored.
	/// </summary>
	private bool BtnTouch;

	public static KakaoPopup Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(KakaoPopup)) as KakaoPopup;
			}
			return _Instance;
		}
	}

	private void Start()
	{
		if ((bool)m_lpConfirmDlg)
		{
			m_lpConfirmDlg.gameObject.SetActive(false);
		}
		if ((bool)m_lpWarningLabel)
		{
			m_lpWarningLabel.gameObject.SetActive(false);
		}
		if ((bool)m_lpCustomerQuestionBtn)
		{
			UIEventListener.Get(m_lpCustomerQuestionBtn).onClick = OnCustomerClick;
		}
		if ((bool)m_lpLogoutBtn)
		{
			UIEventListener.Get(m_lpLogoutBtn).onClick = OnLogoutClick;
		}
		if ((bool)m_lpUnlinkBtn)
		{
			UIEventListener.Get(m_lpUnlinkBtn).onClick = OnUnlinkClick;
		}
		if ((bool)m_lpCloseBtn)
		{
			UIEventListener.Get(m_lpCloseBtn).onClick = OnCloseClick;
		}
		FindID();
	}

	private void OnClose()
	{
		if (_Instance == this)
		{
			_Instance = null;
		}
	}

	private void FindID()
	{
		if (!m_lpKakaoID)
		{
			return;
		}
		// If no login record of that source exists, the label keeps whatever text the prefab gave
		// it.
		PlayerLogIn ownerLogInSafe = NetworkManager.Instance.GetOwnerLogInSafe(PlayerLogIn.IDSOURCE.KAKAO);
		if (ownerLogInSafe != null)
		{
			m_lpKakaoID.text = ownerLogInSafe.strLoginID;
		}
	}

	private void MsgClose()
	{
		OnClose();
	}

	private void OnCustomerClick(GameObject obj)
	{
		GameSceneHelper.OpenMail();
	}

	public void OnLogoutClick(GameObject obj)
	{
		if (!BtnTouch)
		{
			BtnTouch = true;
			SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
			if ((bool)m_lpConfirmDlg)
			{
				// Notify ID 0 marks this prompt as logout for MsgConfirmResult.
				m_lpConfirmDlg.ChangeMessage(0L, LocaleManager.Instance.Text(82), LocaleManager.Instance.Text(83));
			}
			else
			{
				KakaoLogOut();
			}
		}
	}

	public void OnUnlinkClick(GameObject obj)
	{
		if (!BtnTouch)
		{
			SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
			if ((bool)m_lpConfirmDlg)
			{
				// ID 1 marks unlink; the retry prompt in MsgKakaoUnlinkResult reuses 1, so an OK
				// there calls KakaoUnlink again.
				m_lpConfirmDlg.ChangeMessage(1L, LocaleManager.Instance.Text(84), LocaleManager.Instance.Text(85), LocaleManager.Instance.Text(86));
			}
			else
			{
				KakaoUnlink();
			}
		}
	}

	public void OnCloseClick(GameObject obj)
	{
		if (!BtnTouch)
		{
			SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
			BtnTouch = false;
			PopupControl.Instance.PopupDestroy();
		}
	}

	private void MsgConfirmResult(ConfirmDlg.CONFIRMRESULT pResult)
	{
		// Cancel, or any ID other than 0 or 1, lands in the else branch and re-enables the
		// buttons.
		if (pResult.lNortifyID == 0 && pResult.eResult == ConfirmDlg.CONFIRM.OK)
		{
			KakaoLogOut();
		}
		else if (pResult.lNortifyID == 1 && pResult.eResult == ConfirmDlg.CONFIRM.OK)
		{
			KakaoUnlink();
		}
		else
		{
			BtnTouch = false;
		}
	}

	private void KakaoLogOut()
	{
		if ((bool)m_lpWarningLabel)
		{
			m_lpWarningLabel.text = LocaleManager.Instance.Text(87);
			m_lpWarningLabel.gameObject.SetActive(true);
		}
		// User data is saved before the network logout, and scene 0 is loaded last.
		DataManager.SaveUserData(SAVEPOINT.QUIT);
		NetworkManager.Instance.Logout(true);
		Application.LoadLevel(0);
	}

	private void KakaoUnlink()
	{
		if ((bool)m_lpWarningLabel)
		{
			m_lpWarningLabel.text = LocaleManager.Instance.Text(88);
			m_lpWarningLabel.gameObject.SetActive(true);
		}
		// The first argument is true only when fUnlinkDataRetentionPeriod is above zero; the
		// result callback is GameManager.OnKakaoUninkResult, not a method of this popup.
		NetworkManager.Instance.RequestKakaoUnlink(KakaoSocialManager.fUnlinkDataRetentionPeriod > 0f, GameManager.OnKakaoUninkResult);
	}

	/// <summary>
	/// A success does nothing here. On failure, with a dialog the warning is hidden and a retry
	/// prompt with ID 1 is shown; without a dialog the failure text goes on the warning label.
	/// </summary>
	private void MsgKakaoUnlinkResult(bool bSuccess)
	{
		if (!bSuccess)
		{
			if ((bool)m_lpConfirmDlg)
			{
				if ((bool)m_lpWarningLabel)
				{
					m_lpWarningLabel.gameObject.SetActive(false);
				}
				m_lpConfirmDlg.ChangeMessage(1L, LocaleManager.Instance.Text(84), "탈퇴하지 못했습니다. 재시도 하시겠습니까?\n 탈퇴후 앱은 종료됩니다.", LocaleManager.Instance.Text(86));
			}
			else if ((bool)m_lpWarningLabel)
			{
				m_lpWarningLabel.text = "탈퇴하지 못했습니다.";
				m_lpWarningLabel.gameObject.SetActive(true);
			}
		}
	}
}
