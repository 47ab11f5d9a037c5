/*
 * Review request popup that tracks its state in UserData.GameData.Review: 0 becomes 1 when the
 * popup is shown, and 2 marks that the reward has been paid. Accepting opens the store page, pays
 * s_iNumReward jewels once, and then shows a ResultPopup.
 */
using UnityEngine;

public class ReviewPopup : MonoBehaviour 
{
	private static ReviewPopup _Instance = null;
	public static ReviewPopup Instance
	{
		get
		{
			if(_Instance == null)
				_Instance = FindObjectOfType(typeof(ReviewPopup)) as ReviewPopup;
			return _Instance;
		}
	}

	private static int s_iNumReward = 1000;
	
	[SerializeField] private GameObject OkBtn;
	[SerializeField] private GameObject CancelBtn;
	[SerializeField] private GameObject RewardObj;
	[SerializeField] private UILabel m_lpNumReward;
	
	void Start () 
	{
		if(UserData.GameData.Review == 0)
		{
			UserData.GameData.Review = 1;
		}

		UIEventListener.Get (OkBtn).onClick = OkBtnClick;
		UIEventListener.Get (CancelBtn).onClick = CancelBtnClick;
		
		// The reward line is hidden once the reward has been paid.
		if(UserData.GameData.Review == 2)
		{
			RewardObj.SetActive(false);
		}
		else
		{
			if(m_lpNumReward)
			{
				m_lpNumReward.text = string.Format( "x{0}", s_iNumReward );
			}
			RewardObj.SetActive(true);
		}	
	}

	void OnClose()
	{
		if (_Instance == this)
			_Instance = null;
	}
	
	void MsgClose() { OnClose(); }
	
	void OkBtnClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound( obj, SoundManagerSc.SoundType.BUTTON );

		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");

		// Review is set to 2 together with the jewel grant, so later presses open the page without
		// paying again.
		if(UserData.GameData.Review != 2)
		{
			UserData.GameData.Review = 2;
			UserData.GameData.UserJewel += s_iNumReward;
			InGameScene.Instance.ReTextLabel();			
		}
		// The ResultPopup must be created first, because its Instance finds it by scene search.
		PopupControl.Instance.ResultPopup();
		ResultPopup.Instance.SetInfo(ResultPopup.TYPE.REVIEW_COMPLETE);
	}

	void CancelBtnClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound( obj, SoundManagerSc.SoundType.BUTTON );
		PopupControl.Instance.PopupDestroy();
	}
}
