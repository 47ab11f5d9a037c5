/*
 * Runs one cooldown timer per quest from Update and adds quest gold to
 * InGameScene.Instance.UserCoin each time a running timer reaches zero. Initialize must run first,
 * because it builds the timer list that every other method indexes by quest index. StartAllTimer
 * and StartTimer only start QuestList animations; RunTimer is what marks a timer as running.
 * UpdateTimer then counts down, drives the linked QuestObject's label and bar, pays out, refills
 * the timer and stops it. ResetAllTimer shortens every term by a step taken from the quest's base
 * seconds.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Quest timer state.
/// </summary>
public class QuestTimer
{
	/// <summary>
	/// Full cooldown length in seconds, never below 1.
	/// </summary>
	public float fCoolTerm ;
	/// <summary>
	/// Seconds left. It counts down while bRun is true and is refilled to fCoolTerm on payout.
	/// </summary>
	public float fCoolTime ;
	/// <summary>
	/// UpdateTimer only counts down timers that have this set.
	/// </summary>
	public bool bRun ;
	/// <summary>
	/// QuestObject whose label and bar this timer updates; RunTimer or UpdateTimer fills it in
	/// lazily.
	/// </summary>
	public QuestObject lpObject ;
};

public class QuestTimeManager : MonoBehaviour
{
	// Instance...
	private static QuestTimeManager _Instance = null;
	/// <summary>
	/// Finds the manager in the scene or, if there is none, creates a GameObject and adds one, so
	/// callers do not need to place it in the scene.
	/// </summary>
	public static QuestTimeManager Instance
	{
		get
		{            
			if (_Instance == null)
			{
				_Instance = FindObjectOfType(typeof(QuestTimeManager)) as QuestTimeManager;

				if (_Instance == null)
				{
					GameObject obj = new GameObject("QuestTimeManagerObj");
					if (obj) { _Instance = obj.AddComponent <QuestTimeManager>(); }
				}
			}
			return _Instance;
		}
	}
	
	// Timer value...
	private List<QuestTimer> m_aTimer = new List<QuestTimer>() ;

	// Timer loop control...
	private void Update() { UpdateTimer() ; }
	
	// Initialize quest timer...
	public void Initialize()
	{
		// Clearing first lets Initialize run again without duplicating timers.
		m_aTimer.Clear() ;
		
		// Quest data keys start at 1, so timer i reads QwestDataDic[i+1] but UsetQuestInfo[i].
		for( int i = 0 ; i < DataReader.Instance.QwestDataDic.Count ; i ++ )
		{
			QuestTimer lpTimer = new QuestTimer() ;
			// The term is the quest's base seconds times the user's QUEST_TIME stat. Example: 60
			// seconds and a stat of 2 give 120. Anything under 1 is raised to 1.
			float fValue = DataReader.Instance.QwestDataDic[i+1].Second * ( float )GameManager.UserStat[(int)USERSTAT.QUEST_TIME] ;
			if( fValue < 1 ) fValue = 1 ;
			lpTimer.fCoolTerm = fValue ;

			float fTime = lpTimer.fCoolTerm ;
			// A non-zero saved QuestTime resumes that remainder; zero starts from a full term.
			if( UserData.GameData.UsetQuestInfo[i].QuestTime != 0 )
				fTime = UserData.GameData.UsetQuestInfo[i].QuestTime ;

			lpTimer.fCoolTime = fTime ;
			lpTimer.bRun = false ;
			m_aTimer.Add( lpTimer ) ;
		}
	}

	// Timer start control...
	public int iTimerCount { get { return m_aTimer.Count ; } }
	public void StartAllTimer()
	{
		// Auto quests (QuestAble) start the auto animation. Non-auto quests with saved time left
		// start the normal cooldown animation. Quests with neither are skipped.
		for( int i = 0 ; i < m_aTimer.Count ; i ++ )
		{
			if( UserData.GameData.UsetQuestInfo[i].QuestAble )
			{
				if( QuestList.Instance )
				{
					QuestList.Instance.ObjectPlay( i ) ;
					// ObjectList may be shorter than the timer list; the count check skips the
					// animation for any missing object.
					if( QuestList.Instance.ObjectList.Count > i )
						QuestList.Instance.AutoCoolTimeAniStart( QuestList.Instance.ObjectList[i], m_aTimer[i].fCoolTime ) ;
				}
				// The saved remainder is zeroed even when QuestList is absent, so it is never
				// resumed twice.
				UserData.GameData.UsetQuestInfo[i].QuestTime = 0 ;
			}
			else if( UserData.GameData.UsetQuestInfo[i].QuestTime != 0 )
			{
				if( QuestList.Instance ) {
					QuestList.Instance.ObjectPlay( i ) ;
					if( QuestList.Instance.ObjectList.Count > i )
						QuestList.Instance.CoolTimeAniStart( QuestList.Instance.ObjectList[i], m_aTimer[i].fCoolTime ) ;
				}

				UserData.GameData.UsetQuestInfo[i].QuestTime = 0 ;
			}
		}
	}

	// Start a quest a special...
	public void StartTimer( int iIndex )
	{
		// Starts the cooldown animation with the timer's current remaining time. It does not set
		// bRun itself, and does nothing without a QuestList.
		if( QuestList.Instance ) {
			QuestList.Instance.ObjectPlay( iIndex ) ;
			if( QuestList.Instance.ObjectList.Count > iIndex )
				QuestList.Instance.CoolTimeAniStart( QuestList.Instance.ObjectList[iIndex], m_aTimer[iIndex].fCoolTime ) ;
		}
	}

	// Timer stop control...
	public void StopAllTimer()
	{
		// Clears bRun but keeps fCoolTime, so a later RunTimer continues from the time that was
		// left.
		for( int i = 0 ; i < m_aTimer.Count ; i ++ )
		{
			if( m_aTimer[i].bRun )
			{
				m_aTimer[i].bRun = false ;
			}
		}
	}

	//	이걸 또 왜 만듬....
	public float CoolTerm( int iIndex ) { return m_aTimer[iIndex].fCoolTerm ; }
	public float CoolTime( int iIndex ) { return m_aTimer[iIndex].fCoolTime ; }

	// Reset timers...
	public void ResetAllTimer()
	{
		// The subtraction is done in BigDecimal and the result is cast back to float.
		for( int i = 0 ; i < DataReader.Instance.QwestDataDic.Count ; i ++ )
		{
			SharpBag.Math.BigDecimal fQuestBindDeprecationPer = new SharpBag.Math.BigDecimal( DataReader.Instance.QwestDataDic[i+1].Second ) ;
			SharpBag.Math.BigDecimal fQuestDeprecation = new SharpBag.Math.BigDecimal( 0.05f ) ;
			
			SharpBag.Math.BigDecimal fResult = new SharpBag.Math.BigDecimal( m_aTimer[i].fCoolTerm ) ;
			// Each reset takes 5% of the base seconds off the current term, e.g. base 60 and term
			// 60 give 57. It clamps at the same minimum of 1 used in Initialize.
			fResult = fResult -  ( fQuestBindDeprecationPer * fQuestDeprecation ) ;

			m_aTimer[i].fCoolTerm = (float)fResult ;

			if( m_aTimer[i].fCoolTerm < 1 ) m_aTimer[i].fCoolTerm = 1 ;

			// Quests not yet bought get a full reset: the label shows the new term and the
			// remaining time is set to it.
			if( ! UserData.GameData.UsetQuestInfo[i].QuestBuy )
			{
				if( QuestList.Instance && QuestList.Instance.ObjectList.Count > i )
				{
					QuestList.Instance.ObjectList[i].
									  GetComponent<QuestObject>().
									  QuestTime.text = QuestList.Instance.ObjectList[i].
									  				   GetComponent<QuestObject>().
									  				   SetCoolTime( ( int )m_aTimer[i].fCoolTerm ) ;
				}
				m_aTimer[i].fCoolTime = m_aTimer[i].fCoolTerm ;
			}
			else if( ! UserData.GameData.UsetQuestInfo[i].QuestAble )
			{
				if( ! QuestList.Instance )
					m_aTimer[i].fCoolTime = m_aTimer[i].fCoolTerm ;
				else if( QuestList.Instance.ObjectList.Count > i &&
						 QuestList.Instance.ObjectList[i].GetComponent<QuestObject>().CoolTimeBar.fillAmount == 0 )
					m_aTimer[i].fCoolTime = m_aTimer[i].fCoolTerm ;
			}
		}
	}

	// Object timer start...
	public void RunTimer( int iIndex )
	{
		// A second call on a timer that is already running is ignored, so the object link is set
		// once per run.
		if( m_aTimer[iIndex].bRun ) return ;
		
		m_aTimer[iIndex].bRun = true ;
		if( QuestList.Instance.ObjectList.Count > iIndex )
			m_aTimer[iIndex].lpObject = QuestList.Instance.ObjectList[iIndex].GetComponent<QuestObject>() ;
	}

	// Timer update...
	public void UpdateTimer()
	{
		for( int i = 0 ; i < m_aTimer.Count ; i ++ )
		{
			QuestTimer lpTimer = m_aTimer[i] ;
			if( ! lpTimer.bRun ) continue ;

			// Called once per frame from Update.
			lpTimer.fCoolTime -= Time.deltaTime ;

			// The object is fetched again if it was never found or was destroyed, because the
			// Unity bool check treats a destroyed component as false.
			if( ! lpTimer.lpObject && QuestList.Instance.ObjectList.Count > i )
				lpTimer.lpObject = QuestList.Instance.ObjectList[i].GetComponent<QuestObject>() ;

			if( lpTimer.lpObject ) {
				lpTimer.lpObject.QuestTime.text = lpTimer.lpObject.SetCoolTime( ( int )lpTimer.fCoolTime ) ;
				// The fill grows from 0 to 1 as time passes. Example: a term of 30 with 12 seconds
				// left gives (30-12)/30 = 0.6.
				lpTimer.lpObject.CoolTimeBar.fillAmount = ( lpTimer.fCoolTerm - lpTimer.fCoolTime ) / lpTimer.fCoolTerm ;
			}

			// On expiry the time is clamped to 0 and the bar is emptied. If the object is not
			// enabled, its lock visuals are shown.
			if( lpTimer.fCoolTime <= 0 )
			{
				lpTimer.fCoolTime = 0 ;
				if( lpTimer.lpObject )
				{
					lpTimer.lpObject.CoolTimeBar.fillAmount = 0 ;
					lpTimer.lpObject.isQuest = false ;
					if( ! lpTimer.lpObject.isEnable )
					{
						lpTimer.lpObject.TouchLabel.enabled = true ;
						lpTimer.lpObject.RockImage.SetActive( true ) ;
					}
				}

				decimal fCoin = ( decimal )GameManager.GETCOIN ;
				// The payout is the quest's FirstGold times the GETCOIN multiplier.
				InGameScene.Instance.UserCoin += DataReader.Instance.QwestDataDic[i+1].FirstGold * ( SharpBag.Math.BigDecimal )fCoin ;

				if( GameManager.TVSCENE == TvState.MainTv )
				{
					// Floating reward text appears only on the main TV scene in the Normal state,
					// and only when the reward's NowGrade is at most one grade below the new
					// total's grade.
					if( GameManager.NowGrade( ( DataReader.Instance.QwestDataDic[i+1].FirstGold * ( SharpBag.Math.BigDecimal )fCoin ).ToString() ) -
						GameManager.NowGrade( InGameScene.Instance.UserCoin.ToString() ) >= -1 && 
						GameManager.tState == State.Normal )
						FontManager.Instance.CreateFont( 0, ( int )FontType.Result, ( DataReader.Instance.QwestDataDic[i+1].FirstGold * ( SharpBag.Math.BigDecimal )fCoin ).ToString(), true ) ;
				}

				InGameScene.Instance.ReTextLabel() ;
				// The timer is refilled and stopped, so each run pays once and must be started
				// again to pay again.
				lpTimer.fCoolTime = lpTimer.fCoolTerm ;
				if( lpTimer.lpObject )
				{
					lpTimer.lpObject.CoolTimeValue = lpTimer.fCoolTerm ;
					lpTimer.lpObject.QuestTime.text = lpTimer.lpObject.SetCoolTime( ( int )lpTimer.fCoolTime ) ;
				}
				lpTimer.bRun = false ;

				if( lpTimer.lpObject && UserData.GameData.UsetQuestInfo[i].QuestAble )
					lpTimer.lpObject.AutoCoolTimeAniEnd() ;
			}
		}
	}
}; // QuestTimeManager
