/*
 * Drives the options popup. Start binds each button to its handler, then repaints icons and labels
 * from the saved settings in UserData.GameData, so the popup opens showing the current state.
 * Toggle handlers flip a value in UserData.GameData and redraw the matching icon right away,
 * keeping the saved value and the sprite paired; the push toggle instead reads its state back from
 * the sprite name. Other buttons open further popups through PopupControl, sometimes followed by a
 * setup call on the popup just opened. A lazily found singleton lets other code reach the popup,
 * and OnClose drops that cache.
 */
using UnityEngine;

public class OptionPopup : MonoBehaviour
{
    /// <summary>
    /// Cache behind Instance; filled on first access by a scene search and cleared by OnClose.
    /// </summary>
    static OptionPopup _Instance;
    public static OptionPopup Instance
    {
        get
        {
            // The search runs only while the cache is null, so after OnClose the next access looks
            // the popup up again; the result stays null when no OptionPopup exists in the scene.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(OptionPopup)) as OptionPopup;
            }

            return _Instance;
        }
    }

    [SerializeField]
    GameObject SaveBtn;
    [SerializeField]
    GameObject LoadBtn;
    [SerializeField]
    GameObject ExitBtn;
    [SerializeField]
    GameObject AutoQuestProceedBtn;
    [SerializeField] GameObject AutoSeasonRestartBtn;

    [SerializeField]
    GameObject FaceBookBtn;
    [SerializeField]
    GameObject CafeBtn;
    [SerializeField]
    GameObject KakaoGrpChatBtn;
    [SerializeField]
    GameObject RankBtn;
    [SerializeField]
    GameObject HelpBtn;
    [SerializeField]
    GameObject CouponBtn;
    [SerializeField]
    GameObject TutorialBtn;
    [SerializeField]
    GameObject StatBtn;

    [SerializeField]
    GameObject StoryBtn;
    [SerializeField]
    GameObject AttendBtn;
    [SerializeField]
    GameObject BugBtn;
    [SerializeField]
    GameObject BgSoundBtn;
    [SerializeField]
    GameObject EffectSoundBtn;
    [SerializeField]
    GameObject PushBtn;
    [SerializeField]
    GameObject MakeBtn;
    [SerializeField]
    GameObject SocialBtn;

    [SerializeField]
    GameObject GraphicBtn;
    [SerializeField] GameObject m_lpLanguageBtn = null;
    /// <summary>
    /// Locale text ids for the graphic quality label, indexed by UserData.GameData.iGraphic; its
    /// four entries match the 0 to 3 range that GraphicClick cycles through.
    /// </summary>
    static int[] s_aiGraphicOptionName = new int[] { 100,
        102,
        1794,
        101
    };


    /// <summary>
    /// Made visible by SaveResult to show the save message over this backing image.
    /// </summary>
    public UISprite DataBackImage;
    public UILabel DataText;

    void Start()
    {
        // Assigning onClick replaces any handler set before, and a null assignment leaves that
        // button with no click action.
        UIEventListener.Get(ExitBtn).onClick = ExitClick;
        UIEventListener.Get(SaveBtn).onClick = SaveClick;
        UIEventListener.Get(LoadBtn).onClick = null;

        UIEventListener.Get(KakaoGrpChatBtn).onClick = KakaoGrpChatClick;
        UIEventListener.Get(FaceBookBtn).onClick = FaceBookClick;
        UIEventListener.Get(CafeBtn).onClick = null;
        CafeBtn.FindChildByName("Lock").SetActive(true);
        UIEventListener.Get(RankBtn).onClick = RankClick;

        UIEventListener.Get(AutoQuestProceedBtn).onClick = null;
        UIEventListener.Get(AutoSeasonRestartBtn).onClick = OnClickAutoSeasonRestart;

        UIEventListener.Get(HelpBtn).onClick = HelpBtnClick;
        UIEventListener.Get(CouponBtn).onClick = CouponClick;
        UIEventListener.Get(TutorialBtn).onClick = TutorialClick;
        UIEventListener.Get(StatBtn).onClick = StatClick;
        UIEventListener.Get(StoryBtn).onClick = StoryClick;
        UIEventListener.Get(AttendBtn).onClick = AttendClick;
        UIEventListener.Get(BugBtn).onClick = BugClick;
        UIEventListener.Get(BgSoundBtn).onClick = BgSoundClick;
        UIEventListener.Get(EffectSoundBtn).onClick = EffectSoundClick;
        UIEventListener.Get(PushBtn).onClick = PushClick;
        UIEventListener.Get(MakeBtn).onClick = MakeClick;
        UIEventListener.Get(SocialBtn).onClick = SocialClick;


        UIEventListener.Get(GraphicBtn).onClick = GraphicClick;
        UIEventListener.Get(m_lpLanguageBtn).onClick = OnClickLanguage;

        m_lpLanguageBtn.SetActive(true);
        // These calls only read UserData and set sprites or labels, so each toggle shows its saved
        // value as soon as the popup starts.
        SetBgSound(BgSoundBtn);
        SetEffectSound(EffectSoundBtn);
        ApplyGraphicOption(GraphicBtn);

        ApplyAutoQuestProceedState(AutoQuestProceedBtn);

        // The push icon is set from PushEnable here; PushClick later reads the state back from
        // this sprite name, so both places must use the same two names.
        var trPush = PushBtn.transform.FindChild("Icon");
        UISprite PushSprite = trPush.GetComponent<UISprite>();
        if (UserData.GameData.PushEnable == false)
        {
            PushSprite.spriteName = "push_icon_off";
        }
        else
        {
            PushSprite.spriteName = "push_icon";
        }

        // 도움말 켜짐/꺼짐
        if (UserData.GameData.HelpState)
        {
            HelpBtn.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "script_on_icon";
        }
        else
        {
            HelpBtn.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "script_off_icon";
        }



        // Only this button is null-checked, so Start still completes when it is not assigned; when
        // present, its icon and label are overwritten.
        if (SocialBtn)
        {
            SocialBtn.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "google_icon";
            SocialBtn.transform.FindChild("Label").GetComponent<UILabel>().text = "Google";
        }
    }

    protected void OnClose()
    {
        // Clears the cache only when it points at this object, so closing a stale copy cannot drop
        // a newer instance.
        if (_Instance == this)
        {
            _Instance = null;
        }
    }

    protected void MsgClose()
    {
        // Forwards to OnClose, giving the same cache release under this second name.
        OnClose();
    }

    public void ExitClick(GameObject obj)
    {        
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);        
        PopupControl.Instance.PopupDestroy();
    }

    public void SaveClick(GameObject obj)
    {        
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        // The base popup is opened first and then given its type; SetInfo goes to
        // BasePopup.Instance, so it must come after the BasePopup2 call that puts that popup up.
        PopupControl.Instance.BasePopup2();
        BasePopup.Instance.SetInfo(BasePopup.TYPE.SAVE);
    }
        
    /// <summary>
    /// Shows the saving message (locale text 99) with its backing image, then passes fDelay on to
    /// DataManager.InvokeSaveResult.
    /// </summary>
    public void SaveResult(float fDelay)
    {
        DataBackImage.gameObject.SetActive(true);
        DataText.gameObject.SetActive(true);
        DataText.text = LocaleManager.Instance.Text(99);

        DataManager.Instance.InvokeSaveResult(fDelay);
    }

    public void LoadClick(GameObject obj)
    {        
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);        
        // Opens the save backup list in BACKUP mode; BugClick opens the same popup in RECOVER
        // mode, so ChangeFileType must run after the popup is opened to pick the mode.
        PopupControl.Instance.SaveBackupListPopup();
        SaveBackupListPopup.Instance.ChangeFileType(SAVEFILETYPE.BACKUP);
    }

    public void LoadResult()
    {
        // The second popup layer is closed before the user data is reloaded.
        PopupControl.Instance.PopupDestroy2();
        DataManager.LoadUserData();
    }

    void OnClickAutoQuestProceed(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        if (UserData.GameData.bAutoQuestProceed || UserData.GameData.iAutoProceedTicket > 0)
        {
            UserData.GameData.bAutoQuestProceed = !UserData.GameData.bAutoQuestProceed;
            this.ApplyAutoQuestProceedState(AutoQuestProceedBtn);

            if (UserData.GameData.bAutoQuestProceed)
            {
                if ( --UserData.GameData.iAutoProceedTicket <= 0 ) UserData.GameData.iAutoProceedTicket = 0;
                if (GameUIScene.Instance) GameUIScene.Instance.ApplyAutoProceedTicketCount();

                PopupControl.Instance.BasePopup2();
                BasePopup.Instance.SetInfo(BasePopup.TYPE.AUTOTICKET_ALARM);
            }
        }
        else
        {
            PopupControl.Instance.BasePopup2();
            BasePopup.Instance.SetInfo(BasePopup.TYPE.AUTOTICKET_FAIL);
        }

    }

    void ApplyAutoQuestProceedState(GameObject lpTarget)
    {
        // Comparing with false uses Unity's object truth test, so this returns for a null
        // reference and for a destroyed object alike.
        if (lpTarget == false)
            return;

        // Frame 1 when auto proceed is on, 0 when off; every UIColorChange under the target,
        // inactive ones included because of the true argument, switches to that frame.
        int iFrameIndex = UserData.GameData.bAutoQuestProceed == true ? 1 : 0;

        var aChildColorChange = lpTarget.GetComponentsInChildren<UIColorChange>(true);
        for (int i = 0; i < aChildColorChange.Length; ++i)
        {
            aChildColorChange[i].Change(iFrameIndex);
        }
    }

    /// <summary>
    /// Lets other code repaint the auto proceed button from the current saved flag without
    /// reopening the popup.
    /// </summary>
    public void OnChangeAutoQuestProceedState()
    {
        ApplyAutoQuestProceedState(AutoQuestProceedBtn);
    }

    void OnClickAutoSeasonRestart(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        // Opens the season restart options, passing this popup's GameObject to Open.
        SeasonRestartOptionPopup.Open(gameObject);
    }

    public void OpenSaveBackupList()
    {
        PopupControl.Instance.SaveBackupListPopup();
    }

    public void KakaoGrpChatClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        Application.OpenURL("https://chat.example/o/groupchat");
    }

    public void FaceBookClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        Application.OpenURL("https://social.example/groups/community/");
    }

    public void CafeClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);        
        Application.OpenURL("http://cafe.example/community");
    }

    public void RankClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);        
        PopupControl.Instance.RankingPopup();
    }

    public void HelpBtnClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        // Flips the saved help flag and copies it into HelpSc so the change takes effect at once,
        // then redraws the icon to match.
        UserData.GameData.HelpState = !UserData.GameData.HelpState;
        HelpSc.Instance.bEnable = UserData.GameData.HelpState;

        if (UserData.GameData.HelpState)
        {
            HelpBtn.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "script_on_icon";
        }
        else
        {
            HelpBtn.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "script_off_icon";
        }
    }



    public void CouponClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        PopupControl.Instance.CouponPopup();
    }

    public void TutorialClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);                 
        PopupControl.Instance.TutorialPopup();
    }

    public void StatClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);        
    }

    public void StoryClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);        
        PopupControl.Instance.MainStoryPopup();
    }

    public void AttendClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);        
        PopupControl.Instance.AttendancePopup();
    }

    public void BugClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);        
        PopupControl.Instance.SaveBackupListPopup();
        SaveBackupListPopup.Instance.ChangeFileType(SAVEFILETYPE.RECOVER);
    }

    public void BgSoundClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        // Only an exact 1.0 counts as on: it turns into 0, and any other value, including a
        // fractional volume such as 0.5, becomes 1.0.
        if (UserData.GameData.BG_SOUND == 1.0f)
            UserData.GameData.BG_SOUND = 0.0f;
        else
            UserData.GameData.BG_SOUND = 1.0f;
        // The icon is redrawn from the new value, and SoundPlay runs after the change so it sees
        // the updated setting.
        SetBgSound(obj);
        SoundManagerSc.SoundPlay();
    }

    void SetBgSound(GameObject obj)
    {
        var trIcon = obj.transform.FindChild("Icon");
        UISprite Sprite = trIcon.GetComponent<UISprite>();
        // Same exact 1.0 test as BgSoundClick, so a stored volume of 0.5 shows the off icon.
        if (UserData.GameData.BG_SOUND == 1.0f)
            Sprite.spriteName = "bg_sound";
        else
            Sprite.spriteName = "bg_sound_off";
    }

    public void EffectSoundClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);        
        var trIcon = obj.transform.FindChild("Icon");
        UISprite Sprite = trIcon.GetComponent<UISprite>();
        // Same exact 1.0 toggle as the background sound: 1.0 turns to 0, anything else turns to
        // 1.0.
        if (UserData.GameData.EFFECT_SOUND == 1.0f)
        {
            UserData.GameData.EFFECT_SOUND = 0.0f;
            Sprite.spriteName = "effect_sound_off";
        }
        else
        {
            UserData.GameData.EFFECT_SOUND = 1.0f;
            Sprite.spriteName = "effect_sound";
        }
        SetEffectSound(obj);
        SoundManagerSc.SoundPlay();
    }
    void SetEffectSound(GameObject obj)
    {
        var trIcon = obj.transform.FindChild("Icon");
        UISprite Sprite = trIcon.GetComponent<UISprite>();
        if (UserData.GameData.EFFECT_SOUND == 1.0f)
            Sprite.spriteName = "effect_sound";
        else
            Sprite.spriteName = "effect_sound_off";
    }

    public void PushClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);                
        var trIcon = obj.transform.FindChild("Icon");
        UISprite Sprite = trIcon.GetComponent<UISprite>();
        // The current state comes from the sprite name, not from PushEnable; if the sprite holds
        // neither name, PushEnable keeps its value.
        if (Sprite.spriteName == "push_icon")
        {
            UserData.GameData.PushEnable = false;
            Sprite.spriteName = "push_icon_off";
        }
        else if (Sprite.spriteName == "push_icon_off")
        {
            UserData.GameData.PushEnable = true;
            Sprite.spriteName = "push_icon";
        }
        // After every click the push component's enabled flag is set from the saved setting, even
        // when neither branch above ran.
        Pushwoosh.Instance.enabled = UserData.GameData.PushEnable;

    }

    public void MakeClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        PopupControl.Instance.CreditPopup();
    }

    public void SocialClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        PopupControl.Instance.GooglePopup();
    }

    public void GraphicClick(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);

        // Cycles the graphic level through 0 to 3: from 3 the increment gives 4, which wraps back
        // to 0.
        if (++UserData.GameData.iGraphic >= 4)
            UserData.GameData.iGraphic = 0;

        // SetGraphic updates the label first and then calls GameManager.SetGraphic to apply the
        // level.
        SetGraphic(obj);
    }

    void OnClickLanguage(GameObject obj)
    {
        SoundManagerSc.EffectPlaySound(obj, SoundManagerSc.SoundType.BUTTON);
        LanguagetOptionPopup.Open(gameObject);
    }

    void SetGraphic(GameObject obj)
    {
        ApplyGraphicOption(obj);

        GameManager.SetGraphic();
    }

    void ApplyGraphicOption(GameObject obj)
    {
        // The label is a child named OptionName; if that child has no UILabel the text is left
        // unchanged.
        UILabel lbOption = obj.transform.FindChild("OptionName").GetComponent<UILabel>();
        if ( lbOption )
            lbOption.text = LocaleManager.Instance.Text( s_aiGraphicOptionName[UserData.GameData.iGraphic] );
    }

    /// <summary>
    /// The graphic label is locale text, so it is fetched again after a language change.
    /// </summary>
    void MsgChangeLanguage()
    {
        ApplyGraphicOption(GraphicBtn);
    }
}
