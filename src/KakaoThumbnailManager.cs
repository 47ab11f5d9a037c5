/*
 * Downloads profile images by user ID, one at a time, and keeps them in a dictionary. The first
 * request for an ID stores an entry holding the default image and queues the ID; later requests
 * return whatever image the entry holds. A single coroutine takes queued IDs front to back. On
 * success it replaces the entry's image and load time and sends a message to the notify target. A
 * failed or empty-path download leaves the default image, and because the entry already exists it
 * is not queued again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

///
/// 프로필 사진 다운로드 및 캐싱 인터페이스.
/// 
public class KakaoThumbnailManager : MonoBehaviour
{
	// Interface
	// ---------------------------------------------------------------
	public GameObject mNortifyTarget
	{
		get { return m_lpNortifyTarget; }
		set { m_lpNortifyTarget = value; }
	}
	
	/**
	 * @brief 프로필 사진 요청하기. 로딩중에는 기본 이미지 리턴.
	 */ 
	public Texture2D RequestThummbnail( long lUserID, string strPath )
	{
		// Only the first request for an ID queues a download; during loading the default image is
		// returned.
		if ( m_aThumnail.ContainsKey( lUserID ) == false )
		{
			m_aThumnail.Add( lUserID, new KAKAOTHUMBNAIL( lUserID, strPath, lpDefaultThumbnal, default(DateTime) ) );
			m_aLoadTarget.Add( lUserID );
			StartLoadThumbnail();
		}

		return m_aThumnail [ lUserID ].lpThumbnailImg;
	}

	// Implements
	// ---------------------------------------------------------------
	protected GameObject m_lpNortifyTarget = null;			// 각종 완료 통지 대상
	
	// Thumnail
	private Texture2D m_lpDefaultThumbnal = null;
	/// <summary>
	/// Loaded lazily from Resources and reloaded if the cached texture has been destroyed, since
	/// Unity's object check treats that as false.
	/// </summary>
	private Texture2D lpDefaultThumbnal
	{
		get
		{
			if ( ! m_lpDefaultThumbnal )
				m_lpDefaultThumbnal = Resources.Load( "kakao_DefThumbnail" ) as Texture2D;
			return m_lpDefaultThumbnal;
		}
	}
	
	private Dictionary< long, KAKAOTHUMBNAIL > m_aThumnail = new Dictionary< long, KAKAOTHUMBNAIL >();
	private List< long > m_aLoadTarget = new List< long >();
	
	/// <summary>
	/// Non-null only while the coroutine runs, so StartLoadThumbnail starts at most one.
	/// </summary>
	private IEnumerator m_lpCoLoadThumbnailProc = null;
	private void StartLoadThumbnail()
	{
		if ( m_lpCoLoadThumbnailProc != null )
			return;
		
		m_lpCoLoadThumbnailProc = CoLoadThumbnail();
		StartCoroutine ( m_lpCoLoadThumbnailProc );
	}
	
	private void StopLoadThumbnail()
	{
		if ( m_lpCoLoadThumbnailProc == null )
			return;
		
		StopCoroutine ( m_lpCoLoadThumbnailProc );
		m_lpCoLoadThumbnailProc = null;
	}
	
	private IEnumerator CoLoadThumbnail()
	{
		while ( m_aLoadTarget.Count > 0 )
		{
			// The front ID is removed only after it is handled, so IDs added during the yield are
			// picked up by the same loop.
			long userid = m_aLoadTarget[0];
			
			if ( m_aThumnail.ContainsKey ( userid ) == true )
			{
				KAKAOTHUMBNAIL thumbnail = m_aThumnail[ userid ];
				if ( string.IsNullOrEmpty( thumbnail.strPath ) == false )
				{
					WWW www = new WWW( thumbnail.strPath );						
					yield return www;
					if ( www.error == null )
					{
						thumbnail.lpThumbnailImg = www.texture;
						thumbnail.rLoadTime = DateTime.UtcNow;
						m_aThumnail.Remove( userid );
						m_aThumnail[ userid ] = thumbnail;
						
						OnThumbnailDownloaded( thumbnail );
					}
				}
			}
			
			m_aLoadTarget.RemoveAt ( 0 );
		}

		// Cleared when the queue empties, so the next request starts a new coroutine.
		m_lpCoLoadThumbnailProc = null;
	}
	
	private void OnThumbnailDownloaded( KAKAOTHUMBNAIL pParam )
	{
		if ( mNortifyTarget )
		{
			// DontRequireReceiver means no error is raised if the target has no handler for the
			// message.
			mNortifyTarget.SendMessage( "MsgThumnailDownloaded", pParam, SendMessageOptions.DontRequireReceiver );
		}
	}
}
