/*
 * A Google Play popup with logout, achievements, leaderboard and close buttons. BtnTouch is set
 * when logout starts and blocks the other buttons. Logout asks for confirmation through ConfirmDlg
 * with request ID 0 when the dialog exists. An OK answer saves the user data, logs out and loads
 * scene 0; any other answer clears the flag.
 */
using UnityEngine;

public class GooglePopup : MonoBehaviour
{
	// Singleton ///
	private static GooglePopup _Instance;
	public static GooglePopup Instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(GooglePopup)) as GooglePopup;
			}
			return _Instance;
		}
	}
	////////////////

	// 경고 라벨
	[SerializeField] UILabel m_lpWarningLabel = null;
	// 로그아웃 버튼
	[SerializeField] GameObject m_lpLogoutBtn = null;
	// 업적창 띄우기 버튼
	[SerializeField] GameObject m_lpAchievement = null;
	// 리더보드 버튼
	[SerializeField] GameObject m_lpLeaderboard = null;
	// 닫기 버튼
	[SerializeField] GameObject m_lpCloseBtn = null;
	// 확인 메세지 박스
	[SerializeField] ConfirmDlg m_lpConfirmDlg = null;

	/// <summary>
	/// Set by OnLogoutClick and cleared by a non-OK confirm result.
	/// </summary>
	bool BtnTouch = false;

	// Use this for initialization
	void Start()
	{
		if (m_lpConfirmDlg)
			m_lpConfirmDlg.gameObject.SetActive(false);

		if (m_lpWarningLabel)
			m_lpWarningLabel.gameObject.SetActive(false);

		if (m_lpLogoutBtn)
			UIEventListener.Get(m_lpLogoutBtn).onClick = OnLogoutClick;

		if (m_lpAchievement)
			UIEventListener.Get(m_lpAchievement).onClick = OnAchievementClick;

		if (m_lpLeaderboard)
			UIEventListener.Get(m_lpLeaderboard).onClick = OnLeaderboardClick;

		if (m_lpCloseBtn)
			UIEventListener.Get(m_lpCloseBtn).onClick = OnCloseClick;
	}

	void OnClose()
	{
		if (_Instance == this)
		{
			_Instance = null;
		}
	}

	void MsgClose()
	{
		OnClose();
	}

	public void OnLogoutClick(GameObject obj)
	{
		if (BtnTouch)
			return;

		BtnTouch = true;
		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		if (m_lpConfirmDlg)
		{
			// ID 0 is the ID that MsgConfirmResult checks before logging out.
			m_lpConfirmDlg.ChangeMessage(0, "Google Logout", LocaleManager.Instance.Text(83));
		}
		else
		{
			// Without a confirm dialog the logout runs at once.
			GoogleLogOut();
		}
	}

	public void OnAchievementClick(GameObject obj)
	{
		if (BtnTouch)
			return;

		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		GPSManager.Instance.ShowAchievementsUI();
	}

	public void OnLeaderboardClick(GameObject obj)
	{
		if (BtnTouch)
			return;

		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		GPSManager.Instance.ShowLeaderboardUI();
	}

	public void OnCloseClick(GameObject obj)
	{
		if (BtnTouch)
			return;

		SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

		// The guard above returned if the flag was set, so it is already false here.
		BtnTouch = false;
		PopupControl.Instance.PopupDestroy();
	}

	void MsgConfirmResult(ConfirmDlg.CONFIRMRESULT pResult)
	{
		// Only ID 0 together with OK logs out; any other result re-enables the buttons.
		if (pResult.lNortifyID == 0 && pResult.eResult == ConfirmDlg.CONFIRM.OK)
		{
			GoogleLogOut();
		}
		else
			BtnTouch = false;
	}

	void GoogleLogOut()
	{
		if (m_lpWarningLabel)
		{
			m_lpWarningLabel.text = LocaleManager.Instance.Text(87);
			m_lpWarningLabel.gameObject.SetActive(true);
		}

		// The user data is saved with the QUIT save point before logging out and loading the title
		// scene.
		DataManager.SaveUserData(SAVEPOINT.QUIT, false, true, true, null);
		NetworkManager.Instance.Logout(true);

		// 타이틀 로딩
		Application.LoadLevel(0);
	}
}
