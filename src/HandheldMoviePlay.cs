using UnityEngine;
/// <summary>
/// Plays a full-screen clip through Handheld.PlayFullScreenMovie and, when a notify target is set,
/// sends that target messages carrying m_iNortifyID.
/// </summary>
public class HandheldMoviePlay : MonoBehaviour
{
	[SerializeField] private bool m_bHideContol = false;
	[SerializeField] private FullScreenMovieScalingMode m_eScalingMode = FullScreenMovieScalingMode.None;
	[SerializeField] private Color m_colorBG = Color.black;
	[SerializeField] private float m_fAutoDeactiveDelay = 0.0f;

	//옴니아 발표때문에 추가하게 됨
	//동영상 재생을 통보할 대상 오브젝트, 해당 대상에게 통보시킬 메세지에 넣을 id
	//UnityEngine.Handheld.PlayFullScreenMovie메서드의 두 번째인자 (배경화면 색깔)처럼 기본 [설정]값으로 사용하는 것의 예외처리를 위한 변수들.
	[SerializeField] protected GameObject m_lpNortifyTarget = null;
	[SerializeField] protected int			m_iNortifyID = 0;
	//--------------------

	[SerializeField] private bool m_bAutoPlay = true;
	[SerializeField] private string m_strClipName = string.Empty;
	
	//옴니아 전용
	public GameObject mNortifyTarget { get{ return m_lpNortifyTarget; } set{m_lpNortifyTarget = value; } }
	public int mNortifyID				{ get{ return m_iNortifyID; } set{ m_iNortifyID = value; } }
	//------------------

	public void AssignClipName( string strClipName ) { m_strClipName = strClipName; }
	
	// Use this for initialization
	void Start () {
		if ( m_bAutoPlay == true )
		{
			//옴니아 발표용 추가됨-------------------------------
			//재생 알림 메세지를 받을 수 있다면
			if( mNortifyTarget != null)
			{
				// With DontRequireReceiver, a target that has no MsgPostPlayMovie handler is
				// allowed.
				mNortifyTarget.SendMessage("MsgPostPlayMovie", mNortifyID, SendMessageOptions.DontRequireReceiver);
			}
			//--------------------------------------------------
			 if(!Play())
			 {
			 	Debug.Log("<Color=red>HandheldMoviePlay - Fail to auto play movie!!!</Color>");
			 }
		}

		if( m_fAutoDeactiveDelay > 0.0f )
		{
			// The delay is counted from Start, not from the end of playback. Zero or less never
			// hides the object.
			Invoke("AutoDeactiv", m_fAutoDeactiveDelay);
		}
	}//end start...

	public bool Play()
	{
		// A null or empty clip name returns false before any notification or playback call.
		if (string.IsNullOrEmpty(m_strClipName))
		{
			return false;
		}

		FullScreenMovieControlMode feControlMode = FullScreenMovieControlMode.Full;

		if (m_bHideContol == true)
		{
			feControlMode |= FullScreenMovieControlMode.CancelOnInput | FullScreenMovieControlMode.Hidden;
		}
		//-----------------------------------------------------
		//옴니아 발표용 추가 된 부분
		
		if( mNortifyTarget != null )
		{
			//데모에서 동영상 재생이 시작됨을 알리는 메세지 송신..
			mNortifyTarget.SendMessage("MsgStartFullScreenMovie", mNortifyID );
		}
		//--------------------------------------------------
		return Handheld.PlayFullScreenMovie( m_strClipName, m_colorBG, feControlMode, m_eScalingMode );
	}
	
	private void AutoDeactiv()
	{
		//재생 끝 알림 메세지를 받을 수 있다면
		if( mNortifyTarget != null)
		{
			//데모에서 동영상 재생이 끝났음을 알리는 메세지 송신..
			mNortifyTarget.SendMessage("MsgStopFullScreenMovie", mNortifyID);
			
			// 재생이 끝났다는 메세지가 전달 될 때 자신을 Deactive할 수 있도록 본 동영상을 재생한 대상에게 메세지를 던져줌
			mNortifyTarget.SendMessage("MsgAfterPlayMovie", mNortifyID, SendMessageOptions.DontRequireReceiver);
		}
		// The object is deactivated whether or not a notify target exists.
		gameObject.SetActive(false);
	}
}//end...
