using UnityEngine;

/// <summary>
/// Popup with options for restarting seasons automatically: day count, on/off and a reward
/// multiplier. At most one instance exists through Open and Close.
/// </summary>
public class SeasonRestartOptionPopup : MonoBehaviour {
	protected static SeasonRestartOptionPopup m_lpInstance = null;
	/// <summary>
	/// 팝업 생성
	/// </summary>
	/// <returns>생성된 팝업 객체</returns>
	/// <param name="lpParent">팝업에 적용할 부모 객체</param>
	public static SeasonRestartOptionPopup Open( GameObject lpParent ) {
		// Returns the existing instance instead of making a second one.
		if( !m_lpInstance ) {
			GameObject lpResource = Resources.Load( "Prefab/PopupPrefab/SeasonRestartOptionPopupObj" ) as GameObject;

			if( lpResource ) {
				GameObject lpNewObj = null;

				if( lpParent ) {
					lpNewObj = NGUITools.AddChild( lpParent, lpResource );
				} else {
					lpNewObj = Instantiate( lpResource );
				}//if( lpParent )else

				if( lpNewObj ) {
					m_lpInstance = lpNewObj.GetComponent< SeasonRestartOptionPopup >();

					// A prefab without this component is destroyed, and Open returns null.
					if( !m_lpInstance ) {
						Destroy( lpNewObj );
					}//if( !m_lpInstance )
				}//if( lpNewObj )
			}//if( lpResource )
		}//if( !m_lpInstance )

		return m_lpInstance;
	}//Open

	/// <summary>
	/// 팝업 종료
	/// </summary>
	public static void Close () {
		if( m_lpInstance ) {
			Destroy( m_lpInstance.gameObject );
			m_lpInstance = null;
		}//if( m_lpInstance )
	}//Close()

	[SerializeField] protected GameObject OkBtn = null;
	[SerializeField] protected GameObject ExitBtn = null;

	[SerializeField] protected UIInput Input = null;
	[SerializeField] protected UICheckButton AutoToggleBtn = null;
	[SerializeField] protected UICheckButton MultToggleBtn = null;

	[SerializeField] protected UILabel m_lpAutoProceedTicketCount = null;

	protected bool m_bAutoOn = false;
	protected int m_iDays = 0;
	protected bool m_bMult = false;

	//					Start
	void Start () {
		UIEventListener.Get(OkBtn).onClick = OnOkClick;
		UIEventListener.Get(ExitBtn).onClick = OnExitClick;

		// A stored day count of 0 or less falls back to the maximum, which is enemy count + 1.
		m_iDays = UserData.GameData.iAutoSeasonDays > 0 ? UserData.GameData.iAutoSeasonDays : DataReader.Instance.EnemyDataList.Count + 1;
		m_bAutoOn = UserData.GameData.bAutoSeasonRestart;
		m_bMult = UserData.GameData.iAutoSeasonMult > 1;

		Input.value = m_iDays.ToString();
		AutoToggleBtn.ChangeState( m_bAutoOn );
		MultToggleBtn.ChangeState( m_bMult );

		if( m_lpAutoProceedTicketCount ) {
			m_lpAutoProceedTicketCount.text = string.Format( LocaleManager.Instance.Text( 170 ), UserData.GameData.iAutoProceedTicket, GameManager.iAutoProceedTicketMax );
		}//if( m_lpAutoProceedTicketCount )
	}//Start()
	//!					Start

	//					On*Click
	public void OnAutoToggleClick () {
		m_bAutoOn = !m_bAutoOn;
		AutoToggleBtn.ChangeState( m_bAutoOn );
	}//OnAutoToggleClick()

	public void OnMultToggleClick () {
		m_bMult = !m_bMult;
		MultToggleBtn.ChangeState( m_bMult );
	}//OnMultToggleClick()

	public void OnOkClick ( GameObject obj ) {
		SoundManagerSc.EffectPlaySound( obj, SoundManagerSc.SoundType.BUTTON );

		//						파싱하고 범위 체크
		if( int.TryParse( Input.value, out m_iDays ) ) {
			//					하한
			if( m_iDays < GameManager.iMinSeasonDays ) {
				m_iDays = GameManager.iMinSeasonDays;
			}//if(m_iDays < GameManager.iMinSeasonDays )

			//					상한
			if( m_iDays > DataReader.Instance.EnemyDataList.Count + 1 ) {
				m_iDays = DataReader.Instance.EnemyDataList.Count + 1;
			}//if( m_iDays > DataReader.Instance.EnemyDataList.Count + 1 )
		} else {//if( int.TryParse( Input.value, out m_iDays ) ) else
			//						숫자 파싱 안되는 경우 최대값
			m_iDays = DataReader.Instance.EnemyDataList.Count + 1;
		}//if( int.TryParse( Input.value, out m_iDays ) ) else
		//						!파싱하고 범위 체크
		
		//						유저 데이터 씌우고 몇일째 인지 저장
		UserData.GameData.iAutoSeasonDays = m_iDays;
		UserData.GameData.bAutoSeasonRestart = m_bAutoOn;
		// The multiplier is stored as 2 or 1, matching the > 1 check in Start.
		UserData.GameData.iAutoSeasonMult = m_bMult ? 2 : 1;
		//						!

		Close();
	}//OnOkClick()

	public void OnExitClick ( GameObject obj ) {
		SoundManagerSc.EffectPlaySound( obj, SoundManagerSc.SoundType.BUTTON );

		Close();
	}//OnExitClick()
	//!					On*Click

	public void MsgAutoBtnClick () {
		OnAutoToggleClick();
	}//MsgAutoBtnClick()

	public void MsgMultBtnClick () {
		OnMultToggleClick();
	}//MsgMultBtnClick()
}
