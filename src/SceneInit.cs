using UnityEngine;

public class SceneInit : MonoBehaviour
{
	[SerializeField] private UILabel		lpMessage;
	[SerializeField] private UILabel		m_lpRights;				//	저작권 관련 문구 표시
	[SerializeField] private UILabel		lVersion;
	[SerializeField] private GameObject		m_lpTieupTitle;			//	제휴사 타이틀

	private void Awake()
	{
		if( m_lpTieupTitle != null )
			m_lpTieupTitle.SetActive( false );
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		if( lVersion != null )
			lVersion.gameObject.SetActive( false );
		if( m_lpRights != null )
			m_lpRights.text = "@2017 Example Games All Rights Reserved.";

		OutputMessage();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		// Refreshed every frame so the label follows loading progress, e.g. 42 shows "42%".
		OutputMessage();
	}

	/// <summary>
	/// 메시지 출력 처리
	/// </summary>
	private void OutputMessage()
	{
		string	sMessage	=	DataReader.Instance.mDataProgress + "%";
		lpMessage.text = sMessage;
	}
}
