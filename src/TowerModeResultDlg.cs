/*
 * Fills the tower mode result dialog from a TowerModeResult: the win or fail panel, reward amounts
 * from the stage data, stage level, play time and slay count. Open also wires the close button.
 * Its click sends MsgCloseResultDlg to mNortifyTarget, so closing does nothing until that target
 * is set.
 */
using UnityEngine;
using static TowerMode;

public class TowerModeResultDlg : MonoBehaviour 
{
	#region webplayer_vars
	/// <summary>
	/// One label per reward, in the same order as the stage's aiReward entries.
	/// </summary>
	[SerializeField] private UILabel[] ResultItemCnt = new UILabel[]{null,null,null,null,null} ;
	#endregion

	#region private_vars
	private bool m_bWinMode = false ;
	private TowerStageData m_lpStageData = null ;
	[SerializeField] private GameObject m_lpWinObject = null ;
	[SerializeField] private GameObject m_lpFailObject = null ;
	[SerializeField] private UILabel m_lpPlayStage = null ;
	[SerializeField] private UILabel m_lpPlayTime = null ;
	[SerializeField] private UILabel m_lpSlayCount = null ;
	[SerializeField] private GameObject CloseBtn = null ;
	protected GameObject m_lpNortifyTarget = null ;
	#endregion

	#region public_properties
	public GameObject mNortifyTarget { get { return m_lpNortifyTarget ; } set { m_lpNortifyTarget = value ; } }
	#endregion

	#region public_methods
	public void SetActive( bool bActive )
	{ gameObject.SetActive( bActive ) ; }

	public void Open( TowerModeResult pResult )
	{ 
		m_bWinMode = pResult.bWin ;
		m_lpStageData = DataReader.Instance.TowerStageDataDic[ pResult.iStage ] ;

		if( m_bWinMode ) {
			if( m_lpWinObject ) m_lpWinObject.SetActive( true ) ;
			if( m_lpFailObject ) m_lpFailObject.SetActive( false ) ;

			int i = 0 ;
			// Only the first five labels receive rewards; the next loop sets any extra labels to
			// "0".
			for( ; i < 5 ; i ++ ) {
				if( ResultItemCnt[i] ) {
					SharpBag.Math.BigDecimal lpValue = SharpBag.Math.BigDecimal.ParseExponent( m_lpStageData.aiReward[i] ) ;

					// Values under 1,000,000 are printed in full and larger ones go through
					// GameManager.ChangeMoney. A result still longer than six characters is also
					// passed through ChangeMoney.
					string strResult = ( lpValue < 1000000 ) ? lpValue.ToString() : GameManager.ChangeMoney( lpValue.ToString() ) ;

					if( strResult.Length > 6 )	{
						strResult = GameManager.ChangeMoney( lpValue.ToString() ) ;
					}

					// 슬레이트 2배 일때만 배수 표시
					if( i == 3 && 0 < UserData.GameData.rSlateX2LimitUtcTime.Ticks )	{
						strResult += " x 2";
					}

					// 경험치 2배 일때만 배수 표시
					if (i == 4 && 0 < UserData.GameData.rExpX2LimitUtcTime.Ticks) {
						strResult += " x 2";
					}

					ResultItemCnt[i].text = strResult ;
				}
			}

			for( ; i < ResultItemCnt.Length ; i ++ ) {
				if( ResultItemCnt[i] ) ResultItemCnt[i].text = "0" ;
			}

		}
		else {
			if( m_lpWinObject ) m_lpWinObject.SetActive( false ) ;
			if( m_lpFailObject ) m_lpFailObject.SetActive( true ) ;
		}

		if( m_lpPlayStage ) m_lpPlayStage.text = "LEVEL " + pResult.iStage ;
		if( m_lpPlayTime ) {
			// lTicks is a TimeSpan tick count. Days are not printed, so 25 hours of play shows as
			// 01:00:00.
			System.TimeSpan span = new System.TimeSpan( pResult.lTicks ) ;
			m_lpPlayTime.text = "Time " + string.Format( "{0:D2}:{1:D2}:{2:D2}",
														 span.Hours, span.Minutes, span.Seconds ) ;
		}

		if( m_lpSlayCount ) m_lpSlayCount.text = "Slay Count : " + pResult.iNumSlayUnit ;
		// Assigning onClick replaces any earlier handler, so calling Open again does not add a
		// second one.
		if( CloseBtn ) UIEventListener.Get( CloseBtn ).onClick = OnClickClose ;
	}
	#endregion

	#region private_localFunc
	private void OnClickClose( GameObject obj )
	{ if( m_lpNortifyTarget ) m_lpNortifyTarget.SendMessage( "MsgCloseResultDlg", gameObject ) ;
	}
	#endregion
}; // TowerModeResultDlg
