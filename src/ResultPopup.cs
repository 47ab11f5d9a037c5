/*
 * Single-message result popup: SetInfo stores a TYPE and writes either the matching localized text
 * or a caller-supplied string into Label. The OK button closes the popup through PopupControl. A
 * close handle registered beforehand runs when the popup receives OnClose or MsgClose.
 */
using UnityEngine;

public class ResultPopup : MonoBehaviour
{
	private static ResultPopup _Instance = null;
	public static ResultPopup Instance
	{
		get
		{
			if( _Instance == null )
				_Instance = FindObjectOfType(typeof(ResultPopup)) as ResultPopup;
			return _Instance;
		}
	}

	/// <summary>
	/// GIFTICON_FAIL has the same value as SPECIAL_COIN_FAIL, so both show text 158.
	/// </summary>
	public enum TYPE {NONE, COMPLETE, FAIL, PRICE_FAIL,	PRICE_FAIL2, SPECIAL_COIN_FAIL, REVIEW_COMPLETE, MAX_FAIL, THANK_YOU, JEWEL_ENTERANCE_FAIL, GET_GOODS, RESET_FAIL, STONE_FAIL, UPGRADE_JEWEL_FAIL, UPGRADE_SPECIAL_FAIL, JEWEL_FAIL, FILM_FAIL, CLASS_FAIL, PURCHASE_COMPLETE, SPECIAL_TV_CLEAR, PET_SHORTKEY_FULL, GIFTICON_FAIL = SPECIAL_COIN_FAIL }
	public TYPE type = TYPE.NONE;
	public GameObject OkBtn;
	public UILabel Label;
	
	/// <summary>
	/// Holds a single callback; each call to RegistCloseHandle replaces the previous one.
	/// </summary>
	System.Action m_lpCloseHandle = null;
	
	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get (OkBtn).onClick = OkClick;
	}
	
	void OnClose()
	{
		if (_Instance == this)
			_Instance = null;
		
		if (m_lpCloseHandle != null)
			m_lpCloseHandle();
	}
	
	void MsgClose() { OnClose(); }

	public void RegistCloseHandle(System.Action lpHandleProc)
	{
		m_lpCloseHandle = lpHandleProc;
	}
	
	public void SetInfo(TYPE mType)
	{
		type = mType;
		SetLabel();
	}

	public void SetInfo(TYPE mType, string strMessage)
	{
		type = mType;
		SetLabel(strMessage);
	}
	
	void SetLabel()
	{
		// NONE and CLASS_FAIL leave Label unchanged.
		switch(type)
		{
		case TYPE.COMPLETE:
			Label.text = LocaleManager.Instance.Text( 116 );
			break;
		case TYPE.PURCHASE_COMPLETE:
			Label.text = LocaleManager.Instance.Text( 117 );
			break;
		case TYPE.FAIL:
			Label.text = LocaleManager.Instance.Text( 118 );
			break;
		case TYPE.PRICE_FAIL:
			Label.text = LocaleManager.Instance.Text( 119 );
			break;
		case TYPE.PRICE_FAIL2:
			Label.text = LocaleManager.Instance.Text( 120 );
			break;
		case TYPE.SPECIAL_COIN_FAIL:
			Label.text = LocaleManager.Instance.Text( 158 );
			break;
		case TYPE.MAX_FAIL:
			Label.text = LocaleManager.Instance.Text( 121 );
			break;
			
		case TYPE.REVIEW_COMPLETE:
			Label.text = LocaleManager.Instance.Text( 153 );
			break;
			
		case TYPE.THANK_YOU:
			Label.text = LocaleManager.Instance.Text( 154 );
			break;
			
		case TYPE.JEWEL_ENTERANCE_FAIL:
			Label.text = LocaleManager.Instance.Text( 155 );
			break;
			
		case TYPE.GET_GOODS:
			// GET_GOODS also logs which treasure DataReader reports, based on TreasureIndex 0, 1
			// or 2.
			TreasureBoxGetGoods();
			Label.text = LocaleManager.Instance.Text( 156 );
			break;
			
		case TYPE.RESET_FAIL:
			Label.text = LocaleManager.Instance.Text( 157 );
			break;
		case TYPE.STONE_FAIL:
			Label.text = LocaleManager.Instance.Text( 159 );
			break;
		case TYPE.UPGRADE_JEWEL_FAIL:
			Label.text = LocaleManager.Instance.Text( 160 );
			break;
		case TYPE.UPGRADE_SPECIAL_FAIL:
			Label.text = LocaleManager.Instance.Text( 161 );
			break;
		case TYPE.JEWEL_FAIL:
			Label.text = LocaleManager.Instance.Text( 110 );
			break;
		case TYPE.FILM_FAIL:
			Label.text = LocaleManager.Instance.Text( 162 );
			break;
		case TYPE.CLASS_FAIL:
			break;
		case TYPE.SPECIAL_TV_CLEAR:
			Label.text = LocaleManager.Instance.Text( 163 );
			break;
		case TYPE.PET_SHORTKEY_FULL:
			Label.text = LocaleManager.Instance.Text( 164 );
			break;			
		}

	}

	void SetLabel(string strMessage)
	{
		Label.text = strMessage;
	}
	
	void OkClick(GameObject obj)
	{
		SoundManagerSc.EffectPlaySound( obj, SoundManagerSc.SoundType.BUTTON );
		
		// isDouble selects PopupDestroy2 instead of PopupDestroy; PopupControl decides what each
		// of them closes.
		if (!PopupControl.Instance.isDouble)
		{
			PopupControl.Instance.PopupDestroy();
		}
		else
		{
			PopupControl.Instance.PopupDestroy2();
		}
	}
	
	public void TreasureBoxGetGoods()
	{
		// Only writes to the log; indices other than 0 to 2 log nothing.
		if(DataReader.Instance.TreasureIndex == 0)
			Debug.Log("Film");
		else if(DataReader.Instance.TreasureIndex == 1)
			Debug.Log("Jewel");
		else if(DataReader.Instance.TreasureIndex == 2)
			Debug.Log("Coin");
	}
}
