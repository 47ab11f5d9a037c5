/*
 * Keeps one main popup slot (POPUP_OBJ) and one secondary slot (POPUP_OBJ2) under POPUP_ROUTE, and
 * fills each slot by instancing a prefab loaded by name from Resources under
 * "Prefab/PopupPrefab/". Each public per-popup method writes a Popup value into the shared
 * GameManager.popup field and calls MovePopup. MovePopup maps that value to a prefab name and
 * passes it to PopupCreation for the main slot or PopupCreation2 for the secondary slot.
 * PopupDestroy and PopupDestroy2 send MsgClose to the instance, destroy it and reset
 * GameManager.popup. The toast and timer dialogs are created lazily under the same root and reused
 * by later calls.
 */
using UnityEngine;

public class PopupControl : MonoBehaviour {

	private static PopupControl _Instance = null ;
	/// <summary>
	/// Looks up the scene's PopupControl on first access and caches it. While none exists, the
	/// getter returns null and searches again on every call.
	/// </summary>
	public static PopupControl Instance
	{
		get {
			if( _Instance == null )	{
				_Instance = Object.FindObjectOfType( typeof( PopupControl ) ) as PopupControl ;
			}

			return _Instance ;
		}
	}

	public GameObject 	POPUP_ROUTE;   	// 팝업이 들어갈 오브젝트의 최상위 오브젝트 
	
	public GameObject 	POPUP_OBJ;		// 팝업의 인스턴스를 담아두는 오브젝트

	/// <summary>
	/// Secondary popup instance, so a second popup can exist alongside POPUP_OBJ. It is set by
	/// PopupCreation2 and cleared by PopupDestroy2.
	/// </summary>
	public GameObject	POPUP_OBJ2;

	/// <summary>
	/// Position used for every ToastMessage call; it is serialized, so it can be set in the
	/// inspector instead of being passed by callers.
	/// </summary>
	[SerializeField] private Vector3 m_vToastMsgPos = Vector3.zero ;
	GameObject LoadPopup;				// 팝업을 프리팹 데이터에서 로드할 때 사용하는 오브젝트

	GameObject LoadPopup2;

	/// <summary>
	/// Toast dialog component, created on the first ToastMessage call and reused afterwards.
	/// </summary>
	MessageAutoCloseDlg m_lpToastMessage = null ;

	/// <summary>
	/// Timer dialog component. LoadTimerMessage creates it and CloseTimerMessage nulls it, so the
	/// next timer call builds a new one.
	/// </summary>
	MessageAutoCloseTimerDlg m_lpTimerMessage = null ;
	private MessageAutoCloseTimerDlg lpTimerMessage { get { return m_lpTimerMessage ; } }

	/// <summary>
	/// Set true by BasePopup2 and Result2Popup, which fill the secondary slot. Set false by
	/// MessagePopup, BasePopup and ResultPopup. Every other opener leaves it unchanged.
	/// </summary>
	public bool isDouble = false;		// 이중 팝업을 관할할 bool 변수;

	//  최초에 팝업을 생성할 때 ( POPUP_OBJ 이 Null 일 때 ) 팝업을 로드하여 생성하고, 이름을 string으로 넘겨주어 POPUP_OBJ의 이름지정
	//  그 후 기존에 생성되어 있던 팝업을 사라지게 하고 (Destroy POPUP_OBJ) POPUP_OBJ 을 Null로 Recursion
	//  NGUITools.AddChild(원하는 본체 오브젝트, 프리팹에서 불러올 오브젝트) 를 사용하면 된다
	public void PopupCreation(string name)
	{
		// The instance is renamed to the requested name because the else branch compares names to
		// tell whether the wanted popup is already open. Asking for the popup that is already
		// shown does nothing. Example: with BasePopup open, PopupCreation("OptionPopup") closes
		// BasePopup and then recurses once into the empty-slot branch.
		if( POPUP_OBJ == null )
		{
			LoadPopup = Resources.Load("Prefab/PopupPrefab/"+name) as GameObject;

			// If the prefab is missing or no root is set, nothing is created and POPUP_OBJ stays
			// null, so the caller gets neither a popup nor an error.
			if( LoadPopup != null && POPUP_ROUTE != null )
			{
				POPUP_OBJ = NGUITools.AddChild(POPUP_ROUTE, LoadPopup);

				POPUP_OBJ.name = name;
			}
		}
		else if( POPUP_OBJ.name != name )
		{
			// MsgClose reaches the old popup's scripts before Destroy. DontRequireReceiver stops
			// Unity from logging an error when no script handles it.
			POPUP_OBJ.SendMessage( "MsgClose", SendMessageOptions.DontRequireReceiver );

			Destroy(POPUP_OBJ);

			// Clearing the field before recursing makes the recursive call take the create branch.
			// Destroy only takes effect at the end of the frame, so the old object briefly
			// coexists with the new one.
			POPUP_OBJ = null;
			LoadPopup = null;

			PopupCreation(name);
		}
	}

	public void PopupCreation2(string name)
	{
		// Unlike PopupCreation, an occupied secondary slot is left alone even when a different
		// name is asked for. PopupDestroy2 has to be called first to swap it.
		if( POPUP_OBJ2 == null )  
		{
			LoadPopup2 = Resources.Load("Prefab/PopupPrefab/"+name) as GameObject;

			if( LoadPopup2 != null && POPUP_ROUTE != null )
			{
				POPUP_OBJ2 = NGUITools.AddChild(POPUP_ROUTE, LoadPopup2);

				POPUP_OBJ2.name = name;
			}
		}
	}
 
   	public void MovePopup()
	{
        // GameManager.popup must be set before this call; the opener methods below do that. Most
        // cases load a prefab with the same name, but some differ, for example MailListPopup and
        // MissionPopup. Values with no case, such as Popup.None, create nothing.
        switch (GameManager.popup)
        {
            case Popup.MainStoryPopup:
                PopupCreation("MainStoryPopup");
                break;

            case Popup.BasePopup:
                PopupCreation("BasePopup");
                break;

            case Popup.OptionPopup:
                PopupCreation("OptionPopup");
                break;

            // 시즌제 팝업
            case Popup.SeasonPopup:
            PopupCreation( "SeasonPopup" ) ;
            break ;

            case Popup.MercenaryStoryPopup:
                PopupCreation("MercenaryStoryPopup");
                break;

            case Popup.AttendancePopup:
                PopupCreation("AttendancePopup");
                break;

            case Popup.SystemConfirmPopup:
                PopupCreation("SystemConfirmPopup");
                break;

            case Popup.CreditPopup:
                PopupCreation("CreditPopup");
                break;

            case Popup.CouponPopup:
                PopupCreation("CouponPopup");
                break;

            case Popup.TutorialPopup:
                PopupCreation("TutorialPopup");
                break;

            case Popup.ResultPopup:
                PopupCreation("ResultPopup");
                break;
            
            case Popup.Result2Popup:
                // Reuses the ResultPopup prefab in the secondary slot, so the main popup is not
                // replaced.
                PopupCreation2("ResultPopup");
                break;

            case Popup.ReviewPopup:
                PopupCreation("ReviewPopup");
                break;

            case Popup.AdvertisingPopup:
                PopupCreation("AdvertisingPopup");
                break;

            case Popup.CrossShockPopup:
                PopupCreation("CrossShockPopup");
                break;
			    
			// 저장하기/불러오기 팝업
			case Popup.Save_LoadPopup:
				// Reuses the BasePopup prefab in the secondary slot, separate from a BasePopup in
				// the main slot.
				PopupCreation2("BasePopup");
				break ;

            case Popup.GifticonShopPopup:
                PopupCreation("GifticonShopPopup");
                break;

            case Popup.GetCoinPopup:
                PopupCreation("GetCoinPopup");
                break;

            case Popup.CostumeUpgradePopup:
                PopupCreation("CostumeUpgradePopup");
                break;

            case Popup.CostumeSetExUpgradePopup :
                PopupCreation("CostumeSetExUpgradePopup");
                break;

            case Popup.RaidResultPopup:
                PopupCreation("RaidResultPopup");
                break;

            case Popup.RaidOpenPopup:
                PopupCreation("RaidOpenPopup");
                break;

            case Popup.RaidShopPopup:
                PopupCreation("RaidShopPopup");
                break;

			case Popup.MessagePopup :
				PopupCreation("MessagePopup") ;
				break ;

			case Popup.SaveBackupListPopup:
				PopupCreation( "SaveBackupListPopup") ;
				break ;

			case Popup.MailListPopup :
				// The mail list is shown with the BulletinPopup prefab.
				PopupCreation("BulletinPopup") ;
				break ;

			// 클로크 강화 팝업
			case Popup.CloakUpgradePopup :
				PopupCreation ("CloakUpgradePopup") ;
				break ;
				
			// 미션 팝업
			case Popup.MissionPopup:
				// The mission popup uses the MissionTabPopup prefab.
				PopupCreation( "MissionTabPopup" ) ;
				break;

			// 영웅 구매 팝업
			case Popup.HeroPurchasePopup :
					PopupCreation("HeroPurchasePopup") ;
					break ;

			
			// 랭킹 팝업
			case Popup.RankingPopup :
					PopupCreation("RankingPopup") ;
					break ;

			// 카카오 팝업
			case Popup.KakaoPopup :
					PopupCreation("KakaoPopup") ;
					break ;

			// 구글 팝업
			case Popup.GooglePopup :
				PopupCreation("GooglePopup");
				break;

            // 프렌즈 팝업.
            case Popup.FriendsPopup:
                PopupCreation("FriendsPopup");
                break;

        }
	}

	/// <summary>
	/// Every opener below follows the same pattern: record the wanted popup in GameManager.popup,
	/// then let MovePopup choose the prefab and slot.
	/// </summary>
	public void MainStoryPopup()
	{
		GameManager.popup = Popup.MainStoryPopup;
		
		MovePopup();
	}

	public void MessagePopup()
	{
		GameManager.popup = Popup.MessagePopup;
		isDouble = false;
		
		MovePopup();
	}
	
      public void BasePopup()
       {
         GameManager.popup = Popup.BasePopup;
		 isDouble = false;

         MovePopup();
      }

      /// <summary>
      /// Opens the BasePopup prefab in the secondary slot, leaving whatever the main slot holds,
      /// and sets isDouble.
      /// </summary>
      public void BasePopup2()
      {
        GameManager.popup = Popup.Save_LoadPopup;
		isDouble = true;
        MovePopup();
      }

      public void OptionPopup()
      {
          GameManager.popup = Popup.OptionPopup;

          MovePopup();
      }

    	// 시즌제 팝업
	public void SeasonPopup() 
	{
		GameManager.popup = Popup.SeasonPopup ;
		MovePopup() ;
	}

      public void MercenaryStoryPopup()
      {
          GameManager.popup = Popup.MercenaryStoryPopup;

          MovePopup();
      }

      public void AttendancePopup()
      {
          GameManager.popup = Popup.AttendancePopup;

          MovePopup();
      }


      public void SystemConfirmPopup()
      {
          GameManager.popup = Popup.SystemConfirmPopup;

          MovePopup();
      }

      public void CreditPopup()
      {
          GameManager.popup = Popup.CreditPopup;

          MovePopup();
      }

      public void CouponPopup()
      {
          GameManager.popup = Popup.CouponPopup;

          MovePopup();
      }

      public void TutorialPopup()
      {
          GameManager.popup = Popup.TutorialPopup;

          MovePopup();
      }

      public void ResultPopup()
      {
          GameManager.popup = Popup.ResultPopup;
		  isDouble = false;
          MovePopup();
      }

    /// <summary>
    /// Secondary-slot counterpart of ResultPopup.
    /// </summary>
    public void Result2Popup()
    {
        GameManager.popup = Popup.Result2Popup;
		isDouble = true;
        MovePopup();
    }

      public void ReviewPopup()
      {
          GameManager.popup = Popup.ReviewPopup;

          MovePopup();
      }

      public void AdvertisingPopup()
      {
          GameManager.popup = Popup.AdvertisingPopup;

          MovePopup();
      }

      public void CrossShockPopup()
      {
          GameManager.popup = Popup.CrossShockPopup;

          MovePopup();
      }

    public void GifticonShopPopup()
    {
        GameManager.popup = Popup.GifticonShopPopup;

        MovePopup();
    }

    public void GetCoinPopup()
    {
        GameManager.popup = Popup.GetCoinPopup;

        MovePopup();
    }

    public void CostumeUpgradePopup()
    {
        GameManager.popup = Popup.CostumeUpgradePopup;

        MovePopup();
    }

    public void CostumeSetExUpgradePopup()
    {
        GameManager.popup = Popup.CostumeSetExUpgradePopup;

        MovePopup();
    }

    public void RaidResultPopup()
    {
        GameManager.popup = Popup.RaidResultPopup;

        MovePopup();
    }

    public void RaidOpenPopup()
    {
        GameManager.popup = Popup.RaidOpenPopup;

        MovePopup();
    }

    public void RaidShopPopup()
    {
        GameManager.popup = Popup.RaidShopPopup;

        MovePopup();
    }

	public void SaveBackupListPopup()
	{
		GameManager.popup = Popup.SaveBackupListPopup ;
		
		MovePopup();
	}

	public void MailListPopup()
	{
		GameManager.popup = Popup.MailListPopup ;

		MovePopup() ;
	}

	// 클로크 강화 팝업
	public void CloakUpgradePopup()
	{
		GameManager.popup = Popup.CloakUpgradePopup;
		
		MovePopup();
	}
	
	// 미션 팝업
	public void MissionPopup()
	{
		GameManager.popup = Popup.MissionPopup;
		
		MovePopup() ;
	}

	// 영웅 구매 팝업
	  public void HeroPurchasePopup()
    {
        GameManager.popup = Popup.HeroPurchasePopup;

        MovePopup();
    }

	// 랭킹 팝업
	public void RankingPopup()
	{
		GameManager.popup = Popup.RankingPopup;

		MovePopup();
	}

	// 카카오 팝업
	public void KakaoPopup()
	{
		GameManager.popup = Popup.KakaoPopup;
		
		MovePopup();
	}

	// 구글 팝업
	public void GooglePopup()
	{
		GameManager.popup = Popup.GooglePopup;
		
		MovePopup();
	}

	public void FriendsPopup()
	{
		GameManager.popup = Popup.FriendsPopup;
		
		MovePopup();
	}

	//  팝업 화면을 꺼야할 때 부르는 메서드, POPUP_OBJ 그 자체를 날려버린다
    public void PopupDestroy()
    {
		// Does nothing when the main slot is empty; GameManager.popup then keeps its current
		// value.
		if( POPUP_OBJ != null )
        {
			POPUP_OBJ.SendMessage( "MsgClose", SendMessageOptions.DontRequireReceiver );

            Destroy(POPUP_OBJ);
            POPUP_OBJ = null;
            LoadPopup = null;

			// Resetting to None means a later MovePopup call without a new assignment creates
			// nothing.
			GameManager.popup = Popup.None;
		}
    }

	/// <summary>
	/// Closes only the secondary popup and leaves the main slot untouched. GameManager.popup is set
	/// to OptionPopup here, not None.
	/// </summary>
	public void PopupDestroy2()
	{
		if( POPUP_OBJ2 != null )
		{
			POPUP_OBJ2.SendMessage( "MsgClose", SendMessageOptions.DontRequireReceiver );
			
			Destroy(POPUP_OBJ2);

			LoadPopup2 = null;
			POPUP_OBJ2 = null;
			GameManager.popup = Popup.OptionPopup;
		}
	}

	public void ToastMessage( string strMessage )
	{
		// Unity's bool check also treats a destroyed dialog as missing, so a destroyed toast is
		// rebuilt here. If the prefab or component cannot be found, the field stays null, the
		// message is dropped, and loading is tried again on the next call.
		if( ! m_lpToastMessage )
		{
			GameObject lpPrefab = Resources.Load("Prefab/PopupPrefab/MessageAutoCloseDlgObj") as GameObject ;
			if( lpPrefab )
			{
				GameObject lpMsgAutoCloseDlgObj = NGUITools.AddChild( POPUP_ROUTE, lpPrefab ) ;
				if( lpMsgAutoCloseDlgObj ) m_lpToastMessage = lpMsgAutoCloseDlgObj.GetComponent<MessageAutoCloseDlg>() ;
			}
		}

		// Later calls only change the text and position of the one existing toast.
		if( m_lpToastMessage ) m_lpToastMessage.ChangeMessage( strMessage, m_vToastMsgPos, true ) ;
	}

	// 타이머 형
	public void TimerMessage( string strMessage, string[] strTimeMsgForm, Vector3 vPos,
							  MessageButton.INIT pMsgBtnInit,
							  System.Action<int> lpResultFunc, int iTimeOverReturnCode,
							  bool bCancelEnable = false, float[] afTerm = null,
							  bool bTimeReset = true,
							  MessageAutoCloseTimerDlg.TIMEOUTPUT eOutput = MessageAutoCloseTimerDlg.TIMEOUTPUT.SECOND )
	{
		// Ensures the timer dialog exists, then forwards every argument to it unchanged. This
		// class keeps none of them.
		LoadTimerMessage() ;

		if( m_lpTimerMessage ) {
			m_lpTimerMessage.ChangeMessage( strMessage, strTimeMsgForm, vPos	// background
										   ,pMsgBtnInit,				// button function
										    lpResultFunc, iTimeOverReturnCode,	// callback
										    bCancelEnable, afTerm, bTimeReset, eOutput ) ; // etc parameter
		}
	}

	public void TimerTermChange( float[] afTerm )
	{
		// Builds the dialog if needed before passing the new terms, so it can be called before
		// TimerMessage.
		LoadTimerMessage() ;
		if( m_lpTimerMessage ) m_lpTimerMessage.ChangeTerms( afTerm ) ;
	}

	private void LoadTimerMessage()
	{
		// Same lazy pattern as the toast: load the prefab, add it under POPUP_ROUTE and keep the
		// component. A failed load leaves the field null, and callers then skip the dialog.
		if( ! m_lpTimerMessage ) {
			GameObject lpPrefab = Resources.Load( "Prefab/PopupPrefab/MessageAutoCloseTimerDlgObj" ) as GameObject ;
			if( lpPrefab ) {
				GameObject lpTimerMessageObj = NGUITools.AddChild( POPUP_ROUTE, lpPrefab ) ;
				if( lpTimerMessageObj )
					m_lpTimerMessage = lpTimerMessageObj.GetComponent<MessageAutoCloseTimerDlg>() ;
			}
		}
	}

	public void CloseTimerMessage()
	{
		// Hides the dialog's GameObject and destroys the MessageAutoCloseTimerDlg component on it.
		// It then clears the reference so the next TimerMessage or TimerTermChange loads a fresh
		// instance.
		if( lpTimerMessage ) {
			lpTimerMessage.gameObject.SetActive( false ) ;

			Object.Destroy( lpTimerMessage ) ;
			m_lpTimerMessage = null ;
		}
	}

	// 공지 배너용
	public GameObject InstancePopup( GameObject lpPrefab )
	{ return NGUITools.AddChild( POPUP_ROUTE, lpPrefab ) ;
	}

	// 모바일의 경우 인스턴스가 없으면 setActive가 동작하지 않음.
	public void DestroyInstance( GameObject lpPopupInstance )
	{
		// Clears none of this class's slot fields; popups in the two slots are closed with
		// PopupDestroy or PopupDestroy2 instead.
		Object.Destroy( lpPopupInstance ) ;
	}
}
